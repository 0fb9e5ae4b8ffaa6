/*
 * Runs a report viewer screen on a mobile form. It builds the form and its menus, then carries out
 * each scene operation (zoom, focus, table moves, keys, resize) through runSceneTask. runSceneTask
 * paints with a temporary painter, stores the scene the operation returns, shows it and rebuilds
 * both soft-key menus. The current scene always comes from the top entry of the scene stack, and
 * the right menu is rebuilt from that scene's enabled-command bit mask. Scene callbacks are queued
 * onto the form's UI thread. Page changes, drills and reruns close every scene, then ask the
 * controller to open a render; openRender must run first, since it creates the form and menu items
 * that nearly every other member uses.
 */
namespace com.prirevia.mobile.winmo.ui
{

    using CLASS = System.Type;
    using MobileServiceProxy = com.prirevia.mobile.common.MobileServiceProxy;
    using CancellationException = com.prirevia.mobile.task.CancellationException;
    using ExceptionCracker = com.prirevia.mobile.common.ExceptionCracker;
    using CMException = com.prirevia.mobile.common.CMException;
    using IResourceManager = com.prirevia.mobile.common.IResourceManager;
    using ITimer = com.prirevia.mobile.common.ITimer;
    using IClientApplication = com.prirevia.mobile.client.IClientApplication;
    using Controller = com.prirevia.mobile.client.Controller;
    using ZoomSceneInTask = com.prirevia.mobile.client.tasks.ZoomSceneInTask;
    using ZoomSceneByZoomLevelTask = com.prirevia.mobile.client.tasks.ZoomSceneByZoomLevelTask;
    using FocusSelectedObjectTask = com.prirevia.mobile.client.tasks.FocusSelectedObjectTask;
    using IEventManager = com.prirevia.mobile.event_Renamed.IEventManager;
    using IMonitorableTaskRunner = com.prirevia.mobile.task.IMonitorableTaskRunner;
    using Options = com.prirevia.mobile.winmo.core.Options;
    using Painter = com.prirevia.mobile.winmo.core.Painter;
    using SceneManagerStack = com.prirevia.mobile.vm.render.SceneManagerStack;
    using FontCache = com.prirevia.mobile.vm.FontCache;
    using CommandHelper = com.prirevia.mobile.vm.CommandHelper;
    using IVMSceneHost = com.prirevia.mobile.vm.IVMSceneHost;
    using IVMPainter = com.prirevia.mobile.vm.IVMPainter;
    using VM = com.prirevia.mobile.vm.VM;
    using VMRect = com.prirevia.mobile.vm.VMRect;
    using VMScene = com.prirevia.mobile.vm.VMScene;
    using VMDrillHelper = com.prirevia.mobile.vm.VMDrillHelper;
    using VMDrillUpDownHelper = com.prirevia.mobile.vm.VMDrillUpDownHelper;
    using Node = com.prirevia.mobile.vm.Node;
    using Render = com.prirevia.mobile.model.data.Render;
    using VMInbox = com.prirevia.mobile.vm.VMInbox;
    using DrillUpDownParam = com.prirevia.mobile.drill.DrillUpDownParam;
    using ProfileParam = com.prirevia.mobile.common.ProfileParam;

    /// <summary>
    /// Acts as the host of the shown scene, receiving its invalidate, selection, tooltip and
    /// exception callbacks, and as the handler for every menu item the form shows.
    /// </summary>
    public class SceneController : IVMSceneHost
    {
        /// <summary>
        /// Tag passed to VM.log so messages from this class can be told apart.
        /// </summary>
        private static readonly CLASS CLASS = typeof(SceneController);

        private static System.Drawing.Color ERROR_COLOR = System.Drawing.Color.FromArgb(0x00cc0000);

        private Options options;
        private IResourceManager resourceManager;
        private IEventManager eventManager;
        private SceneManagerStack sceneStackManager;
        private FontCache fontCache;
        private ITimer timer;
        /// <summary>
        /// NULL until the first scene task succeeds, SCENE after a successful task and ERROR after
        /// a non-cancellation exception; refreshRightMenu offers the error details item only in
        /// ERROR.
        /// </summary>
        private STATE state;
        /// <summary>
        /// Scene now on screen. Each task delegate replaces it; while it is null, sendKey and
        /// sendMouse drop their input.
        /// </summary>
        private VMScene scene;
        /// <summary>
        /// Last non-cancellation exception, kept so the error details menu item can hand it to the
        /// client application.
        /// </summary>
        private System.Exception exception;
        private IClientApplication clientApplication;
        private IMonitorableTaskRunner taskRunner;
        private MobileServiceProxy mobileServiceProxy;
        /// <summary>
        /// Tile size handed unchanged to every scene task and stack operation.
        /// </summary>
        private int tileSize;
        /// <summary>
        /// Form size last applied by resizeScene. Both fields start at zero, so the first resize to
        /// any non-zero size always runs.
        /// </summary>
        private int lastResizeWidth;
        private int lastResizeHeight;
        private SceneForm sceneForm;
        private VMInbox inbox;
        private Controller controller;

        /// <summary>
        /// Only stores its dependencies and sets the state to NULL; no form or menu exists until
        /// openRender is called.
        /// </summary>
        public SceneController(Options options, IResourceManager resourceManager, IEventManager eventManager, SceneManagerStack sceneStackManager, FontCache fontCache, ITimer timer, IClientApplication clientApplication, IMonitorableTaskRunner taskRunner, int tileSize, MobileServiceProxy mobileServiceProxy, VMInbox inbox, Controller controller)
        {
            this.options = options;
            this.resourceManager = resourceManager;
            this.eventManager = eventManager;
            this.sceneStackManager = sceneStackManager;
            this.fontCache = fontCache;
            this.timer = timer;
            this.clientApplication = clientApplication;
            this.taskRunner = taskRunner;
            this.mobileServiceProxy = mobileServiceProxy;
            this.tileSize = tileSize;

            this.state = STATE.NULL;
            this.inbox = inbox;
            this.controller = controller;
        }

        ///////////////////////////////
        // SceneController operations
        ///////////////////////////////

        public System.Windows.Forms.Form openRender()
        {
            // Every later call that touches sceneForm depends on this assignment, so openRender
            // must come before any other operation.
            sceneForm = new SceneForm(this, options, sceneStackManager, fontCache, timer);

            // Menu items must exist before runSceneTask below, because it ends with
            // refreshRightMenu, which adds these items to the form.
            createMenuItems();
            // Also hooks the left soft key to menuBack_Click, so that key always pops a scene.
            initMenu();

            // The form title is the label from the metadata of the render on top of the stack.
            sceneForm.Text = sceneStackManager.peek().Render.Meta.label;
           
            // Run as a scene task so the first scene is shown and the menus are built in the same
            // way as after any other operation.
            runSceneTask(delegate(IVMPainter painter, int tileSize) {
                scene = sceneStackManager.peek().CurrentScene;
                // Registering this object as host routes the scene's invalidate, selection and
                // tooltip callbacks to the onScene methods below.
                scene.Host = this;
            } );

            return sceneForm;
        }

