/*
 * Holds one page or object of a rendered document as a tree of nodes, and routes painting,
 * searching, text and context extraction, zooming, focus and input to that tree. A `SceneZoomer`
 * is created only on the first zoom request. Until then, zoom properties report 100 percent and
 * scale 1.0, and painting uses the plain viewport width. Each extraction method builds a state
 * object on the render's reader, runs the nodes through `Executive` with it, and disposes the
 * state in a `finally` block. Mouse events within one press are sent to the same handler until the
 * button is released. Only painting takes the shared lock.
 */
using System;
using System.Collections;

using com.prirevia.mobile.task;
using com.prirevia.mobile.common;
using com.prirevia.mobile.vm.render;
using com.prirevia.mobile.vm.node;

using com.prirevia.mobile.client;

namespace com.prirevia.mobile.vm {
	/// <summary>
	/// A scene's type is one of the `TYPE_` values. `sendMouse` uses `TYPE_OBJECT` and `TYPE_FOCUS`
	/// to choose a fallback handler when no node lies under the pointer.
	/// </summary>
	public class VMScene {
		public const int TYPE_NULL = 0;
		public const int TYPE_PAGE = 1;
		public const int TYPE_OBJECT = 2;
		public const int TYPE_FOCUS = 3;
		
		public const int ZOOM_FIT_WIDTH = -1; 
		public const int ZOOM_FIT_PAGE = -2; 
		public const int ZOOM_ON_WIDTH = 1; 
		public const int ZOOM_ON_HEIGHT = -1;
		public const int ZOOM_MAX = 300;
		public const int ZOOM_MIN = 10;
		
		/// <summary>
		/// These are bit flags combined in `style`. Because each has its own bit, several can be
		/// set together.
		/// </summary>
		public const int STYLE_ZOOMED = 1;
		public const int STYLE_HIDE_IMAGES = 2;
		public const int STYLE_FOCUS_ROW = 4;	// used to change behaviour of navigation keys
		public const int STYLE_FOCUS_COLUMN = 8;	// used to change behaviour of navigation keys
		
		public const int PERFORMRENDER_DOWNLOAD = 0;
		public const int PERFORMRENDER_CLIENT = 1;
		
		/// <summary>
		/// This is the class key that every logging call in this type passes to `VM.wouldLog` and
		/// `VM.log`.
		/// </summary>
		private static Type  CLASS = typeof(VMScene);		
		
		private VMRender    render;
		private int         pageIndex;
		private int         type;
		private IVMSceneHost host;
		private string      scenePath;
		/// <summary>
		/// `paintScene` holds this monitor while painting. It is exposed through `Lock` so that
		/// callers can exclude painting while they change the tree.
		/// </summary>
		private object	    lock_Renamed = new Object();
		private com.prirevia.mobile.client.IClientApplication clientApplication;		
		private IVMCache    clientCache;
		
		public VMViewport viewport;
		
		private int         style;

		private Node        rootNode;
		private bool        isFocused_Renamed_Field;
		private Selection   selection;
		
		private com.prirevia.mobile.vm.node.DefaultKeyHandler   defaultKeyHandler;
		private com.prirevia.mobile.vm.node.DefaultMouseHandler defaultMouseHandler;
		/// <summary>
		/// This is the handler captured for the current mouse press. It is null between presses,
		/// which makes `sendMouse` look up a new one.
		/// </summary>
		private IMouseHandler 				mouseHandler;

		private com.prirevia.mobile.vm.render.SceneZoomer sceneZoomer;
		
		private ImageCache imageCache;
		
		private string tooltip;
		
		/// <summary>
		/// The value starts at -1 in the constructor and is passed to `RenderState` only when a
		/// zoomer exists.
		/// </summary>
		private int sampleUnzoomedTextSize;
		
