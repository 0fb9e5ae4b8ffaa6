using System;
using System.Collections;
using com.prirevia.mobile.vm;
using com.prirevia.mobile.common;
using com.prirevia.mobile.cam;
using com.prirevia.mobile.task;

namespace com.prirevia.mobile.request
{
    /// <summary> This class takes care of constructing a http request for
    /// a given request protocol and then exposes it using the 
    /// IServerRequest interface.
    /// </summary>
    public abstract class IServerRequest : ICancellable
    {
        /// <summary>
        /// Equals 3; the constants it combines are compile-time values, so declaring it before them
        /// is harmless.
        /// </summary>
        public static readonly int COPY_HEADERS_AND_BODY = COPY_HEADERS | COPY_BODY;
        private static readonly Type CLASS = typeof(IServerRequest);

        public const string COOKIE = "Cookie";
        public const string AUTHORIZATION = "Authorization";

        public const int COPY_HEADERS = 1;
        public const int COPY_BODY = 2;
        /// <summary>
        /// Flag for copy(URI, int): when set, the query stays in the URI instead of becoming
        /// arguments.
        /// </summary>
        public const int DO_NOT_MOVE_QUERY_INTO_BODY = 4;

        /// <summary>Contents of the request, alignment as arguments or post 
        /// parameters </summary>
        protected internal Hashtable /* <string, string> */ contents = Hashtable.Synchronized(new Hashtable());

        /// <summary>Headers of the request</summary>
        protected internal Hashtable /* <string, string> */ headers = Hashtable.Synchronized(new Hashtable());

        protected internal int requestType;
        protected internal URI uri;

        private CAMCookie cookie;

        /// <summary>
        /// Instantiates the instance.
        /// </summary>
        /// <param name="requestType">type of request i.e. GET, POST</param>
        /// <param name="uri">URI to request</param>
        public IServerRequest(int requestType, URI uri)
        {
            this.requestType = requestType;
            this.uri = uri;
        }

        /// <summary>
        /// Execute request and return server response.
        /// </summary>
        /// <returns>Server response object from the request executed.</returns>
        public abstract IServerResponse execute(VMOptions options, com.prirevia.mobile.common.ILogger logger);

        /// <summary>Make another request just like this one, but to a different server</summary>
        protected internal abstract IServerRequest create(int requestType, URI uri);

        /// <summary>ICancellable interface</summary>
        public abstract void cancel();

        /// <summary>Get or set the request method for this request object.</summary>
        public virtual int RequestMethod
        {
            get { return requestType; }
            set { requestType = value; }
        }

        /// <summary>
        /// False when no session cookie has been parsed from a Cookie header.
        /// </summary>
        public virtual bool AnonymousEnabled
        {
            get { return cookie != null && cookie.CamConfiguredForAnonymous; }
        }

        public virtual URI Uri
        {
            get { return uri; }
        }

        /// <summary>
        /// Length in characters of the arguments joined as key=value pairs with '&amp;', without
        /// encoding: a=1 and b=22 give "a=1&amp;b=22", length 8.
        /// </summary>
        public virtual int ContentLength
        {
            get
            {
                // would be much more efficient to add up the lengths of the strings,
                // but this is simpler to understand & maintain
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                bool firstTime = true;

                // A CMLinkedHashtable is walked through its own keys() enumerator; other tables
                // use their Keys.
                IEnumerator iter = contents is CMLinkedHashtable ? ((CMLinkedHashtable)contents).keys() : contents.Keys.GetEnumerator();
                while (iter.MoveNext())
                {
                    string key = (string)iter.Current;
                    string value_Renamed = (string)contents[key];

                    if (firstTime)
                        firstTime = false;
                    else
                        builder.Append('&');
                    builder.Append(key);
                    builder.Append('=');
                    builder.Append(value_Renamed);
                }
                return builder.ToString().Length;
            }
        }

