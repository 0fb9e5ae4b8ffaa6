/*
 * Builds the inbox screen's menu from task IDs that are each a distinct bit. tasksForState ORs
 * together the tasks that fit the selected inbox entry and the authentication state, and
 * defaultTaskForState picks the one task run by default. createTaskMeta turns a single task bit
 * into a TaskMeta with its localized label. The selection arrives as a Render and is matched to an
 * InboxItem by render ID. The item list, the welcome item, the favourites and the options are all
 * read at call time rather than cached.
 */
namespace com.prirevia.mobile.client.tasks {
    public class InboxScreenTaskmaster : BaseTaskmaster {
        /// <summary>
        /// Every task ID is a single distinct bit, so a set of tasks fits in one int mask and is
        /// tested with &amp;.
        /// </summary>
        public const  int TASK_LOG_ON = 2;
        public const  int TASK_LOG_OFF = 4;
        public const  int TASK_OPTIONS = 8;
        public const  int TASK_ABOUT = 16;
        public const  int TASK_CLOSE = 32;
        public const  int TASK_EXIT_DEMO_INBOX = 64;
        public const  int TASK_EXIT = 128;
        public const  int TASK_BROWSE_PORTAL = 512;
        public const  int TASK_BROWSE_FILESYSTEM = 1024;
        public const  int TASK_REFRESH_INBOX = 2048;
        public const  int TASK_DELETE_ALL = 4096;
        public const  int TASK_DELETE = 16384;
        public const  int TASK_MARK_READ = 65536;
        public const  int TASK_MARK_UNREAD = 131072;
        public const  int TASK_MARK_ALL_READ = 262144;
        public const  int TASK_OPEN_ITEMS = 1048576;
        public const  int TASK_SEARCH = 2097152;
        public const  int TASK_SET_AS_DASHBOARD = 67108864;
        public const  int TASK_REMOVE_DASHBOARD = 134217728;
        public const  int TASK_HTML_HELP = 268435456;
        public const  int TASK_RERUN_REPORT = 536870912;
        public const  int TASK_SET_AS_FAVOURITE = 1 << 30;
        /// <summary>
        /// -1 - int.MaxValue is int.MinValue, the sign bit (1 &lt;&lt; 31), so any mask that
        /// includes this task is a negative number.
        /// </summary>
        public const  int TASK_REMOVE_FAVOURITE = - 1 - int.MaxValue;
        
        private  com.prirevia.mobile.vm.VMOptions options;
        private  com.prirevia.mobile.vm.VMInbox inbox;
        protected internal com.prirevia.mobile.common.IResourceManager resourceManager;
        
        public InboxScreenTaskmaster(com.prirevia.mobile.common.IResourceManager resourceManager, com.prirevia.mobile.vm.VMOptions options, com.prirevia.mobile.vm.VMInbox inbox) 
        {
            this.options = options;
            this.inbox = inbox;
            this.resourceManager = resourceManager;
        }
        