		public virtual int Type {
			get {
				return type;
			}
			
		}
		public virtual IVMSceneHost Host {
			get {
				return host;
			}
			set {
				this.host = value;
			}
			
		}
		public virtual VMViewport Viewport {
			get {
				return viewport;
			}
			
		}
		public virtual com.prirevia.mobile.client.IClientApplication ClientApplication {
			get {
				return clientApplication;
			}
			
		}
		public virtual IVMCache ClientCache {
			get {
				return clientCache;
			}
			
		}
		public virtual Selection Selection {
			get {
				return selection;
			}
			
		}
		public virtual ImageCache ImageCache {
			get {
				return imageCache;
			}
			
		}
		public virtual long EnabledCommands {
			get {
				return CommandHelper.getEnabledCommands(this);
			}
			
		}
		public virtual VMRender Render {
			get {
				return render;
			}
			
		}
		public virtual int PageIndex {
			get {
				return pageIndex;
			}
		}

		public virtual SceneZoomer SceneZoomer {
			get {
				return sceneZoomer;
			}
			
			set {
				this.sceneZoomer = value;
			}
			
		}
		public virtual int Style {
			
			set {
				this.style |= value;
			}
			
		}

		public virtual object Lock {
			get {
				return lock_Renamed;
			}

		}
		/// <summary>
		/// With no zoomer yet, the scene reports 100, which is also the level `relayoutScene` lays
		/// out at.
		/// </summary>
		public virtual int ZoomLevel {
			get {
				if (sceneZoomer == null) {
					return 100;
				}
				return sceneZoomer.ZoomLevel;
			}
			
		}
		public virtual string Tooltip {
			set {
				this.tooltip = value;
			}
		}
		public virtual string ScenePath {
			get {
				return scenePath;
			}
		}
		public virtual Node RootNode {
			get {
				return rootNode;
			}
		}
		public virtual bool Focused {
			get {
				return isFocused_Renamed_Field;
			}
		}
		/// <summary>
		/// This needs at least two tagged matches. With exactly one match, `findNextString` has
		/// nowhere else to move and returns 0.
		/// </summary>
		public virtual bool FindNextActive {
			get {
				return (selection.TaggedCount > 1);
			}
		}
		public virtual double LastZoomScale {
			get {
				if (sceneZoomer != null) {
					return sceneZoomer.Scale;
				}
				return 1.0;
			}
		}
		public virtual int LastZoomLevel {
			get {
				if (sceneZoomer != null) {
					return sceneZoomer.ZoomLevel;
				}
				return 100;
			}
		}
		/// <summary>
		/// The result is 0 when no zoomer exists, or when the width fallback below finds no
		/// viewport.
		/// </summary>
		public virtual int LastZoomPageWidth {
			get {
				if (sceneZoomer != null) {
					if (sceneZoomer.ZoomLevel == 100 && sceneZoomer.PageWidth == 0) {
						// Workaround wrong calculations when ZoomLevel = 100% the width will be calculated 
						// based on the scale (101% from deafult zoom out) inside SceneBuilder.
						// When PageWith is computed (on client side) it additionaly applies the 
						// defaultZoom scale (1.01) on the calculated width, producing wrong width and line breaks 
						// in the report
						if (viewport != null)
						{
						    return viewport.ViewportWidth;
						}
						else
						{
							return 0;
						}
					} else {
					    return sceneZoomer.PageWidth;
					}
				} else {
					return 0;
				}
			}
		}
		
		public virtual int UnzoomedSampleTextSize
		{
			get
			{
				return this.sampleUnzoomedTextSize;
			}
			
			set
			{
				this.sampleUnzoomedTextSize = value;
			}
		}

