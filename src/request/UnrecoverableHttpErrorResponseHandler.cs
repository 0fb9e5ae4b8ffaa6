/*
 * Turns HTTP 403 and 413 server responses into CMException errors instead of a request to retry.
 * canHandle accepts only those two codes. handle logs the code at info level when that is enabled
 * and then throws the matching error, so it never returns a request.
 */
using System;
using com.prirevia.mobile.common;
using com.prirevia.mobile.task;
using com.prirevia.mobile.vm;

namespace com.prirevia.mobile.request
{
	public class UnrecoverableHttpErrorResponseHandler : IRecoverableResponseHandler
	{
		private static readonly Type CLASS = typeof(BadServerResponseHandler);

		public virtual bool canHandle(IServerResponse response)
		{
			int code = response.ResponseCode;
			if (code == 403 || code == 413)
			{
				return true;
			}
			return false;
		}

		public virtual IServerRequest handle(IServerRequest originalRequest, IServerRequest request, IServerResponse response, ITaskMonitor taskMonitor)
		{

			switch (response.ResponseCode)
			{

				case 403 : 
					if (VM.wouldLog(CLASS, VM.INFO))
					{
						VM.log(CLASS, VM.INFO, "received HTTP 403 FORBIDDEN response");
					}
					
					throw new CMException(CMException.ERROR_HTTP_403_FORBIDDEN);
					
				case 413 : 
					if (VM.wouldLog(CLASS, VM.INFO))
					{
						VM.log(CLASS, VM.INFO, "received HTTP 413 TOO LARGE response");
					}
					
					throw new CMException(CMException.ERROR_HTTP_413_TOO_LARGE_RESPONSE);
					
				// Any other code means handle was reached without canHandle accepting the
				// response, and that is reported as an internal error.
				default : 
					throw new CMException(CMException.ERROR_BUG, "internal error, handler received invalid response");
					
			}			
		}
	}
}
