/*
 * Lets the user walk the device's folders and open a report database from them in the viewer. Each
 * change of selection runs updateCommands, which asks the command registry for the default command
 * of the selected path and puts its label on the left soft key. Enter, a double-tap and the left
 * key all click that command's menu item. The open command lists a folder in place or hands a file
 * to open, which loads the render onto the controller's stack.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

using com.prirevia.mobile.common;
using com.prirevia.mobile.client;
using com.prirevia.mobile.client.tasks;
using com.prirevia.mobile.jzlib;
using com.prirevia.mobile.task;
using com.prirevia.mobile.vm;
using com.prirevia.mobile.vm.render;
using com.prirevia.mobile.winmo.core;

namespace com.prirevia.mobile.winmo.ui
{
    /// <summary>
    /// Lists the folders and report databases (.db, .dbz) of a folder of the device: the left
    /// soft key opens the selected folder or report, the right menu holds the tasks the file
    /// manager screen's taskmaster offers. A report opens in the viewer at its first
    /// page.
    /// </summary>
    public class FileManagerForm : MobForm
    {
        private Options options;
        private IResourceManager resourceManager;
        private IClientApplication clientApplication;
        private Controller controller;
        private MobileServiceProxy mobileServices;

        private ListBox files;
        /// <summary>
        /// Full paths, one per row of files and in the same order; add is the only place rows are
        /// added, so paths[SelectedIndex] is always the selected row's path.
        /// </summary>
        private ArrayList paths = new ArrayList();
        private MenuItem leftMenu;
        private MenuItem rightMenu;
        private FileManagerScreenTaskmaster taskmaster;
        private CommandRegistry commandRegistry;
        private CommandManager commandManager;
        /// <summary>
        /// The command updateCommands last found for the selection; null when the registry has
        /// none, and then the left key is disabled.
        /// </summary>
        private WINMOCommand defaultCommand;

        public FileManagerForm(string folder, Options options, IResourceManager resourceManager, IClientApplication clientApplication, Controller controller, MobileServiceProxy mobileServices)
        {
            this.options = options;
            this.resourceManager = resourceManager;
            this.clientApplication = clientApplication;
            this.controller = controller;
            this.mobileServices = mobileServices;

            files = new ListBox();
            files.Dock = DockStyle.Fill;
            files.SelectedIndexChanged += new EventHandler(files_SelectedIndexChanged);
            files.DoubleClick += new EventHandler(leftMenu_Click);
            files.KeyDown += new KeyEventHandler(files_KeyDown);
            Controls.Add(files);

            leftMenu = new MenuItem();
            leftMenu.Click += new EventHandler(leftMenu_Click);
            rightMenu = new MenuItem();
            rightMenu.Text = resourceManager.loadString("MENU_MENU");
            this.Menu = new MainMenu();
            this.Menu.MenuItems.Add(leftMenu);
            this.Menu.MenuItems.Add(rightMenu);

            taskmaster = new FileManagerScreenTaskmaster(resourceManager);
            commandRegistry = new CommandRegistry(taskmaster);
            commandRegistry.register(new WINMOCommand(taskmaster.createTaskMeta(FileManagerScreenTaskmaster.TASK_OPEN), new EventHandler(menuOpen_Click)));
            commandRegistry.register(new WINMOCommand(taskmaster.createTaskMeta(FileManagerScreenTaskmaster.TASK_CLOSE), new EventHandler(menuClose_Click)));
            commandManager = new CommandManager(commandRegistry);

            // Comes last because list calls updateCommands, which needs commandManager and
            // commandRegistry built above.
            list(folder);
        }

        /// <summary>
        /// Shows the folder: its parent as "..", its folders with a trailing '/', then its report
        /// databases; the first entry is selected.
        /// </summary>
        private void list(string folder)
        {
            this.Text = folder;
            paths.Clear();
            files.Items.Clear();
            // GetParent is null at a root, so a root gets no ".." row.
            DirectoryInfo parent = Directory.GetParent(folder);
            if (parent != null)
            {
                add("..", parent.FullName);
            }
            string[] folders = Directory.GetDirectories(folder);
            Array.Sort(folders);
            for (int i = 0; i < folders.Length; i++)
            {
                add(Path.GetFileName(folders[i]) + "/", folders[i]);
            }
            // .db and .dbz files are merged before sorting, so they are listed mixed by name, e.g.
            // a.dbz before b.db.
            ArrayList reports = new ArrayList(Directory.GetFiles(folder, "*.db"));
            reports.AddRange(Directory.GetFiles(folder, "*.dbz"));
            reports.Sort();
            for (int i = 0; i < reports.Count; i++)
            {
                add(Path.GetFileName((string) reports[i]), (string) reports[i]);
            }
            if (files.Items.Count > 0)
            {
                files.SelectedIndex = 0;
            }
            updateCommands();
        }

        private void add(string name, string path)
        {
            files.Items.Add(name);
            paths.Add(path);
        }

        private string SelectedPath
        {
            get { return files.SelectedIndex < 0 ? null : (string) paths[files.SelectedIndex]; }
        }

        private void updateCommands()
        {
            commandManager.selected(rightMenu, SelectedPath);
            defaultCommand = (WINMOCommand) commandRegistry.getDefaultCommand(SelectedPath);
            leftMenu.Text = defaultCommand != null ? defaultCommand.Task.Label : "";
            // The left key needs both a default command and a selected row; leftMenu_Click checks
            // Enabled, so a null defaultCommand is never clicked.
            leftMenu.Enabled = defaultCommand != null && SelectedPath != null;
        }

        private void files_SelectedIndexChanged(object sender, EventArgs e)
        {
            updateCommands();
        }

        private void files_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = true;
                leftMenu_Click(sender, e);
            }
        }

        private void leftMenu_Click(object sender, EventArgs e)
        {
            if (leftMenu.Enabled)
            {
                // Clicking the command's own menu item runs the handler the menu runs, so Enter
                // and double-tap behave like the soft key.
                defaultCommand.getMenuItem().PerformClick();
            }
        }

        private void menuOpen_Click(object sender, EventArgs e)
        {
            string path = SelectedPath;
            try
            {
                // The ".." row holds the parent's full path, so it passes this test and lists the
                // parent; any path that is not an existing folder is opened as a report.
                if (Directory.Exists(path))
                {
                    list(path);
                }
                else
                {
                    open(path);
                }
            }
            catch (Exception ex)
            {
                clientApplication.onException("open", ex);
            }
        }

        /// <summary>
        /// Reads the report database, whose name is its render ID as in a demo folder, puts its
        /// render on the controller's stack at the first page and shows it, as the inbox opens its
        /// renders.
        /// </summary>
        private void open(string path)
        {
            VMRender render = new VMRender();
            int renderID;
            // A name that is not a number leaves renderID at 0: "1234.dbz" gives 1234, "notes.db"
            // gives 0.
            int.TryParse(Path.GetFileNameWithoutExtension(path), out renderID);
            using (Stream stream = File.OpenRead(path))
            {
                // A .dbz file is read through ZInputStream, a .db file directly; the file is
                // closed when the using block ends, so the database is built from the stream
                // inside it.
                render.openRender(renderID, VMMemDatabase.fromInputStream(path.EndsWith(".dbz") ? new ZInputStream(stream) : stream));
            }
            SceneManagerStack sceneManagerStack = controller.SceneManagerStack;
            // pushRender puts the render on top of the stack, so peek below returns its scene
            // manager.
            sceneManagerStack.pushRender(options, render, resourceManager, clientApplication, IVMCache_Fields.NULL, mobileServices);
            VMPoint screen = clientApplication.ScreenDimensions;
            // The first page is laid out at the full screen size before the render is shown.
            sceneManagerStack.peek().gotoPage(0, screen.x, screen.y, clientApplication.getPainter(render, IVMCache_Fields.NULL), null, ISceneManager_Fields.DEFAULT_BACKGROUND_RESOLUTION, ITaskMonitor_Fields.NULL);
            clientApplication.showRender(sceneManagerStack);
        }

        private void menuClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
