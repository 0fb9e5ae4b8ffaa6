/*
 * Answers a server reply that asks for the device location. It returns a copy of the request with
 * either coordinate arguments or a refusal argument set. The UseLocation option decides which: 1
 * asks a yes/no question on each call, 2 sends the location and 0 refuses.
 */
using System;
using com.prirevia.mobile.client;
using com.prirevia.mobile.common;
using com.prirevia.mobile.location;
using com.prirevia.mobile.task;
using com.prirevia.mobile.vm;

namespace com.prirevia.mobile.request {
	public class LocationNeededResponseHandler : IRecoverableResponseHandler {
		private VMOptions options;
		private LocationServices locationServices;
		private IClientApplication clientApplication;
		public virtual LocationServices LocationServices {
			set {
				locationServices = value;
			}
		}
		public virtual IClientApplication ClientApplication {
			set {
				clientApplication = value;
			}
		}
		public LocationNeededResponseHandler(VMOptions options) {
			this.options = options;
		}
		public virtual bool canHandle(IServerResponse response) {
			// Matches status 200, a content type equal to text/xml ignoring case, and a body
			// containing location-needed.
			if (response.ResponseCode == 200 && response.ContentType.ToUpper().Equals("text/xml".ToUpper()) && response.responseBodyContains("location-needed")) {
				return true;
			} else {
				return false;
			}
		}
		public virtual IServerRequest handle(IServerRequest originalRequest, IServerRequest request, IServerResponse response, ITaskMonitor taskMonitor) {
			int useLocation = options.UseLocation;
			// A yes answer becomes 2 and any other answer becomes 0, so the switch only sees the
			// outcome of the question. Values other than 0, 1 and 2 leave the copy unchanged.
			if (useLocation == 1) {
				useLocation = clientApplication.askYesNoQuestion("OPTIONS_LOCATION", "LOCATION_USE_1") == IClientApplication_Fields.YES ? 2 : 0;
			}
			IServerRequest result = request.copy();
			switch (useLocation) {
				case 2:
					// The monitor's three descriptions are saved here and restored in the finally
					// block, so the reading message does not outlast this call even if reading the
					// location throws.
					String[] tmpDescriptions = taskMonitor.getDescriptions();
					Loc location;
					try {
						taskMonitor.setDescriptions("LOCATION_READING", "COMPILE_REPORT_2", "COMPILE_REPORT_BUTTON");
						location = locationServices.Location;
						taskMonitor.setDescriptions("COMPILE_REPORT_1", "COMPILE_REPORT_2", "COMPILE_REPORT_BUTTON");
					} finally {
						taskMonitor.setDescriptions(tmpDescriptions[0], tmpDescriptions[1], tmpDescriptions[2]);
					}
					// With no location provider there is no location to send, so the reply is a
					// refusal.
					if (location == null) {
						result.setArgument(CMUrlConstants.PARAM_LOCATION_AVAILABLE[0], "false");
						break;
					}
					// Any refusal argument already on the request is removed before the
					// coordinates are set.
					result.removeArgument(CMUrlConstants.PARAM_LOCATION_AVAILABLE[0]);
					result.setArgument(CMUrlConstants.PARAM_LOCATION_LATITUDE[0], location.latitude.ToString());
					result.setArgument(CMUrlConstants.PARAM_LOCATION_LONGITUDE[0], location.longitude.ToString());
					result.setArgument(CMUrlConstants.PARAM_LOCATION_ACCURACY[0], location.accuracy.ToString());
					break;
				case 0:
					result.setArgument(CMUrlConstants.PARAM_LOCATION_AVAILABLE[0], "false");
					break;
			}
			return result;
		}
	}
}