        /// <summary>
        /// Only an exact single-bit ID matches a case, and a combined mask or any unknown value
        /// returns null. A mask therefore has to be split into its bits before calling.
        /// </summary>
        public override TaskMeta createTaskMeta(int id) 
        {
            switch (id) {
                case TASK_LOG_ON: 
                    return new TaskMeta(id, resourceManager.loadString("MENU_LOG_ON"), null);
                
                case TASK_LOG_OFF: 
                    return new TaskMeta(id, resourceManager.loadString("MENU_LOG_OFF"), null);
                
                case TASK_OPTIONS: 
                    return new TaskMeta(id, resourceManager.loadString("MENU_OPTIONS"), null);
                
                case TASK_ABOUT: 
                    return new TaskMeta(id, resourceManager.loadString("MENU_ABOUT"), null);
                
                case TASK_CLOSE: 
                    return new TaskMeta(id, resourceManager.loadString("MENU_CLOSE"), null);
                
                case TASK_EXIT_DEMO_INBOX: 
                    return new TaskMeta(id, resourceManager.loadString("MENU_EXIT_DEMO_INBOX"), null);
                
                case TASK_EXIT: 
                    return new TaskMeta(id, resourceManager.loadString("MENU_EXIT"), null);
                
                case TASK_BROWSE_PORTAL: 
                    return new TaskMeta(id, resourceManager.loadString("MENU_BROWSE"), null);
                
                case TASK_BROWSE_FILESYSTEM: 
                    return new TaskMeta(id, resourceManager.loadString("MENU_BROWSE_FILESYSTEM"), null);
                
                case TASK_REFRESH_INBOX: 
                    return new TaskMeta(id, resourceManager.loadString("MENU_REFRESH_INBOX"), null);
                
                case TASK_DELETE_ALL: 
                    return new TaskMeta(id, resourceManager.loadString("MENU_DELETE_ALL"), null);
                
                case TASK_DELETE: 
                    return new TaskMeta(id, resourceManager.loadString("MENU_DELETE"), null);
                
                case TASK_MARK_READ: 
                    return new TaskMeta(id, resourceManager.loadString("MENU_MARK_READ"), null);
                
                case TASK_MARK_UNREAD: 
                    return new TaskMeta(id, resourceManager.loadString("MENU_MARK_UNREAD"), null);
                
                case TASK_MARK_ALL_READ: 
                    return new TaskMeta(id, resourceManager.loadString("MENU_MARK_ALL_READ"), null);
                
                case TASK_OPEN_ITEMS: 
                    return new TaskMeta(id, resourceManager.loadString("MENU_OPEN"), null);
                
                case TASK_SEARCH: 
                    return new TaskMeta(id, resourceManager.loadString("MENU_SEARCH"), null);
                
                case TASK_SET_AS_DASHBOARD: 
                    return new TaskMeta(id, resourceManager.loadString("MENU_SET_WELCOME"), null);
                
                case TASK_REMOVE_DASHBOARD: 
                    return new TaskMeta(id, resourceManager.loadString("MENU_REMOVE_WELCOME"), null);
                
                case TASK_HTML_HELP: 
                    return new TaskMeta(id, resourceManager.loadString("MENU_HELP"), null);
                
                case TASK_RERUN_REPORT: 
                    return new TaskMeta(id, resourceManager.loadString("DETAILS_MENU_RUN_REPORT"), null);
                
                case TASK_SET_AS_FAVOURITE: 
                    return new TaskMeta(id, resourceManager.loadString("MENU_SET_FAVOURITE"), null);
                
                case TASK_REMOVE_FAVOURITE: 
                    return new TaskMeta(id, resourceManager.loadString("MENU_REMOVE_FAVOURITE"), null);
                
                default: 
                    return null;
                
            }
        }
        
        //Don't show task list or default action on account or extra node
        public override int defaultTaskForState(System.Object item) 
        {
            // Any selected item defaults to opening it, and the authentication state is only
            // consulted when nothing is selected.
            if (!(item == null)) {
                return TASK_OPEN_ITEMS;
            }

            // With no selection this returns log on when not authenticated and refresh inbox in
            // every other state.
            switch (this.options.AuthenticationState) {
                case com.prirevia.mobile.vm.VMOptions.AUTH_STATE_NOT_AUTHENTICATED: 
                    return TASK_LOG_ON;
            }

            return TASK_REFRESH_INBOX;
        }