        /// <summary>
        /// Steps the zoom in when isZoomIn is true and out otherwise; the task runner runs the task
        /// and returns the new scene, which replaces the current one.
        /// </summary>
        public void zoomSceneIn(bool isZoomIn)
        {
            runSceneTask(delegate(IVMPainter painter, int tileSize)
            {
                scene = (VMScene) taskRunner.run(new ZoomSceneInTask(sceneStackManager.peek(), isZoomIn, painter, tileSize));
            } );
        }

        /// <summary>
        /// zoom is either a percentage from the zoom list or one of the fit-width or fit-page
        /// constants passed by the menu handlers.
        /// </summary>
        public void zoomSceneByZoomLevel(int zoom)
        {
            runSceneTask(delegate(IVMPainter painter, int tileSize)
            {
                scene = (VMScene)taskRunner.run(new ZoomSceneByZoomLevelTask(sceneStackManager.peek(), painter, zoom, tileSize));
            });
        }

        /// <summary>
        /// Reopens the same render at another page by closing every scene and asking the controller
        /// to open it again. pageIndex goes to the controller as given.
        /// </summary>
        public void gotoPage(int pageIndex)
        {
            try
            {
                // The render id must be read before popAllScene, which disposes the stack entry it
                // comes from.
                int renderId = sceneStackManager.peek().Render.RenderId;
                popAllScene();
                controller.openRenderByID(renderId, pageIndex, resourceManager);
            }
            catch (System.Exception e)
            {
                // Failures are logged only; nothing is rethrown to the caller.
                VM.log(CLASS, VM.FATAL, "problem navigating to page " + pageIndex, e);
            }
        }

        public void focusSelectedObject()
        {
            runSceneTask(delegate(IVMPainter painter, int tileSize)
            {
                // The task gets the form's size, so focusing fits the selected object to the
                // visible area.
                scene = (VMScene)taskRunner.run(new FocusSelectedObjectTask(sceneStackManager.peek(), sceneForm.Width, sceneForm.Height, painter, this, tileSize));
            } );
        }

        /// <summary>
        /// focusMode is VM.FOCUS_ROW_MODE or VM.FOCUS_COLUMN_MODE from the menu handlers.
        /// </summary>
        public void focusSelectedRowOrColumn(int focusMode)
        {
            runSceneTask(delegate(IVMPainter painter, int tileSize)
            {
                // This and the following table operations run directly on the stack entry, not
                // through the task runner, and return the scene to show.
                scene = sceneStackManager.peek().focusSelectedRowOrColumn(focusMode, sceneForm.Width, sceneForm.Height, painter, this, tileSize);
            } );
        }

        /// <summary>
        /// The menu handlers pass (-1, 0) and (1, 0) for previous and next row, and (0, -1) and (0,
        /// 1) for previous and next column.
        /// </summary>
        public void moveRowOrColumn(int drow, int dcol)
        {
            runSceneTask(delegate(IVMPainter painter, int tileSize)
            {
                scene = sceneStackManager.peek().moveRowColumn(drow, dcol, sceneForm.Width, sceneForm.Height, painter, this, tileSize);
            } );
        }
        public void changeFocusMode(int focusMode)
        {
            runSceneTask(delegate(IVMPainter painter, int tileSize)
            {
                scene = sceneStackManager.peek().changeFocusMode(focusMode, sceneForm.Width, sceneForm.Height, painter, this, tileSize);
            } );
        }

        /// <summary>
        /// mark true marks the selected table cell and false unmarks it.
        /// </summary>
        public void markSelectedNode(bool mark)
        {
            runSceneTask(delegate(IVMPainter painter, int tileSize)
            {
                scene = sceneStackManager.peek().markSelectedNode(mark);
            } );
        }

        /// <summary>
        /// Rebuilds the scene for the form's size only when the size changed since the last applied
        /// resize. For example, 240x320 to 320x240 runs a task; a second call at 320x240 does
        /// nothing.
        /// </summary>
        public void resizeScene()
        {
            SceneTaskDelegate task = null;
            if (sceneForm.Width != lastResizeWidth || sceneForm.Height != lastResizeHeight)
            {
                // Holding the lock serialises concurrent calls, so the task and the recorded size
                // stay paired.
                lock (this)
                {
                    if (task == null)
                        task = delegate(IVMPainter painter, int tileSize)
                        {
                            scene = sceneStackManager.peek().resizeScene(painter, sceneForm.Width, sceneForm.Height, tileSize);
                        };
                    // runSceneTask catches every exception, so the size below is recorded even if
                    // the resize task failed.
                    runSceneTask(task);
                    lastResizeWidth = sceneForm.Width;
                    lastResizeHeight = sceneForm.Height;
                }
            }
        }

        /// <summary>
        /// Routes a key: cancel pops a scene, zoom focuses the selection, and the rest go to the
        /// scene or the stack entry. Keys the scene supports itself are sent straight to it, with
        /// no task run and no menu refresh.
        /// </summary>
        public void sendKey(int vmKey)
        {
            SceneTaskDelegate task = null;
            // With no scene shown every key is ignored, including cancel.
            if (scene == null)
                return;

            switch (vmKey)
            {
                case VM.KEY_CANCEL: // treat as BACK
                    popScene();
                    return;
                case VM.KEY_ZOOM:
                    focusSelectedObject();
                    return;
            }
            if (scene.isKeySupported(vmKey))
            {
                // Handled inside the scene; its own callbacks request repaints and report
                // selection changes.
                scene.sendKey(vmKey, 1, 5);
            }
            else
            {
                if (task == null)
                    task = delegate(IVMPainter painter, int tileSize)
                    {
                        // Unsupported keys go to the stack entry, which may return a different
                        // scene, for example after moving past the scene's edge.
                        scene = sceneStackManager.peek().sendKey(vmKey, sceneForm.Width, sceneForm.Height, painter, this, tileSize, taskRunner);
                    };
                runSceneTask(task);
            }
        }

        /// <summary>
        /// Mouse input is forwarded as is to the current scene and dropped when none is shown.
        /// </summary>
        public void sendMouse(int mouse, int x, int y)
        {
            if (scene == null)
                return;
            scene.sendMouse(mouse, x, y);
        }

        /// <summary>
        /// Closes every scene on the top stack entry until it reports no current scene, then
        /// disposes that entry, as popScene does, and closes the form. The field scene is null when
        /// this returns. Page navigation, drill up and down, and rerun all call this before opening
        /// another render.
        /// </summary>
        public void popAllScene()
        {
            // The loop ends only because each closeScene changes what CurrentScene returns on the
            // top entry.
            scene = sceneStackManager.peek().CurrentScene;
            while (scene != null)
            {
                sceneStackManager.peek().closeScene();
                scene = sceneStackManager.peek().CurrentScene;
            }
            sceneStackManager.dispose();
            sceneForm.Close();
        }

