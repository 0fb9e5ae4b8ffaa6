/*
 * Parses URI strings into a scheme, host, port, normalized path segments with leading and trailing
 * slash flags, and a query, then rebuilds, copies, extends and compares them; followRedirect
 * resolves a redirect URI against the current one in place. parseURI walks the input one character
 * at a time through a small state machine, handing each finished path segment to
 * _handlePathElement, which folds "." and ".." as it goes. PromptHandler is a response handler
 * that is asked canHandle first and then handle: it recognizes prompt responses, inflates
 * compressed ones, parses them and asks the prompter for answers. The answers build up in a
 * Conversation kept across calls. handle then returns a copy of the request carrying those
 * answers, either inline or, when they are too large, as compressed Base64 chunks uploaded through
 * the proxy and referenced by a temporary store id.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using com.prirevia.mobile.request;
using System.Collections;
using com.prirevia.mobile.prompts;
using com.prirevia.mobile.common;
using com.prirevia.mobile.xml;
using com.prirevia.mobile.task;

namespace com.prirevia.mobile.request
{
    /// <summary>
    /// Instances come only from parseURI and copy, since the constructor is private; a default port
    /// of 80 is assumed and left out again by ToString.
    /// </summary>
    public class URI
    {
        public virtual string Scheme
        {
            get { return scheme; }
        }

        public virtual string Host
        {
            get { return host; }
            set { this.host = value; }
        }

        public virtual int Port
        {
            get { return port; }
        }

        /// <summary>
        /// Rebuilt from the segment array on every read: an optional "/", the segments joined by
        /// "/", then "/" if trailingSlash is set and paths is non-null; for example leadingSlash,
        /// {"a","b"} and trailingSlash give "/a/b/".
        /// </summary>
        public virtual string Path
        {
            get
            {
                StringBuilder path = new StringBuilder();
                if (leadingSlash)
                    path.Append("/");
                if (paths != null)
                {
                    bool first = true;
                    for (int i = 0; i < paths.Length; i++)
                    {
                        if (first)
                            first = false;
                        else
                            path.Append("/");
                        path.Append(paths[i]);
                    }
                    if (trailingSlash)
                        path.Append("/");
                }
                return path.ToString();
            }
        }

        public virtual string Query
        {
            get { return query; }
            set { this.query = value; }
        }

        /// <summary>
        /// Builds a new table on each read by splitting the query on '&amp;' and each pair at its
        /// first '=', so "a=1&amp;b=x=y" gives a="1" and b="x=y". Pairs without '=' or starting
        /// with '=' are dropped, later duplicate keys overwrite earlier ones, and a null query
        /// gives null.
        /// </summary>
        public virtual System.Collections.Hashtable Arguments
        {
            get
            {
                if (query == null)
                    return null;
                String[] pairs = CMStringHelper.split(query, '&', false);
                System.Collections.Hashtable retval = Hashtable.Synchronized(new System.Collections.Hashtable());
                for (int i = 0; i < pairs.Length; i++)
                {
                    int equal = pairs[i].IndexOf('=');
                    if (equal > 0)
                    {
                        if (retval is com.prirevia.mobile.common.CMLinkedHashtable)
                        {
                            ((com.prirevia.mobile.common.CMLinkedHashtable)retval).put(pairs[i].Substring(0, equal), pairs[i].Substring(equal + 1, pairs[i].Length - (equal + 1)));
                        }
                        else
                            retval[pairs[i].Substring(0, equal)] = pairs[i].Substring(equal + 1, pairs[i].Length - (equal + 1));
                    }
                }

                return retval;
            }
        }

        /// <summary>
        /// Parser states for parseURI; the start state is the only one in which letters may still
        /// turn out to be a scheme.
        /// </summary>
        public const Int32 SCHEME_OR_HOST_OR_PATH_OR_QUERY = 0;
        public const Int32 HOST_OR_PATH_2 = 3;
        public const Int32 HOST = 4;
        public const Int32 PORT = 5;
        public const Int32 PATH = 6;
        public const Int32 QUERY = 7;
        public const Int32 HOST_OR_PATH_1 = 8;

        private string scheme = "";
        private string host = "";
        private string query = "";

        /// <summary>
        /// Path segments without slashes, already normalized by _handlePathElement; this stays null
        /// for a URI returned for null or empty input.
        /// </summary>
        private string[] paths;
        private int port = 80;//80 is the default port.
        /// <summary>
        /// leadingSlash marks a rooted path and trailingSlash a path ending in "/"; the Path getter
        /// uses both to rebuild the text.
        /// </summary>
        private bool leadingSlash;
        private bool trailingSlash;

        private Type CLASS;
        private void InitBlock()
        {
            CLASS = typeof(URI);
        }
        /// <summary>
        /// Only parseURI and copy create instances, so every field is set from parsed input or
        /// copied from another URI.
        /// </summary>
        private URI()
        {
            InitBlock();
        }

        /// <summary>
        /// Adds one finished segment to the list: empty segments and "." are dropped, while ".."
        /// removes the previous segment unless the list is empty or already ends in "..", in which
        /// case it is kept. So "a/b/../c" gives [a, c] and "../x" gives [.., x]. Callers assign the
        /// returned empty builder to restart the next segment.
        /// </summary>
        private static StringBuilder _handlePathElement(URI response, StringBuilder pathElement, System.Collections.ArrayList pathElements)
        {
            string pathElementString = pathElement.ToString();
            if (pathElementString.Length > 0 && !pathElementString.Equals("."))
            {
                if (pathElementString.Equals(".."))
                {
                    if (pathElements.Count > 0 && !((String)pathElements[pathElements.Count - 1]).Equals(".."))
                    {
                        pathElements.RemoveAt(pathElements.Count - 1);
                    }
                    else
                    {
                        pathElements.Add(pathElementString);
                    }
                }
                else
                {
                    pathElements.Add(pathElementString);
                }
            }
            return new StringBuilder();
        }

        /// <summary>
        /// With gateway set, the first '/' after a path segment starts the query and '?' is an
        /// ordinary path character; otherwise '?' starts it. For example, in gateway mode
        /// "/cgi/a/b" gives path [cgi] and query "a/b". Malformed input throws CMException with
        /// MALFORMED_URL.
        /// </summary>
        public static URI parseURI(string uri, bool gateway)
        {
            if (uri == null || uri.Length == 0)
                return new URI();
            char[] chars = uri.ToCharArray();
            URI response = new URI();
            int state = URI.SCHEME_OR_HOST_OR_PATH_OR_QUERY;
            StringBuilder builder = new StringBuilder();
            System.Collections.ArrayList pathElements = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(10));
            for (int i = 0; i < chars.Length; i++)
            {
                switch (state)
                {
                    case URI.SCHEME_OR_HOST_OR_PATH_OR_QUERY:
                        if (chars[i] == ':')
                        {
                            response.scheme = builder.ToString();
                            builder = new StringBuilder();
                            state = URI.HOST_OR_PATH_1;
                        }
                        else if (chars[i] == '/')
                        {
                            String str = builder.ToString();
                            if (str.Length == 0)
                            {
                                response.leadingSlash = true;
                            }
                            else
                            {
                                pathElements.Add(str);
                            }
                            // trailingSlash is set for now and cleared by the PATH state as soon
                            // as a character other than '.' follows.
                            response.trailingSlash = true;

                            builder = new StringBuilder();

                            state = URI.PATH;
                        }
                        else if (isAlpha(chars[i]))
                        {
                            builder.Append(chars[i]);
                        }
                        else if (chars[i] == '?')
                        {
                            builder = _handlePathElement(response, builder, pathElements);
                            state = URI.QUERY;

                            continue;
                        }
                        else
                        {
                            builder.Append(chars[i]);
                            state = URI.PATH;
                        }
                        break;

                    // After "scheme:" only '/' or '?' may follow; "mailto:x" throws.
                    case URI.HOST_OR_PATH_1:
                        if (chars[i] == '/')
                        {
                            state = URI.HOST_OR_PATH_2;
                        }
                        else if (chars[i] == '?')
                        {
                            builder = _handlePathElement(response, builder, pathElements);
                            state = URI.QUERY;

                            continue;
                        }
                        else
                        {
                            throw new CMException(CMErrors.MALFORMED_URL, uri);
                        }
                        break;

                    case URI.HOST_OR_PATH_2:
                        if (chars[i] == '/')
                        {
                            state = URI.HOST;
                        }
                        else
                        {
                            response.leadingSlash = true;
                            state = URI.PATH;
                        }
                        break;

                    // The host runs until ':' (port), '/' (rooted path) or the end of input; a '?'
                    // straight after the host is rejected as malformed.
                    case URI.HOST:
                        if (chars[i] == ':')
                        {
                            response.host = builder.ToString();
                            builder = new StringBuilder();
                            state = URI.PORT;
                        }
                        else if (chars[i] == '/')
                        {
                            response.host = builder.ToString();
                            builder = new StringBuilder();
                            response.leadingSlash = true;
                            state = URI.PATH;
                        }
                        else if (chars[i] == '?')
                        {
                            throw new CMException(CMErrors.MALFORMED_URL, uri);
                        }
                        else
                        {
                            builder.Append(chars[i]);
                        }
                        break;

                    case URI.PORT:
                        if (isNumeric(chars[i]))
                        {
                            builder.Append(chars[i]);
                        }
                        else if (chars[i] == '/')
                        {
                            try
                            {
                                response.port = (int)Int32.Parse(builder.ToString());
                            }
                            catch (FormatException)
                            {
                                throw new CMException(CMErrors.MALFORMED_URL, uri);
                            }
                            response.leadingSlash = true;
                            builder = new StringBuilder();
                            state = URI.PATH;
                        }
                        else
                        {
                            throw new CMException(CMErrors.MALFORMED_URL, uri);
                        }
                        break;

                    case URI.PATH:
                        // This test must come before the plain '/' branch, because in gateway mode
                        // a '/' ends the path instead of separating segments.
                        if (((!gateway && chars[i] == '?') || (gateway && chars[i] == '/')))
                        {
                            builder = _handlePathElement(response, builder, pathElements);
                            state = URI.QUERY;
                            continue;
                        }
                        else if (chars[i] == '/')
                        {
                            builder = _handlePathElement(response, builder, pathElements);
                            response.trailingSlash = true;
                        }
                        else
                        {
                            // A run of dots keeps the pending trailing slash, so "a/." normalizes
                            // to "a/" once the "." is dropped; any other character clears it.
                            builder.Append(chars[i]);
                            if (chars[i] != '.')
                                response.trailingSlash = false;
                        }
                        break;

                    // Everything after the query delimiter is kept as it stands, including further
                    // '?' or '/' characters.
                    case URI.QUERY:
                        builder.Append(chars[i]);
                        break;
                }
            }
            // Completes whatever the last state was still holding, since the loop only acts on
            // delimiters.
            switch (state)
            {
                case URI.SCHEME_OR_HOST_OR_PATH_OR_QUERY:
                    if (builder.Length == 0)
                        return null;
                    _handlePathElement(response, builder, pathElements);
                    break;

                // "http:" alone has neither a host nor a path.
                case URI.HOST_OR_PATH_1:
                    throw new CMException(CMErrors.MALFORMED_URL, uri);
                // "http:/" is a rooted empty path.
                case URI.HOST_OR_PATH_2:
                    response.leadingSlash = true;
                    break;
                case URI.HOST:
                    if (builder.Length == 0)
                        throw new CMException(CMErrors.MALFORMED_URL, uri);
                    response.host = builder.ToString();
                    response.port = 80;
                    break;
                case URI.PORT:
                    if (builder.Length == 0)
                        throw new CMException(CMErrors.MALFORMED_URL, uri);
                    try
                    {
                        response.port = (int)Int32.Parse(builder.ToString());
                    }
                    catch (FormatException)
                    {
                        throw new CMException(CMErrors.MALFORMED_URL, uri);
                    }
                    break;
                // Completes the final segment, which has no following '/' to end it.
                case URI.PATH:
                    _handlePathElement(response, builder, pathElements);
                    break;
                case URI.QUERY:
                    response.query = builder.ToString();
                    break;
            }
            response.paths = new string[pathElements.Count];
            pathElements.CopyTo(response.paths);
            // A rooted empty path would otherwise print as "//"; for "/" both flags start set, and
            // this leaves Path as "/".
            if (response.leadingSlash && response.paths.Length == 0)
                response.trailingSlash = false;
            return response;
        }

        /// <summary>
        /// Resolves redirect against this URI in place, keeping the scheme in every case. A
        /// redirect with a host replaces everything else, a rooted one replaces the path, one with
        /// no segments either swaps in its query or moves to the parent directory, and a relative
        /// one merges segments. In every case except a redirect with a host, the query ends up as
        /// the redirect's own query.
        /// </summary>
        public virtual void followRedirect(URI redirect)
        {
            //if new uri has host...replace any old.
            if (redirect.host != null && redirect.host.Length > 0)
            {
                // A redirect with a host takes over host, port, path and query here.
                host = redirect.host;
                port = redirect.port;
                leadingSlash = redirect.leadingSlash;
                paths = redirect.paths;
                trailingSlash = redirect.trailingSlash;
                query = redirect.query;
                return;
            }

            //replace path if leading slash
            if (redirect.leadingSlash)
            {
                // A rooted redirect such as "/x/y" keeps the host and port but replaces the whole
                // path.
                leadingSlash = redirect.leadingSlash;
                paths = redirect.paths;
                trailingSlash = redirect.trailingSlash;
            }
            //if no path element...then see if there is a query to use
            else if (redirect.paths == null || redirect.paths.Length == 0)
            {
                //if no query then just strip last path..if trailing slash isn't true
                if (redirect.query == null || redirect.query.Length == 0)
                {

                    // A redirect with no segments and no query, such as ".", moves to the
                    // directory: "/a/b" becomes "/a/", and "/a/" is left as it is.
                    if (!trailingSlash && paths.Length > 0)
                    {
                        String[] tmp = paths;
                        paths = new String[tmp.Length - 1];
                        System.Array.Copy(tmp, 0, paths, 0, tmp.Length - 1);
                        trailingSlash = true;
                    }
                }
                else
                {
                    //add new query
                    query = redirect.query;
                }
            }
            else
            {
                // A host with no path resolves a relative redirect from its root.
                if (paths.Length == 0 && host != null && host.Length > 0)
                {
                    // With no segments under a host, the merged path must be rooted so that it
                    // prints as "/x" rather than "x" right after the host.
                    leadingSlash = true;
                }
                //determine how much of base url to cut to apply new url
                int toCut = trailingSlash ? paths.Length : Math.Max(paths.Length - 1, 0);
                // toCut counts the base segments kept: all of them for a directory (trailing
                // slash), all but the last for a file. Each leading ".." in the redirect then
                // removes one more, until none are left to cut. Example: base "/a/b/c" with
                // redirect "../d" starts at toCut 2, the ".." lowers it to 1, and the result is
                // [a, d] or "/a/d".
                int newPathIndex = 0;
                int newPathRemainder = redirect.paths.Length;
                while (toCut > 0 && newPathRemainder > 0 && redirect.paths[newPathIndex].Equals(".."))
                {
                    newPathIndex += 1;
                    newPathRemainder -= 1;
                    toCut -= 1;

                    if (toCut <= 0)
                        toCut = 0;
                }

                // Every segment cancelled out, as with base "/a/b/" and redirect "../..", leaves
                // an empty path that prints as "/".
                if (toCut + newPathRemainder == 0)
                {
                    paths = new String[0];
                    trailingSlash = false;
                }
                else
                {
                    String[] tmpStr = paths;
                    paths = new String[toCut + newPathRemainder];
                    System.Array.Copy(tmpStr, 0, paths, 0, toCut);
                    System.Array.Copy(redirect.paths, newPathIndex, paths, toCut, newPathRemainder);
                    // If only ".." segments were used up, the result is a base directory, so it
                    // gets a trailing slash: "/a/b/c/" with ".." gives "/a/b/".
                    if (newPathRemainder > 0)
                    {
                        trailingSlash = redirect.trailingSlash;
                    }
                    else
                    {
                        trailingSlash = true;
                    }
                }
            }
            // The redirect's query replaces the old one here even when it is empty, clearing any
            // previous query.
            query = redirect.query;
        }

        public override String ToString()
        {
            return (scheme == null || scheme.Length == 0 ? "" : scheme + "://") + host + (port == 80 ? "" : ":" + port) + Path + ((query == null || query.Length == 0) ? "" : "?" + query);
        }

        /// <summary>
        /// The copy gets its own segments array; other fields are strings, ints and flags.
        /// </summary>
        public virtual URI copy()
        {
            URI retval = new URI();
            retval.scheme = scheme;
            retval.host = host;
            retval.port = port;
            retval.leadingSlash = leadingSlash;
            retval.paths = new String[paths.Length];
            Array.Copy(paths, 0, retval.paths, 0, paths.Length);
            retval.trailingSlash = trailingSlash;
            retval.query = query;
            return retval;
        }

        /// <summary>
        /// The addition is parsed on its own and in non-gateway mode, and only its segments are
        /// used, so its leading ".." are kept rather than resolved against existing segments, and
        /// its host and query are ignored. Example: "/a" plus "b/c/" gives "/a/b/c/"; an addition
        /// with no segments changes nothing.
        /// </summary>
        public virtual void appendToPath(String addition)
        {
            URI additionURI = parseURI(addition, false);
            if (additionURI.paths.Length > 0)
            {
                String[] tmp = paths;
                paths = new String[tmp.Length + additionURI.paths.Length];
                System.Array.Copy(tmp, 0, paths, 0, tmp.Length);
                System.Array.Copy(additionURI.paths, 0, paths, tmp.Length, additionURI.paths.Length);
                trailingSlash = additionURI.trailingSlash;
            }
        }

        /// <summary>
        /// Compares scheme, host, port, query and each segment; the slash flags are not compared,
        /// so "/a" and "/a/" are equal.
        /// </summary>
        public override bool Equals(object rhs)
        {
            if (rhs == null)
                return false;
            if (!(rhs is URI))
                return false;
            URI other = (URI)rhs;
            if (CMStringHelper.compareStrings(this.scheme, other.scheme) != 0)
                return false;
            if (CMStringHelper.compareStrings(this.host, other.host) != 0)
                return false;
            if (this.port != other.port)
                return false;
            if (this.paths.Length != other.paths.Length)
                return false;
            if (CMStringHelper.compareStrings(this.query, other.query) != 0)
                return false;
            for (int i = 0; i < this.paths.Length; i++)
            {
                if (!this.paths[i].Equals(other.paths[i]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Only ASCII letters count, which is what makes a prefix qualify as a scheme in parseURI.
        /// </summary>
        private static bool isAlpha(char c)
        {
            return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z');
        }

        private static bool isNumeric(char c)
        {
            return (c >= '0' && c <= '9');
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}

namespace com.prirevia.mobile.request
{
    /// <summary>
    /// Holds one Conversation across handle calls, so answers to successive prompt pages that share
    /// a conversation id build up in it.
    /// </summary>
    public class PromptHandler : IRecoverableResponseHandler
    {
        private static Type CLASS;
        private ICMXMLParserFactory xmlPFact;
        private IPromptPrompter prompter;
        private com.prirevia.mobile.prompts.PromptsContentHandler promptsContentHandler;
        private com.prirevia.mobile.common.MobileServiceProxy proxy;
        private com.prirevia.mobile.prompts.Conversation conversation;
        private com.prirevia.mobile.vm.VMOptions options;
        /// <summary>
        /// Limits in characters for a request carrying answers inline; on the RIM platform
        /// VMOptions.BBMaxMessageSizeBytes is used, with RIM_CHUNK_SIZE as fallback when it is zero
        /// or negative.
        /// </summary>
        private const int CHUNK_SIZE = 1600;
        private const int RIM_CHUNK_SIZE = 128000;
        /// <summary>
        /// Searched for in text/xml bodies that already carry MobXmlResponseHandler.SIGNATURE, so
        /// that only prompt descriptions match.
        /// </summary>
        private const String SIGNATURE = "<rds:describePrompts";
        private const String SIGNATURE2 = "<rds:GetPromptDescriptionResponse";

        static PromptHandler()
        {
            CLASS = typeof(PromptHandler);
        }

        public PromptHandler(ICMXMLParserFactory xmlPFact, IPromptPrompter prompter, com.prirevia.mobile.common.MobileServiceProxy proxy, com.prirevia.mobile.vm.VMOptions options)
        {
            this.xmlPFact = xmlPFact;
            this.prompter = prompter;
            this.proxy = proxy;
            promptsContentHandler = new com.prirevia.mobile.prompts.PromptsContentHandler();
            this.options = options;
        }

        /// <summary>
        /// Accepts a 200 response either of the compressed prompt content type, matched
        /// case-sensitively, or of text/xml, matched case-insensitively, whose body holds the
        /// general signature and one of the two prompt signatures.
        /// </summary>
        public virtual bool canHandle(IServerResponse response)
        {
            if (response.ContentType.Equals(CMUrlConstants.CONTENT_TYPE_MOB_PROMPT_COMPRESSED))
            {
                if (response.ResponseCode == 200)
                {
                    return true;
                }
                else
                    return false;
            }
            else if (response.ResponseCode == 200 && response.ContentType.ToUpper().Equals("text/xml".ToUpper()) && response.responseBodyContains(MobXmlResponseHandler.SIGNATURE))
            {
                if (response.responseBodyContains(PromptHandler.SIGNATURE) || response.responseBodyContains(PromptHandler.SIGNATURE2))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns a follow-up request carrying the user's answers, or null when there are no
        /// prompt items, the prompter declines, or an IOException or XmlException occurs (these are
        /// logged).
        /// </summary>
        public virtual IServerRequest handle(IServerRequest originalRequest, IServerRequest request, IServerResponse response, com.prirevia.mobile.task.ITaskMonitor taskMonitor)
        {
            IXMLParser parser = xmlPFact.create();
            try
            {
                Stream downloadedResponseContents;
                if (response.ContentType.Equals(CMUrlConstants.CONTENT_TYPE_MOB_PROMPT_COMPRESSED))
                {
                    // The compressed body is inflated completely into memory in 8 KB reads until
                    // read returns zero or less, then handed to the parser as one stream.
                    jzlib.ZInputStream inflateStream = new jzlib.ZInputStream(response.InputStream);
                    MemoryStream storedResponseContents = new MemoryStream();

                    byte[] buffer = new byte[8192];
                    int bytesRead = -1;
                    while ((bytesRead = inflateStream.read(buffer, 0, buffer.Length)) > 0)
                        storedResponseContents.Write(buffer, 0, bytesRead);

                    downloadedResponseContents = new MemoryStream(storedResponseContents.ToArray());
                }
                else
                {
                    downloadedResponseContents = response.InputStream;
                }
                parser.parse(downloadedResponseContents, promptsContentHandler);
                Prompts prompts = promptsContentHandler.Prompts;
                if (com.prirevia.mobile.vm.VM.wouldLog(CLASS, com.prirevia.mobile.vm.VMLogLevels.PROMPTHANDLER))
                {
                    com.prirevia.mobile.vm.VM.log(CLASS, com.prirevia.mobile.vm.VMLogLevels.PROMPTHANDLER, "Prompts: " + prompts);
                }
                if (prompts != null && prompts.listPromptItems().Length > 0)
                {
                    // A false result from the prompter ends handling with null and leaves the
                    // stored conversation unchanged.
                    if (prompter.prompt(prompts))
                    {
                        // Prompts with the current conversation's id are added to it; any other id
                        // starts a new conversation in place of the old one.
                        if (conversation != null && conversation.Id != null && conversation.Id.Equals(prompts.getConversationId()))
                        {
                            conversation.add(prompts);
                        }
                        else
                        {
                            conversation = new Conversation(prompts);
                        }
                        // All argument changes below are made on the request returned by
                        // request.copy(), which becomes the result.
                        IServerRequest newRequest = request.copy();
                        String answers = conversation.asPromptAnswers();
                        if (com.prirevia.mobile.vm.VM.wouldLog(CLASS, com.prirevia.mobile.vm.VMLogLevels.PROMPTHANDLER))
                        {
                            com.prirevia.mobile.vm.VM.log(CLASS, com.prirevia.mobile.vm.VMLogLevels.PROMPTHANDLER, answers);
                        }
                        // The budget depends on platform: CHUNK_SIZE by default, and the
                        // configured BlackBerry limit or RIM_CHUNK_SIZE on RIM.
                        int chunk_size = 0;

                        if (CMSessionCookie_Fields.PLATFORM_RIM == this.options.Platform)
                        {
                            chunk_size = this.options.BBMaxMessageSizeBytes;
                            if (chunk_size <= 0)
                                chunk_size = RIM_CHUNK_SIZE;
                        }
                        else
                            chunk_size = CHUNK_SIZE;

                        if (prompts.reprompt())
                        {
                            newRequest.setArgument(CMUrlConstants.PARAM_REPROMPT[0], "true");
                        }

                        // Estimated size of the request with answers inline: its current content
                        // length, the URL-encoded answers, the body parameter name and 2 more
                        // characters. With length 300, 1400 encoded characters and a 5-character
                        // name this is 1707, which is over 1600, so the answers are chunked.
                        if ((newRequest.ContentLength + CMUrlHelper.encodeUrl(answers).Length + CMUrlConstants.PARAM_CONTENT_BODY[0].Length + 2) > chunk_size)
                        {
                            // The first chunk creates the temporary store and returns its id; the
                            // rest are appended in order, which is required because the chunks are
                            // consecutive slices of one Base64 string.
                            String[] answers_ = chunker(answers, chunk_size);

                            int tempID = 0;

                            tempID = proxy.chunkRequest(taskMonitor, CMUrlHelper.encodeUrl(answers_[0]));



                            for (int i = 1; i < answers_.Length; i++)
                            {
                                proxy.appendChunk(tempID, taskMonitor, CMUrlHelper.encodeUrl(answers_[i]));
                            }
                            // The request then points at the stored answers and drops any inline
                            // body.
                            newRequest.setArgument(CMUrlConstants.PARAM_TEMP_STOREID[0], "/tmp/" + tempID);
                            newRequest.removeArgument(CMUrlConstants.PARAM_CONTENT_BODY[0]);
                        }
                        else
                        {
                            // Inline answers also clear any temporary store id the copied request
                            // may still carry from an earlier chunked round.
                            newRequest.setArgument(CMUrlConstants.PARAM_CONTENT_BODY[0], CMUrlHelper.encodeUrl(answers));
                            newRequest.removeArgument(CMUrlConstants.PARAM_TEMP_STOREID[0]);
                        }
                        // Conversation identifiers from the prompt page, when present, are passed
                        // back to the server.
                        if (prompts.Tid != null)
                        {
                            newRequest.setArgument(CMUrlConstants.PARAM_BUX_TEMPID[0], prompts.Tid);
                        }
                        if (prompts.Wid != null)
                        {
                            newRequest.setArgument(CMUrlConstants.PARAM_WIDGETID[0], prompts.Wid);
                        }
                        if (prompts.BuxStoreIDs != null)
                        {
                            newRequest.setArgument(CMUrlConstants.PARAM_WIDGET_STOREIDS[0], prompts.BuxStoreIDs);
                        }
                        return newRequest;
                    }
                }
            }
            catch (IOException e)
            {
                if (com.prirevia.mobile.vm.VM.wouldLog(CLASS, com.prirevia.mobile.vm.VMLogLevels.ERROR))
                    com.prirevia.mobile.vm.VM.log(CLASS, com.prirevia.mobile.vm.VMLogLevels.ERROR, e);
            }
            catch (System.Xml.XmlException e)
            {
                if (com.prirevia.mobile.vm.VM.wouldLog(CLASS, com.prirevia.mobile.vm.VMLogLevels.ERROR))
                    com.prirevia.mobile.vm.VM.log(CLASS, com.prirevia.mobile.vm.VMLogLevels.ERROR, e);
            }
            return null;
        }

        /// <summary>
        /// Compresses the UTF-8 answers with zlib at best compression, encodes the result as Base64
        /// and cuts it into slices of chunkSize characters, where only the last slice may be
        /// shorter. Example: 3500 characters with size 1600 give chunks of 1600, 1600 and 300; a
        /// length that is an exact multiple gives no empty trailing chunk.
        /// </summary>
        private static string[] chunker(string answers, int chunkSize)
        {
            MemoryStream storedAnswers = new MemoryStream();
            jzlib.ZOutputStream compressStream = new jzlib.ZOutputStream(storedAnswers, jzlib.JZlib.Z_BEST_COMPRESSION);
            byte[] answers_bytes = System.Text.Encoding.UTF8.GetBytes(answers);
            compressStream.Write(answers_bytes, 0, answers_bytes.Length);
            // The compressed stream is flushed and closed before ToArray so that the buffer holds
            // the complete zlib output.
            compressStream.Flush();
            compressStream.Close();

            string answers_safe = CMBase64.encodeBytes(storedAnswers.ToArray());

            int partitions = answers_safe.Length / chunkSize;
            int last_partition_size = answers_safe.Length % chunkSize;
            string[] answers_chunks;

            if (last_partition_size > 0)
            {
                answers_chunks = new String[partitions + 1];
            }
            else
            {
                answers_chunks = new String[partitions];
            }
            int j = 0;
            for (; j < partitions; ++j)
            {
                // The length expression works out to chunkSize, so each full slice starts at j *
                // chunkSize.
                answers_chunks[j] = answers_safe.Substring(j * chunkSize, ((j * chunkSize) + chunkSize) - (j * chunkSize));
            }
            if (last_partition_size > 0)
            {
                // j equals partitions here, so the remainder slice starts right after the last
                // full one.
                answers_chunks[j] = answers_safe.Substring(j * chunkSize, ((j * chunkSize) + last_partition_size) - (j * chunkSize));
            }

            return answers_chunks;
        }
    }
}