        public override int tasksForState(System.Object o) 
        {
            int authState = this.options.AuthenticationState;
            // Close is in every result, and the steps below add the rest.
            int tasks = TASK_CLOSE;

            //Each entry has specific tasks for the selected render
            if (o != null) { //show special tasks if a module is selected in the Inbox List Screen
                // The selection must be a Render; any other non-null object throws
                // InvalidCastException here.
                com.prirevia.mobile.model.data.Render r = (com.prirevia.mobile.model.data.Render)o;
                com.prirevia.mobile.vm.InboxItem[] inboxList = this.inbox.Items;

                //Verify which inbox entry has been selected
                com.prirevia.mobile.vm.InboxItem item = null;
                // Linear search by render ID. If no inbox entry matches, none of the item tasks
                // below are added and only the common tasks remain.
                for (int i = 0; i < inboxList.Length; i++) {
                    if (inboxList[i].Metadata.renderID == r.renderID) {
                        item = inboxList[i];
                        break;
                    }
                }

                if (item != null) {
                    int itemFlags = item.getFlags();
                    // Open and rerun are offered for every matched entry.
                    tasks |= TASK_OPEN_ITEMS | TASK_RERUN_REPORT;

                    // Exactly one of mark unread and mark read is offered, chosen by whether the
                    // item's already-opened flag is set.
                    if ((itemFlags & com.prirevia.mobile.vm.InboxItem.FLAG_ALREADY_OPENED) > 0) {
                            tasks |= TASK_MARK_UNREAD;
                    } else {
                        tasks |= TASK_MARK_READ;
                    }

                    //only provide "Mark All Read" if there are unread items
                    if (this.inbox.hasUnopenedRenders() && inboxList.Length > 1)
                    {
                        //it is only meaningful to offer Mark All Read if there are
                        //multiple entries in the inbox
                        tasks |= TASK_MARK_ALL_READ;
                    }

                    //offer removing the dashboard when the item is the dashboard
                    com.prirevia.mobile.vm.InboxItem dashboard = this.inbox.getWelcomeItem(options);
                    // With no welcome item, every selected item is offered set-as-dashboard.
                    if (dashboard != null && item.Metadata.renderID == dashboard.Metadata.renderID) {
                        tasks |= TASK_REMOVE_DASHBOARD;
                    } else {
                        tasks |= TASK_SET_AS_DASHBOARD;
                    }

                    // A favourite can only be removed; any other item can be added.
                    if (this.inbox.isFavourite(r)) {
                        tasks |= TASK_REMOVE_FAVOURITE;
                    } else {
                        tasks |= TASK_SET_AS_FAVOURITE;
                    }

                    //delete is not offered in the demo
                    if (authState != com.prirevia.mobile.vm.VMOptions.AUTH_STATE_DEMO) {
                        tasks |= TASK_DELETE;

                        //it is only meaningful to offer Delete All if there are
                        //multiple entries in the inbox
                        if (inboxList.Length > 1) {
                            tasks |= TASK_DELETE_ALL;
                        }
                    }
                }
            } //end if (o != null)		

            //add the common tasks
            tasks |= TASK_OPTIONS | TASK_ABOUT | TASK_EXIT | TASK_BROWSE_FILESYSTEM;

            //If we have a valid serverurl we should have Help available
            if (options.getServerUrl() != null && options.getServerUrl().Length != 0) {
                tasks |= TASK_HTML_HELP;
            }

            // State 2 adds log off and then falls through to state 1's tasks; the demo (state 3)
            // offers its exit.
            switch (authState) {
                case com.prirevia.mobile.vm.VMOptions.AUTH_STATE_AUTHENTICATED: 
                    tasks |= TASK_LOG_OFF;
                    goto case com.prirevia.mobile.vm.VMOptions.AUTH_STATE_ANONYMOUS;
                case com.prirevia.mobile.vm.VMOptions.AUTH_STATE_ANONYMOUS: 
                    tasks |= TASK_BROWSE_PORTAL | TASK_SEARCH;
                    com.prirevia.mobile.inbox.IInboxSource inboxSource = this.inbox.InboxSource;
                    // Refresh is offered only when the inbox has a source to refresh from.
                    if (inboxSource != null) {
                        //except for the demo
                        tasks |= TASK_REFRESH_INBOX;
                    }

                    break;
                case com.prirevia.mobile.vm.VMOptions.AUTH_STATE_DEMO: 
                    tasks |= TASK_EXIT_DEMO_INBOX;
                    break;
            }

            //Don't show log on task in the demo
            if (authState != com.prirevia.mobile.vm.VMOptions.AUTH_STATE_DEMO) {
                tasks |= TASK_LOG_ON;
            }

            // Worked example: authenticated, nothing selected, an empty server URL and an inbox
            // source give
            // CLOSE|OPTIONS|ABOUT|EXIT|BROWSE_FILESYSTEM|LOG_OFF|BROWSE_PORTAL|SEARCH|REFRESH_INBOX|LOG_ON
            // = 2100926.
            return tasks;
        }
    }
}
