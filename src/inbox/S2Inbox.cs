/*
 * Keeps an in-memory index of downloaded renders, keyed by render ID and page index and backed by
 * files in a local cache. On construction a background task scans the cache for the current user's
 * render files and registers them. Assigning Inbox cancels any running sync and starts a
 * background sync over the new ID set. That sync drops renders that are no longer listed, deletes
 * their cache files and downloads the pages of newly listed renders. Readers such as getMetadata,
 * getRender and listRenders consult the index under lock_Renamed, which also guards the
 * in-progress set, while file reads and downloads run outside the lock. Progress and outcome
 * messages go out through the event manager, and the listener is told when the index changes.
 */
namespace com.prirevia.mobile.inbox {
    using System;
    using System.IO;
    using com.prirevia.mobile.common;
    using com.prirevia.mobile.event_Renamed;
    using com.prirevia.mobile.jzlib;
    using com.prirevia.mobile.model.data;
    using com.prirevia.mobile.task;
    using com.prirevia.mobile.vm;
    
    public class S2Inbox : IInboxSource {
        /// <summary>
        /// Sets the type used as the logging category in every VM.log call in this class and its
        /// nested runnables.
        /// </summary>
        static S2Inbox() {
            CLASS = typeof(S2Inbox);
        }
        
        private static readonly Type CLASS;
        
        private MobileServiceProxy mobileServiceProxy;
        
        private ThreadPool threadPool;
        
        private IVMCache cache;
        
        private IEventManager eventManager;
        
        private IResourceManager resourceManager;
        
        private VMOptions options;
        
        /// <summary>
        /// Outer keys are render IDs and inner keys are page indexes. It is read or changed only
        /// while holding lock_Renamed.
        /// </summary>
        private S2Inbox.EntryMap inbox;
        
        /// <summary>
        /// Told through inboxChanged after renders are added or removed, and through
        /// inboxIsAccurate at the end of a sync. It stays null until setListener is called.
        /// </summary>
        private Listener inboxListener;
        
        /// <summary>
        /// The most recently started sync, kept so that the next assignment to Inbox can cancel it.
        /// </summary>
        private S2Inbox.SyncInboxRunnable syncer;
        
        private void InitBlock() {
            this.inbox = new S2Inbox.EntryMap();
        }
        
        public virtual string SyncMethod {
            get {
                return com.prirevia.mobile.common.CMSessionCookie_Fields.SYNC_METHOD_S2;
            }
        }
        