        /// <summary>
        /// Steps back one scene. Closing the current scene exposes the previous one on the top
        /// entry, which is then shown with fresh menus; when none remains, the stack is disposed
        /// and the form closes. With two scenes open, the first call shows the earlier scene and
        /// the second closes the form.
        /// </summary>
        public void popScene()
        {
            // close scene
            if (scene != null && sceneStackManager.peek() != null)
            {
                sceneStackManager.peek().closeScene();
            }

            // peek can return null here, and scene is then treated as empty so the form closes
            // below.
            if (sceneStackManager.peek() == null)
            {
                scene = null;
            }
            else
            {
                scene = sceneStackManager.peek().CurrentScene;
            }

            // pop?
            if (scene == null)
            {
                sceneStackManager.dispose();
                sceneForm.Close();
            }
            else
            {
                sceneForm.setScene(scene);
                refreshLeftMenu();
                refreshRightMenu();
            }
        }
        
        
        /// <summary>
        /// Menu item carrying the zoom percentage its click applies; a level of 75 shows the text
        /// "75%".
        /// </summary>
        private class ZoomGotoMenuItem : System.Windows.Forms.MenuItem
        {
            public int zoomLevel;
            public ZoomGotoMenuItem(int zoomLevel): base()
            {
                this.zoomLevel = zoomLevel;
                this.Text = "" + zoomLevel + "%";
            }
        }

        ///////////////////////////////
        // SceneMenu management
        ///////////////////////////////
        private enum STATE : int {
            /// <summary>
            /// Used only to decide whether the right menu offers the error details item.
            /// </summary>
            NULL, ERROR, SCENE
        };
        
        /// <summary>
        /// A scene operation run by runSceneTask. It receives the painter and the tile size and is
        /// expected to assign the scene field; a null result keeps the previous scene.
        /// </summary>
        private delegate void SceneTaskDelegate(IVMPainter painter, int tileSize);

        private System.Windows.Forms.MenuItem menuFocusObject;
        private System.Windows.Forms.MenuItem menuFocusRow;
        private System.Windows.Forms.MenuItem menuFocusColumn;
        private System.Windows.Forms.MenuItem menuPage;
        private System.Windows.Forms.MenuItem menuPagePrev;
        private System.Windows.Forms.MenuItem menuPageNext;
        private System.Windows.Forms.MenuItem menuTablePrevRow;
        private System.Windows.Forms.MenuItem menuTableNextRow;
        private System.Windows.Forms.MenuItem menuTablePrevCol;
        private System.Windows.Forms.MenuItem menuTableNextCol;
        private System.Windows.Forms.MenuItem menuPageGoto;
        private System.Windows.Forms.MenuItem menuZoom;
        private System.Windows.Forms.MenuItem menuZoomWidth;
        private System.Windows.Forms.MenuItem menuZoomPage;
        private System.Windows.Forms.MenuItem menuZoomIn;
        private System.Windows.Forms.MenuItem menuZoomOut;
        private System.Windows.Forms.MenuItem menuZoomGoto;
        private System.Windows.Forms.MenuItem menuFind;
        private System.Windows.Forms.MenuItem menuFindNext;
        private System.Windows.Forms.MenuItem menuTable;
        private System.Windows.Forms.MenuItem menuSwitchToColFocus;
        private System.Windows.Forms.MenuItem menuSwitchToRowFocus;
        private System.Windows.Forms.MenuItem menuMarkCell;
        private System.Windows.Forms.MenuItem menuUnmarkCell;
        private System.Windows.Forms.MenuItem menuDrillThrough;
        private System.Windows.Forms.MenuItem menuDrillUp;
        private System.Windows.Forms.MenuItem menuDrillDown;
        private System.Windows.Forms.MenuItem menuTools;
        private System.Windows.Forms.MenuItem menuOptions;
        private System.Windows.Forms.MenuItem menuSearch;
        private System.Windows.Forms.MenuItem menuRerunReport;
        private System.Windows.Forms.MenuItem menuHelp;
        private System.Windows.Forms.MenuItem menuErrorDetails;
        private System.Windows.Forms.MenuItem menuBack;
        private System.Windows.Forms.MenuItem[] SEPARATORS;

        /// <summary>
        /// A prompt-type scene labels the left key Close; every other scene labels it Back. Either
        /// way, the click pops a scene.
        /// </summary>
        public void refreshLeftMenu()
        {
            if (scene != null && scene.Type == VM.CAPABILITY_REPORT_OUTPUT_TYPE_PROMPT)
            {
                sceneForm.LeftMenu.Text = resourceManager.loadString("MENU_CLOSE");
            }
            else
            {
                sceneForm.LeftMenu.Text = resourceManager.loadString("MENU_BACK");
            }
        }

