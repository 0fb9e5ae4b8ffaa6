namespace com.prirevia.mobile.request
{
	using System;
    using System.IO;
    using System.Xml;
    using CMException = com.prirevia.mobile.common.CMException;
    using CMErrors = com.prirevia.mobile.common.CMErrors;
    using CMStringHelper = com.prirevia.mobile.common.CMStringHelper;
	using ICMXMLParserFactory = com.prirevia.mobile.common.ICMXMLParserFactory;
	using IXMLParser = com.prirevia.mobile.xml.IXMLParser;
    using XMLFailureResponseHandler = com.prirevia.mobile.xml.XMLFailureResponseHandler;
    using XMLHelper = com.prirevia.mobile.xml.XMLHelper;
    using IThreadMonitor = com.prirevia.mobile.task.ITaskMonitor;

	public class MobXmlFailureResponseHandler : IRecoverableResponseHandler
	{
		public MobXmlFailureResponseHandler(ICMXMLParserFactory xmlParserFactory)
		{
			InitBlock();
			this.xmlParserFactory = xmlParserFactory;
			xmlResponseHandler = new XMLFailureResponseHandler();
		}
		public virtual bool canHandle(IServerResponse response)
		{
			// Takes a response only when the status is 200, the content type is exactly text/xml
			// (case aside, so a charset suffix fails), and the body contains SIGNATURE.
			if (response.ResponseCode == 200 && response.ContentType.ToUpper().Equals("text/xml".ToUpper()) && response.responseBodyContains(SIGNATURE))
				return true;
			return false;
		}
		
		/// <summary> Handle the failure response.
		/// 
		/// </summary>
		/// <param name="originalRequest">
		/// The original request that was
		/// submitted.
		/// 
		/// </param>
		/// <param name="request">The request that resulted in the response which is to be
		/// handled.
		/// 
		/// </param>
		/// <param name="response">The response that came back in reply to the request.
		/// 
		/// </param>
		/// <param name="taskMonitor">The task monitor which is used to track the handling of
		/// the response.
		/// 
		/// </param>
		/// <returns> A new {@link Request} object to further refine the next
		/// request to be submitted to the server, or null to indicate
		/// that no more requests are needed.</returns>
		public virtual IServerRequest handle(IServerRequest originalRequest, IServerRequest request, IServerResponse response, IThreadMonitor taskMonitor)
		{
            try
            {
                IXMLParser xmlParser = xmlParserFactory.create();
                xmlResponseHandler.doParse(xmlParser, response.InputStream);
                // A success document means this handler was chosen wrongly, so it is reported as
                // an invalid response.
                if (xmlResponseHandler.success())
                    throw new CMException(CMErrors.SERVER_INVALID_RESPONSE, "failure response handler was mistakenly given a successful response");
                
                // On an authentication failure a copy of the request is returned with the logon
                // action set, so the caller submits it again. The request passed in is left as it
                // was.
                if (xmlResponseHandler.ErrorCode == CMErrors.SERVER_AUTHENTICATION_FAILED)
                {
                    IServerRequest newRequest = request.copy();
                    newRequest.setArgument("h_CAM_action", "logonAs");
                    return newRequest;
                }
                
                // Every other failure is raised with the server's own code, parameters and
                // details.
                throw new CMException(xmlResponseHandler.ErrorCode, xmlResponseHandler.ErrorParams, xmlResponseHandler.ErrorDetails);
            }
            catch (XmlException ex)
            {
                // Parse and read errors both become SERVER_INVALID_RESPONSE. CMExceptions thrown
                // inside the try pass through unchanged.
                throw new CMException(CMErrors.SERVER_INVALID_RESPONSE, ex);
            }
            catch (System.IO.IOException ex)
            {
                throw new CMException(CMErrors.SERVER_INVALID_RESPONSE, ex);
            }
		}
		private void  InitBlock()
		{
			// Matched as literal text, so attribute spacing and quoting in the body must be
			// exactly this.
			SIGNATURE = "<response status=\"failure\">";
		}
		private String SIGNATURE;
		private ICMXMLParserFactory xmlParserFactory;
		private XMLFailureResponseHandler xmlResponseHandler;
	}
}
