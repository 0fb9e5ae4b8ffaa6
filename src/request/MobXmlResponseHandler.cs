/*
 * Handles a successful XML reply from the server. It parses the body with a fresh parser, then
 * passes settings, the delay before the next call and an S2 inbox set on to the listener. Parse
 * failures, XML errors and IO errors all surface as CMException with SERVER_INVALID_RESPONSE.
 */
using System;
using System.IO;
using System.Xml;
using com.prirevia.mobile.common;
using com.prirevia.mobile.event_Renamed;
using com.prirevia.mobile.logging;
using com.prirevia.mobile.configuration;
using com.prirevia.mobile.task;
using com.prirevia.mobile.vm;
using com.prirevia.mobile.xml;

namespace com.prirevia.mobile.request {
	public class MobXmlResponseHandler : IRecoverableResponseHandler {
		private static readonly Type CLASS = typeof(MobXmlResponseHandler);
		public static readonly String SIGNATURE = "<response status=\"success\">";
		private ICMXMLParserFactory xmlParserFactory;
		private XMLResponseHandler xmlResponseHandler;
		private IServerResponseListener serverResponseListener;
		public MobXmlResponseHandler(IServerResponseListener serverResponseListener, ICMXMLParserFactory xmlParserFactory, XMLResponseHandler xmlResponseHandler) {
			this.xmlParserFactory = xmlParserFactory;
			this.xmlResponseHandler = xmlResponseHandler;
			this.serverResponseListener = serverResponseListener;
		}
		public virtual bool canHandle(IServerResponse response) {
			// SIGNATURE is searched for as one fixed piece of text, so the body must carry the
			// response element written exactly that way, with the same spacing and double quotes.
			if (response.ResponseCode == 200 && response.ContentType.ToUpper().Equals("text/xml".ToUpper()) && response.responseBodyContains(SIGNATURE)) {
				return true;
			} else {
				return false;
			}
		}
		public virtual IServerRequest handle(IServerRequest originalRequest, IServerRequest request, IServerResponse response, ITaskMonitor taskMonitor) {
			try {
				IXMLParser xmlParser = xmlParserFactory.create();
				xmlResponseHandler.doParse(xmlParser, response.InputStream);
				// A parse that finishes without success is treated the same as malformed XML.
				if (!xmlResponseHandler.success()) {
					if (VM.wouldLog(CLASS, VM.SEVERITY_DEBUG)) {
						VM.log(CLASS, VM.SEVERITY_DEBUG, "problem parsing response");
					}
					throw new CMException(CMErrors.SERVER_INVALID_RESPONSE, "failed to parse response");
				}
				// Each value is forwarded only when present: settings when not null, the next call
				// when above zero, the inbox when not null. Otherwise that listener setter is
				// never called.
				System.Collections.Hashtable settings = xmlResponseHandler.Settings;
				if (settings != null) {
					serverResponseListener.Settings = new HashtableConfiguration(settings);
				}
				int nextCallInSeconds = xmlResponseHandler.nextCallInSeconds();
				if (nextCallInSeconds > 0) {
					serverResponseListener.NextCall = nextCallInSeconds;
				}
				CMIntSet s2Inbox = xmlResponseHandler.S2Inbox;
				if (s2Inbox != null) {
					serverResponseListener.S2Inbox = s2Inbox;
				}
				// Returns null, whereas the location handler returns a request copy.
				return null;
			} catch (XmlException e) {
				throw new CMException(CMErrors.SERVER_INVALID_RESPONSE, e);
			} catch (System.IO.IOException e) {
				throw new CMException(CMErrors.SERVER_INVALID_RESPONSE, e);
			}
		}
	}
}
