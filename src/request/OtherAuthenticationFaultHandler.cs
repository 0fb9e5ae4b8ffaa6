using System;
using com.prirevia.mobile.common;
using com.prirevia.mobile.vm;
using Type = System.Type;

namespace com.prirevia.mobile.request
{
    /// <summary>
    /// This class is designed to handle unknown authetication protocols.
    ///   The only known protocol is "Basic".
    /// All other protocols: "Digest", "Negotiate", "NTLM", etc. are not supported
    /// and when found in HTTP 401/Authenticate header response result in this
    /// handler taking action.
    /// This class may be specialized to report exceptions depending on the operational
    /// context of the application.
    /// </summary>
    public class OtherAuthenticationFaultHandler : IRecoverableResponseHandler
    {
        private static readonly Type CLASS = typeof (OtherAuthenticationFaultHandler);

        /// <summary>
        /// Enables this class to detect when a server uses HTTP authentication
        /// other than "Basic".
        /// </summary>
        /// <param name="response"> The response parsed from the backend server. </param>
        public virtual bool canHandle(IServerResponse response)
        {
            // Only 401 responses are considered; every other status returns false.
            if (response.ResponseCode == 401)
            {
                string authProtocol = response.getHeader(CMUrlConstants.HEADER_AUTHENTICATE);
                // A missing header, or any scheme not starting with "basic" in any letter case, is
                // handled here. Values like "Basic realm=..." are left to other handlers.
                if ((null == authProtocol) || (!authProtocol.ToLower().StartsWith("basic")))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Handles unknown authentication protocols by issuing a trace and raising a
        /// CMException.  This class is a reference class inteded to be overridden
        /// by customers to handle the exception according to their own environment.
        /// </summary>
        /// <param name="originalRequest"> The original request as made by the client. </param>
        /// <param name="request"> The property prepared new request. </param>
        /// <param name="response"> The HTTP response from the server. </param>
        /// <param name="taskMonitor"> Status interface to display progress being made. </param>
        /// <returns> The new request with the requested changes set so it can be retried.
        ///         if null is returned, the request will not be retried. </returns>
        /// <exception cref="CMException">    in this reference version. </exception>
        public virtual IServerRequest handle(IServerRequest originalRequest, IServerRequest request, IServerResponse response, com.prirevia.mobile.task.ITaskMonitor taskMonitor)
        {
            // This reference version never returns a request. It always throws, so the request is
            // not retried.
            string authenticateString = response.getHeader(CMUrlConstants.HEADER_AUTHENTICATE);
            if (null == authenticateString)
            {
                // Placeholder so the log line and the error argument always have text.
                authenticateString = "(unknown)";
            }

            // here's where to tell the application that we don't support this auth protocol.
            if (VM.wouldLog(CLASS, VM.ERROR))
            {
                VM.log(CLASS, VM.ERROR, "unsupported HTTP authenticate protocol: " + authenticateString);
            }

            // for now - raise the exception.
            throw new CMException(CMErrors.SERVER_UNSUPPORTED_AUTHENTICATION, new string[]{authenticateString});
        }
    }
}