        /// <summary>
        /// Clears the right menu and rebuilds it from the scene's enabled-command bits. The order
        /// is: the focus group, the table group, a Page submenu, a Zoom submenu, drill items, find
        /// items and search, then a separator, Rerun, Help, Error details (only in ERROR) and
        /// Tools. For example, CMD_FOCUS_ROW plus CMD_NEXT_PAGE gives Focus row, separator, Page
        /// (Next), Search, separator, Rerun, Help, Tools.
        /// </summary>
        public void refreshRightMenu()
        {
            sceneForm.RightMenu.MenuItems.Clear();

            if (scene != null)
            {
                long enabledCommands = 0;

                enabledCommands = scene.EnabledCommands;

                // The focus group and its separator appear when any of the four focus bits is set,
                // even if the object-type case below adds no item.
                if ((enabledCommands & (VM.CMD_FOCUS_OBJECT | VM.CMD_FOCUS_OBJECT_TYPE | VM.CMD_FOCUS_ROW | VM.CMD_FOCUS_COLUMN)) != 0)
                {
                    if ((enabledCommands & VM.CMD_FOCUS_OBJECT) != 0)
                    {
                        // The item text comes from a resource key that CommandHelper picks for the
                        // scene.
                        this.menuFocusObject.Text = resourceManager.loadString(CommandHelper.getFocusObjectText(scene));
                        sceneForm.RightMenu.MenuItems.Add(this.menuFocusObject);
                    }
                    else if ((enabledCommands & VM.CMD_FOCUS_OBJECT_TYPE) != 0)
                    {
                        // For the object-type command, the first selectable URL-styled direct
                        // child of the selected node labels the item. If the node is null or has
                        // no such child, no focus-object item is added.
                        Node rootNode = scene.Selection.SelectedNode;
                        if (rootNode != null)
                        {
                            for (int i = 0; i < rootNode.ChildCount; ++i)
                            {
                                Node child = rootNode.getChild(i);
                                if (child.checkStyle(Node.STYLE_URL) && child.Selectable)
                                {
                                    this.menuFocusObject.Text = resourceManager.loadString(CommandHelper.getFocusObjectText(child));
                                    sceneForm.RightMenu.MenuItems.Add(this.menuFocusObject);
                                    break;
                                }
                            }
                        }
                        
                    }
                    if ((enabledCommands & (VM.CMD_FOCUS_ROW | VM.CMD_FOCUS_COLUMN)) != 0)
                    {
                        if ((enabledCommands & VM.CMD_FOCUS_ROW) != 0)
                            sceneForm.RightMenu.MenuItems.Add(this.menuFocusRow);
                        if ((enabledCommands & VM.CMD_FOCUS_COLUMN) != 0)
                            sceneForm.RightMenu.MenuItems.Add(this.menuFocusColumn);
                    }
                    sceneForm.RightMenu.MenuItems.Add(SEPARATORS[0]); // separator
                }

                // The table group appears when any of its eight bits is set; each set bit adds its
                // own item, followed by the second separator.
                if ((enabledCommands & (VM.CMD_ROW_PREV | VM.CMD_ROW_NEXT | VM.CMD_COL_PREV | VM.CMD_COL_NEXT |
                                        VM.CMD_TABULAR_FOCUS_ROW | VM.CMD_TABULAR_FOCUS_COL |
                                        VM.CMD_TABULAR_MARK | VM.CMD_TABULAR_UNMARK)) != 0)
                {
                    if ((enabledCommands & VM.CMD_ROW_PREV) != 0)
                        sceneForm.RightMenu.MenuItems.Add(this.menuTablePrevRow);
                    if ((enabledCommands & VM.CMD_ROW_NEXT) != 0)
                        sceneForm.RightMenu.MenuItems.Add(this.menuTableNextRow);
                    if ((enabledCommands & VM.CMD_COL_PREV) != 0)
                        sceneForm.RightMenu.MenuItems.Add(this.menuTablePrevCol);
                    if ((enabledCommands & VM.CMD_COL_NEXT) != 0)
                        sceneForm.RightMenu.MenuItems.Add(this.menuTableNextCol);
                    if ((enabledCommands & VM.CMD_TABULAR_FOCUS_ROW) != 0)
                        sceneForm.RightMenu.MenuItems.Add(this.menuSwitchToRowFocus);
                    if ((enabledCommands & VM.CMD_TABULAR_FOCUS_COL) != 0)
                        sceneForm.RightMenu.MenuItems.Add(this.menuSwitchToColFocus);
                    if ((enabledCommands & VM.CMD_TABULAR_MARK) != 0)
                        sceneForm.RightMenu.MenuItems.Add(this.menuMarkCell);
                    if ((enabledCommands & VM.CMD_TABULAR_UNMARK) != 0)
                        sceneForm.RightMenu.MenuItems.Add(this.menuUnmarkCell);
                    sceneForm.RightMenu.MenuItems.Add(SEPARATORS[1]); // separator
                }

                if ((enabledCommands & (VM.CMD_PREV_PAGE | VM.CMD_NEXT_PAGE | VM.CMD_GOTO_PAGE)) != 0)
                {
                    // The submenu items are reused on every refresh, so the submenu is cleared
                    // first and refilled only with the page commands now enabled.
                    this.menuPage.MenuItems.Clear();
                    if ((enabledCommands & VM.CMD_PREV_PAGE) != 0)
                        this.menuPage.MenuItems.Add(this.menuPagePrev);
                    if ((enabledCommands & VM.CMD_NEXT_PAGE) != 0)
                        this.menuPage.MenuItems.Add(this.menuPageNext);
                    if ((enabledCommands & VM.CMD_GOTO_PAGE) != 0)
                        this.menuPage.MenuItems.Add(this.menuPageGoto);
                    sceneForm.RightMenu.MenuItems.Add(this.menuPage);
                }

                if ((enabledCommands & (VM.CMD_IN | VM.CMD_OUT | VM.CMD_DO_IN_OUT)) != 0)
                {
                    // CMD_DO_IN_OUT adds fit-width, fit-page and the percentage list; CMD_IN and
                    // CMD_OUT each add one zoom step item.
                    this.menuZoom.MenuItems.Clear();
                    if ((enabledCommands & VM.CMD_DO_IN_OUT) != 0)
                    {
                        this.menuZoom.MenuItems.Add(this.menuZoomWidth);
                        this.menuZoom.MenuItems.Add(this.menuZoomPage);
                    }
                    if ((enabledCommands & VM.CMD_IN) != 0)
                        this.menuZoom.MenuItems.Add(this.menuZoomIn);
                    if ((enabledCommands & VM.CMD_OUT) != 0)
                        this.menuZoom.MenuItems.Add(this.menuZoomOut);
                    if ((enabledCommands & VM.CMD_DO_IN_OUT) != 0)
                        this.menuZoom.MenuItems.Add(this.menuZoomGoto);
                    sceneForm.RightMenu.MenuItems.Add(this.menuZoom);
                }

                if ((enabledCommands & VM.CMD_DRILL_THROUGH) != 0)
                    sceneForm.RightMenu.MenuItems.Add(this.menuDrillThrough);

                if ((enabledCommands & VM.CMD_DRILL_UP) != 0)
                    sceneForm.RightMenu.MenuItems.Add(this.menuDrillUp);

                if ((enabledCommands & VM.CMD_DRILL_DOWN) != 0)
                    sceneForm.RightMenu.MenuItems.Add(this.menuDrillDown);

                if ((enabledCommands & VM.CMD_FIND) != 0)
                    sceneForm.RightMenu.MenuItems.Add(this.menuFind);

                if ((enabledCommands & VM.CMD_FIND_NEXT) != 0)
                    sceneForm.RightMenu.MenuItems.Add(this.menuFindNext);

                // Search is offered whenever a scene is shown, whatever bits are set.
                sceneForm.RightMenu.MenuItems.Add(this.menuSearch);
            }

            // The separator is added only if something came before it; with no scene the menu
            // holds just Rerun, Help, the optional Error details, and Tools.
            if (sceneForm.RightMenu.MenuItems.Count > 0)
                sceneForm.RightMenu.MenuItems.Add(SEPARATORS[2]); // separator;

            sceneForm.RightMenu.MenuItems.Add(this.menuRerunReport);
            sceneForm.RightMenu.MenuItems.Add(this.menuHelp);
            // Error details needs both the ERROR state and a stored exception.
            if (this.state == STATE.ERROR && this.exception != null)
            {
                sceneForm.RightMenu.MenuItems.Add(this.menuErrorDetails);
            }
            sceneForm.RightMenu.MenuItems.Add(this.menuTools);
        }

