/*
 * Recovers from HTTP 301 and 302 responses by building a follow-up request. canHandle accepts
 * exactly those two codes. handle reads the Location header, resolves it through the options
 * object and returns a copy of the current request aimed at that location.
 */
namespace com.prirevia.mobile.request {
    public class HttpRedirectResponseHandler : IRecoverableResponseHandler {
        private static readonly System.Type CLASS = typeof(BadServerResponseHandler);
        private  com.prirevia.mobile.vm.VMOptions options;
        
        /// <summary>
        /// Initialize with an options object which is scoped just the way we want.
        /// </summary>
        public HttpRedirectResponseHandler(com.prirevia.mobile.vm.VMOptions options) 
        {
            this.options = options;
        }
        
        public virtual bool canHandle(IServerResponse response) 
        {
            switch (response.ResponseCode) {
                case 301: 
                case 302: 
                    return true;                

                default: 
                    return false;
            }
        }

        public virtual IServerRequest handle(IServerRequest originalRequest, IServerRequest request, IServerResponse response, com.prirevia.mobile.task.ITaskMonitor taskMonitor) 
        {
            System.String h = response.getHeader(com.prirevia.mobile.common.CMUrlConstants.HEADER_LOCATION);
            // A redirect with no usable Location cannot be followed, so it fails with the response
            // code as the error argument.
            if (h == null || h.Length == 0) {
                throw new com.prirevia.mobile.common.CMException(com.prirevia.mobile.common.CMErrors.SERVER_BAD_HTTP_RESPONSE_CODE, new System.String[]{System.Convert.ToString(response.ResponseCode)}, "no 'Location' header provided");
            }

            URI location = this.options.effectiveServerUrlFollowRedirect(h);

            IServerRequest newRequest = request.copy(location, 1);
            // The copy is always sent as GET, whatever method the redirected request used.
            newRequest.RequestMethod = IServerRequestFactory.REQUEST_TYPE_GET;
            return newRequest;
        }
    }
}
