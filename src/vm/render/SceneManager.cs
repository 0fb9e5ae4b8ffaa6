namespace com.prirevia.mobile.vm.render
{
	using System;

	using IResourceManager = com.prirevia.mobile.common.IResourceManager;
	using MobileServiceProxy = com.prirevia.mobile.common.MobileServiceProxy;
	using ITaskMonitor = com.prirevia.mobile.task.ITaskMonitor;
	using ITaskMonitor_Fields = com.prirevia.mobile.task.ITaskMonitor_Fields;
	using IMonitorableTaskRunner = com.prirevia.mobile.task.IMonitorableTaskRunner;
	using IClientApplication = com.prirevia.mobile.client.IClientApplication;
	using GotoPageTask = com.prirevia.mobile.client.tasks.GotoPageTask;
	using FocusSelectedObjectTask = com.prirevia.mobile.client.tasks.FocusSelectedObjectTask;
	using ZoomSceneInTask = com.prirevia.mobile.client.tasks.ZoomSceneInTask;
	using CellNode = com.prirevia.mobile.vm.node.CellNode;
	using GroupNode = com.prirevia.mobile.vm.node.GroupNode;
	using TableNode = com.prirevia.mobile.vm.node.TableNode;

	/// <summary>
	/// The SceneManager is a class that implements the functionality needed to
	/// coordinate tasks such as navigating between pages, zooming, focussing on
	/// objects, etc. It is stateful in that it is a LIFO stack of VMScene objects.
	/// </summary>
	public class SceneManager
	{
        /// <summary>
        /// Used as the logging category, so every message from this class shares one source.
        /// </summary>
        private static readonly System.Type CLASS = typeof(SceneManager);

		private VMOptions options; // VM options
		private VMRender render;
		private IResourceManager resourceManager;
		private IClientApplication clientApplication;
		private IVMCache cache;
		private MobileServiceProxy mobileServiceProxy;

		private int currentPageIndex; // index of page rendered into current scene
		/// <summary>
		/// Top of stack is the last element; each entry pairs a scene with the focus mode it was
		/// pushed with, which tableFocusHelper and parentSceneMarkCell read back.
		/// </summary>
		private System.Collections.ArrayList sceneStack; // stack of Scene (see StackItem)

		/// <summary>
		/// Create a SceneManager object.
		/// </summary>
		/// <param name="render">reference to render object</param>
		///
		public SceneManager(VMOptions options, VMRender render, IResourceManager resourceManager, IClientApplication clientApplication, IVMCache cache, MobileServiceProxy mobileServiceProxy)
		{
			this.options = options;
			this.render = render;
			this.resourceManager = resourceManager;
			this.clientApplication = clientApplication;
			this.cache = cache;
			this.sceneStack = new System.Collections.ArrayList();

			// Dataset loading is turned off when not authenticated, the server is invalid, or no
			// server URL is set; the proxy is then kept null so zoom and relayout calls get no
			// service to fetch from.
			bool enableDatasetLoad = true;

			switch (options.AuthenticationState)
			{
				case MobileStatusConstants_Fields.MOBILE_NOT_AUTHENTICATED :
				case MobileStatusConstants_Fields.MOBILE_INVALID_SERVER :
					enableDatasetLoad = false;
					break;
			}

			if (options.getServerUrl() == null || options.getServerUrl().Length == 0)
			{
				enableDatasetLoad = false;
			}

			if (enableDatasetLoad)
			{
				this.mobileServiceProxy = mobileServiceProxy;
			}
			else
			{
				this.mobileServiceProxy = null;
			}
		}

        public virtual VMRender Render
        {
            get
            {
                return render;
            }
        }

		/// <summary>
		/// Get the current page (initially none). Set to blank when current scene not showing a page.
		/// Current page set by gotoPage().
		/// </summary>
        public virtual int CurrentPage
        {
            get
            {
                return currentPageIndex;
            }
        }

		/// <summary>
		/// Get the current scene (initially none). Set to blank if there are no scenes.
		/// </summary>
		public virtual VMScene CurrentScene
		{
			get
			{
                // Locked because the stack is also changed from task-runner threads through the
                // page, focus and zoom tasks.
                lock (this)
                {
                    if (sceneStack.Count == 0)
                    {
                        return null;
                    }

                    StackItem itm = (StackItem)sceneStack[sceneStack.Count - 1];
                    return itm.scene;
                }
			}
		}

		/// <summary>
		/// Go to a specific page, dismissing any other scenes currently being shown.
		/// </summary>
		/// <param name="newPageIndex">index of new page</param>
		/// <param name="cxViewport">width of viewport</param>
		/// <param name="cyViewport">height of viewport</param>
		/// <param name="tileSize">logical size of a text block</param>
		public virtual VMScene gotoPage(int newPageIndex, int cxViewport, int cyViewport, IVMPainter painter, IVMSceneHost host, int tileSize, ITaskMonitor taskMonitor)
		{
			// All earlier scenes are disposed first, so a page change always leaves exactly one
			// scene on the stack.
			popAllScenes();

			VMScene newScene = this.render.buildPageScene(newPageIndex, cxViewport, cyViewport, painter, host, clientApplication, cache, taskMonitor);

			// Selection is set before zooming so the zoom step sees a selected node on the new
			// page.
			newScene.Selection.selectFirst(ISelection_Fields.TRAVERSE_FORWARD, ISelection_Fields.FILTER_ANY);

			int initialZoom = (int)options.PageInitialZoom;

			newScene.zoomSceneByZoomLevel(painter, initialZoom, mobileServiceProxy, tileSize, taskMonitor);

			// Updated only after the scene is built and zoomed; if building throws, the old index
			// stays with an emptied stack.
			this.currentPageIndex = newPageIndex;

			pushScene(SceneManagerFocusMode_Fields.SMFM_NONE, newScene);

			// Page numbers are shown 1-based, e.g. index 0 of 12 pages reads as page 1 of 12.
			String toolTip = resourceManager.formatString("PAGE_TOOLTIP_AT_PAGE_N_OF_N", new String[] { this.render.Meta.label, Convert.ToString(newScene.PageIndex+1), Convert.ToString(this.render.PageCount) });
			newScene.Tooltip = toolTip;

			return newScene;
		}

		/// <summary>
		/// Turn selected object into a new scene stack frame.
		/// Also handles the focus-in operation on tables if needed.
		/// </summary>
		/// <param name="cxViewport">width of viewport</param>
		/// <param name="cyViewport">height of viewport</param>
		/// <param name="tileSize">logical size of a text block</param>
		public virtual VMScene focusSelectedObject(int cxViewport, int cyViewport, IVMPainter painter, IVMSceneHost host, int tileSize, ITaskMonitor taskMonitor)
		{
			VMScene currentScene, newScene;

			currentScene = CurrentScene;
			if (currentScene == null)
			{
				if (VM.wouldLog(CLASS, MessageType_Fields.INFO))
				{
					VM.log(CLASS, MessageType_Fields.INFO, "can't focus because no visible scene");
				}
				return null;
			}

			if (currentScene.Selection.SelectedNode == null)
			{
				if (VM.wouldLog(CLASS, MessageType_Fields.INFO))
				{
					VM.log(CLASS, MessageType_Fields.INFO, "can't focus because no selected object");
				}
				return null;
			}

			/*
			 * If the focusing selected node is a title container which
			 * contains a text node tries to base the new scene on the text node.
			 */
			Node newRoot = currentScene.Selection.SelectedNode;
			// A title container is marked ALTERNATIVE rather than TEXT; the first selectable TEXT
			// child becomes the root instead, and if none is found the container itself is kept.
			if (!newRoot.checkStyle(NodeStyle_Fields.TEXT))
			{
				// title container node probably
				if (newRoot.checkStyle(NodeStyle_Fields.ALTERNATIVE))
				{
					for (int i=0; i<newRoot.ChildCount; i++)
					{
						Node childNode = newRoot.getChild(i);
						if (childNode.checkStyle(NodeStyle_Fields.TEXT) && childNode.Selectable)
						{
							newRoot = childNode;
							break;
						}
					}
				}
			}

			newScene = this.render.buildObjectScene(currentScene, newRoot, cxViewport, cyViewport, painter, host, clientApplication, cache, taskMonitor);
			if (newScene == null)
			{
				if (VM.wouldLog(CLASS, MessageType_Fields.WARNING))
				{
					VM.log(CLASS, MessageType_Fields.WARNING, "failed to build focus scene");
				}
				return null;
			}

			int initialZoom = getInitialZoom(newScene);
			// 100 is taken as the scene's built size, so no zoom pass is run for it.
			if (initialZoom != 100)
			{
				newScene.zoomSceneByZoomLevel(painter, initialZoom, mobileServiceProxy, tileSize, taskMonitor);
			}

			// Only interactive nodes are eligible here, unlike page scenes, which take any node.
			newScene.Selection.selectFirst(ISelection_Fields.TRAVERSE_FORWARD, ISelection_Fields.FILTER_INTERACTIVE);

		 	pushScene(SceneManagerFocusMode_Fields.SMFM_NONE, newScene);
			string toolTip = resourceManager.loadString("OBJECT_TOOLTIP_OBJECT_FOCUS");
			// The tooltip is chosen from the node selected in the parent scene, not from newRoot,
			// so a title container still reports its own type.
			switch (currentScene.Selection.SelectedNode.Type)
			{
				case NodeType_Fields.TABLE:
					toolTip = resourceManager.loadString("OBJECT_TOOLTIP_TABLE_FOCUS");
					break;
				case NodeType_Fields.GROUP:
				{
					GroupNode nd = (GroupNode) currentScene.Selection.SelectedNode;
					switch (nd.GroupType)
					{
						case GroupType_Fields.GRAPH:
							toolTip = resourceManager.loadString("OBJECT_TOOLTIP_CHART_FOCUS");
							break;
						case GroupType_Fields.FOOTER:
							toolTip = resourceManager.loadString("OBJECT_TOOLTIP_FOOTER_FOCUS");
							break;
						case GroupType_Fields.HEADER:
							toolTip = resourceManager.loadString("OBJECT_TOOLTIP_HEADER_FOCUS");
							break;
						case GroupType_Fields.IMAGEMAP:
							toolTip = resourceManager.loadString("OBJECT_TOOLTIP_IMAGE_FOCUS");
							break;
					}
				}
					break;
				case NodeType_Fields.IMAGE:
					toolTip = resourceManager.loadString("OBJECT_TOOLTIP_IMAGE_FOCUS");
					break;
				case NodeType_Fields.TEXT:
					toolTip = resourceManager.loadString("OBJECT_TOOLTIP_TEXT_FOCUS");
					break;
			}
			newScene.Tooltip = toolTip;

			return newScene;
		}

		/// <summary>
		/// Turn selected object into a new scene stack frame, after left-clicking on a table.
		/// </summary>
		/// <param name="focus">focus table into columns, rows or cells</param>
		/// <param name="cxViewport">width of viewport</param>
		/// <param name="cyViewport">height of viewport</param>
		public virtual VMScene focusSelectedRowOrColumn(int focus, int cxViewport, int cyViewport, IVMPainter painter, IVMSceneHost host, int tileSize)
		{
			VMScene currentScene, newScene;

			currentScene = CurrentScene;
			if (currentScene == null)
			{
				if (VM.wouldLog(CLASS, MessageType_Fields.WARNING))
				{
					VM.log(CLASS, MessageType_Fields.WARNING, "can't focus because no visible scene");
				}
				return null;
			}
			if (currentScene.Selection.SelectedNode == null)
			{
				if (VM.wouldLog(CLASS, MessageType_Fields.WARNING))
				{
					VM.log(CLASS, MessageType_Fields.WARNING, "can't focus because no selected object");
				}
				return null;
			}

			// Runs with the no-op monitor, so this build cannot be cancelled or show progress.
			newScene = this.render.buildFocusScene(currentScene, focus, cxViewport, cyViewport, painter, host, ITaskMonitor_Fields.NULL);
			if (newScene == null)
			{
				if (VM.wouldLog(CLASS, MessageType_Fields.WARNING))
				{
					VM.log(CLASS, MessageType_Fields.WARNING, "failed to build focus scene");
				}
				return null;
			}

			int initialZoom = getInitialZoom(newScene);
			if (initialZoom != 100)
			{
				newScene.zoomSceneByZoomLevel(painter, initialZoom, mobileServiceProxy, tileSize, ITaskMonitor_Fields.NULL);
			}

			// The focus mode is stored with the scene; tableFocusHelper later requires it to be
			// row or column.
			pushScene(focus, newScene);
			String toolTip = null;
			// Only cell selections get a tooltip; any other node leaves the scene tooltip null.
			if (currentScene.Selection.SelectedNode.Type == NodeType_Fields.CELL)
			{
				 int rcNumber = 0;
				 int rcTotal = 0;
				 String propertyName = null;
				 CellNode cell = (CellNode) currentScene.Selection.SelectedNode;
				 switch (focus)
				 {
					case SceneManagerFocusMode_Fields.SMFM_COLUMN:
						propertyName = "FOCUS_TOOLTIP_COLUMN_FOCUS";
						rcNumber = cell.Column;
						rcTotal = cell.Table.ColumnCount;
						break;
					case SceneManagerFocusMode_Fields.SMFM_ROW:
						propertyName = "FOCUS_TOOLTIP_ROW_FOCUS";
						rcNumber = cell.Row;
						rcTotal = cell.Table.RowCount;
						break;
				 }
				 // Row and column numbers are shown 1-based, e.g. column 2 of 5 for cell.Column ==
				 // 1. A focus other than row or column leaves propertyName null.
				 toolTip = resourceManager.formatString(propertyName, new String[] { Convert.ToString(rcNumber+1), Convert.ToString(rcTotal) });
			}
			newScene.Tooltip = toolTip;

			return newScene;
		}

		/// <summary>
		/// Go up/down a row, or left/right a column.
		/// This works by popping the current focus scene, finding the next table cell, then re-calculating the "view port"
		/// to show the row or column.
		/// </summary>
		/// <param name="drow">row to move to in relation to current row</param>
		/// <param name="dcol">column to move to in relation to current column</param>
		/// <param name="cxViewport">width of viewport</param>
		/// <param name="cyViewport">height of viewport</param>
		public virtual VMScene moveRowColumn(int drow, int dcol, int cxViewport, int cyViewport, IVMPainter painter, IVMSceneHost host, int tileSize)
		{
            return tableFocusHelper(SceneManagerFocusMode_Fields.SMFM_NONE, drow, dcol, cxViewport, cyViewport, painter, host, tileSize);
		}

		/// <summary>
		/// Change the focus mode of a focus scene from row to column or vice versa.
		/// </summary>
		public virtual VMScene changeFocusMode(int newMode, int cxViewport, int cyViewport, IVMPainter painter, IVMSceneHost host, int tileSize)
		{
			// Zero offsets keep the same cell and only rebuild the scene in the new mode.
			return tableFocusHelper(newMode, 0, 0, cxViewport, cyViewport, painter, host, tileSize);
		}

		/// <summary>
		/// Adjust scene zoom as requested, as if user clicked on zoom-in or zoom-out button.
		/// </summary>
		/// <param name="isZoomIn">is this a zoom-in command?</param>
		/// <param name="tileSize">logical size of a text block</param>
		public virtual VMScene zoomSceneIn(bool isZoomIn, IVMPainter painter, int tileSize, ITaskMonitor taskMonitor)
		{
			VMScene currentScene = CurrentScene;
			if (currentScene == null)
			{
				return null;
			}

			int zoomSize = currentScene.zoomSceneIn(isZoomIn, painter, mobileServiceProxy, tileSize, taskMonitor);
			String toolTip = resourceManager.formatString("PAGE_TOOLTIP_ZOOM_N_PERCENT", Convert.ToString(zoomSize));
			currentScene.Tooltip = toolTip;

			return currentScene;
		}

		/// <summary>
		/// Set explicit zoom size.
		/// </summary>
		public virtual VMScene zoomSceneByZoomLevel(IVMPainter painter, int zoomLevel, int tileSize, ITaskMonitor taskMonitor)
		{
			VMScene currentScene = CurrentScene;
			if (currentScene == null)
			{
				return null;
			}
			currentScene.zoomSceneByZoomLevel(painter, zoomLevel, mobileServiceProxy, tileSize, taskMonitor);

			String toolTip;
			// The tooltip reads back the level the scene actually applied, which may differ from
			// the requested zoomLevel.
			int userZoomLevel = currentScene.ZoomLevel;
			toolTip = resourceManager.formatString("PAGE_TOOLTIP_ZOOM_N_PERCENT", Convert.ToString(userZoomLevel));
			currentScene.Tooltip = toolTip;

			return currentScene;
		}

		/// <summary>
		/// Mark or unmark current node. It is illegal to mark an off-limits node.
		/// </summary>
		public virtual VMScene markSelectedNode(bool mark)
		{
			VMScene currentScene = CurrentScene;
			if (currentScene == null)
			{
				return null;
			}

			String toolTip;
			Node selectedNode = currentScene.Selection.SelectedNode;
			// Done before marking the current scene so a row or column focus scene's parent also
			// carries the mark.
			parentSceneMarkCell(mark, selectedNode);
			currentScene.markSelectedNode(mark);
			toolTip = resourceManager.loadString(mark ? "OBJECT_TOOLTIP_MARKED_CELL" : "OBJECT_TOOLTIP_UNMARKED_CELL");
			currentScene.Tooltip = toolTip;
			return currentScene;
		}

		/// <summary>
		/// When marking cell on a cell block or table the mark needs to be temporarily removed while showing focused scenes.
		/// Normal scene focusing misses the grand-parenthood generated scene for cell blocks, hence the special treatment.
		/// </summary>
		private void parentSceneMarkCell(bool mark, Node selectNode)
		{
			lock (this)
			{
				if (sceneStack.Count == 0)
				{
					if (VM.wouldLog(CLASS, MessageType_Fields.WARNING))
					{
						VM.log(CLASS, MessageType_Fields.WARNING, "no current scene");
					}
					return;
				}

				// The top item is popped so the parent can be reached, and it is always pushed
				// back, leaving the stack order unchanged.
				StackItem itm = (StackItem) SupportClass.StackSupport.Pop(sceneStack); // don't want the current table focus scene
				if (itm.focusMode == SceneManagerFocusMode_Fields.SMFM_COLUMN || itm.focusMode == SceneManagerFocusMode_Fields.SMFM_ROW)
				{
					if (sceneStack.Count != 0)
					{
						StackItem itmParent = (StackItem)sceneStack[sceneStack.Count - 1];
						itmParent.scene.markNode(selectNode, mark);
					}
				}
				sceneStack.Add(itm);
			}
		}

		/// <summary>
		/// Send an event to the current scene.
		/// </summary>
		public virtual VMScene sendKey(int key, int cxViewport, int cyViewport, IVMPainter painter, IVMSceneHost host, int tileSize, IMonitorableTaskRunner taskRunner)
		{
			VMScene currentScene = CurrentScene;
			if (currentScene == null)
			{
				return null;
			}

			long commands;

			switch (key)
			{
				case VM.KEY_ESCAPE :
					// Back closes the top scene; the returned value is the newly visible scene.
					return closeScene();

				case VM.KEY_PAGE_PREV :
					commands = currentScene.EnabledCommands;
					if (0 != (commands & StandardCommand_Fields.PREVPAGE))
					{
						// The new page index is computed only when the scene enables PREVPAGE or
						// NEXTPAGE, which keeps page bounds with the scene.
						int newPage = (int)CurrentPage - 1;
						return (VMScene)taskRunner.run(new GotoPageTask(this, newPage, cxViewport, cyViewport, painter, host, tileSize));
					}
					return currentScene;

				case VM.KEY_PAGE_NEXT :
					commands = currentScene.EnabledCommands;
					if (0 != (commands & StandardCommand_Fields.NEXTPAGE))
					{
						int newPage = (int)CurrentPage + 1;
						return (VMScene)taskRunner.run(new GotoPageTask(this, newPage, cxViewport, cyViewport, painter, host, tileSize));
					}
					return currentScene;

				case VM.KEY_ENTER :
					commands = currentScene.EnabledCommands;
					// The order sets priority: object focus beats column focus, which beats row
					// focus, then marking, then unmarking; only the first enabled command runs.
					if (0 != (commands & StandardCommand_Fields.FOCUSOBJECT))
					{
						return (VMScene)taskRunner.run(new FocusSelectedObjectTask(this, cxViewport, cyViewport, painter, host, tileSize));
					}
					else if (0 != (commands & StandardCommand_Fields.FOCUSCOLUMN))
					{
						return focusSelectedRowOrColumn(SceneManagerFocusMode_Fields.SMFM_COLUMN, cxViewport, cyViewport, painter, host, tileSize);
					}
					else if (0 != (commands & StandardCommand_Fields.FOCUSROW))
					{
						return focusSelectedRowOrColumn(SceneManagerFocusMode_Fields.SMFM_ROW, cxViewport, cyViewport, painter, host, tileSize);
					}
					else if (0 != (commands & StandardCommand_Fields.MARKCELLS))
					{
						return markSelectedNode(true);
					}
					else if (0 != (commands & StandardCommand_Fields.UNMARKCELLS))
					{
						return markSelectedNode(false);
					}
					return currentScene;

				case VM.KEY_TOGGLE_MARK :
					commands = currentScene.EnabledCommands;
					if (0 != (commands & StandardCommand_Fields.MARKCELLS))
					{
						return markSelectedNode(true);
					}
					else if (0 != (commands & StandardCommand_Fields.UNMARKCELLS))
					{
						return markSelectedNode(false);
					}
					return currentScene;
                
				case VM.KEY_ZOOM_IN :
					commands = currentScene.EnabledCommands;
					if (0 != (commands & StandardCommand_Fields.ZOOMIN))
					{
                        return (VMScene)taskRunner.run(new ZoomSceneInTask(this, true, painter, tileSize));
                    }
					return currentScene;

				case VM.KEY_ZOOM_OUT :
					commands = currentScene.EnabledCommands;
					if (0 != (commands & StandardCommand_Fields.ZOOMOUT))
					{
                        return (VMScene)taskRunner.run(new ZoomSceneInTask(this, false, painter, tileSize));
					}
					return currentScene;

				default :
					currentScene.sendKey(key, ISelection_Fields.TRAVERSE_FORWARD, ISelection_Fields.FILTER_INTERACTIVE);
					return currentScene;
			}
		}

		/// <summary>
		/// Tells the scene the window size has changed and it should adjust its display accordingly.
		/// </summary>
		/// <param name="painter">the object doing the painting</param>
		/// <param name="cxViewport">the new width</param>
		/// <param name="cyViewport">the new height</param>
		/// <param name="tileSize">the logical size of a text block</param>
        public virtual VMScene relayoutScene(IVMPainter painter, int cxViewport, int cyViewport, int tileSize)
		{
			VMScene sc = CurrentScene;
			if (sc != null)
			{
				sc.relayoutScene(painter, mobileServiceProxy, cxViewport, cyViewport, tileSize);
			}
			return sc;
		}

        public virtual VMScene resizeScene(IVMPainter painter, int cxViewport, int cyViewport, int tileSize)
        {
            VMScene sc = CurrentScene;
            if (sc != null)
            {
                // Unlike relayoutScene, layout runs only when the size really changed.
                if (cxViewport != sc.Viewport.ViewportWidth ||
                    cyViewport != sc.Viewport.ViewportHeight)
                {
                    sc.relayoutScene(painter, mobileServiceProxy, cxViewport, cyViewport, tileSize);
                }
            }
            return sc;
        }

		/// <summary>
		/// Close the current scene and move to the next in the stack.
		/// </summary>
		public virtual VMScene closeScene()
		{
			lock (this)
			{
				if (sceneStack.Count == 0)
				{
					return null;
				}

				StackItem itm = (StackItem)sceneStack[sceneStack.Count - 1];
				// Disposed before removal; the newly visible scene is what gets returned.
				itm.scene.dispose();
                itm = (StackItem)SupportClass.StackSupport.Pop(sceneStack);

				return CurrentScene;
			}
		}

		/// <summary>
		/// Pop all scenes off the stack.
		/// </summary>
		private void popAllScenes()
		{
			lock (this)
			{
				while (sceneStack.Count != 0)
				{
					StackItem itm = ((StackItem) SupportClass.StackSupport.Pop(sceneStack));
					itm.scene.dispose();
				}
			}
		}

		/// <summary>
		/// Pushes a scene of a particular type into the stack.
		/// </summary>
		/// <param name="focusMode">specifies the type of the scene</param>
		/// <param name="scene">scene object</param>
		private void pushScene(int focusMode, VMScene scene)
		{
			lock (this)
			{
				StackItem itm = new StackItem(this);
				itm.focusMode = focusMode;
				itm.scene = scene;
				sceneStack.Add(itm);
			}
		}

		/// <summary>
		/// Ensures that the stack is in proper order before a table scene is about to be built.
		/// </summary>
		/// <param name="newFocusMode">ether focus or SMFM_NONE </param>
		/// <param name="drow">validate in move mode, do row check when greator then 0 </param>
		/// <param name="dcol">validate in move mode, do col check when greator then 0</param>
		/// <param name="cxViewport">width of viewport</param>
		/// <param name="cyViewport">height of viewport</param>
		/// <param name="tileSize">the logical size of a text block</param>
		private VMScene tableFocusHelper(int newFocusMode, int drow, int dcol, int cxViewport, int cyViewport, IVMPainter painter, IVMSceneHost host, int tileSize)
		{
			VMScene oldScene, parentScene, newScene;
			StackItem itm;

			lock (this)
			{
				if (sceneStack.Count == 0)
				{
					if (VM.wouldLog(CLASS, MessageType_Fields.WARNING))
					{
						VM.log(CLASS, MessageType_Fields.WARNING, "no current scene");
					}
					return null;
				}

				itm = (StackItem)SupportClass.StackSupport.Pop(sceneStack);
				// Only row or column focus scenes can be moved or re-moded; any other top scene is
				// pushed back and null returned.
				if (itm.focusMode != SceneManagerFocusMode_Fields.SMFM_COLUMN && itm.focusMode != SceneManagerFocusMode_Fields.SMFM_ROW)
				{
					if (VM.wouldLog(CLASS, MessageType_Fields.WARNING))
					{
						VM.log(CLASS, MessageType_Fields.WARNING, "current scene is not a column or row focus scene");
					}
					sceneStack.Add(itm);
					return null;
				}
			}

			oldScene = itm.scene;

			// With the focus scene popped, CurrentScene is now its parent, the table scene the
			// cell is chosen from.
			parentScene = CurrentScene;
			if (parentScene == null)
			{
				if (VM.wouldLog(CLASS, MessageType_Fields.WARNING))
				{
					VM.log(CLASS, MessageType_Fields.WARNING, "row/column focus scene has no parent?!");
				}
				// Every failure path pushes the popped item back so the stack is restored; note
				// these pushes after the lock are made without holding it.
				sceneStack.Add(itm);
				return null;
			}

			/*
			 * Find next cell in the same row or column.
			 */
			 
			Node newSelection = NodeFinder.findOtherTableCell(oldScene, parentScene, drow, dcol);
			if (newSelection == null)
			{
				if (VM.wouldLog(CLASS, MessageType_Fields.INFO))
				{
					VM.log(CLASS, MessageType_Fields.INFO, "failed to move next/previous row/column");
				}
				sceneStack.Add(itm);
				return null;
			}

			// The parent selection is changed before rebuilding, because focusSelectedRowOrColumn
			// focuses whatever the current scene has selected.
			parentScene.Selection.select(newSelection);
			if (newFocusMode == SceneManagerFocusMode_Fields.SMFM_NONE)
			{
				// SMFM_NONE means keep the mode of the scene being replaced.
				newFocusMode = itm.focusMode;
			}

			// recompute table scene
			newScene = focusSelectedRowOrColumn(newFocusMode, cxViewport, cyViewport, painter, host, tileSize);
			if (newScene == null)
			{
				sceneStack.Add(itm);
				return null;
			}

			oldScene.dispose();
			return newScene;
		}

		/// <summary>
		/// Image-rooted scenes use the image zoom option and all others the text one; a scene
		/// without a root returns 100, which callers treat as no zoom.
		/// </summary>
		internal virtual int getInitialZoom(VMScene newScene)
		{
			Node newRoot = newScene.RootNode;
			if (newRoot == null)
			{
				return 100;
			}

			if (newRoot.checkStyle(NodeStyle_Fields.IMAGE))
			{
				return options.ImageInitialZoom;
			}

			return options.TextInitialZoom;
		}

		private class StackItem
		{
            private SceneManager outer;
			public int focusMode;
            public VMScene scene;

            public StackItem(SceneManager enclosingInstance)
            {
                outer = enclosingInstance;
            }

            public SceneManager Enclosing_Instance
            {
                get
                {
                    return outer;
                }
            }

		}
	}
}