        ///////////////////////////////
        // IVMHost IMPL
        ///////////////////////////////
        public void handleException(System.Exception ex)
        {
            if (ex is CancellationException)
            {
                return;
            }
            this.state = STATE.ERROR;
            this.exception = ex;
            ExceptionCracker.Data data = ExceptionCracker.crackException(ex, resourceManager);
            sceneForm.setError(data.message);
        }

        ///////////////////////////////
        // IVMSceneHost implementation
        ///////////////////////////////
        public void onSceneInvalidateRect(VMScene scene, VMRect rect) {
            sceneForm.BeginInvoke(new System.Threading.ThreadStart( () => {
                if (rect == null)
                {
                    sceneForm.Invalidate();
                    return;
                }
                // Uses the viewport of the scene passed in, which may differ from the scene field.
                System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(scene.viewport.x + rect.x, scene.viewport.y + rect.y, rect.cx, rect.cy);
                sceneForm.Invalidate(rectangle);
            }));
        }

        /// <summary>
        /// The enabled commands can depend on the selection, so both menus are rebuilt on the UI
        /// thread.
        /// </summary>
        public void onSceneSelectionChanged(VMScene scene, Node newSelection) {
            sceneForm.BeginInvoke(new System.Threading.ThreadStart( () => {
                refreshLeftMenu();
                refreshRightMenu();
            }));
        }

        /// <summary>
        /// The tooltip is shown and hidden through the form, on its UI thread.
        /// </summary>
        public void onSceneShowTooltip(VMScene scene, string tooltip) {
            sceneForm.BeginInvoke(new System.Threading.ThreadStart(() =>
            {
                sceneForm.showTooltip(tooltip);
            }));
        }

        public void onSceneHideTooltip(VMScene scene) {
            sceneForm.BeginInvoke(new System.Threading.ThreadStart( () => {
                sceneForm.hideTooltip();
            }));
        }

        private void menuNotSupported_Click(object sender, System.EventArgs e)
        {
            CMException ex = new CMException(CMException.MOBILE_NOT_SUPPORTED);
            this.clientApplication.onException("scene controller; not supported", ex);
        }

        private void menuFocusObject_Click(object sender, System.EventArgs e)
        {
            focusSelectedObject();
        }

        private void menuFocusRow_Click(object sender, System.EventArgs e)
        {
            focusSelectedRowOrColumn(VM.FOCUS_ROW_MODE);
        }

        private void menuFocusColumn_Click(object sender, System.EventArgs e)
        {
            focusSelectedRowOrColumn(VM.FOCUS_COLUMN_MODE);
        }

        /// <summary>
        /// Next and previous pass CurrentPage plus or minus one to gotoPage, which reopens the
        /// render at that page.
        /// </summary>
        private void menuPageNext_Click(object sender, System.EventArgs e)
        {
            int page = sceneStackManager.peek().CurrentPage + 1;
            gotoPage(page);
        }

        private void menuPagePrev_Click(object sender, System.EventArgs e)
        {
            int page = sceneStackManager.peek().CurrentPage - 1;
            gotoPage(page);
        }

        /// <summary>
        /// The dialog opens at the current page with the render's page count; any result other than
        /// Cancel goes to the page it selected.
        /// </summary>
        private void menuPageGoto_Click(object sender, System.EventArgs e)
        {
            GotoPageForm gotoPageForm = new GotoPageForm(resourceManager, sceneStackManager.peek().CurrentPage, sceneStackManager.peek().Render.PageCount);
            System.Windows.Forms.DialogResult gotoResult = gotoPageForm.ShowDialog();
            if (gotoResult != System.Windows.Forms.DialogResult.Cancel)
            {
                int pageIndex = gotoPageForm.SelectedPage;
                gotoPage(pageIndex);
            }
        }

        /// <summary>
        /// Fit-width and fit-page use special zoom constants in place of a percentage.
        /// </summary>
        private void menuZoomToWidth_Click(object sender, System.EventArgs e)
        {
            zoomSceneByZoomLevel(VM.ZOOM_T0_FIT_WIDTH);
        }

        private void menuZoomToPage_Click(object sender, System.EventArgs e)
        {
            zoomSceneByZoomLevel(VM.ZOOM_T0_FIT_PAGE);
        }

        private void menuZoomIn_Click(object sender, System.EventArgs e)
        {
            zoomSceneIn(true);
        }

        private void menuZoomOut_Click(object sender, System.EventArgs e)
        {
            zoomSceneIn(false);
        }

        /// <summary>
        /// Before the list opens, ticks the entry whose level equals the scene's zoom level and
        /// unticks the others. At 75 only "75%" is ticked; at a level not in the list, such as 60,
        /// none is.
        /// </summary>
        private void menuZoomGoto_Popup(object sender, System.EventArgs e)
        {
            if (scene == null)
            {
                return;
            }

            int currentZoomLevel = scene.ZoomLevel;
            for (int index = 0; index < this.menuZoomGoto.MenuItems.Count; index++)
            {
                // Every item in this submenu comes from createZoomMenuItems, so each is a
                // ZoomGotoMenuItem.
                ZoomGotoMenuItem item = (ZoomGotoMenuItem)this.menuZoomGoto.MenuItems[index];
                if (item.zoomLevel == currentZoomLevel)
                {
                    item.Checked = true;
                }
                else
                {
                    item.Checked = false;
                }
            }
        }

        /// <summary>
        /// Applies the clicked item's percentage; a sender that is not a ZoomGotoMenuItem is
        /// ignored.
        /// </summary>
        private void menuZoomGoto_Click(object sender, System.EventArgs e)
        {
            try
            {
                ZoomGotoMenuItem item = (ZoomGotoMenuItem)sender;
                zoomSceneByZoomLevel(item.zoomLevel);
            }
            catch (System.InvalidCastException)
            {
            }
        }
        private void menuTablePrevRow_Click(object sender, System.EventArgs e)
        {
            moveRowOrColumn(-1, 0);
        }

        private void menuTableNextRow_Click(object sender, System.EventArgs e)
        {
            moveRowOrColumn(1, 0);
        }

        private void menuTablePrevCol_Click(object sender, System.EventArgs e)
        {
            moveRowOrColumn(0, -1);
        }

        private void menuTableNextCol_Click(object sender, System.EventArgs e)
        {
            moveRowOrColumn(0, 1);
        }

        private void menuTableSwitchToColFocus_Click(object sender, System.EventArgs e)
        {
            changeFocusMode(VM.FOCUS_COLUMN_MODE);
        }

        private void menuTableSwitchToRowFocus_Click(object sender, System.EventArgs e)
        {
            changeFocusMode(VM.FOCUS_ROW_MODE);
        }

        private void menuMarkCell_Click(object sender, System.EventArgs e)
        {
            markSelectedNode(true);
        }

