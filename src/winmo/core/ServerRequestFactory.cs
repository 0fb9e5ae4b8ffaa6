/*
 * Every request creation first checks that the device is online, throwing CMException with
 * ERROR_DEVICE_IS_OFFLINE if not, and only then delegates to the base factory. The create override
 * supplies the concrete ServerRequest built from a request type and URI.
 */
using com.prirevia.mobile.common;
using com.prirevia.mobile.request;
using com.prirevia.mobile.vm;

namespace com.prirevia.mobile.winmo.core
{
    internal class ServerRequestFactory : IServerRequestFactory
    {
        public ServerRequestFactory( VMOptions options, ICredentialPrompter credentialPrompter ) : base( options, credentialPrompter ) { }

        /// <summary>
        /// While WINMOSystem reports offline, as the demo inbox forces it, no request is made.
        /// </summary>
        public override IServerRequest createServerRequest( int requestType )
        {
            checkOnline();
            return base.createServerRequest( requestType );
        }

        /// <summary>
        /// The offline check runs before the path reaches the base, so no request is built while
        /// offline.
        /// </summary>
        public override IServerRequest createServerRequest( string path, int requestType )
        {
            checkOnline();
            return base.createServerRequest( path, requestType );
        }

        /// <summary>
        /// Queries WINMOSystem.Instance on every call without caching, so a change in online state
        /// applies from the next request.
        /// </summary>
        private static void checkOnline()
        {
            if ( !WINMOSystem.Instance.isOnline() )
                throw new CMException( CMErrors.ERROR_DEVICE_IS_OFFLINE );
        }

        /// <summary>
        /// Builds the concrete request directly and does no online check of its own.
        /// </summary>
        protected internal override IServerRequest create( int requestType, URI uri )
        {
            return new ServerRequest( requestType, uri );
        }
    }
}
