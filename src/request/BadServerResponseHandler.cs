namespace com.prirevia.mobile.request
{
	using System;
	using com.prirevia.mobile.common;
	using com.prirevia.mobile.task;
	using com.prirevia.mobile.vm;
	
	/// <summary>
	/// BadServerResponseHandler class is a extension of the ServerResponseHandler
	/// interface, which is responsible for prompting for a new server URL if the
	/// server is unavailable.
	/// </summary>
	public class BadServerResponseHandler:IRecoverableResponseHandler
	{
		private static readonly Type CLASS = typeof(BadServerResponseHandler);
		private VMOptions options;
		private ICredentialPrompter credentialPrompter;
		
		/// <summary>
		/// default constructor
		/// </summary>
		/// <param name="options">client options
		/// </param>
		/// <param name="credentialPrompter">prompter object</param>
		public BadServerResponseHandler(VMOptions options, ICredentialPrompter credentialPrompter)
		{
			this.options = options;
			this.credentialPrompter = credentialPrompter;
		}
		
		public virtual bool canHandle(IServerResponse response)
		{
			// Without a prompter no new server address can be asked for, so this handler declines
			// every response.
			if (credentialPrompter == null)
				return false;
			// Only these client-side and gateway statuses are read as an unreachable or wrong
			// server address; all other codes go to other handlers.
			switch (response.ResponseCode)
			{
				
				case com.prirevia.mobile.common.IServerResponse_Fields.BAD_REQUEST:
				
				case com.prirevia.mobile.common.IServerResponse_Fields.NOT_FOUND:
				
				case com.prirevia.mobile.common.IServerResponse_Fields.METHOD_NOT_ALLOWED:
				
				case com.prirevia.mobile.common.IServerResponse_Fields.BAD_GATEWAY:
				
				case com.prirevia.mobile.common.IServerResponse_Fields.GONE:
					return true;
				
				default: 
					return false;
				
			}
		}
		
		/// <summary>
		/// Try to resolve the error, and return a request allowing our client to try again
		/// If it can not be resolved, throw an exception that the server sent back.
		/// </summary>
		/// <param name="originalRequest">latest request </param>
		/// <param name="request">also latest request </param>
		/// <param name="response">server response
		/// </param>
		public virtual IServerRequest handle(IServerRequest originalRequest, IServerRequest request, IServerResponse response, ITaskMonitor taskMonitor)
		{
			if (VM.wouldLog(CLASS, VM.INFO))
			{
				// The original request and the response are both dereferenced here, before the
				// null check on the response further down.
				VM.log(CLASS, VM.INFO, "BadServerResponseHandler.handle: " + originalRequest.ToString());
			}
			
			if (VM.wouldLog(CLASS, VM.INFO))
			{
				VM.log(CLASS, VM.INFO, "BadServerResponseHandler.handle responseCode: " + response.ResponseCode);
			}
			
			// 1156: URL unreachable message
			Exception cause;
			if (response != null)
			{
				if (VM.wouldLog(CLASS, VM.WARN))
				{
					VM.log(CLASS, VM.WARN, "received HTTP response: " + response.ResponseCode);
				}
				cause = new CMException(CMErrors.SERVER_BAD_HTTP_RESPONSE_CODE, new System.String[]{System.Convert.ToString(response.ResponseCode)});
			}
			else
				cause = new CMException(CMErrors.SERVER_BAD_HTTP_RESPONSE_CODE, new System.String[]{"404"});
			
			String serverUrl;
			while (true)
			{
				// The loop ends only by returning a request or by an exception, so a cancelled
				// task is the one way out besides entering an address that options accept.
				taskMonitor.throwIfCancelled();
				if (VM.wouldLog(CLASS, VM.INFO))
				{
					VM.log(CLASS, VM.INFO, "BadServerResponseHandler.handle: calling promptServerUrl");
				}
				serverUrl = credentialPrompter.promptServerUrl(options.getServerUrl(), cause);
				try
				{
					// If the address is rejected or the save fails, the exception becomes the
					// cause shown in the next prompt and the user is asked again.
					options.setServerUrl(serverUrl, true);
					options.save();
					// The retry copies the failed request, not the original one, with headers and
					// body, aimed at the newly effective server address.
					IServerRequest newOrg = request.copy(options.EffectiveServerUri, IServerRequest.COPY_HEADERS_AND_BODY);
					return newOrg;
				}
				catch (CMException e)
				{
					cause = e;
					// continue prompting loop
				}
			}
		}
	}
}