        private void menuUnmarkCell_Click(object sender, System.EventArgs e)
        {
            markSelectedNode(false);
        }

        private void menuBack_Click(object sender, System.EventArgs e)
        {
            popScene();
        }

        /// <summary>
        /// Settings from the options dialog are saved only when it closes with OK.
        /// </summary>
        private void menuOptions_Click(object sender, System.EventArgs e)
        {
            OptionsForm optionsForm = new OptionsForm(this.options, this.resourceManager, eventManager, this.clientApplication, this.controller.LocationServices);
            System.Windows.Forms.DialogResult r = optionsForm.ShowDialog();
            if (r == System.Windows.Forms.DialogResult.OK)
            {
                optionsForm.save(options);
            }
        }

        /// <summary>
        /// One drill target drills straight away at index 0. Otherwise a chooser, the page dialog
        /// filled with the target labels, picks the index, and Cancel drills nowhere.
        /// </summary>
        private void menuDrillThrough_Click(object sender, System.EventArgs e)
        {
            VMDrillHelper vmDrillHelper = new VMDrillHelper(this.scene);
            string[] targetNames = vmDrillHelper.DrillTargetLabels;
            if (targetNames.Length == 1)
            {
                onDrillThrough(0);
            }
            else
            {
                GotoPageForm targetForm = new GotoPageForm(this.resourceManager.loadString(ConstantsManager.MENU_DRILL_THROUGH)
                    , this.resourceManager, 0, targetNames.Length, targetNames);
                System.Windows.Forms.DialogResult r = targetForm.ShowDialog();
                if (r != System.Windows.Forms.DialogResult.Cancel)
                {
                    int pageIndex = targetForm.SelectedPage;
                    onDrillThrough(pageIndex);
                }
            }

        }

        /// <summary>
        /// A negative index is ignored. The drill runs as a scene task, so its exceptions reach
        /// handleException and the menus are refreshed afterwards. The delegate assigns no scene,
        /// so the current one stays shown. Unlike drill up and down, no scenes are popped here.
        /// </summary>
        public void onDrillThrough(int index)
        {
            if (index < 0)
            {
                return;
            }
            runSceneTask(delegate(IVMPainter painter, int tileSize)
            {
                int renderId = sceneStackManager.peek().Render.RenderId;
                VMDrillHelper vmDrillHelper = new VMDrillHelper(this.scene);
                DrillThrough(renderId, vmDrillHelper.getSelectedTargetXML(index), vmDrillHelper.getSelectedTargetCMPath(index), vmDrillHelper.getSelectedTargetParamString(index));
            } );
        }
        /// <summary>
        /// Looks in the inbox for a render with the target's path and parameter string, where -1
        /// means none was found. A found render that was made no earlier than the source is opened
        /// from the inbox. Otherwise the controller drills through with the context. For example,
        /// source ticks 100 and target 150 open the stored render; target 90 drills again.
        /// </summary>
        public void DrillThrough(int srcRenderID, string context, string cmPath, string paramID)
        {
            int renderID = this.inbox.findRenderByCMPathParams(cmPath, paramID);

            bool useHistoryData = false;
            if (renderID != -1)
            {
                Render srcRender = (Render)this.inbox.getRenderMetaByID(srcRenderID);
                Render targetRender = (Render)this.inbox.getRenderMetaByID(renderID);
                // Equal render times count as current enough, so the stored render is reused.
                useHistoryData = srcRender.renderTime.Ticks <= targetRender.renderTime.Ticks;
            }
            if (renderID != -1)
            {
                if (useHistoryData == true)
                {
                    controller.openRenderByID(renderID, resourceManager);
                }
                else
                {
                    controller.drillThrough(resourceManager, context);
                }
            }
            else
            {
                controller.drillThrough(resourceManager, context);
            }
        }

        /// <summary>
        /// The helper, render metadata and page are taken before popAllScene, which clears the
        /// scene and disposes the stack. With no metadata the method returns without closing
        /// anything. A stored render found through the "UP" fingerprint and made no earlier than
        /// the source is reopened; otherwise the controller performs the drill up. Any exception
        /// goes to the client application.
        /// </summary>
        private void menuDrillUp_Click(object sender, System.EventArgs e)
        {
            try
            {
                VMDrillUpDownHelper vmDrillHelper = new VMDrillUpDownHelper(this.scene);
                Render srcRender = (Render)sceneStackManager.peek().Render.Meta;
                int pageIndex = sceneStackManager.peek().CurrentPage;
                if (srcRender == null)
                {
                    return;
                }
                popAllScene();
                DrillUpDownParam param = new DrillUpDownParam(srcRender.renderID, "UP"
                    , vmDrillHelper.Context, vmDrillHelper.WidgetID, pageIndex);
                // The fingerprint encodes render id, direction, context, widget id and page, so
                // stored results are matched per drill action.
                int renderID = this.inbox.findRenderByCMPathParams(srcRender.cmPath, param.toFingerPrint());

                bool useHistoryData = false;
                if (renderID != -1)
                {
                    Render targetRender = (Render)this.inbox.getRenderMetaByID(renderID);
                    useHistoryData = srcRender.renderTime.Ticks <= targetRender.renderTime.Ticks;
                }
                if (renderID != -1 && (useHistoryData != false))
                {
                    controller.openRenderByID(renderID, resourceManager);
                }
                else
                {
                    controller.drillUpDown(resourceManager, srcRender.renderID, ProfileParam.ACTION_DRILLUP, vmDrillHelper.Context, vmDrillHelper.WidgetID, pageIndex);
                }
            }
            catch (System.Exception ex)
            {
                clientApplication.onException("run report", ex);
            }
        }

        /// <summary>
        /// Same flow as drill up, with "DOWN" in the fingerprint and ProfileParam.ACTION_DRILLDOWN
        /// for the controller.
        /// </summary>
        private void menuDrillDown_Click(object sender, System.EventArgs e)
        {
            try
            {
                VMDrillUpDownHelper vmDrillHelper = new VMDrillUpDownHelper(this.scene);
                Render srcRender = (Render)sceneStackManager.peek().Render.Meta;
                int pageIndex = sceneStackManager.peek().CurrentPage;
                if (srcRender == null)
                {
                    return;
                }
                popAllScene();
                DrillUpDownParam param = new DrillUpDownParam(srcRender.renderID, "DOWN"
                    , vmDrillHelper.Context, vmDrillHelper.WidgetID, pageIndex);
                int renderID = this.inbox.findRenderByCMPathParams(srcRender.cmPath, param.toFingerPrint());

                bool useHistoryData = false;
                if (renderID != -1)
                {
                    Render targetRender = (Render)this.inbox.getRenderMetaByID(renderID);
                    useHistoryData = srcRender.renderTime.Ticks <= targetRender.renderTime.Ticks;
                }
                if (renderID != -1 && (useHistoryData != false))
                {
                    controller.openRenderByID(renderID, resourceManager);
                }
                else
                {
                    controller.drillUpDown(resourceManager, srcRender.renderID, ProfileParam.ACTION_DRILLDOWN, vmDrillHelper.Context, vmDrillHelper.WidgetID, pageIndex);
                }
            }
            catch (System.Exception ex)
            {
                clientApplication.onException("run report", ex);
            }
        }