		/// <summary>
		/// The viewport starts with the same width and height for both of its size pairs. The
		/// zoomer stays null until a zoom method calls `createSceneZoomer`.
		/// </summary>
		public VMScene(VMRender parentRender, int pageIndex, string scenePath, int type, int cxViewport, int cyViewport, IVMSceneHost host, com.prirevia.mobile.client.IClientApplication clientApplication, IVMCache clientCache) {
			this.render = parentRender;
			this.pageIndex = pageIndex;
			this.type = type;
			this.host = host;
			this.clientApplication = clientApplication;
			this.clientCache = clientCache;
			this.scenePath = scenePath;
			this.viewport = new VMViewport(cxViewport, cyViewport, cxViewport, cyViewport);
			
			this.style = 0;
			
			this.selection = new Selection(this);
			this.defaultKeyHandler = new com.prirevia.mobile.vm.node.DefaultKeyHandler(this);
			this.defaultMouseHandler = new com.prirevia.mobile.vm.node.DefaultMouseHandler(this);
			this.mouseHandler = null;
			this.rootNode = new com.prirevia.mobile.vm.node.RootNode(this);
			this.sceneZoomer = null;
			
			this.imageCache = new ImageCache(this, clientCache);
			
			// -1 marks the sample text size as not yet set.
			this.sampleUnzoomedTextSize = -1;
		}
		
		public virtual void dispose() {
			imageCache.dispose();
		}
		public bool checkStyle(int styleMask) {
			return (style & styleMask) == styleMask;
		}
		public void  clearStyle(int styleFlags) {
			style &= ~ styleFlags;
		}
		
		/// <summary>
		/// The scene is always laid out unzoomed first, at level 100 and scale 1.0. If a zoomer
		/// exists, it then reapplies its zoom to the root's new unzoomed size, so a viewport change
		/// keeps the user's zoom instead of resetting it.
		/// </summary>
		public virtual void  relayoutScene(IVMPainter painter, MobileServiceProxy mobileServiceProxy, int cxViewport, int cyViewport, int tileSize) {
			Viewport.setViewportSize(cxViewport, cyViewport);
			
			SceneBuilder builder = new SceneBuilder(this);
			builder.layoutScene(painter, cxViewport, 100, 1.0, mobileServiceProxy, tileSize, ITaskMonitor_Fields.NULL, false);
			
			if (sceneZoomer != null) {
				int unzoomedWidth = RootNode.UnzoomedRect.cx;
				int unzoomedHeight = RootNode.UnzoomedRect.cy;
				sceneZoomer.rezoom(painter, mobileServiceProxy, unzoomedWidth, unzoomedHeight, tileSize);
			}
		}
		
		/// <summary>
		/// The zoom direction is chosen by comparison with `SceneZoomer.ZOOM_PAGE_WIDTH`. Any other
		/// value zooms by page height.
		/// </summary>
		public virtual void  zoomSceneByPageSize(IVMPainter painter, int pageSize, MobileServiceProxy mobileServiceProxy, int tileSize, int direction, ITaskMonitor taskMonitor) {
			createSceneZoomer();
			
			if (direction == SceneZoomer.ZOOM_PAGE_WIDTH) {
				sceneZoomer.zoomSceneByPageWidth(painter, pageSize, mobileServiceProxy, tileSize, taskMonitor);
			} else  {
			sceneZoomer.zoomSceneByPageHeight(painter, pageSize, mobileServiceProxy, tileSize, taskMonitor); 
			}
		}
		
		public virtual void  zoomSceneByZoomLevel(IVMPainter painter, int zoomLevel, MobileServiceProxy mobileServiceProxy, int tileSize, ITaskMonitor taskMonitor) {
			// `ZoomLevel` is 100 without a zoomer. So a request for 100 on an unzoomed scene only
			// logs, and no zoomer is created.
			if (zoomLevel != ZoomLevel) {
				createSceneZoomer();
				sceneZoomer.zoomSceneByZoomLevel(painter, zoomLevel, mobileServiceProxy, tileSize, taskMonitor);
			} else {
				if (VM.wouldLog(CLASS, VM.LEVEL_INFO)) {
					VM.log(CLASS, VM.LEVEL_INFO, "zoom level already at " + zoomLevel);
				}
			}
		}
		
