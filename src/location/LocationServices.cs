using System;
using com.prirevia.mobile.common;
using com.prirevia.mobile.vm;
using com.prirevia.mobile.event_Renamed;
using com.prirevia.mobile.model.ui;
using com.prirevia.mobile.configuration;
using com.prirevia.mobile.request;
using com.prirevia.mobile.client;

namespace com.prirevia.mobile.location
{
	public class LocationServices : com.prirevia.mobile.common.MobileServiceProxy.ServerRequestModifier, com.prirevia.mobile.event_Renamed.IEventListener
	{
        public virtual bool Enabled
        {
            get
            {
                return !(locationProvider == null);
            }
            
        }
        /// <summary> Returns the user's current location, or null if no
        /// location provider is active.
        /// </summary>
        public virtual Loc Location
        {
            get
            {
                if (locationProvider != null)
                {
                    try
                    {
                        return locationProvider.Location;
                    }
                    catch (Exception e1)
                    {
                        try
                        {
                            // A provider that throws is torn down and rebuilt once from the
                            // current server settings; a second failure is logged and surfaced as
                            // CMException 1502 carrying the first error as its cause.
                            locationProvider.stop();
                            locationProvider = clientApplication.createLocationProvider(serverSettings);
                            // The rebuilt provider may be null, in which case the service reads as
                            // disabled and no location is returned.
                            if (locationProvider == null)
                            {
                                return null;
                            }
                            return locationProvider.Location;
                        }
                        catch (Exception e2)
                        {
                            System.String msg = "unable to obtain location: first error '" + e1.ToString() + "', second error '" + e2.ToString() + "'";
                            if (VM.wouldLog(CLASS, VM.ERROR))
                            {
                                VM.log(CLASS, VM.ERROR, msg);
                            }
                            throw new CMException(CMErrors.LOCATION_CANNOT_READ, msg, e1);
                        }
                    }
                }
                else
                {
                    return null;
                }
            }
            
        }
		private static readonly System.Type CLASS = typeof(LocationServices);
		
		
		private com.prirevia.mobile.client.IClientApplication clientApplication;
		private com.prirevia.mobile.vm.VMOptions options;
		private com.prirevia.mobile.configuration.IConfiguration serverSettings;
		
		private ILocationProvider locationProvider;
		
		public LocationServices(IClientApplication clientApplication, VMOptions options, IEventManager eventManager)
		{
			this.clientApplication = clientApplication;
			this.options = options;
			// Registering here lets server-settings events rebuild the provider; until the first
			// such event serverSettings stays null.
			eventManager.addEventListener(this);
		}

		/// <summary> Returns true if GPS is supported by both the device and the server.</summary>
		public virtual bool showUseLocationUIOnOptionsPage()
		{
			return enabledOnServer() && clientApplication.locationServicesAreSupported();
		}
		
		/// <summary> Returns choice array and selection index for "Use location data *" UI field
		/// on the options page.  This choice array may be different from that returned
		/// by getLocationChoices() which is strictly related to the vmOptions.UseLocation
		/// field.
		/// 
		/// See MGO-0030234.
		/// 
		/// </summary>
		public virtual IntChoiceResponse getLocationChoices(IResourceManager res)
		{
			IntChoiceResponse answer = new IntChoiceResponse();
			// Selected indexes 0, 1 and 2 follow the order of the three choices built below; a
			// stored value outside the three constants leaves the default selectedIndex.
			if (showUseLocationUIOnOptionsPage())
			{
				int opts = options.UseLocation;
				switch (opts)
				{
					
					case CMLoginConstants.USE_LOCATION_NEVER:  answer.selectedIndex = 0; break;
					
					case CMLoginConstants.USE_LOCATION_ASK:  answer.selectedIndex = 1; break;
					
					case CMLoginConstants.USE_LOCATION_ALWAYS:  answer.selectedIndex = 2; break;
					}
				answer.choices = new IntChoice[]{new IntChoice(res.loadString("LOCATION_NEVER"), CMLoginConstants.USE_LOCATION_NEVER), new IntChoice(res.loadString("LOCATION_ASK"), CMLoginConstants.USE_LOCATION_ASK), new IntChoice(res.loadString("LOCATION_ALWAYS"), CMLoginConstants.USE_LOCATION_ALWAYS)};
			}
			else
			{
				// When location cannot be offered, the field shows a single choice mapped to the
				// Never value.
				answer.selectedIndex = 0;
				answer.choices = new IntChoice[]{new IntChoice(res.loadString("LOCATION_NO"), CMLoginConstants.USE_LOCATION_NEVER)};
			}
			return answer;
		}
		