        private void onCompileReportDone(Render render)
        {
            string message;
            if (render == null)
                message = resourceManager.loadString("RUN_REPORT_QUEUED");
            else
                message = resourceManager.formatString("RUN_REPORT_DONE", render.label);
            System.Windows.Forms.MessageBox.Show(message, "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.None, System.Windows.Forms.MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// After OK with non-null text, a findString result of zero shows the no-match message;
        /// other results leave the scene to show the match.
        /// </summary>
        private void menuFind_Click(object sender, System.EventArgs e)
        {
            FindForm findForm = new FindForm(this.resourceManager);
            System.Windows.Forms.DialogResult result = findForm.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                if (findForm.TextToFind != null && scene.findString(findForm.TextToFind) == 0)
                {
                    System.Windows.Forms.MessageBox.Show(resourceManager.loadString("FINDDIALOG_NOMATCH"), ConstantsManager.APPLICATION_NAME );
                }
            }
        }

        /// <summary>
        /// Continues the last search in the scene.
        /// </summary>
        private void menuFindNext_Click(object sender, System.EventArgs e)
        {
            scene.findNextString();
        }

        /// <summary>
        /// The search dialog is seeded with the selected node's search context, or an empty string
        /// when nothing is selected.
        /// </summary>
        private void menuSearch_Click(object sender, System.EventArgs e)
        {
            Node selectedNode = scene.Selection.SelectedNode;
            string searchText;
            if (selectedNode != null)
            {
                searchText = selectedNode.getSearchContext(scene);
            }
            else
            {
                searchText = "";
            }

            
            SearchForm searchForm = new SearchForm(searchText, this.mobileServiceProxy, eventManager, resourceManager, this.taskRunner, this.clientApplication, this.controller);            
            searchForm.ShowDialog();
        }

        /// <summary>
        /// The render metadata is read before popAllScene disposes the stack. The report is then
        /// run again by its path, and failures go to the client application.
        /// </summary>
        private void menuRerunReport_Click(object sender, System.EventArgs e)
        {
            try
            {
                Render render = (Render)sceneStackManager.peek().Render.Meta;
                if (render == null)
                {
                    return;
                }
                popAllScene();
                controller.runReport(resourceManager, render.cmPath);        
            }
            catch (System.Exception ex)
            {
                clientApplication.onException("run report", ex);
            }
        }

        /// <summary>
        /// Shows the key help built by buildHelpHTML in an HTML dialog.
        /// </summary>
        private void menuHelp_Click(object sender, System.EventArgs e)
        {
            string titleText = resourceManager.loadString("HELP_TITLE");
            string bodyText = buildHelpHTML();
            HtmlForm helpForm = new HtmlForm(titleText, bodyText, resourceManager);
            helpForm.ShowDialog();
        }

        /// <summary>
        /// Reports the exception stored by handleException.
        /// </summary>
        private void menuErrorDetails_Click(object sender, System.EventArgs e)
        {
            clientApplication.onException("scene controller", this.exception);
        }

        /// <summary>
        /// Runs one scene operation with a painter over a fresh Graphics from the form. On success
        /// the state becomes SCENE and the form shows the scene; on failure handleException records
        /// the error. The painter and the Graphics are disposed either way, and both menus are
        /// rebuilt afterwards so they match the scene and state.
        /// </summary>
        private void runSceneTask(SceneTaskDelegate sceneTask)
        {
            System.Drawing.Graphics g = null;
            IVMPainter painter = null;
            try
            {
                g = sceneForm.CreateGraphics();
                painter = new Painter(g, fontCache);
                // Kept so that a task that leaves scene null falls back to the scene shown before
                // it.
                VMScene currentScene = scene;
                sceneTask(painter, tileSize);
                if (scene == null)
                    scene = currentScene;
                // Reached only if the task did not throw, so a failure leaves the state set by
                // handleException.
                state = STATE.SCENE;
                sceneForm.setScene(scene);
            }
            catch (System.Exception e)
            {
                handleException(e);
            }
            finally
            {
                // The painter wraps g, so it is disposed first.
                if (painter != null)
                {
                    painter.dispose();
                }
                if (g != null)
                {
                    g.Dispose();
                }
            }
            
            refreshLeftMenu();
            refreshRightMenu();
        }
        /// <summary>
        /// The left key starts as Close and is wired once to menuBack_Click; refreshLeftMenu later
        /// only changes its text.
        /// </summary>
        private void initMenu()
        {
            sceneForm.LeftMenu.Text = resourceManager.loadString("MENU_CLOSE");
            sceneForm.LeftMenu.MenuItems.Clear();
            sceneForm.LeftMenu.Click += new System.EventHandler(menuBack_Click);
            sceneForm.RightMenu.Text = resourceManager.loadString("MENU_MENU");
            sceneForm.RightMenu.MenuItems.Clear();        
        }
        /// <summary>
        /// A null handler is used for items that only hold a submenu, such as Page, Zoom and Tools.
        /// </summary>
        private System.Windows.Forms.MenuItem createMenuItem(string stringID, System.EventHandler clickHandler)
        {
            System.Windows.Forms.MenuItem menuItem = new System.Windows.Forms.MenuItem();
            menuItem.Text = resourceManager.loadString(stringID);
            if (clickHandler != null)
            {
                menuItem.Click += clickHandler;
            }
            return menuItem;
        }
        
        private System.Windows.Forms.MenuItem createSeparator()
        {
            System.Windows.Forms.MenuItem separator = new System.Windows.Forms.MenuItem();
            separator.Text = "-";
            return separator;
        }
        
        /// <summary>
        /// Creates every menu item and the three separators once per openRender. refreshRightMenu
        /// only adds and removes these same instances, so their handlers are attached a single
        /// time.
        /// </summary>
        private void createMenuItems()
        {
            SEPARATORS = new System.Windows.Forms.MenuItem[3];
            for (int index = 0; index < SEPARATORS.Length; index++)
            {
                SEPARATORS[index] = createSeparator();
            }

            menuFocusObject = createMenuItem("MENU_FOCUS_OBJECT", new System.EventHandler(menuFocusObject_Click));                        
            menuFocusRow = createMenuItem("MENU_FOCUS_ROW", new System.EventHandler(menuFocusRow_Click));
            menuFocusColumn = createMenuItem("MENU_FOCUS_COLUMN", new System.EventHandler(menuFocusColumn_Click));

            menuPage = createMenuItem("MENU_PAGE", null);
            menuPagePrev = createMenuItem("MENU_PAGE_PREV", new System.EventHandler(menuPagePrev_Click));
            menuPageNext = createMenuItem("MENU_PAGE_NEXT", new System.EventHandler(menuPageNext_Click));
            menuPageGoto = createMenuItem("MENU_PAGE_GOTO", new System.EventHandler(menuPageGoto_Click));

            menuTable = createMenuItem("MENU_TABLE", null);
            menuTablePrevRow = createMenuItem("MENU_PREV_ROW", new System.EventHandler(menuTablePrevRow_Click));
            menuTableNextRow = createMenuItem("MENU_NEXT_ROW", new System.EventHandler(menuTableNextRow_Click));
            menuTablePrevCol = createMenuItem("MENU_PREV_COLUMN", new System.EventHandler(menuTablePrevCol_Click));
            menuTableNextCol = createMenuItem("MENU_NEXT_COLUMN", new System.EventHandler(menuTableNextCol_Click));
            menuSwitchToColFocus = this.createMenuItem("MENU_SWITCH_TO_COLUMN_FOCUS", new System.EventHandler(menuTableSwitchToColFocus_Click));
            menuSwitchToRowFocus = this.createMenuItem("MENU_SWITCH_TO_ROW_FOCUS", new System.EventHandler(menuTableSwitchToRowFocus_Click));
            menuMarkCell = this.createMenuItem("MENU_MARK_CELL", new System.EventHandler(menuMarkCell_Click));
            menuUnmarkCell = this.createMenuItem("MENU_UNMARK_CELL", new System.EventHandler(menuUnmarkCell_Click));

            menuZoom = createMenuItem("MENU_ZOOM", null);
            menuZoomWidth = createMenuItem("MENU_ZOOM_FIT_WIDTH", new System.EventHandler(menuZoomToWidth_Click));
            menuZoomPage = createMenuItem("MENU_ZOOM_FIT_PAGE", new System.EventHandler(menuZoomToPage_Click));
            menuZoomIn = createMenuItem("MENU_ZOOM_IN", new System.EventHandler(menuZoomIn_Click));
            menuZoomOut = createMenuItem("MENU_ZOOM_OUT", new System.EventHandler(menuZoomOut_Click));
            menuZoomGoto = createMenuItem("MENU_ZOOM_GOTO", null);
            createZoomMenuItems(menuZoomGoto);

            menuFind = createMenuItem("MENU_FIND", new System.EventHandler(menuFind_Click));
            menuFindNext = createMenuItem("MENU_FINDNEXT", new System.EventHandler(menuFindNext_Click));

            menuSearch = createMenuItem("MENU_SEARCH", new System.EventHandler(menuSearch_Click));

            menuDrillThrough = createMenuItem("MENU_DRILL_THROUGH", new System.EventHandler(this.menuDrillThrough_Click));

            menuDrillUp = createMenuItem("MENU_DRILL_UP", new System.EventHandler(this.menuDrillUp_Click));

            menuDrillDown = createMenuItem("MENU_DRILL_DOWN", new System.EventHandler(this.menuDrillDown_Click));

            menuTools = createMenuItem("MENU_TOOLS", null);
            menuOptions = createMenuItem("MENU_OPTIONS", new System.EventHandler(menuOptions_Click));
            menuTools.MenuItems.Add(this.menuOptions);

            menuRerunReport = createMenuItem("DETAILS_MENU_RUN_REPORT", new System.EventHandler(this.menuRerunReport_Click));
            menuErrorDetails = createMenuItem("MENU_ERROR_DETAILS", new System.EventHandler(this.menuErrorDetails_Click));
            menuHelp = createMenuItem("MENU_HELP", new System.EventHandler(this.menuHelp_Click));
            menuBack = this.createMenuItem("MENU_BACK", new System.EventHandler(this.menuBack_Click));
        }

        /// <summary>
        /// Adds 13 entries from 0 to 300 in steps of 25, with 0 raised to 10, giving 10%, 25%, 50%
        /// up to 300%. Each click applies its level, and the popup handler ticks the current one.
        /// </summary>
        private void createZoomMenuItems(System.Windows.Forms.MenuItem menu)
        {
            for (int zoomLevel = 0; zoomLevel <= 300; zoomLevel += 25)
            {
                int displayedZoomLevel = System.Math.Max(10, zoomLevel);
                System.Windows.Forms.MenuItem item = new ZoomGotoMenuItem(displayedZoomLevel);
                item.Click += new System.EventHandler(menuZoomGoto_Click);
                menu.MenuItems.Add(item);
            }
            menu.Popup += new System.EventHandler(menuZoomGoto_Popup);
        }

        ///////////////////////////////
        // help
        ///////////////////////////////
        private static string[] NAVIGATE_STRINGS = new string[] {ConstantsManager.HELP_NAVIGATE_1, ConstantsManager.HELP_NAVIGATE_9
            , ConstantsManager.HELP_NAVIGATE_2, ConstantsManager.HELP_NAVIGATE_8
                                    , ConstantsManager.HELP_NAVIGATE_4, ConstantsManager.HELP_NAVIGATE_6};

        /// <summary>
        /// Resource keys for the second help list, in display order.
        /// </summary>
        private static string[] OTHER_STRINGS = new string[] {ConstantsManager.HELP_OTHER_ENTER
            , ConstantsManager.HELP_OTHER_Q, ConstantsManager.HELP_OTHER_A
                                  , ConstantsManager.HELP_OTHER_5};

        /// <summary>
        /// Builds a small HTML page from resource strings: an intro paragraph and a bulleted item
        /// for each NAVIGATE_STRINGS key, then a second intro and a list for each OTHER_STRINGS
        /// key.
        /// </summary>
        private string buildHelpHTML()
        {
            System.Text.StringBuilder b = new System.Text.StringBuilder();
            b.Append("<html><body>");
            b.Append("<p>");
            b.Append(resourceManager.loadString("HELP_NAVIGATE_INTRO"));
            b.Append("</p>");
            b.Append("<ul>");
            for (int i = 0; i < NAVIGATE_STRINGS.Length; ++i)
            {
                b.Append("<li>");
                b.Append(resourceManager.loadString(NAVIGATE_STRINGS[i]));
                b.Append("</li>");
            }
            b.Append("</ul>");
            b.Append("<p>");
            b.Append(resourceManager.loadString("HELP_OTHER_INTRO"));
            b.Append("</p>");
            b.Append("<ul>");
            for (int i = 0; i < OTHER_STRINGS.Length; ++i)
            {
                b.Append("<li>");
                b.Append(resourceManager.loadString(OTHER_STRINGS[i]));
                b.Append("</li>");
            }
            b.Append("</ul>");
            b.Append("</body></html>");
            return b.ToString();
        }
    }
}