		public virtual int zoomSceneIn(bool isZoomIn, IVMPainter painter, MobileServiceProxy mobileServiceProxy, int tileSize, ITaskMonitor taskMonitor) {
			createSceneZoomer();
			return sceneZoomer.zoomSceneIn(isZoomIn, painter, mobileServiceProxy, tileSize, taskMonitor);
		}
		
		/// <summary>
		/// This creates the zoomer lazily and captures the root's unzoomed size at that moment.
		/// Later size changes reach the zoomer through `rezoom` in `relayoutScene`.
		/// </summary>
		private void  createSceneZoomer() {
			if (sceneZoomer == null) {
				int unzoomedWidth = rootNode.UnzoomedRect.cx;
				int unzoomedHeight = rootNode.UnzoomedRect.cy;
				sceneZoomer = new SceneZoomer(this, unzoomedWidth, unzoomedHeight);
			}
		}
		
		public virtual void  paintScene(IVMPainter painter, VMRect clipRect) {
			// The whole paint, including the tooltip notification, runs under the scene lock. This
			// stops a concurrent paint from walking the tree at the same time.
			lock(lock_Renamed) {
				RenderState state = null;
				try {
					if (VM.wouldLog(CLASS, VM.LEVEL_INFO)) {
						VM.log(CLASS, VM.LEVEL_INFO, "paint begin");
					}
					
					// Only the difference `t1 - t0` is used, so the subtracted constant cancels
					// out. Dividing .NET ticks (100 ns each) by 10000 gives milliseconds.
					long t0 = (System.DateTime.Now.Ticks - 621355968000000000L) / 10000;
					
					// A zoomed scene paints with the zoomer's page width, level, scale and the
					// sample text size. An unzoomed scene passes only the viewport width.
					if (sceneZoomer != null) {
						state = new RenderState(RenderState.STATE_PAINT, render.reader, painter, clipRect, sceneZoomer.PaintPageWidth, Viewport.ViewportWidth, sceneZoomer.PaintLevel, sceneZoomer.PaintScale, null, 0, false, UnzoomedSampleTextSize);
					} else {
						state = new RenderState(RenderState.STATE_PAINT, render.reader, painter, clipRect, Viewport.ViewportWidth);
					}
					rootNode.paint(state);
					
					// A pending tooltip is shown once, after the tree has been painted. It is
					// cleared even when there is no host, so it is never shown on a later paint.
					if (this.tooltip != null) {
                        if (host != null)
                            host.onSceneShowTooltip(this, this.tooltip);
						this.tooltip = null;
					}
					
					long t1 = (System.DateTime.Now.Ticks - 621355968000000000L) / 10000;
					if (VM.wouldLog(CLASS, VM.LEVEL_INFO)) {
						VM.log(CLASS, VM.LEVEL_INFO, "paint end in " + System.Convert.ToString(t1 - t0) + "ms");
					}
				} finally {
					// `state` stays null if the log check or the constructor throws, so it is
					// disposed only when it was created.
					if (state != null) {
						state.dispose();
					}
				}
			}
		}
		
		/// <summary>
		/// An empty or null search returns 0 and leaves the current tags and selection as they are.
		/// </summary>
		public virtual int findString(System.String str) {
			if (str == null || str.Length == 0) {
				return 0;
			}
			
			FindState state = null;
			
			try {
				long t0 = (System.DateTime.Now.Ticks - 621355968000000000L) / 10000;
				
				state = new FindState(render.reader, str);
				rootNode.find(state);
				
				// The matches are tagged, and the first one to the right is selected and scrolled
				// into view. The method returns the number of tagged nodes, which is 0 if nothing
				// matched.
				selection.tag(state.FoundNodes, str, true);
                selection.selectFirstTagged(Selection.DIR_RIGHT, Selection.FLAG_SCROLL);
				
				long t1 = (System.DateTime.Now.Ticks - 621355968000000000L) / 10000;
				if (VM.wouldLog(CLASS, VM.LEVEL_INFO)) {
					VM.log(CLASS, VM.LEVEL_INFO, "find string end in " + System.Convert.ToString(t1 - t0) + "ms");
				}
			}
			finally {
				if (state != null) {
					state.dispose();
				}
			}
			
			return selection.TaggedCount;
		}
		