        /// <summary>
        /// True once a Cookie header holding a non-empty cam_passport value has been set.
        /// </summary>
        public virtual bool hasSession()
        {
            return !(cookie == null);
        }

        /// <summary>Set a request argument.  For a POST request these arguments will 
        ///  be sent as POST parameters; for a GET request these arguments will be 
        ///  sent as GET arguments in the URL.
        /// </summary>
        public virtual void setArgument(System.String key, System.String value_Renamed)
        {
            if (contents is CMLinkedHashtable)
                ((CMLinkedHashtable)contents).put(key, value_Renamed);
            else
                contents[key] = value_Renamed;
        }
        public virtual void setArgument(System.String key, int value_Renamed)
        {
            if (contents is CMLinkedHashtable)
                ((CMLinkedHashtable)contents).put(key, Convert.ToString(value_Renamed));
            else
                contents[key] = Convert.ToString(value_Renamed);
        }
        /// <summary>Get a request argument</summary>
        public virtual System.String getArgument(System.String key)
        {
            return (System.String)contents[key];
        }
        /// <summary>Remove a request arguemnt.</summary>
        public virtual void removeArgument(System.String key)
        {
            if (contents is CMLinkedHashtable)
                ((CMLinkedHashtable)contents).remove(key);
            else
                contents.Remove(key);
        }

        /// <summary>Set a request header value.
        /// If the value is null or empty then the header is removed.
        /// </summary>
        public virtual void setHeader(System.String header, System.String value_Renamed)
        {
            // An empty or null value removes the header and leaves any parsed session cookie
            // unchanged.
            if (value_Renamed == null || value_Renamed.Length == 0)
            {
                if (headers is CMLinkedHashtable)
                    ((CMLinkedHashtable)headers).remove(header);
                else
                    headers.Remove(header);
                return;
            }
            // The header name is matched case-insensitively, since HTTP header names are
            // case-insensitive.
            if (header.ToUpper().Equals(COOKIE.ToUpper()))
            {
                // The session is parsed only when the value holds both the session cookie name and
                // cam_passport=. For "cam_passport=abc; x=1" the value taken is "abc", ending at
                // the next ';' or at the end of the string.
                int start = value_Renamed.IndexOf("cam_passport=");

                if (value_Renamed.IndexOf(CMSessionCookie_Fields.COOKIE_NAME) >= 0 && start >= 0)
                {
                    int end = value_Renamed.IndexOf(';', start);
                    if (end < 0)
                        end = value_Renamed.Length;
                    string cookieString = value_Renamed.Substring(start + "cam_passport=".Length,
                                                                  end - (start + "cam_passport=".Length));
                    // An empty cam_passport value leaves the earlier cookie in place, but the
                    // header is still stored below.
                    if (cookieString.Length > 0)
                        cookie = new CAMCookie(cookieString);
                }
            }
            // Cookie headers are stored as given, in addition to the parsed session.
            if (headers is CMLinkedHashtable)
                ((CMLinkedHashtable)headers).put(header, value_Renamed);
            else
                headers[header] = value_Renamed;
        }

        /// <summary>Convert a server request object into a server request string</summary>
        public override System.String ToString()
        {
            System.Text.StringBuilder s = new System.Text.StringBuilder();
            s.Append("RIM server request URL '");
            s.Append(uri.ToString());
            s.Append("', content ");
            s.Append("[");
            System.String prefix = "";
            IEnumerator iter = contents is CMLinkedHashtable ? ((CMLinkedHashtable)contents).keys() : contents.Keys.GetEnumerator();
            while (iter.MoveNext())
            {
                System.String key = (System.String)iter.Current;
                System.String value_Renamed = (System.String)contents[key];
                s.Append(prefix);
                s.Append(key);
                s.Append("=");
                if (value_Renamed != null)
                    s.Append(value_Renamed);
                prefix = ", ";
            }
            s.Append("]");

            // dump the headers
            s.Append("', headers ");
            s.Append("[");
            prefix = "";
            iter = headers is CMLinkedHashtable ? ((CMLinkedHashtable)headers).keys() : headers.Keys.GetEnumerator();

            while (iter.MoveNext())
            {
                System.String key = (System.String)iter.Current;
                System.String value_Renamed = (System.String)headers[key];
                s.Append(prefix);
                s.Append(key);
                s.Append("=");
                if (value_Renamed != null)
                    s.Append(value_Renamed);
                prefix = ", ";
            }
            s.Append("]");
            return s.ToString();
        }