		/// <summary> Returns choice array and selection index for "Keep GPS receiver on *" UI field
		/// on the options page.  This choice array may be different from that returned
		/// by getLocationChoices() which is strictly related to the vmOptions.UseLocation
		/// field.
		/// 
		/// See MGO-0030234 and MGO-0034450.
		/// 
		/// </summary>
		public virtual IntChoiceResponse getGPSAlwaysOnChoices(IResourceManager res)
		{
			IntChoiceResponse answer = new IntChoiceResponse();
			if (showUseLocationUIOnOptionsPage())
			{
				// Same layout as getLocationChoices, but driven by the GPSAlwaysOn option and its
				// own constants.
				int opts = options.GPSAlwaysOn;
				switch (opts)
				{
					case CMLoginConstants.GPS_ALWAYS_ON_NEVER:  answer.selectedIndex = 0; break;
					case CMLoginConstants.GPS_ALWAYS_ON_ASK:  answer.selectedIndex = 1; break;
					case CMLoginConstants.GPS_ALWAYS_ON_ALWAYS:  answer.selectedIndex = 2; break;
					}
				answer.choices = new IntChoice[]{new IntChoice(res.loadString("LOCATION_NEVER"), CMLoginConstants.GPS_ALWAYS_ON_NEVER), new IntChoice(res.loadString("LOCATION_ASK"), CMLoginConstants.GPS_ALWAYS_ON_ASK), new IntChoice(res.loadString("LOCATION_ALWAYS"), CMLoginConstants.GPS_ALWAYS_ON_ALWAYS)};
			}
			else
			{
				answer.selectedIndex = 0;
				answer.choices = new IntChoice[]{new IntChoice(res.loadString("LOCATION_NO"), CMLoginConstants.GPS_ALWAYS_ON_NEVER)};
			}
			return answer;
		}
		
		/// <summary> Re-initialize this service with fresh device/server data</summary>
		/// <param name="useLocation">One of the getClientSessionParameter * constants
		/// indicating whether Use Location setting is Never, Ask, or Always.
		/// </param>
		public virtual void  refreshState(int useLocation)
		{
			// 1. Are we on? Are we supposed to be on?
			// 2. Are we going to be on? Are we supposed to be on?
			// 3. Are we on? Are we supposed to be off?
			// 4. Are we going to be off? We're not supposed to be on.
			
			const int doNone = 0;
			const int doStop = 1;
			const int doStart = 2;
			
			int action = doNone;
			// Unknown values fall to the default branch and stop the provider, so only Ask and
			// Always can ever turn location on.
			switch (useLocation)
			{
				
				case CMLoginConstants.USE_LOCATION_NEVER:  action = doStop; break;
				
				case CMLoginConstants.USE_LOCATION_ASK:  action = doStart; break;
				
				case CMLoginConstants.USE_LOCATION_ALWAYS:  action = doStart; break;
				
				default:  action = doStop; break;
				}
			
			// check if the server and the device support GPS
			if (action == doStart)
			{
				if (!enabledOnServer())
				{
					action = doStop;
				}
				else if (!clientApplication.locationServicesAreSupported())
				{
					action = doStop;
				}
			}
			
			// 1 and 3
			if (Enabled)
			{
				// 3
				if (action == doStop)
				{
					locationProvider.stop();
					locationProvider = null;
				}
			}
				// 2 and 4
			else
			{
				// 2
				if (action == doStart)
				{
					locationProvider = clientApplication.createLocationProvider(serverSettings);
				}
			}
		}
		
		/// <summary> Adjust the specified request to include the user's
		/// most up to date location (if available).
		/// </summary>
		public virtual void  modify(com.prirevia.mobile.request.IServerRequest request)
		{
			if (locationProvider != null)
			{
				// The provider can outlive a change of the UseLocation option, so the option is
				// checked again before the request is marked.
				int loc = options.UseLocation;
				if (loc == CMLoginConstants.USE_LOCATION_ASK || loc == CMLoginConstants.USE_LOCATION_ALWAYS)
				{
					System.String avail = request.getArgument(CMUrlConstants.PARAM_LOCATION_AVAILABLE[0]);
					// A location-available flag already set by the caller is never overwritten.
					if (avail == null || avail.Length == 0)
					{
						// A request that already carries a longitude is left alone; the flag is
						// added only when neither argument is present.
						avail = request.getArgument(CMUrlConstants.PARAM_LOCATION_LONGITUDE[0]);
						if (avail == null || avail.Length == 0)
						{
							request.setArgument(CMUrlConstants.PARAM_LOCATION_AVAILABLE[0], "true");
						}
					}
				}
			}
		}
		
		/// <summary> Receive a new server settings from CM and recalculate whether location
		/// services should be on.
		/// </summary>
		public virtual void  onEvent(com.prirevia.mobile.event_Renamed.IEvent event_Renamed)
		{
			int code = event_Renamed.Code;
			switch (code)
			{
				// Only code 8, a server settings change, is handled; every other event is ignored.
				case IEvent_Fields.CODE_SETTINGS_CHANGED: 
					// event triggered by a change in the server settings
					serverSettings = (IConfiguration) event_Renamed.Argument;
					// Any running provider is stopped before refreshState runs, so refreshState
					// always sees Enabled as false and recreates the provider with the new server
					// settings when location is wanted.
					if (locationProvider != null)
					{
						locationProvider.stop();
						locationProvider = null;
					}
					try
					{
						refreshState(options.UseLocation);
					}
					catch (CMException e)
					{
                        if (VM.wouldLog(CLASS, VM.ERROR))
                        {
                            VM.log(CLASS, VM.ERROR, e);
                        }
					}
					break;
				
				default: 
					break;
				
			}
		}
		
		/// <summary> Indicates if the server is enabled to use GPS</summary>
		private bool enabledOnServer()
		{
			// The cookie property holds the list of services the server offers; a missing property
			// means location is off on the server.
			System.String moniker = options.getSessionCookieProperty(CMSessionCookie_Fields.AVAILABLE_SERVICE_MONIKERS);

			// now we have the list, just search to find if the location monkier is present
			return moniker != null && !(moniker.IndexOf(CMSessionCookie_Fields.LOCATION) == - 1);
		}
	}
}
