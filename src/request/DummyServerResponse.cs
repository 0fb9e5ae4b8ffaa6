/*
 * Implements IServerResponse around a single response code. Every other member returns a fixed
 * empty value (empty strings, zero length, no cookies, a null stream, no body match), and close
 * does nothing.
 */
using System.IO;

namespace com.prirevia.mobile.request
{
    public class DummyServerResponse : IServerResponse
    {
        private int responseCode;
        
        public DummyServerResponse(int responseCode)
        {
            this.responseCode = responseCode;
        }
        
        #region IServerResponse Members

        public virtual string AuthenticationDomain
        {
            get { return ""; }
        }

        public virtual int ContentLength
        {
            get { return 0; }
        }

        public virtual string ContentType
        {
            get { return ""; }
        }

        public virtual string[] Cookies
        {
            get { return new string[0]; }
        }

        public virtual Stream InputStream
        {
            // Returns no stream, so this response cannot be passed to a handler that reads a body.
            get { return null; }
        }

        public virtual int ResponseCode
        {
            get { return responseCode; }
        }

        public virtual void close()
        {
            // ignore
        }

        public virtual string getHeader(string header)
        {
            // Returns an empty string, not null, for every header name. A caller that tests a
            // header only against null will therefore go on to parse an empty value.
            return "";
        }

        public virtual bool responseBodyContains(string target)
        {
            return false;
        }
        
        #endregion
    }
}