		/// <summary>
		/// This returns 1 after moving to the next tagged match and scrolling to it, or 0 when
		/// fewer than two matches exist.
		/// </summary>
		public virtual int findNextString() {
			if (!FindNextActive) {
				return (0);
			}
			
			selection.selectNextTagged(Selection.DIR_RIGHT, Selection.FLAG_SCROLL);
			
			return (1);
		}
		
		public virtual System.String loadText(Node startNode) {
			TextState state = null;
			
			try {
				// A null start node means the text of the whole scene is collected, starting at
				// the root.
				if (startNode == null) {
					startNode = rootNode;
				}
				
				if (VM.wouldLog(CLASS, VM.LEVEL_INFO)) {
					VM.log(CLASS, VM.LEVEL_INFO, "load text begin");
				}
				
				long t0 = (System.DateTime.Now.Ticks - 621355968000000000L) / 10000;
				state = new TextState(render.reader);
				Executive.executeNode(startNode, state);
				long t1 = (System.DateTime.Now.Ticks - 621355968000000000L) / 10000;
				if (VM.wouldLog(CLASS, VM.LEVEL_INFO)) {
					VM.log(CLASS, VM.LEVEL_INFO, "load text end in " + System.Convert.ToString(t1 - t0) + "ms");
				}
				
				// The text is read from the state before the `finally` block disposes it.
				return (state.LoadedText);
			}
			finally {
				if (state != null) {
					state.dispose();
				}
			}
		}
		
        public virtual System.Collections.ArrayList loadDrillTargetsInfo()
		{				
		    DrillTargetState state = null;
				
				try 
				{
					
					if (VM.wouldLog(CLASS, VM.LEVEL_INFO)) 
					    VM.log(CLASS, VM.LEVEL_INFO, "load drillDrillTargetInfo begin");
				
					long t0 = (System.DateTime.Now.Ticks - 621355968000000000L) / 10000;
					state = new DrillTargetState(render.reader);
					// Drill targets are always read from page 0's start address, whatever page
					// this scene shows, and execution stops at the end of that page.
					int pageStartAddress = render.getPageStartAddress(0);
                    Executive.executeProgram(state, pageStartAddress, - 1, VMOpcodeHelper.INSTRUCTION_EOP);
					long t1 = (System.DateTime.Now.Ticks - 621355968000000000L) / 10000;
					if (VM.wouldLog(CLASS, VM.LEVEL_INFO)) 
					    VM.log(CLASS, VM.LEVEL_INFO, "load drillDrillTargetInfo in " + System.Convert.ToString(t1 - t0) + "ms");
				
					return (state.DrillTargets);
				
				}
				finally 
				{
					if (state != null)
					    state.dispose();
				}
		}
		
        /// <summary>
        /// Unlike `loadText`, this does not replace a null start node with the root; `startNode` is
        /// passed to `Executive.executeNode` unchanged.
        /// </summary>
        public virtual System.Collections.ArrayList loadDrillContext(Node startNode)
		{
        DrillContextState state = null;

            try
            {

                if (VM.wouldLog(CLASS, VM.LEVEL_INFO))
                    VM.log(CLASS, VM.LEVEL_INFO, "load drillContext begin");

                long t0 = (System.DateTime.Now.Ticks - 621355968000000000L) / 10000;
                state = new DrillContextState(render.reader);
                Executive.executeNode(startNode, state);
                long t1 = (System.DateTime.Now.Ticks - 621355968000000000L) / 10000;

                if (VM.wouldLog(CLASS, VM.LEVEL_INFO))
                    VM.log(CLASS, VM.LEVEL_INFO, "load drillContext end in " + System.Convert.ToString(t1 - t0) + "ms");

                // The collected list is returned before the state is disposed in the `finally`
                // block.
                return (state.DrillContexts);

            }
            finally
            {
                if (state != null)
                    state.dispose();
            }
		}

