using com.prirevia.mobile.common;
using com.prirevia.mobile.request;
using com.prirevia.mobile.vm;

namespace com.prirevia.mobile.winmo.core
{
    internal class ServerRequestFactory : IServerRequestFactory
    {
        public ServerRequestFactory( VMOptions options, ICredentialPrompter credentialPrompter ) : base( options, credentialPrompter ) { }

        /// <summary>
        /// Every request type yields a ServerRequest; the type and address pass through unchecked.
        /// </summary>
        protected internal override IServerRequest create( int requestType, URI uri )
        {
            return new ServerRequest( requestType, uri );
        }
    }
}