        /// <summary>Copy this request, preserving headers, content, and URI</summary>
        public virtual IServerRequest copy()
        {
            // Headers go through setHeader so the clone parses its own session cookie from a
            // Cookie header.
            IServerRequest clone = create(this.requestType, this.uri);
            IEnumerator iter = contents is CMLinkedHashtable ? ((CMLinkedHashtable)contents).keys() : contents.Keys.GetEnumerator();
            while (iter.MoveNext())
            {
                string key = (string)iter.Current;
                string value_Renamed = (string)contents[key];
                if (clone.contents is CMLinkedHashtable)
                    ((CMLinkedHashtable)clone.contents).put(key, value_Renamed);
                else
                    clone.contents[key] = value_Renamed;
            }

            iter = headers is CMLinkedHashtable ? ((CMLinkedHashtable)headers).keys() : headers.Keys.GetEnumerator();
            while (iter.MoveNext())
            {
                string header = (string)iter.Current;
                string value_Renamed = (string)headers[header];
                clone.setHeader(header, value_Renamed);
            }
            return clone;
        }

        /// <summary>Copy this request, with the given URI</summary>
        public virtual IServerRequest copy(URI originalUri, int flags)
        {
            // build the new server request
            URI uriCopy = originalUri.copy();
            if ((flags & DO_NOT_MOVE_QUERY_INTO_BODY) == 0)
                uriCopy.Query = "";
            IServerRequest clone = create(requestType, uriCopy);

            // reload arguments into new server request
            if ((flags & DO_NOT_MOVE_QUERY_INTO_BODY) == 0)
            {
                System.String query = originalUri.Query;
                if (query != null && query.Length > 0)
                {
                    System.String[] nameValuePairs = CMStringHelper.split(query, '&', false);
                    for (int i = 0; i < nameValuePairs.Length; i++)
                    {
                        int equals = nameValuePairs[i].IndexOf('=');
                        // Pairs with no '=' or an empty name are dropped: "a=1&b&=2" yields only
                        // a=1.
                        if (equals > 0)
                            clone.setArgument(nameValuePairs[i].Substring(0, equals), nameValuePairs[i].Substring(equals + 1, nameValuePairs[i].Length - (equals + 1)));
                    }
                }
            }

            // The body is copied after the query arguments, so a body argument replaces a query
            // argument with the same name.
            if ((flags & COPY_BODY) != 0)
            {
                // reload content into new server request
                IEnumerator iter = contents is CMLinkedHashtable ? ((CMLinkedHashtable)contents).keys() : contents.Keys.GetEnumerator();
                while (iter.MoveNext())
                {
                    System.String key = (System.String)iter.Current;
                    System.String value_Renamed = (System.String)contents[key];
                    if (clone.contents is CMLinkedHashtable)
                        ((CMLinkedHashtable)clone.contents).put(key, value_Renamed);
                    else
                        clone.contents[key] = value_Renamed;
                }
            }

            // reload headers into new server request
            if ((flags & COPY_HEADERS) != 0)
            {
                IEnumerator iter = headers is CMLinkedHashtable ? ((CMLinkedHashtable)headers).keys() : headers.Keys.GetEnumerator();
                while (iter.MoveNext())
                {
                    System.String header = (System.String)iter.Current;
                    System.String value_Renamed = (System.String)headers[header];
                    clone.setHeader(header, value_Renamed);
                }
            }
            return clone;
        }
    }
}