        /// <summary>
        /// This runs the drill up/down collection from `startNode` and returns the state object
        /// itself, not a list taken from it.
        /// </summary>
        public virtual DrillUpDownState loadDrillUpDownContext(Node startNode)
		{
            DrillUpDownState state = null;
				
				try 
				{
				
					if (VM.wouldLog(CLASS, VM.LEVEL_INFO)) 
					    VM.log(CLASS, VM.LEVEL_INFO, "load drillUpDownContext begin");
				
					long t0 = (System.DateTime.Now.Ticks - 621355968000000000L) / 10000;
                    state = new DrillUpDownState(render.reader);
					Executive.executeNode(startNode, state);
					long t1 = (System.DateTime.Now.Ticks - 621355968000000000L) / 10000;
					
					if (VM.wouldLog(CLASS, VM.LEVEL_INFO)) 
					    VM.log(CLASS, VM.LEVEL_INFO, "load drillUpDownContext end in " + System.Convert.ToString(t1 - t0) + "ms");
				
					return (state);
				}
				finally 
				{
					if (state != null)
					    state.dispose();
				}
		}

        /// <summary>
        /// This follows the same pattern as `loadDrillContext`: it runs from `startNode` and
        /// returns the list the state collected.
        /// </summary>
        public virtual System.Collections.ArrayList loadMailtoContext(Node startNode)
        {
            MailtoContextState state = null;

            try
            {
                if (VM.wouldLog(CLASS, VM.LEVEL_INFO))
                    VM.log(CLASS, VM.LEVEL_INFO, "load mailtoContext begin");

                long t0 = (System.DateTime.Now.Ticks - 621355968000000000L) / 10000;
                state = new MailtoContextState(render.reader);
                Executive.executeNode(startNode, state);
                long t1 = (System.DateTime.Now.Ticks - 621355968000000000L) / 10000;

                if (VM.wouldLog(CLASS, VM.LEVEL_INFO))
                    VM.log(CLASS, VM.LEVEL_INFO, "load mailtoContext end in " + System.Convert.ToString(t1 - t0) + "ms");

                return (state.MailtoContexts);

            }
            finally
            {
                if (state != null)
                    state.dispose();
            }
        }

		/**
		 * Sets the focus state.
		 */			
		public virtual void  setFocus(bool isFocused, bool invalidate) {
			// Nothing happens when the focus is unchanged. Only a real change logs and, when
			// asked, repaints the area of the selected node.
			if (isFocused_Renamed_Field != isFocused) {
				isFocused_Renamed_Field = isFocused;
				if (VM.wouldLog(CLASS, VM.LEVEL_INFO)) {
					VM.log(CLASS, VM.LEVEL_INFO, isFocused_Renamed_Field?"scene got focus":"scene lost focus");
				}
			    // The repaint needs a host and a selected node. It covers only that node's
			    // absolute rectangle, not the whole scene.
			    if (invalidate && host != null && selection.SelectedNode != null) { 
			        VMRect rect = selection.SelectedNode.getAbsoluteRect();
			        host.onSceneInvalidateRect(this, rect);
			    }
			}
		}
		
