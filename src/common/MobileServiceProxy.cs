namespace com.prirevia.mobile.common {
    using System;
    using About = com.prirevia.mobile.model.data.About;
    using AtomFeedNode = com.prirevia.mobile.model.data.AtomFeedNode;
    using PortalItem = com.prirevia.mobile.model.data.PortalItem;
    using Render = com.prirevia.mobile.model.data.Render;
    using Report = com.prirevia.mobile.model.data.Report;
    using DBResponseHandler = com.prirevia.mobile.request.DBResponseHandler;
    using ChunkedRequestHandler = com.prirevia.mobile.request.ChunkedRequestHandler;
    using ImageHandler = com.prirevia.mobile.request.ImageHandler;
    using IRecoverableResponseHandler = com.prirevia.mobile.request.IRecoverableResponseHandler;
    using IServerRequest = com.prirevia.mobile.request.IServerRequest;
    using IServerRequestFactory = com.prirevia.mobile.request.IServerRequestFactory;
    using IServerResponse = com.prirevia.mobile.request.IServerResponse;
    using KeyResponseHandler = com.prirevia.mobile.request.KeyResponseHandler;
    using MetaHandler = com.prirevia.mobile.request.MetaHandler;
    using MobXmlResponseHandler = com.prirevia.mobile.request.MobXmlResponseHandler;
    using PromptHandler = com.prirevia.mobile.request.PromptHandler;
    using URI = com.prirevia.mobile.request.URI;
    using TreePromptNode = com.prirevia.mobile.prompts.TreePromptNode;
    using PSearchAndSelect = com.prirevia.mobile.prompts.PSearchAndSelect;
    using PTree = com.prirevia.mobile.prompts.PTree;
    using Prompt = com.prirevia.mobile.prompts.Prompt;
    using Prompts = com.prirevia.mobile.prompts.Prompts;
    using ICookieManager = com.prirevia.mobile.event_Renamed.ICookieManager;
    using ICookieManager_Fields = com.prirevia.mobile.event_Renamed.ICookieManager_Fields;
    using IServerResponseListener = com.prirevia.mobile.event_Renamed.IServerResponseListener;
    using IServerResponseListener_Fields = com.prirevia.mobile.event_Renamed.IServerResponseListener_Fields;
    using IEventManager = com.prirevia.mobile.event_Renamed.IEventManager;
    using Event = com.prirevia.mobile.event_Renamed.Event;
    using IEvent_Fields = com.prirevia.mobile.event_Renamed.IEvent_Fields;
    using LeaseKeyChecker = com.prirevia.mobile.client.LeaseKeyChecker;
    using ITaskMonitor = com.prirevia.mobile.task.ITaskMonitor;
    using ITaskMonitor_Fields = com.prirevia.mobile.task.ITaskMonitor_Fields;
    using ICancellable = com.prirevia.mobile.task.ICancellable;
    using ICancellable_Fields = com.prirevia.mobile.task.ICancellable_Fields;
    using XMLAboutHandler = com.prirevia.mobile.xml.XMLAboutHandler;
    using XMLBrowseAtomFeedHandler = com.prirevia.mobile.xml.XMLBrowseAtomFeedHandler;
    using XMLBrowsePortalHandler = com.prirevia.mobile.xml.XMLBrowsePortalHandler;
    using XMLBrowseTreeNodePromptHandler = com.prirevia.mobile.xml.XMLBrowseTreeNodePromptHandler;
    using XMLGetSettingsHandler = com.prirevia.mobile.xml.XMLGetSettingsHandler;
    using XMLPromptHandler = com.prirevia.mobile.xml.XMLPromptHandler;
    using XMLResponseHandler = com.prirevia.mobile.xml.XMLResponseHandler;
    using XMLRunReportHandler = com.prirevia.mobile.xml.XMLRunReportHandler;
    using XMLSearchHandler = com.prirevia.mobile.xml.XMLSearchHandler;
    using IVMImage = com.prirevia.mobile.vm.IVMImage;
    using VM = com.prirevia.mobile.vm.VM;
    using VMOptions = com.prirevia.mobile.vm.VMOptions;
    using VMScene = com.prirevia.mobile.vm.VMScene;
    using StringBuilder = System.Text.StringBuilder;
    using System.Collections;
    using System.Text;
    
    /// <summary> MobileServiceProxy objects use a IServerRequestFactory for creating server request objects.
    /// Additional recoverable response handlers may be registered with the proxy. 
    /// </summary>
    public class MobileServiceProxy {
        
        /// <summary> Return connection state unknown </summary>
        public const int CONNECTION_UNKNOWN = 0;
        /// <summary> Return connection state off-line </summary>
        public const int CONNECTION_OFFLINE = 1;
        /// <summary> Return connection state on-line </summary>
        public const int CONNECTION_ONLINE = 2;
        /// <summary> The logging system will be used to store the last <code>NUMBER_OF_REQUESTS_TO_KEEP</code> requests. This 
        /// improves the diagnositicability of the errors about the system and also makes debugging much easier. </summary>
        private const int NUMBER_OF_REQUESTS_TO_KEEP = 7;
        /// <summary> Maximum number of times the application will allow processes to repeat a single url </summary>
        private const int MAX_URL_REPEATS = 20;
        /// <summary> This is the class name but it must be defined statically because of the 
        /// construct. this is required for debugging and logging. </summary>
        private static readonly System.Type CLASS = typeof(MobileServiceProxy);
        private ICMImageFactory imgFact;
        private ICMXMLParserFactory xmlPFact;
        
        /// <summary> Serverside request factory to retrieve server requests from. For every request a new requests is created 
        /// from this Factory. </summary>
        private IServerRequestFactory serverRequestFactory;
        
        /// <summary> This is the global factory that should be used to retrieve a aparser instance. </summary>
        private ICMXMLParserFactory xmlParserFactory;
        
        /// <summary> The event manager for broadcasting events to listeners. </summary>
        private IEventManager eventManager;
        
        /// <summary> This is the array of recoverable response handlers. The handlers in this array will be sequentially queried
        /// for compatibility with a given server response. A server response will be given to the first handler that 
        /// responds positively to that response, ie. if the handlers at 1 and 4 of the array both respond affirmatively
        /// to a response, the request will be served by the 1st handler. The exception to this rule is the Mime handler
        /// that inspects the response code and then calls the client handler to handle it's inner content. </summary>
        private IRecoverableResponseHandler[] recoverableResponseHandlers;
        /// <summary>
        /// Cookie handling and the response listener start as NULL objects, so requests work before
        /// the setters are called.
        /// </summary>
        private ICookieManager cookieManager = ICookieManager_Fields.NULL;
        private IServerResponseListener serverResponseListener = IServerResponseListener_Fields.NULL;
        private VMOptions options;
        private ServerRequestModifier[] serverRequestModifiers;
        /// <summary>
        /// This stays null unless set. A null checker simply means no lease renewal after a
        /// successful command.
        /// </summary>
        private LeaseKeyChecker leaseKeyChecker;
        private IPromptPrompter prompter;
        
        
        /// <summary> The connection state. MobileServiceProxy will transition between three states. unknown, online,
        /// offline. If the application is online and cannot communicate with the server proxy, the state will
        /// transition to offline and a suitable event will be generated. </summary>
        private int connectionState;
        
        /// <summary> Has the system been setup for authentication and localization etc. Without calling get, we don't know who
        /// this proxy is. This flag is set after the first get request successfully completes. This means that one
        /// cannot login to the mobileserver without using getPortalEntryNode or some other method that calls
        /// get first. Calling logon first gives a 404 response. </summary>
        private bool completedFirstGet;
        
        private ILogger logger = ILogger_Fields.NULL;
        
        /// <summary>
        /// eventManager is the only argument that is checked, because connection state changes are
        /// always posted to it. The other arguments are stored as given.
        /// </summary>
        public MobileServiceProxy(IServerRequestFactory serverRequestFactory, ICMImageFactory imgFact, VMOptions options, ICMXMLParserFactory xmlParserFactory, IEventManager eventManager, IRecoverableResponseHandler[] responseHandlers, IPromptPrompter prompter) {
            if (eventManager == null) {
                throw new System.ArgumentException("eventManager can't be null");
            }
            this.serverRequestFactory = serverRequestFactory;
            this.options = options;
            this.xmlParserFactory = xmlParserFactory;
            this.eventManager = eventManager;
            this.imgFact = imgFact;
            // xmlPFact and xmlParserFactory always hold the same factory. The chunk, prompt and
            // report handlers receive it through xmlPFact.
            this.xmlPFact = xmlParserFactory;
            this.recoverableResponseHandlers = responseHandlers;
            // Without a prompter, a stub whose prompt always returns false is installed. Report
            // prompts are then answered negatively instead of failing on null.
            if (prompter == null) {
                this.prompter = new AnonymousClassIPromptPrompter(this);
            }
            else {
                this.prompter = prompter;
            }
            // The logger is replaced here by a circular log holding the last
            // NUMBER_OF_REQUESTS_TO_KEEP (7) requests. dump writes out this log.
            logger = new CMCircularLogger(NUMBER_OF_REQUESTS_TO_KEEP, CMCircularLogger.FLAG_SEPARATORS);
        }
        
        public MobileServiceProxy(IServerRequestFactory serverRequestFactory, ICMImageFactory imgFact, VMOptions options, ICMXMLParserFactory xmlParserFactory, IEventManager eventManager, IRecoverableResponseHandler[] responseHandlers) : this(serverRequestFactory, imgFact, options, xmlParserFactory, eventManager, responseHandlers, null) {
        }
        
        /// <summary> Sets the IPromptPrompter which will be used for client interaction. This should be set immediately after constructing
        /// a MobileserviceProxy. Call this method with null to explicitly unset the IPromptPrompter. </summary>
        public virtual IPromptPrompter PromptPrompter {
            // Setting null is accepted here, unlike in the constructor. Report runs after that
            // pass a null prompter to PromptHandler.
            set {
                this.prompter = value;
            }
        }
        
        /// <summary> 
        /// Gets the connectionState. They are:
        /// </summary>
        /// <br>
        /// <UL>
        /// <LI>CONNECTION_UNKNOWN    connection state unknown
        /// <LI>CONNECTION_OFFLINE    off-line
        /// <LI>CONNECTION_ONLINE     on-line
        /// </LI>
        public virtual int ConnectionState {
            get {
                return connectionState;
            }
            
        }
        /// <summary> Sets the ICookieManager which will be used for cookie management. This should be set immediately after constructing a MobileserviceProxy </summary>
        public virtual ICookieManager CookieManager {
            set {
                cookieManager = value;
            }
            
        }
        /// <summary> Sets the ServerResponseListener which will be used to listen for Server responses. This should be set immediately after constructing a MobileserviceProxy </summary>
        public virtual IServerResponseListener ServerResponseListener {
            set {
                serverResponseListener = value;
            }
            
        }
        /// <summary> 
        /// sets the global LeaseKeyChecker that will be used to update the StatusDisplay. In some cases, it will not be immediately 
        /// available to set when the MobileServiceProxy is created. Leave this null unless you're expected to be using 
        /// LeaseKeys to secure CAM connections.
        /// </summary>
        public virtual LeaseKeyChecker LeaseKeyChecker {
            set {
                this.leaseKeyChecker = value;
            }
        }
        
        /// <summary> This method retrieves the list of favourites from the server. </summary>
        public virtual PortalItem[] Favourites {
            get {
                IServerRequest request = serverRequestFactory.createServerRequest(IServerRequestFactory.REQUEST_TYPE_GET);
                request.setArgument(CMUrlConstants.PARAM_OPERATION[0], CMUrlConstants.SERVLET_FAVOURITE);
                request.setArgument(CMUrlConstants.PARAM_METHOD[0], "list");
                XMLBrowsePortalHandler clientHandler = new XMLBrowsePortalHandler();
                doServerCommand(request, clientHandler, ITaskMonitor_Fields.NULL);
                return clientHandler.PortalItems;
            }
            
        }
        /// <summary> Adds the serverRequestModifier to the list of serverRequestModifiers executed on every serverRequest </summary>
        public virtual void addServerRequestModifier(ServerRequestModifier srm) {
            // The first add creates a one-element array. Until then serverRequestModifiers stays
            // null, and doServerCommand skips the modifier loop.
            if (serverRequestModifiers == null) {
                serverRequestModifiers = new ServerRequestModifier[]{srm};
            }
            else {
                // The new modifier goes at index 0 and the existing ones shift up by one. For [A,
                // B], adding C gives [C, A, B]. The array is rebuilt on each add, so a pass that
                // already holds the old array is not affected.
                ServerRequestModifier[] newModifiers = new ServerRequestModifier[serverRequestModifiers.Length + 1];
                System.Array.Copy(serverRequestModifiers, 0, newModifiers, 1, serverRequestModifiers.Length);
                newModifiers[0] = srm;
                serverRequestModifiers = newModifiers;
            }
        }
        
        /// <summary> This method retrieves the about information from the server, optionally forcing a logon. </summary>
        public virtual About getAbout(ITaskMonitor taskMonitor, bool forceLogon) {
            IServerRequest request = serverRequestFactory.createServerRequest(IServerRequestFactory.REQUEST_TYPE_GET);
            request.setArgument(CMUrlConstants.PARAM_OPERATION[0], CMUrlConstants.SERVLET_ABOUT);
            if (forceLogon) {
                // "logonAs" asks the server to force a logon, which may bring up a logon prompt
                // before the about data comes back.
                request.setArgument("h_CAM_action", "logonAs");
            }
            XMLAboutHandler clientHandler = new XMLAboutHandler();
            doServerCommand(request, clientHandler, taskMonitor);
            return clientHandler.AboutInformation;
        }
        
        /// <summary> This method retrieves the portal items at the given path so an application can browse the portal contents. </summary>
        public virtual PortalItem[] browsePortal(System.String path, ITaskMonitor taskMonitor) {
            IServerRequest request = serverRequestFactory.createServerRequest(IServerRequestFactory.REQUEST_TYPE_POST);
            request.setArgument(CMUrlConstants.PARAM_OPERATION[0], CMUrlConstants.SERVLET_BROWSE_PORTAL);
            request.setArgument(CMUrlConstants.PARAM_REPORT_PATH[0], CMUrlHelper.encodeUrl(path));
            XMLBrowsePortalHandler clientHandler = new XMLBrowsePortalHandler();
            doServerCommand(request, clientHandler, taskMonitor);
            return clientHandler.PortalItems;
        }
        
        /// <summary> This method retrieves the contents of the atom feed behind the given node and fills them into that node. </summary>
        public virtual AtomFeedNode browseAtomFeed(AtomFeedNode node, ITaskMonitor taskMonitor) {
            IServerRequest request = serverRequestFactory.createServerRequest(IServerRequestFactory.REQUEST_TYPE_GET);
            request.setArgument(CMUrlConstants.PARAM_OPERATION[0], CMUrlConstants.SERVLET_BROWSE_ATOM_FEED);
            request.setArgument(CMUrlConstants.PARAM_ATOM_LINK[0], CMUrlHelper.encodeUrl(node.AtomLink));
            XMLBrowseAtomFeedHandler clientHandler = new XMLBrowseAtomFeedHandler(node, xmlParserFactory);
            doServerCommand(request, clientHandler, taskMonitor);
            // The same node is returned after the handler has filled it from the feed.
            return node;
        }
        
        /// <summary> This method appends a block of text to the given chunk and retrieves the resulting length. </summary>
        public virtual int appendChunk(int id, ITaskMonitor taskMonitor, System.String body) {
            IServerRequest request = serverRequestFactory.createServerRequest(IServerRequestFactory.REQUEST_TYPE_POST);
            request.setArgument(CMUrlConstants.PARAM_OPERATION[0], CMUrlConstants.SERVLET_CHUNKREQUEST);
            request.setArgument(CMUrlConstants.PARAM_METHOD[0], "POST");
            request.setArgument(CMUrlConstants.PARAM_RESOURCE[0], id);
            request.setArgument(CMUrlConstants.PARAM_CONTENT_BODY[0], body);
            ChunkedRequestHandler chunkHandler = new ChunkedRequestHandler(this, xmlPFact);
            doServerCommand(request, chunkHandler, taskMonitor);
            // Length is the chunk length reported after this append. chunkRequest returns the id
            // of a new chunk, which appendChunk then receives as id.
            return chunkHandler.Length;
        }
        
        /// <summary> This method sends a block of text and retrieves a chunk id that can be used in subsequent calls to the server. </summary>
        public virtual int chunkRequest(ITaskMonitor taskMonitor, System.String body) {
            IServerRequest request = serverRequestFactory.createServerRequest(IServerRequestFactory.REQUEST_TYPE_POST);
            request.setArgument(CMUrlConstants.PARAM_OPERATION[0], CMUrlConstants.SERVLET_CHUNKREQUEST);
            request.setArgument(CMUrlConstants.PARAM_METHOD[0], "POST");
            request.setArgument(CMUrlConstants.PARAM_CONTENT_BODY[0], body);
            ChunkedRequestHandler chunkHandler = new ChunkedRequestHandler(this, xmlPFact);
            doServerCommand(request, chunkHandler, taskMonitor);
            return chunkHandler.ChunkId;
        }
        
        /// <summary> This method issues an arbitrary event to a resource eg. execute method on dashboard/1 </summary>
        public virtual void execute(XMLResponseHandler handler, bool forceLogOn, System.String servletPath, System.String resourcePath, System.String method, System.String body, ITaskMonitor taskMonitor, bool noAdditionalContent) {
            IServerRequest request = serverRequestFactory.createServerRequest(IServerRequestFactory.REQUEST_TYPE_POST);
            request.setArgument(CMUrlConstants.PARAM_METHOD[0], method);
            request.setArgument(CMUrlConstants.PARAM_RESOURCE[0], resourcePath);
            if (noAdditionalContent) {
                // The parameter is sent with an empty value. Only its presence matters to the
                // request.
                request.setArgument(CMUrlConstants.PARAM_NO_ADDITIONAL_CONTENT[0], "");
            }
            if (forceLogOn) {
                request.setArgument("h_CAM_action", "logonAs");
            }
            // A null servletPath leaves the operation argument unset, and the request factory's
            // default applies.
            if (servletPath != null) {
                request.setArgument(CMUrlConstants.PARAM_OPERATION[0], servletPath);
            }
            if (body != null) {
                // A body is sent only for POST or PUT, compared without regard to case. For other
                // methods a non-null body is dropped. method must not be null when body is
                // non-null.
                if (method.ToUpper().Equals("post".ToUpper()) || method.ToUpper().Equals("put".ToUpper())) {
                    request.setArgument(CMUrlConstants.PARAM_CONTENT_BODY[0], body);
                }
            }
            doServerCommand(request, handler, taskMonitor);
        }
        
        /// <summary> This method retrieves the settings from the server as a hash table. </summary>
        public virtual Hashtable getSettings(bool forceLogOn, ITaskMonitor taskMonitor) {
            IServerRequest request = serverRequestFactory.createServerRequest(IServerRequestFactory.REQUEST_TYPE_GET);
            request.setArgument(CMUrlConstants.PARAM_OPERATION[0], CMUrlConstants.SERVLET_GET_SETTINGS);
            if (forceLogOn) {
                request.setArgument("h_CAM_action", "logonAs");
            }
            XMLGetSettingsHandler clientHandler = new XMLGetSettingsHandler();
            doServerCommand(request, clientHandler, taskMonitor);
            return clientHandler.Settings;
        }
        
        /// <summary> This method retrieves the license key from the server. The platform string is checked by the sever and a
        /// suitable error code is passed back. Normal context menu handling behaviour is invoked which means a logon prompt
        /// may appear in front of a key response. </summary>
        public virtual KeyResponseHandler getKey(ITaskMonitor taskMonitor, System.String platform) {
            IServerRequest request = serverRequestFactory.createServerRequest(IServerRequestFactory.REQUEST_TYPE_GET);
            request.setArgument(CMUrlConstants.PARAM_OPERATION[0], CMUrlConstants.SERVLET_GET_KEY);
            // The platform value is appended raw, without URL encoding, to the resource query.
            request.setArgument(CMUrlConstants.PARAM_RESOURCE[0], "/?platform=" + platform);
            KeyResponseHandler keyHandler = new KeyResponseHandler();
            doServerCommand(request, keyHandler, taskMonitor);
            return keyHandler;
        }
        
        /// <summary> This method queries the server for all reports given on a keyword. Generally one should use start point for searches
        /// rather than the search of the server itself. </summary>
        public virtual Report[] search(System.String keyword, ITaskMonitor taskMonitor) {
            IServerRequest request = serverRequestFactory.createServerRequest(IServerRequestFactory.REQUEST_TYPE_POST);
            request.setArgument(CMUrlConstants.PARAM_OPERATION[0], CMUrlConstants.SERVLET_SEARCH);
            request.setArgument(CMUrlConstants.PARAM_QUERY[0], CMUrlHelper.encodeUrl(keyword));
            XMLSearchHandler clientHandler = new XMLSearchHandler();
            doServerCommand(request, clientHandler, taskMonitor);
            return clientHandler.ReportList;
        }
        
        /// <summary> This method writes a message to the log system on the server, if an server url is set. </summary>
        /// <param name="msg">Message to log on the server
        /// </param>
        public virtual void  log(System.String msg) {
            // Without a plausible server URL the message goes to the console, so logging never
            // starts a request that has nowhere to go.
            if (options.serverUrlLooksOK()) {
                IServerRequest request = serverRequestFactory.createServerRequest("admin/status", IServerRequestFactory.REQUEST_TYPE_POST);
                request.setArgument("msg", msg);
                // The server log request uses a handler that accepts every response and never asks
                // for a replacement. Logging therefore ends after one response, whatever its code,
                // and passes no monitor.
                doServerCommand(request, new AnonymousClassIRecoverableResponseHandler(this), null);
            }
            else {
                System.Console.Out.WriteLine(msg);
            }
        }
        
        /// <summary> This method is used to execute a POST on the dashboard to expand a treenode </summary>
        public virtual TreePromptNode browseTreeNodePrompt(PTree tree, TreePromptNode node, System.String conversation, ITaskMonitor taskMonitor) {
            IServerRequest request = serverRequestFactory.createServerRequest(IServerRequestFactory.REQUEST_TYPE_POST);
            request.setArgument(CMUrlConstants.PARAM_OPERATION[0], CMUrlConstants.SERVLET_BROWSE_TREE_PROMPT);
            request.setArgument(CMUrlConstants.PARAM_REPORT_PATH[0], CMUrlHelper.encodeUrl(conversation));
            request.setArgument(CMUrlConstants.PARAM_CONTENT_BODY[0], CMUrlHelper.encodeUrl(tree.toExpandPromptAnswers(node)));
            XMLBrowseTreeNodePromptHandler clientHandler = new XMLBrowseTreeNodePromptHandler(node, xmlParserFactory);
            doServerCommand(request, clientHandler, taskMonitor);
            // The node passed in is expanded in place by the handler and then returned.
            return node;
        }
        
        /// <summary> This method is used to execute a POST on a searchandselect dashboard/1010/report/300007 to search for value </summary>
        public virtual void  searchAndSelectPrompt(PSearchAndSelect ss, Prompts prompts, System.String value_Renamed, ITaskMonitor taskMonitor) {
            IServerRequest request = serverRequestFactory.createServerRequest(IServerRequestFactory.REQUEST_TYPE_POST);
            request.setArgument(CMUrlConstants.PARAM_OPERATION[0], CMUrlConstants.SERVLET_CCS);
            request.setArgument(CMUrlConstants.PARAM_RESOURCE[0], "/promptDescription/report/" + prompts.StoreId);
            // The conversation id and the search answers are wrapped in one promptAnswers element,
            // then URL-encoded as the request body.
            System.String requestBody = "<promptAnswers xlmns='http://developer.example/schemas/rds/types/2'>" + "<conversationID>" + prompts.getConversationId() + "</conversationID>" + ss.toSearchPromptAnswers(value_Renamed) + "</promptAnswers>";
            request.setArgument(CMUrlConstants.PARAM_CONTENT_BODY[0], CMUrlHelper.encodeUrl(requestBody));
            XMLPromptHandler clientHandler = new XMLPromptHandler(xmlParserFactory);
            doServerCommand(request, clientHandler, taskMonitor);
            Prompts newPrompt = clientHandler.Prompts;
            System.Collections.IEnumerator promptItems = newPrompt.listPromptItems().GetEnumerator();
            while (promptItems.MoveNext()) {
                Prompt p = (Prompt) promptItems.Current;
                // Only prompts whose type is 5 are cast to PSearchAndSelect. Only the one whose Id
                // matches the prompt that was searched gets its options replaced. Other prompts in
                // the response are ignored.
                if (p.type() == Prompt.SEARCHANDSELECT) {
                    PSearchAndSelect ss1 = (PSearchAndSelect) p;
                    if (ss1.Id.Equals(ss.Id)) {
                        ss.resetOptions(ss1.Options);
                    }
                }
            }
        }
        
        /// <summary> This method is used to process the render handler via the server. </summary>
        public virtual Render runReport(System.String identifier, ITaskMonitor taskMonitor) {
            IServerRequest request = serverRequestFactory.createServerRequest(IServerRequestFactory.REQUEST_TYPE_POST);
            request.setArgument(CMUrlConstants.PARAM_OPERATION[0], CMUrlConstants.SERVLET_COMPILE_REPORT);
            // An identifier without '/' is sent as a resource id, while one containing '/' is sent
            // as a report path. Both forms are URL-encoded.
            if (identifier.IndexOf((System.Char) '/') == -1) {
                request.setArgument(CMUrlConstants.PARAM_RESOURCE[0], CMUrlHelper.encodeUrl(identifier));
            }
            else {
                request.setArgument(CMUrlConstants.PARAM_REPORT_PATH[0], CMUrlHelper.encodeUrl(identifier));
            }
            XMLRunReportHandler runReportHandler = new XMLRunReportHandler();
            // The prompt handler comes ahead of the report handler inside the MetaHandler, so a
            // prompt response is dealt with before any report XML is parsed.
            IRecoverableResponseHandler clientHandler = new MetaHandler(new IRecoverableResponseHandler[]{new PromptHandler(xmlPFact, prompter, this, options), new MobXmlResponseHandler(serverResponseListener, xmlParserFactory, runReportHandler)});
            doServerCommand(request, clientHandler, taskMonitor);
            return runReportHandler.Render;
        }
        
        /// <summary> This method is used to process the render handler via the server. </summary>
        public virtual Render drillThroughReport(System.String context, ITaskMonitor taskMonitor) {
            IServerRequest request = serverRequestFactory.createServerRequest(IServerRequestFactory.REQUEST_TYPE_POST);
            request.setArgument(CMUrlConstants.PARAM_OPERATION[0], CMUrlConstants.SERVLET_DRILLTHROUGH);
            request.setArgument(CMUrlConstants.PARAM_CONTEXT_XML[0], CMUrlHelper.encodeUrl(context));
            XMLRunReportHandler runReportHandler = new XMLRunReportHandler();
            IRecoverableResponseHandler clientHandler = new MetaHandler(new IRecoverableResponseHandler[]{new PromptHandler(xmlPFact, prompter, this, options), new MobXmlResponseHandler(serverResponseListener, xmlParserFactory, runReportHandler)});
            doServerCommand(request, clientHandler, taskMonitor);
            return runReportHandler.Render;
        }
        
        /// <summary> This method is used to process execute a drill and return the new report to a visualization </summary>
        public virtual Render drillUpDownReport(int sourceRenderID, System.String direction, System.String context, int widgetId, int pageIndex, ITaskMonitor taskMonitor) {
            IServerRequest request = serverRequestFactory.createServerRequest(IServerRequestFactory.REQUEST_TYPE_POST);
            request.setArgument(CMUrlConstants.PARAM_OPERATION[0], CMUrlConstants.SERVLET_DRILL_UP_DOWN);
            request.setArgument(CMUrlConstants.PARAM_CONTEXT_XML[0], CMUrlHelper.encodeUrl(context));
            request.setArgument(CMUrlConstants.PARAM_DRILL_DIRECTION[0], direction);
            request.setArgument(CMUrlConstants.PARAM_RENDERID[0], sourceRenderID);
            request.setArgument(CMUrlConstants.PARAM_WIDGETID[0], widgetId);
            request.setArgument(CMUrlConstants.PARAM_PAGE_INDEX[0], pageIndex);
            XMLRunReportHandler runReportHandler = new XMLRunReportHandler();
            IRecoverableResponseHandler clientHandler = new MetaHandler(new IRecoverableResponseHandler[]{new PromptHandler(xmlPFact, prompter, this, options), new MobXmlResponseHandler(serverResponseListener, xmlParserFactory, runReportHandler)});
            doServerCommand(request, clientHandler, taskMonitor);
            return runReportHandler.Render;
        }
        
        /// <summary> This method is used to download the DB for the render handle identified by the parameter as an array of bytes. This method is more general than 
        /// the following downloadDB() method, but requires the proxy to allocate memory. Use downloadDB(int renderID, int pageIndex, byte bytes[], int offset, boolean compressed, ITaskMonitor taskMonitor) to 
        /// download into a pre-allocated buffer.
        /// </summary>
        public virtual byte[] downloadDB(int renderID, int pageIndex, int[] totalLength, bool compressed, ITaskMonitor taskMonitor) {
            if (VM.wouldLog(CLASS, VM.DEBUG)) {
                VM.log(CLASS, VM.DEBUG, "starting to download DB");
            }
            IServerRequest request = serverRequestFactory.createServerRequest(IServerRequestFactory.REQUEST_TYPE_GET);
            request.setArgument(CMUrlConstants.PARAM_OPERATION[0], CMUrlConstants.SERVLET_DOWNLOAD_DB);
            request.setArgument(CMUrlConstants.PARAM_RENDERID[0], renderID);
            request.setArgument(CMUrlConstants.PARAM_PAGE_INDEX[0], pageIndex);
            request.setArgument(CMUrlConstants.PARAM_COMPRESSED[0], (compressed ? CMUrlConstants.VALUE_BOOLEAN_TRUE : CMUrlConstants.VALUE_BOOLEAN_FALSE));
            DBResponseHandler db = new DBResponseHandler();
            doServerCommand(request, db, taskMonitor);
            if (VM.wouldLog(CLASS, VM.DEBUG)) {
                VM.log(CLASS, VM.DEBUG, "finished downloading DB");
            }
            // totalLength must have at least one element. Its first slot receives the handler's
            // total length, which may differ from the length of the returned array.
            totalLength[0] = db.TotalLength;
            return db.Bytes;
        }
        
        /// <summary> This method is used to download the DB for the render handle identified by the parameter as an array of bytes from the given offset. This method
        /// requires a buffer to be pre-allocated, in absence of which one should use the pure version of this method to allow the proxy to allocate a sufficient 
        /// buffer. The user can also use this method to download a subbuffer, from any part of the report.
        /// </summary>
        public virtual int downloadDB(int renderID, int pageIndex, byte[] bytes, int offset, bool compressed, ITaskMonitor taskMonitor) {
            if (VM.wouldLog(CLASS, VM.DEBUG)) {
                VM.log(CLASS, VM.DEBUG, "starting to download DB");
            }
            IServerRequest request = serverRequestFactory.createServerRequest(IServerRequestFactory.REQUEST_TYPE_GET);
            request.setArgument(CMUrlConstants.PARAM_OPERATION[0], CMUrlConstants.SERVLET_DOWNLOAD_DB);
            request.setArgument(CMUrlConstants.PARAM_RENDERID[0], renderID);
            request.setArgument(CMUrlConstants.PARAM_PAGE_INDEX[0], pageIndex);
            // The offset is sent to the server and is also used by the handler as the write
            // position in bytes. The buffer must have room from offset onward for what the server
            // sends.
            request.setArgument(CMUrlConstants.PARAM_OFFSET[0], offset);
            request.setArgument(CMUrlConstants.PARAM_COMPRESSED[0], (compressed ? CMUrlConstants.VALUE_BOOLEAN_TRUE : CMUrlConstants.VALUE_BOOLEAN_FALSE));
            DBResponseHandler db = new DBResponseHandler(bytes, offset);
            doServerCommand(request, db, taskMonitor);
            if (VM.wouldLog(CLASS, VM.DEBUG)) {
                VM.log(CLASS, VM.DEBUG, "finished downloading DB");
            }
            return db.BytesReceived;
        }
        
        /// <summary> This method GETs the given image from the server specifies and puts it in an scene </summary>
        public virtual IVMImage downloadImage(VMScene scene, System.String url) {
            IServerRequest request = serverRequestFactory.createServerRequest(IServerRequestFactory.REQUEST_TYPE_GET);
            // The image URL replaces the factory's default target, and the copy keeps flag 1 of
            // the request.
            request = request.copy(URI.parseURI(url, false), 1);
            ImageHandler image = new ImageHandler(scene, imgFact, this);
            doServerCommand(request, image, ITaskMonitor_Fields.NULL);
            return image.Image;
        }
        
        /// <summary> This method GETs the page at the given address, such as the help, and returns its text. </summary>
        public virtual System.String getPage(System.String url, ITaskMonitor taskMonitor) {
            IServerRequest request = serverRequestFactory.createServerRequest(IServerRequestFactory.REQUEST_TYPE_GET);
            request = request.copy(URI.parseURI(url, false), 1);
            PageResponseHandler page = new PageResponseHandler();
            doServerCommand(request, page, taskMonitor);
            return page.Text;
        }
        
        /// <summary> This method sets the server-side dashboard to the render to the given handle. </summary>
        public virtual bool setDashboard(int renderID, System.String method) {
            IServerRequest request = serverRequestFactory.createServerRequest(IServerRequestFactory.REQUEST_TYPE_GET);
            request.setArgument(CMUrlConstants.PARAM_OPERATION[0], CMUrlConstants.SERVLET_DASHBOARD);
            request.setArgument(CMUrlConstants.PARAM_RENDERID[0], renderID);
            request.setArgument(CMUrlConstants.PARAM_METHOD[0], method);
            XMLResponseHandler clientHandler = new XMLResponseHandler();
            doServerCommand(request, clientHandler, ITaskMonitor_Fields.NULL);
            // The result reflects the XML handler's success flag, not only the fact that a
            // response was handled.
            return clientHandler.success();
        }
        
        /// <summary> This method applies the given method to the favourite identified by the parameter and returns the resulting favourites. </summary>
        public virtual PortalItem[] setFavourite(System.String identifier, System.String method) {
            IServerRequest request = serverRequestFactory.createServerRequest(IServerRequestFactory.REQUEST_TYPE_GET);
            request.setArgument(CMUrlConstants.PARAM_OPERATION[0], CMUrlConstants.SERVLET_FAVOURITE);
            // The same rule as runReport applies: an identifier without '/' is a resource id, and
            // one containing '/' is a report path.
            if (identifier.IndexOf((System.Char) '/') == -1) {
                request.setArgument(CMUrlConstants.PARAM_RESOURCE[0], CMUrlHelper.encodeUrl(identifier));
            }
            else {
                request.setArgument(CMUrlConstants.PARAM_REPORT_PATH[0], CMUrlHelper.encodeUrl(identifier));
            }
            request.setArgument(CMUrlConstants.PARAM_METHOD[0], method);
            XMLBrowsePortalHandler clientHandler = new XMLBrowsePortalHandler();
            doServerCommand(request, clientHandler, ITaskMonitor_Fields.NULL);
            return clientHandler.PortalItems;
        }
        
        public virtual void  doServerCommand(IServerRequest request, XMLResponseHandler xmlResponseHandler, ITaskMonitor taskMonitor) {
            // Plain XML handlers are wrapped so that they can take part in the recoverable-handler
            // chain and report to the response listener.
            IRecoverableResponseHandler responseHandler = new MobXmlResponseHandler(serverResponseListener, xmlParserFactory, xmlResponseHandler);
            doServerCommand(request, responseHandler, taskMonitor);
        }
        
        /// <summary> This method dumps the state of the mobile service proxy such as the connection state and the current 
        /// communications logs. You need to append the class header yourself. </summary>
        public virtual void  dump(StringBuilder sb) {
            // The dump prints the connection state number (0 unknown, 1 offline, 2 online) and the
            // first-GET flag ahead of the request log.
            sb.Append("CS " + connectionState + "; CFG " + completedFirstGet + "\n");
            if (logger != null) {
                logger.dump(sb);
            }
        }
        
        /// <summary> 
        /// This determines the server request handler that will respond to a particular server response. The responses are sent
        /// to the a set of response handlers in strict order. The first response handler that is willing to accept (can handle)
        /// the response will be allowed to handle the response. This is generally unimportant as one can't add a handler which
        /// responds affirmatively to the same server response
        /// </summary>
        private void  doServerCommand(IServerRequest originalRequest, IRecoverableResponseHandler clientHandler, ITaskMonitor taskMonitor) {
            IServerRequest request = originalRequest;
            // A null monitor is replaced by the NULL monitor, so the cancellation calls below
            // never need their own null checks.
            if (taskMonitor == null) {
                if (VM.wouldLog(CLASS, VM.DEBUG)) {
                    VM.log(CLASS, VM.DEBUG, "taskmonitor is null for request " + request.ToString());
                }
                taskMonitor = ITaskMonitor_Fields.NULL;
            }
            // The first POST on this proxy is preceded by a plain GET of the about servlet.
            // completedFirstGet is never set anywhere else, so this runs at most once, even when
            // that GET was itself the first request. The request is then rebuilt against the
            // effective server URI, which the about call may have set, keeping headers and body.
            if (!completedFirstGet && request.RequestMethod == IServerRequestFactory.REQUEST_TYPE_POST) {
                getAbout(taskMonitor, false);
                request = request.copy(options.EffectiveServerUri, IServerRequest.COPY_HEADERS_AND_BODY);
                // The flag is set only after getAbout returns. If that call throws, the next POST
                // will try the about request again.
                completedFirstGet = true;
            }
            int requestCount = 0;
            while (true) {
                bool reportStateChange = false;
                IServerResponse response = null;
                try {
                    int i;
                    // Modifiers run on every pass, replacement requests included.
                    // addServerRequestModifier prepends, so the newest modifier runs first.
                    if (serverRequestModifiers != null) {
                        for (i = 0; i < serverRequestModifiers.Length; i++) {
                            serverRequestModifiers[i].modify(request);
                        }
                    }

                    // The Cookie header is set again on every pass, so a replacement request
                    // carries any cookies received on the previous pass.
                    string cookies = cookieManager.CookiesHeader;
                    request.setHeader("Cookie", cookies);

                    // Basic credentials are re-read from the options on every pass. A credential
                    // change made by a handler, for example after a logon prompt, therefore
                    // applies to the replacement request.
                    Hashtable httpBasicCreds = options.getCredentials("HTTP-BASIC", false);
                    if (httpBasicCreds != null) {
                        string u = (string) httpBasicCreds["d"];
                        string k = "";
                        // The "d" entry is used only when it is non-empty, and it is joined to "u"
                        // with a single backslash. For d "X", u "a" and p "b" the encoded text is
                        // "X\a:b". Without "d" it is "a:b".
                        if (u != null && ("" != u) && (0 < u.Length)) {
                            k = k + u;
                            k = k + "\\"; 
                        }
                        k = k + (string) httpBasicCreds["u"];
                        k = k + ":";
                        k = k + (string) httpBasicCreds["p"];

                        // The credential string is turned into bytes and then Base64 encoded, as
                        // HTTP Basic authentication requires.
                        byte[] httpBasic = SupportClass.ToByteArray(k);

                        request.setHeader("Authorization", "Basic " + CMBase64.encodeBytes(httpBasic));
                    }


                    // this will allow a server request to be cancelled
                    taskMonitor.CancellableObject = request;
                    response = request.execute(options, logger);
                    taskMonitor.CancellableObject = ICancellable_Fields.NULL;
                    // This check sits before the cookies and the handler, so a cancelled request
                    // leaves no new cookies and invokes no handler.
                    taskMonitor.throwIfCancelled();
                    // now process any incoming cookies ...
                    
                    System.String[] headerCookies = response.Cookies;
                    for (i = 0; i < headerCookies.Length; i++) {
                        // if the server sends back a full blown cookie, we need to chop off everything from the semicolon onwards
                        int idxOfSemicolon = headerCookies[i].IndexOf((System.Char) ';');
                        if (idxOfSemicolon > -1) {
                            headerCookies[i] = headerCookies[i].Substring(0, (idxOfSemicolon) - (0));
                        }
                        int idx = headerCookies[i].IndexOf((System.Char) '=');
                        if (idx > -1) {
                            System.String name = headerCookies[i].Substring(0, (idx) - (0));
                            System.String value_Renamed = headerCookies[i].Substring(idx + 1);
                            cookieManager.setCookie(name, value_Renamed);
                            if (VM.wouldLog(CLASS, VM.DEBUG)) {
                                VM.log(CLASS, VM.DEBUG, "received cookie '" + name + "'");
                            }
                        }
                    }
                    IServerRequest replacementRequest = null;
                    bool handled = false;
                    // The caller's handler is always asked first. The registered recoverable
                    // handlers are tried only when it declines, and the first one that accepts
                    // wins. Any later handler that would also accept is never consulted.
                    if (clientHandler.canHandle(response)) {
                        replacementRequest = clientHandler.handle(originalRequest, request, response, taskMonitor);
                        handled = true;
                        if (VM.wouldLog(CLASS, VM.INFO)) {
                            VM.log(CLASS, VM.INFO, "response handled by " + clientHandler.GetType().FullName);
                        }
                    }
                    else {
                        // recoverableResponseHandlers comes from the constructor without a null
                        // check. A null array here raises NullReferenceException rather than a
                        // CMException, so the effective server URL is kept.
                        for (i = 0; i < recoverableResponseHandlers.Length; i++) {
                            if (recoverableResponseHandlers[i].canHandle(response)) {
                                replacementRequest = recoverableResponseHandlers[i].handle(originalRequest, request, response, taskMonitor);
                                handled = true;
                                if (VM.wouldLog(CLASS, VM.INFO)) {
                                    VM.log(CLASS, VM.INFO, "response handled by " + recoverableResponseHandlers[i].GetType().FullName);
                                }
                                break;
                            }
                            if (VM.wouldLog(CLASS, VM.DEBUG)) {
                                VM.log(CLASS, VM.DEBUG, "handler " + recoverableResponseHandlers[i].GetType().FullName + " declined to handle response");
                            }
                        }
                    }
                    // From this point the exchange counts as a server contact, so the finally
                    // block reports the connection as online. The same happens when the response
                    // is then refused with 1157 or with 1103. Only exceptions thrown before this
                    // point leave reportStateChange false, and that drives the state to offline.
                    reportStateChange = true;
                    if (handled) {
                        // A handled response with no replacement request is the only normal way
                        // out of the loop. The lease is renewed only on that path.
                        if (replacementRequest == null) {
                            if (VM.wouldLog(CLASS, VM.DEBUG)) {
                                VM.log(CLASS, VM.DEBUG, "server command completed successfully");
                            }
                            if (leaseKeyChecker != null) {
                                leaseKeyChecker.renewLease();
                            }
                            break;
                        }
                    }
                    else {
                        System.Text.StringBuilder str = new System.Text.StringBuilder();
                        str.Append("couldn't handle response: response code ");
                        str.Append(response.ResponseCode);
                        str.Append(" starting with '");
                        str.Append(response.ToString());
                        str.Append("'"); // the length may vary
                        if (VM.wouldLog(CLASS, VM.ERROR)) {
                            VM.log(CLASS, VM.ERROR, str.ToString());
                        }
                        // An unhandled response ends the command with error 1157. The message
                        // carries the response code and the response's own text.
                        throw new CMException(CMErrors.SERVER_INVALID_RESPONSE, str.ToString());
                    }
                    // the request received isn't of the expected response, close the connection anyway otherwise
                    // the next request will encounter a socket busy exception
                    if (response != null) {
                        // The response is closed before the next pass so the following request can
                        // reuse the connection. The finally block closes it again, and close
                        // failures are ignored in both places.
                        try {
                            response.close();
                        }
                        catch (System.Exception) {
                        }
                    }
                    requestCount++;
                    // With MAX_URL_REPEATS at 20, a chain of handlers that keeps returning
                    // replacements sends 21 requests. The 21st replacement is then refused with
                    // error 1103 instead of being sent.
                    if (requestCount > MAX_URL_REPEATS) {
                        System.String s = "too many retries";
                        if (VM.wouldLog(CLASS, VM.ERROR)) {
                            VM.log(CLASS, VM.ERROR, s);
                        }
                        reportStateChange = true;
                        throw new CMException(CMErrors.SERVER_LOGIN_FAILED, s);
                    }
                    // A handler that returned a replacement request makes the loop send that
                    // request next. The handler still receives originalRequest on every pass, so
                    // it can always see what the caller first asked for.
                    request = replacementRequest;
                }
                catch (CMException cmEx) {
                    // Every CMException except code 1502 clears the effective server URL. The next
                    // request therefore has to resolve the server again. Other exception types
                    // leave it in place.
                    if (cmEx.ErrorCode != CMErrors.LOCATION_CANNOT_READ) {
                        options.clearEffectiveServerUrl();
                    }
                    throw cmEx;
                }
                finally {
                    // in kvm we now call response.close after every response which ideally should not happen
                    if (response != null) {
                        try {
                            response.close();
                        }
                        catch (System.Exception) {
                        }
                        // response is nulled so that a close failure, or a second pass through
                        // finally, cannot act on a previous response.
                        response = null;
                    }
                    // suspicious!! this will mean that right click menu's will cause the connection state to be updated on the UI thread
                    if (reportStateChange && connectionState != CONNECTION_ONLINE) {
                        connectionState = CONNECTION_ONLINE;
                        eventManager.postEvent(new Event(this, IEvent_Fields.CODE_CONNECTION_STATE_CHANGED));
                    }
                    else if (!reportStateChange && connectionState != CONNECTION_OFFLINE) {
                        connectionState = CONNECTION_OFFLINE;
                        eventManager.postEvent(new Event(this, IEvent_Fields.CODE_CONNECTION_STATE_CHANGED));
                    }
                }
                // Cancellation is checked again after each pass, so a cancel raised during a
                // handler stops the loop before any replacement is sent.
                taskMonitor.throwIfCancelled();
            }
        }

        class AnonymousClassIPromptPrompter : IPromptPrompter
        {
            MobileServiceProxy enclosingInstance;
            public AnonymousClassIPromptPrompter(MobileServiceProxy enclosingInstance)
            {
                InitBlock(enclosingInstance);
            }
            private void InitBlock(MobileServiceProxy enclosingInstance)
            {
                this.enclosingInstance = enclosingInstance;
            }
            public MobileServiceProxy Enclosing_Instance
            {
                get {return enclosingInstance;}
			}
			public virtual bool prompt(Prompts prompts) {
				return false;
			}
		}

        class AnonymousClassIRecoverableResponseHandler : IRecoverableResponseHandler
        {
            private MobileServiceProxy enclosingInstance;
			public AnonymousClassIRecoverableResponseHandler(MobileServiceProxy enclosingInstance) {
				InitBlock(enclosingInstance);
			}
			private void  InitBlock(MobileServiceProxy enclosingInstance) {
				this.enclosingInstance = enclosingInstance;
			}
			public MobileServiceProxy Enclosing_Instance {
				get {
					return enclosingInstance;
				}
				
			}
			public virtual bool canHandle(IServerResponse response) {
				return true;
			}
			public virtual IServerRequest handle(IServerRequest originalRequest, IServerRequest request, IServerResponse response, ITaskMonitor taskMonitor) {
				return null;
			}
		}
        
        /// <summary>
        /// Takes an HTML page the server sends as it is; anything else goes on to the recoverable
        /// handlers.
        /// </summary>
        class PageResponseHandler : IRecoverableResponseHandler
        {
            public System.String Text;
            public virtual bool canHandle(IServerResponse response) {
                return response.ResponseCode == 200 && response.ContentType.ToLower().StartsWith("text/html");
            }
            public virtual IServerRequest handle(IServerRequest originalRequest, IServerRequest request, IServerResponse response, ITaskMonitor taskMonitor) {
                Text = new System.IO.StreamReader(response.InputStream, System.Text.Encoding.UTF8).ReadToEnd();
                return null;
            }
        }
        
        /// <summary>
        /// Modifiers are applied to every outgoing request, replacements included, before cookies
        /// and credentials are set.
        /// </summary>
        public interface ServerRequestModifier
        {
            void  modify(IServerRequest request);
        }
    }
}