        public virtual CMIntSet Inbox {
            set {
                if (VM.wouldLog(S2Inbox.CLASS, VM.DEBUG)) {
                    VM.log(S2Inbox.CLASS, VM.DEBUG, "received new inbox items");
                }
                // Cancelling only sets a flag that the old sync checks between steps. The old sync
                // may therefore finish its current download or cache delete while the new one
                // starts.
                this.cancelSync();
                this.syncer = new S2Inbox.SyncInboxRunnable(this, value);
                this.threadPool.executeBackground(this.syncer);
            }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this lock and the set below exist
        /// before the startup scan is queued.
        /// </summary>
        private object lock_Renamed = new object();
        /// <summary>
        /// Holds the render IDs that a sync is currently handling. It is guarded by lock_Renamed.
        /// </summary>
        private CMIntSet inProgress = new CMIntSet(10);

        public S2Inbox(MobileServiceProxy mobileServiceProxy, com.prirevia.mobile.task.ThreadPool threadPool, IVMCache cache, IEventManager eventManager, IResourceManager resourceManager, VMOptions options) {
            this.InitBlock();
            this.mobileServiceProxy = mobileServiceProxy;
            this.threadPool = threadPool;
            this.cache = cache;
            this.eventManager = eventManager;
            this.resourceManager = resourceManager;
            this.options = options;
            // The cache scan runs in the background, so the index may be empty or partial when the
            // constructor returns.
            threadPool.executeBackground(new S2Inbox.AnonymousClassRunnable(resourceManager, eventManager, this));
        }
        
        private void cancelSync() {
            if ((this.syncer != null)) {
                this.syncer.cancel();
            }
        }
        
        /// <summary>
        /// Returns the metadata stored for page 0 of the render, or null when that page is not
        /// indexed.
        /// </summary>
        public virtual Render getMetadata(int renderID) {
            S2Inbox.InboxEntry entry;
            Render res;
            lock (lock_Renamed) {
                entry = this.inbox.get_Renamed(renderID, 0);
                res = ((entry == null) ? null : entry.meta);
            }
            return res;
        }
        
        public virtual VMRender getRender(int renderID, ITaskMonitor taskMonitor) {
            return this.getRender(renderID, 0, taskMonitor);
        }
        
        /// <summary>
        /// The lock covers only the index lookup; reading the cached file runs outside it. Null
        /// comes back both when no entry exists and when the cache returns no reader.
        /// </summary>
        public virtual VMRender getRender(int renderID, int pageIndex, ITaskMonitor taskMonitor) {
            S2Inbox.InboxEntry entry = null;
            lock (lock_Renamed) {
                entry = this.inbox.get_Renamed(renderID, pageIndex);
            }
            if ((entry == null)) {
                return null;
            }
            IVMReader reader = this.cache.readDB(entry.filename, entry.compressed);
            if ((reader == null)) {
                return null;
            }
            VMRender render = new VMRender();
            render.openRender(renderID, reader);
            return render;
        }
        
        /// <summary>
        /// The array is sized and filled under the same lock, so its length matches the
        /// enumeration. It lists render IDs once each, not pages.
        /// </summary>
        public virtual int[] listRenders() {
            lock (lock_Renamed) {
                int[] renderIDs = new int[this.inbox.size()];
                int rcvd = 0;
                IntMap.IntEnumeration keys = this.inbox.keys();
                while (keys.hasMoreElements()) {
                    renderIDs[rcvd++] = keys.nextElement();
                }
                return renderIDs;
            }
        }
        
        /// <summary>
        /// Without a monitor, getAbout runs on a background thread and a CMException is only
        /// logged. With a monitor, it runs on the caller's thread and any exception reaches the
        /// caller.
        /// </summary>
        public virtual void refresh(ITaskMonitor taskMonitor) {
            if ((taskMonitor == null)) {
                this.threadPool.executeBackground(new S2Inbox.AnonymousClassRunnable1(this));
            }
            else {
                this.mobileServiceProxy.getAbout(taskMonitor, false);
            }
            if (VM.wouldLog(S2Inbox.CLASS, VM.DEBUG)) {
                VM.log(S2Inbox.CLASS, VM.DEBUG, "refreshed");
            }
        }
        
        public virtual void setListener(Listener listener) {
            this.inboxListener = listener;
        }
        
        /// <summary>
        /// Downloads one page of a render, stores it in the cache, reads its metadata and indexes
        /// it. It returns the page count from that metadata, or -1 when there is none. The sync
        /// calls it for page 0 first and uses the result to decide how many more pages to fetch.
        /// </summary>
        private int downloadRender(int renderID, int pageIndex, CMIntSet newInboxItems) {
            int totalPages = 0;
            if (VM.wouldLog(S2Inbox.CLASS, VM.ERROR)) {
                VM.log(S2Inbox.CLASS, VM.ERROR, ("don\'t have render " + renderID 
                    + ", page " + pageIndex 
                    + "; getting it"));
            }
            // One-element out array: the first download call fills size[0] with the full length of
            // the page.
            int[] size = new int[1];
            byte[] renderBuf = this.mobileServiceProxy.downloadDB(renderID, pageIndex, size, true, ITaskMonitor_Fields.NULL);
            // When the first response is shorter than size[0], the bytes received are copied into
            // a full-size buffer. Further calls then write into that buffer at the current offset
            // until offset reaches size[0].
            if ((renderBuf.Length != size[0])) {
                if (VM.wouldLog(S2Inbox.CLASS, VM.ERROR)) {
                    VM.log(S2Inbox.CLASS, VM.ERROR, ("partial response; rcvd " + renderBuf.Length 
                        + "/" + size[0] + " bytes"));
                }
                int offset = renderBuf.Length;
                byte[] newBuf = new byte[size[0]];
                Array.Copy(renderBuf, 0, newBuf, 0, renderBuf.Length);
                renderBuf = newBuf;
                while (offset<size[0]) {
                    // The percentage counts each indexed render as 100, plus up to 50 for this
                    // transfer, divided by the number of new items. inbox.size() counts render
                    // IDs, not pages. Example: 2 renders indexed, 4 new items, 3000 of 6000 bytes
                    // received gives (200 + 25) / 4 = 56.
                    String progressMessage = this.resourceManager.formatString("SYNC_DOWNLOADING_X_PERCENT_COMPLETE", new String[] {
                                Convert.ToString(((this.inbox.size()*100 
                                    + (offset*50/size[0]))/newInboxItems.Count))});
                    this.eventManager.postEvent(new Event(this, IEvent_Fields.CODE_DETAIL, progressMessage));
                    if (VM.wouldLog(S2Inbox.CLASS, VM.ERROR)) {
						VM.log(S2Inbox.CLASS, VM.ERROR, ("downloading render " + renderID 
							+ ", page " + pageIndex 
							+ " at offset " + offset 
							+ "; " + progressMessage));
                    }
                    int newBytes = this.mobileServiceProxy.downloadDB(renderID, pageIndex, renderBuf, offset, true, ITaskMonitor_Fields.NULL);
                    offset = (offset + newBytes);
                    if (VM.wouldLog(S2Inbox.CLASS, VM.ERROR)) {
                        VM.log(S2Inbox.CLASS, VM.ERROR, ("partial response; have " + offset 
                            + "/" + size[0] 
                            + " bytes"));
                    }
                }
            }
            if (VM.wouldLog(S2Inbox.CLASS, VM.ERROR)) {
                VM.log(S2Inbox.CLASS, VM.ERROR, ("downloaded render " + renderID + ", page " + pageIndex));
            }
            // A finished transfer counts as the 50 mark. With the same numbers this gives (200 +
            // 50) / 4 = 62.
            String message = this.resourceManager.formatString("SYNC_DOWNLOADING_X_PERCENT_COMPLETE", new String[] {
                        Convert.ToString((((this.inbox.size()*100) + 50)/newInboxItems.Count))});
            this.eventManager.postEvent(new Event(this, IEvent_Fields.CODE_DETAIL, message));
            if (VM.wouldLog(S2Inbox.CLASS, VM.DEBUG)) {
                VM.log(S2Inbox.CLASS, VM.DEBUG, message);
            }

            S2Inbox.InboxEntry entry = new S2Inbox.InboxEntry();
            // Builds the name renderID.UserID.pageIndex.dbz; render 42, user 7, page 3 gives
            // "42.7.3.dbz", the layout that the startup scan parses back.
            entry.filename = (System.Convert.ToString(renderID) 
                + "." + this.options.UserID 
                + "." + pageIndex 
                + ".dbz");
            this.cache.writeDB(entry.filename, renderBuf);

            // The downloaded bytes stay compressed in the cache and are inflated here only to read
            // the metadata, which is why compressed is set true for later reads.
            IVMReader reader = ClientMemDatabase.fromInputStream(new ZInputStream(new MemoryStream(renderBuf)));
            VMRender render = new VMRender();
            render.openRender(renderID, reader);
            entry.compressed = true;
            entry.meta = render.Meta;
            if ((entry.meta != null)) {
                // Records the full downloaded byte count, not the inflated size.
                entry.meta.size = size[0];
            }
            totalPages = ((render.Meta == null) ? - 1 : render.Meta.pageCount);
            // The entry becomes visible to readers only after its cache file has been written.
            lock (lock_Renamed) {
                this.inbox.put(renderID, pageIndex, entry);
            }
            if ((this.inboxListener != null)) {
                if (VM.wouldLog(S2Inbox.CLASS, VM.DEBUG)) {
                    VM.log(S2Inbox.CLASS, VM.DEBUG, ("notifying inbox of render " + renderID));
                }
                this.inboxListener.inboxChanged(true);
            }

			if (VM.wouldLog(S2Inbox.CLASS, VM.DEBUG)) {
				VM.log(S2Inbox.CLASS, VM.DEBUG, "done background task for render " + renderID);
			}
            // Recomputed after the put. For a newly indexed render inbox.size() has grown by one,
            // so 3 of 4 gives 75. Pages after the first leave the size unchanged.
            message = this.resourceManager.formatString("SYNC_DOWNLOADING_X_PERCENT_COMPLETE", new String[] {
                        Convert.ToString(((this.inbox.size()*100)/newInboxItems.Count))});
            this.eventManager.postEvent(new Event(this, IEvent_Fields.CODE_DETAIL, message));
            if (VM.wouldLog(S2Inbox.CLASS, VM.DEBUG)) {
                VM.log(S2Inbox.CLASS, VM.DEBUG, message);
            }
            return totalPages;
        }
        
        /// <summary>
        /// Always reports that leases are enforced for this source.
        /// </summary>
        public virtual bool enforceLeases() {
            return true;
        }

        /// <summary>
        /// Startup scan of the cache, queued once from the constructor. It registers the current
        /// user's render files in the index.
        /// </summary>
        private class AnonymousClassRunnable : IThreadRunnable {
            
            private IResourceManager resourceManager;
            
            private IEventManager eventManager;
            
            private S2Inbox enclosingInstance;

            public AnonymousClassRunnable(IResourceManager resourceManager, IEventManager eventManager, S2Inbox enclosingInstance) {
                this.InitBlock(resourceManager, eventManager, enclosingInstance);
            }
            
            private void InitBlock(IResourceManager resourceManager, IEventManager eventManager, S2Inbox enclosingInstance) {
                this.resourceManager = resourceManager;
                this.eventManager = eventManager;
                this.enclosingInstance = enclosingInstance;
            }
            
            public S2Inbox Enclosing_Instance {
                get {
                    return this.enclosingInstance;
                }
            }
            
            public virtual void Run() {
                bool successful = true;
                try {
                    Entry[] entries = enclosingInstance.cache.list();
                    for (int i = 0; (i < entries.Length); i++) {
                        try {
                            bool addIt = false;
                            bool compressed = false;
                            // Files ending in .db are read uncompressed and .dbz compressed. Every
                            // other name is skipped.
                            if (entries[i].filename.EndsWith(".db")) {
                                addIt = true;
                                compressed = false;
                            }
                            else {
                                if (entries[i].filename.EndsWith(".dbz")) {
                                    addIt = true;
                                    compressed = true;
                                }
                            }
                            if (addIt) {
                                if (VM.wouldLog(S2Inbox.CLASS, VM.DEBUG)) {
                                    VM.log(S2Inbox.CLASS, VM.DEBUG, ((("reading cache entry \'" + entries[i].filename) 
                                        + "\'")));
                                }
                                // Parses names shaped renderID.user[.page].ext. For "42.7.3.dbz",
                                // dot1 is 2, dot2 is 4 and dot3 is 6, giving user 7 and page 3.
                                // For "42.7.db" no third dot follows, so page stays 0. Searching
                                // from dot + 2 requires at least one character in each field.
                                int user = -1;
                                int page = 0;
                                int dot1 = entries[i].filename.IndexOf('.');
                                if (dot1 >= 0) {
                                    int dot2 = entries[i].filename.IndexOf('.', (dot1 + 2));
                                    if (dot2 >= (dot1 + 2)) {
                                        user = int.Parse(entries[i].filename.Substring((dot1 + 1), (dot2 - (dot1 + 1))));
                                        int dot3 = entries[i].filename.IndexOf('.', (dot2 + 2));
                                        if (dot3 >= (dot2 + 2)) {
                                            page = int.Parse(entries[i].filename.Substring((dot2 + 1), (dot3 - (dot2 + 1))));
                                        }
                                    }
                                }
                                // Files of other users are not indexed. When no user field is
                                // found, user stays -1 and is compared as the text "-1".
                                if ((this.enclosingInstance.options.UserID != null) && this.enclosingInstance.options.UserID.ToUpper().Equals(Convert.ToString(user).ToUpper())) {
									int renderID = int.Parse(entries[i].filename.Substring(0, (dot1)));
									IVMReader reader = enclosingInstance.cache.readDB(entries[i].filename, compressed);
									if ((reader == null)) {
										continue;
									}
									VMRender render = new VMRender();
									render.openRender(renderID, reader);
									Listener listener = null;
									S2Inbox.InboxEntry entry = new S2Inbox.InboxEntry();
									entry.meta = render.Meta;
									entry.meta.size = entries[i].size;
									entry.filename = entries[i].filename;
									entry.compressed = compressed;
									// The listener is read under the lock but called after the
									// lock is released, so listener code never runs while holding
									// lock_Renamed.
									lock (this.enclosingInstance.lock_Renamed) {
										enclosingInstance.inbox.put(renderID, page, entry);
										listener = this.enclosingInstance.inboxListener;
									}
									if ((listener != null)) {
										listener.inboxChanged(true);
									}
								}
							}
                        }
                        catch (Exception ex) {
                            // A failure on one file is reported with its name and the exception
                            // text and marks the scan unsuccessful. The loop then moves on to the
                            // next file.
                            String message = this.resourceManager.formatString(Convert.ToString(2031), new String[] {
                                        entries[i].filename, 
                                        ex.ToString()});
                            if (VM.wouldLog(S2Inbox.CLASS, VM.ERROR)) {
                                VM.log(S2Inbox.CLASS, VM.ERROR, message);
                            }
                            this.eventManager.postEvent(new Event(this, IEvent_Fields.CODE_DETAIL, message));
                            successful = false;
                        }
                    }
                }
                catch (Exception ex) {
                    // Reached when listing the cache itself fails, so no file is processed.
                    if (VM.wouldLog(S2Inbox.CLASS, VM.WARN)) {
                        VM.log(S2Inbox.CLASS, VM.WARN, "unexpected error while reading cache", ex);
                    }
                    successful = false;
                }
                finally {
                    // Exactly one summary message is posted per scan, chosen by whether any
                    // failure occurred.
                    if (successful) {
                        this.eventManager.postEvent(new Event(this, IEvent_Fields.CODE_DETAIL, this.resourceManager.loadString("INBOX_SUCCESSFULLY_REFRESHED_REPORTS")));
                    }
                    else {
                        this.eventManager.postEvent(new Event(this, IEvent_Fields.CODE_DETAIL, this.resourceManager.loadString("INBOX_PROBLEM_REFRESHING_REPORTS")));
                    }
                }
            }
        }
        
        /// <summary>
        /// Background refresh used by refresh when no task monitor is given.
        /// </summary>
        private class AnonymousClassRunnable1 : IThreadRunnable {
            
            private S2Inbox enclosingInstance;

            public AnonymousClassRunnable1(S2Inbox enclosingInstance) {
                this.InitBlock(enclosingInstance);
            }
            
            private void InitBlock(S2Inbox enclosingInstance) {
                this.enclosingInstance = enclosingInstance;
            }
            
            public S2Inbox Enclosing_Instance {
                get {
                    return this.enclosingInstance;
                }
            }
            
            public virtual void Run() {
                try {
                    this.enclosingInstance.mobileServiceProxy.getAbout(null, false);
                }
                catch (CMException ex) {
                    if (VM.wouldLog(S2Inbox.CLASS, VM.ERROR)) {
                        VM.log(S2Inbox.CLASS,  VM.ERROR, "couldn\'t refresh", ex);
                    }
                }
            }
        }
        
        /// <summary>
        /// One indexed page: its metadata, whether its cache file is compressed, and the cache file
        /// name used to read or delete it.
        /// </summary>
        public class InboxEntry {
            public com.prirevia.mobile.model.data.Render meta;
            public bool marked;
            public bool compressed;
            public string filename; 
        }
        
        /// <summary>EntryMap: Class instead of untyped 2D Sparse Array</summary>
        private class EntryMap {
            /// <summary>
            /// Maps each render ID to an inner IntMap of page index to InboxEntry.
            /// </summary>
            protected internal IntMap subitems; 
            internal EntryMap() {
                this.subitems = new IntMap();
            }

            /// <summary>Put a 2-valued key-value into the Sparse Array structure</summary>
            public virtual void put(int renderID, IntMap entry) {
                this.subitems.put(renderID, entry);
            }

            /// <summary>Put a 3-valued key-value into the Sparse Array structure</summary>
            public virtual void put(int renderID, int pageIndex, S2Inbox.InboxEntry entry) {
                // Creates the inner map on the first page of a render and stores it back. Adding a
                // page to a known render therefore keeps that render's other pages.
                IntMap inner = (IntMap)(this.subitems.get_Renamed(renderID));
                if ((inner == null)) {
                    inner = new IntMap();
                }
                inner.put(pageIndex, entry);
                this.subitems.put(renderID, inner);
            }

            /// <summary>Retrieve this Sparse Array's `render' structure</summary>
            public virtual IntMap get_Renamed(int renderID) {
                return ((IntMap)(this.subitems.get_Renamed(renderID)));
            }

            /// <summary>Retrieve this Sparse Array's `page' structure for a given 'render'</summary>
            public virtual S2Inbox.InboxEntry get_Renamed(int renderID, int pageIndex) {
                // Returns null when either the render or the page is absent.
                IntMap inner = ((IntMap)(this.subitems.get_Renamed(renderID)));
                if ((inner == null)) {
                    return null;
                }
                return ((S2Inbox.InboxEntry)(inner.get_Renamed(pageIndex)));
            }

            /// <summary>
            /// Builds a new outer map and copies each inner map through IntMap.copy. Removing
            /// render IDs from the result leaves the original's outer map untouched.
            /// </summary>
            public virtual S2Inbox.EntryMap copy() {
                S2Inbox.EntryMap copy = new S2Inbox.EntryMap();
                IntMap.IntEnumeration keys = this.subitems.keys();
                while (keys.hasMoreElements()) {
                    int renderID = keys.nextElement();
                    IntMap adder = ((IntMap)(this.subitems.get_Renamed(renderID)));
                    if ((adder != null)) {
                        copy.subitems.put(renderID, adder.copy());
                    }
                }
                return copy;
            }

            public virtual bool contains(int renderID) {
                return this.subitems.contains(renderID);
            }

            /// <summary>
            /// Counts render IDs, not pages.
            /// </summary>
            public virtual int size() {
                return this.subitems.size();
            }

            /// <summary>
            /// Drops a render together with all its pages.
            /// </summary>
            public virtual void remove(int renderID) {
                this.subitems.remove(renderID);
            }

            public virtual IntMap.IntEnumeration keys() {
                return this.subitems.keys();
            }
        }

        /// <summary>
        /// Background sync for one new set of inbox IDs. Cancelling is permanent, so each new set
        /// gets a new instance.
        /// </summary>
        private class SyncInboxRunnable : IThreadRunnable {
            
            private S2Inbox enclosingInstance;
            
            private CMIntSet newInboxItems;
            
            /// <summary>
            /// Set by cancel and checked before each step. Once it is true, Run returns at the next
            /// check without making further changes.
            /// </summary>
            private bool cancel_Renamed_Field;

            private void InitBlock(S2Inbox enclosingInstance) {
                this.enclosingInstance = enclosingInstance;
            }

            public S2Inbox Enclosing_Instance {
                get {
                    return this.enclosingInstance;
                }
            }

            public SyncInboxRunnable(S2Inbox enclosingInstance, CMIntSet newInboxItems) {
                this.InitBlock(enclosingInstance);
                this.newInboxItems = newInboxItems;
            }

            public virtual void cancel() {
                this.cancel_Renamed_Field = true;
            }

            public virtual void Run() {
                try {
                    if (this.cancel_Renamed_Field) {
                        return;
                    }
                    bool modified = false;
                    S2Inbox.EntryMap copy;
                    // Under one lock, the index is copied and the IDs still wanted are removed
                    // from the copy. What remains are the stale renders, which are then removed
                    // from the real index. Example: index {1, 2, 3} and new set {2, 3, 4} leave
                    // {1} in the copy, so render 1 is removed.
                    lock (this.Enclosing_Instance.lock_Renamed) {
                        copy = this.Enclosing_Instance.inbox.copy();
                        for (int i = 0; (i < this.newInboxItems.Count); i++) {
                            copy.remove(this.newInboxItems.get_Renamed(i));
                        }
                        IntMap.IntEnumeration it6 = copy.keys();
                        while (it6.hasMoreElements()) {
                            modified = true;
                            this.Enclosing_Instance.inbox.remove(it6.nextElement());
                        }

                    }
                    if (this.cancel_Renamed_Field) {
                        return;
                    }
                    if (modified && (this.Enclosing_Instance.inboxListener != null)) {
                        this.Enclosing_Instance.inboxListener.inboxChanged(true);
                    }
                    if (this.cancel_Renamed_Field) {
                        return;
                    }
                    // Remove items that are no longer in the inbox
                    IntMap.IntEnumeration it7 = copy.keys();
                    // Stale cache files are deleted outside the lock, working from the copy. A
                    // failed delete is logged and the loop goes on.
                    while (it7.hasMoreElements()) {
                        IntMap render = ((IntMap)(it7.nextValue()));
                        IntMap.IntEnumeration it8 = render.keys();
                        while (it8.hasMoreElements()) {
                            if (this.cancel_Renamed_Field) {
                                return;
                            }
                            S2Inbox.InboxEntry entry = ((S2Inbox.InboxEntry)(it8.nextValue()));
                            try {
                                this.Enclosing_Instance.cache.delete(entry.filename);
                            }
                            catch (Exception cex) {
                                if (VM.wouldLog(S2Inbox.CLASS, VM.WARN)) {
                                    VM.log(S2Inbox.CLASS, VM.WARN, ("error deleting render \'" 
                                                    + (entry.filename + "\'")), cex);
                                }
                            }
                        }
                    }
                    if (this.cancel_Renamed_Field) {
                        return;
                    }
                    // Update renders in the inbox
                    bool successful = false;
                    // successful becomes true only here, when the size of the new set differs from
                    // the index size after pruning. When the two match, no SYNC_SYNCHRONIZED
                    // message is posted at the end. Example: 3 renders indexed and 4 new items
                    // give a first message of 75.
                    if ((this.newInboxItems.Count != this.Enclosing_Instance.inbox.size())) {
                        String message = this.Enclosing_Instance.resourceManager.formatString("SYNC_DOWNLOADING_X_PERCENT_COMPLETE", new String[] {
                                    Convert.ToString(((this.Enclosing_Instance.inbox.size()*100)/this.newInboxItems.Count))});
                        this.Enclosing_Instance.eventManager.postEvent(new Event(this, IEvent_Fields.CODE_DETAIL, message));
                        if (VM.wouldLog(S2Inbox.CLASS, VM.DEBUG)) {
                            VM.log(S2Inbox.CLASS, VM.DEBUG, message);
                        }
                        successful = true;
                    }
                    for (int i = 0; (i < this.newInboxItems.Count); i++) {
                        int renderID = this.newInboxItems.get_Renamed(i);
                        if (this.cancel_Renamed_Field) {
                            return;
                        }
                        bool needsDownload;
                        lock (this.Enclosing_Instance.lock_Renamed) {
                            // Only render IDs absent from the index are fetched. A render with any
                            // page indexed counts as present.
                            needsDownload = !this.Enclosing_Instance.inbox.contains(renderID);
                            if (this.cancel_Renamed_Field) {
                                return;
                            }
                            this.Enclosing_Instance.inProgress.add(renderID);
                        }
                        int totalPages = 0;
                        if (needsDownload) {
                            try {
                                if (this.cancel_Renamed_Field) {
                                    return;
                                }
                                // Page 0 is fetched first because its metadata supplies the page
                                // count. A count of 3 then fetches pages 1 and 2; a count of 0 or
                                // -1 fetches nothing more.
                                totalPages = this.Enclosing_Instance.downloadRender(renderID, 0, this.newInboxItems);
                                if ((totalPages>0)) {
                                   for (int pageNumber = 1; pageNumber < totalPages; pageNumber++) {
                                        if (this.cancel_Renamed_Field) {
                                            return;
                                        }
                                        this.Enclosing_Instance.downloadRender(renderID, pageNumber, this.newInboxItems);
                                    }
                                }
                            }
                            catch (CMException cme) {
                                if (this.cancel_Renamed_Field) {
                                    return;
                                }
                                // A CMException produces its localized message with the render ID
                                // appended. Other exceptions use format string 2031 with the ID
                                // and the exception text. In both cases the sync continues with
                                // the next render and is marked unsuccessful.
                                String message = cme.getLocalizedMessage(this.Enclosing_Instance.resourceManager) 
                                            + (" (" + (renderID + ")"));
                                if (VM.wouldLog(S2Inbox.CLASS, VM.WARN)) {
                                    VM.log(S2Inbox.CLASS, VM.WARN, message);
                                }
                                this.Enclosing_Instance.eventManager.postEvent(new Event(this, IEvent_Fields.CODE_DETAIL, message));
                                successful = false;
                            }
                            catch (Exception cme) {
                                if (this.cancel_Renamed_Field) {
                                    return;
                                }
                                String message = this.Enclosing_Instance.resourceManager.formatString(Convert.ToString(2031), new String[] {
                                            Convert.ToString(renderID), 
                                            cme.ToString()});
                                if (VM.wouldLog(S2Inbox.CLASS, VM.ERROR)) {
                                    VM.log(S2Inbox.CLASS, VM.ERROR, message);
                                }
                                this.Enclosing_Instance.eventManager.postEvent(new Event(this, IEvent_Fields.CODE_DETAIL, message));
                                successful = false;
                            }
                            finally {
                                // The ID leaves inProgress whether the download succeeded or
                                // failed.
                                lock (this.Enclosing_Instance.lock_Renamed) {
                                    this.Enclosing_Instance.inProgress.remove(renderID);
                                }
                            }
                        }
                    }
                    if (this.cancel_Renamed_Field) {
                        return;
                    }
                    // Called once after every ID in the set has been handled, unless the sync was
                    // cancelled.
                    this.Enclosing_Instance.inboxListener.inboxIsAccurate();
                    if (this.cancel_Renamed_Field) {
                        return;
                    }
                    if (successful) {
                        String message = this.Enclosing_Instance.resourceManager.loadString("SYNC_SYNCHRONIZED");
                        this.Enclosing_Instance.eventManager.postEvent(new Event(this, IEvent_Fields.CODE_DETAIL, message));
                        if (VM.wouldLog(S2Inbox.CLASS, VM.DEBUG)) {
                            VM.log(S2Inbox.CLASS, VM.DEBUG, message);
                        }
                    }
                }
                catch (Exception t) {
                    // Any exception that escapes the steps above ends this sync and is only
                    // logged.
                    if (VM.wouldLog(S2Inbox.CLASS, VM.ERROR)) {
                        VM.log(S2Inbox.CLASS, VM.ERROR, ("unexpected error while processing new " 
                                        + "inbox"), t);
                    }
                }
            }
        }
    }
}