		public virtual bool isKeySupported(int key) {
			// Keys are treated as supported by numeric range: the navigation keys, KEY_LEFT through
			// KEY_DOWN, which the scene's key handlers move the selection with.
			if ((key >= VM.KEY_LEFT) && (key <= VM.KEY_DOWN)) {
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Any visible tooltip is hidden before the key is processed.
		/// </summary>
		public virtual void sendKey(int key, int amount, int flags) {
			if (host != null) {
				host.onSceneHideTooltip(this);
			}
			// A non-positive repeat count is treated as a single key press.
			if (amount <= 0) {
				amount = 1;
			}
			for (int i = 0; i < amount; i++) {
				// The selected node is read again on every repeat, because the previous press may
				// have moved the selection. If that node's handler returns true, the key is
				// consumed; otherwise the default handler processes it.
				Node node = this.Selection.SelectedNode;
				if (node != null && node.KeyHandler != null && node.KeyHandler.sendKey(key, flags)) {
					continue;
				}
				defaultKeyHandler.sendKey(key, flags);
			}
		}

		/// <summary>
		/// A handler is chosen only at the start of a press, so every event until `MOUSE_UP` goes
		/// to it, even if the pointer leaves the node.
		/// </summary>
		public virtual void sendMouse(int mouse, int x, int y) {
			if (mouseHandler == null) {
				Node node = RootNode.findNodeFromPoint(x, y);
				if (node != null) {
					// The search walks up from the node under the point to the nearest ancestor
					// that has a mouse handler.
					while (node != null && mouseHandler == null) {
						mouseHandler = node.MouseHandler;
						node = node.Parent;
					}
				} else if (Type == TYPE_OBJECT || Type == TYPE_FOCUS) {
					if (RootNode.Type == Node.TYPE_ROOT && RootNode.getChild(0) != null) {
						mouseHandler = RootNode.getChild(0).MouseHandler;
					} else {
				        mouseHandler = RootNode.MouseHandler;
				    }
				}
				if (mouseHandler == null) {
					mouseHandler = defaultMouseHandler; 
				}
			}
			mouseHandler.sendMouse(mouse, x, y);
			// Releasing the button resets the captured handler, so the next press looks one up
			// again.
			if (mouse == VM.MOUSE_UP) {
				mouseHandler = null;
			}
		}
		
		/// <summary>
		/// This logs in the regular format without trimming.
		/// </summary>
		public virtual void logTree(RenderState state) {
			logTree(VM.LOGTREEFORMAT_REGULAR, false, state);
		}
		
		public virtual void  logTree(int format, bool trimmed, RenderState state) {			
			if (rootNode == null) {
				if (VM.wouldLog(CLASS, VM.LEVEL_STATS)) {
					VM.log(CLASS, VM.LEVEL_STATS, "no tree");
				}
			} else {
				rootNode.logTree("", format, null, trimmed, state);
			}
		}
		
		public virtual void  markSelectedNode(bool mark) {
			Node node = selection.SelectedNode;
			markCellNode(node, mark);
		}
		
		public virtual void  markNode(Node node, bool mark) {
			if (node == null) {
				return ;
			}
			
			// The node is resolved to the node in this scene's tree that has the same start
			// address. If no such node is found, `markCellNode` receives null and nothing is
			// marked.
			Node selNode = RootNode.findNodeFromAddress(node.startAddress);
			
			markCellNode(selNode, mark);
		}
		
		/// <summary>
		/// Only nodes styled as selectable cells are marked or unmarked; null or other nodes are
		/// ignored. The `true` argument is passed to `setStyle` and `clearStyle` with each change.
		/// </summary>
		private void markCellNode(Node node, bool mark)
		{
			if (node == null)
			{
				return ;
			}
			if (!node.checkStyle(NodeStyle.STYLE_SELECTABLE_CELL))
			{
				return ;
			}
			
			if (mark)
			{
				node.setStyle(NodeStyle.STYLE_CELL_MARKED, true);
			}
			else
			{
				node.clearStyle(NodeStyle.STYLE_CELL_MARKED, true);
			}
		}

		/// <summary>
		/// `Hints` is a holder with one public field, `selected`, which refers to a node.
		/// </summary>
		public class Hints
		{
			public Node selected;
		}
    }
}
