/*
 * Drives the main screen: a list control bound to the inbox view model, a two-key soft menu, and a
 * table of tasks. The constructor pairs each taskmaster task id with its click handler in a
 * CommandRegistry. The CommandManager then uses that registry to fill the right menu for the
 * selected render, and the registry also supplies the default command behind the left key. Each
 * handler passes its work to the controller, the inbox or the service proxy through run, which
 * reports exceptions and then calls refresh. Events from other threads reach refresh only through
 * BeginInvoke, so the list and menus are rebuilt on the UI thread alone.
 */
namespace com.prirevia.mobile.winmo.ui
{
    using System;
    using System.Text;
    using System.Windows.Forms;

    using com.prirevia.mobile.common;
    using com.prirevia.mobile.client;
    using com.prirevia.mobile.client.tasks;
    using com.prirevia.mobile.event_Renamed;
    using com.prirevia.mobile.task;
    using com.prirevia.mobile.vm;
    using com.prirevia.mobile.winmo.core;
    using About = com.prirevia.mobile.model.data.About;
    using PortalItem = com.prirevia.mobile.model.data.PortalItem;
    using Render = com.prirevia.mobile.model.data.Render;

    /// <summary>
    /// The main window: the inbox list, a left soft key for the selection's default task and a
    /// right menu with the tasks the inbox screen's taskmaster offers for the selection. Every
    /// event is taken to the UI thread, where the list and the menus are rebuilt.
    /// </summary>
    public class InboxForm : MobForm, IEventListener
    {
        /// <summary>
        /// This is the tag used for every log line written by this class.
        /// </summary>
        private static readonly Type CLASS = typeof(InboxForm);

        private IClientApplication clientApplication;
        private Controller controller;
        private VMInbox inbox;
        private Options options;
        private IResourceManager resourceManager;
        private IEventManager eventManager;
        private MobileServiceProxy mobileServices;
        private IMonitorableTaskRunner taskRunner;
        private ICredentialPrompter credentialPrompter;

        private InboxControl inboxControl;
        private MenuItem leftMenu;
        private MenuItem rightMenu;
        private InboxScreenTaskmaster taskmaster;
        private CommandRegistry commandRegistry;
        private CommandManager commandManager;
        /// <summary>
        /// updateCommands sets this field, and it is null when the selection has no default task;
        /// the left key, double click and Enter all run it.
        /// </summary>
        private WINMOCommand defaultCommand;

        public InboxForm(IClientApplication clientApplication, Controller controller, VMInbox inbox, Options options, IResourceManager resourceManager, IEventManager eventManager, MobileServiceProxy mobileServices, ITimer timer, IMonitorableTaskRunner taskRunner, ICredentialPrompter credentialPrompter)
        {
            this.clientApplication = clientApplication;
            this.controller = controller;
            this.inbox = inbox;
            this.options = options;
            this.resourceManager = resourceManager;
            this.eventManager = eventManager;
            this.mobileServices = mobileServices;
            this.taskRunner = taskRunner;
            this.credentialPrompter = credentialPrompter;

            // The wait dialog and the tree prompt draw with images these load.
            WaitDialog.InitAsync();
            TreeForm.InitAsync();

            this.Text = resourceManager.loadString("INBOX_TITLE");

            inboxControl = new InboxControl(inbox, timer, resourceManager);
            inboxControl.Dock = DockStyle.Fill;
            // A selection change pushes the index into the inbox and rebuilds the menus, while
            // double click and Enter go through the same path as the left key.
            inboxControl.SelectedIndexChanged += new EventHandler(inboxControl_SelectedIndexChanged);
            inboxControl.DoubleClick += new EventHandler(leftMenu_Click);
            inboxControl.KeyDown += new KeyEventHandler(inboxControl_KeyDown);
            Controls.Add(inboxControl);

            // The left item gets its label and enabled state later, in updateCommands; the right
            // item is the one handed to the command manager along with the selected render.
            leftMenu = new MenuItem();
            leftMenu.Click += new EventHandler(leftMenu_Click);
            rightMenu = new MenuItem();
            rightMenu.Text = resourceManager.loadString("MENU_MENU");
            this.Menu = new MainMenu();
            this.Menu.MenuItems.Add(leftMenu);
            this.Menu.MenuItems.Add(rightMenu);

            // The taskmaster must exist before register is called, because register reads it to
            // build each task's metadata; the command manager is created only after every command
            // is registered.
            taskmaster = new InboxScreenTaskmaster(resourceManager, options, inbox);
            commandRegistry = new CommandRegistry(taskmaster);
            register(InboxScreenTaskmaster.TASK_LOG_ON, new EventHandler(menuLogOn_Click));
            register(InboxScreenTaskmaster.TASK_LOG_OFF, new EventHandler(menuLogOff_Click));
            register(InboxScreenTaskmaster.TASK_OPTIONS, new EventHandler(menuOptions_Click));
            register(InboxScreenTaskmaster.TASK_ABOUT, new EventHandler(menuAbout_Click));
            register(InboxScreenTaskmaster.TASK_CLOSE, new EventHandler(menuClose_Click));
            register(InboxScreenTaskmaster.TASK_EXIT_DEMO_INBOX, new EventHandler(menuExitDemoInbox_Click));
            register(InboxScreenTaskmaster.TASK_EXIT, new EventHandler(menuExit_Click));
            register(InboxScreenTaskmaster.TASK_BROWSE_PORTAL, new EventHandler(menuBrowse_Click));
            register(InboxScreenTaskmaster.TASK_BROWSE_FILESYSTEM, new EventHandler(menuBrowseFiles_Click));
            register(InboxScreenTaskmaster.TASK_REFRESH_INBOX, new EventHandler(menuRefresh_Click));
            register(InboxScreenTaskmaster.TASK_DELETE_ALL, new EventHandler(menuDeleteAll_Click));
            register(InboxScreenTaskmaster.TASK_DELETE, new EventHandler(menuDelete_Click));
            register(InboxScreenTaskmaster.TASK_MARK_READ, new EventHandler(menuMarkRead_Click));
            register(InboxScreenTaskmaster.TASK_MARK_UNREAD, new EventHandler(menuMarkUnread_Click));
            register(InboxScreenTaskmaster.TASK_MARK_ALL_READ, new EventHandler(menuMarkAllRead_Click));
            register(InboxScreenTaskmaster.TASK_OPEN_ITEMS, new EventHandler(menuOpen_Click));
            register(InboxScreenTaskmaster.TASK_SEARCH, new EventHandler(menuSearch_Click));
            register(InboxScreenTaskmaster.TASK_SET_AS_DASHBOARD, new EventHandler(menuSetDashboard_Click));
            register(InboxScreenTaskmaster.TASK_REMOVE_DASHBOARD, new EventHandler(menuRemoveDashboard_Click));
            register(InboxScreenTaskmaster.TASK_HTML_HELP, new EventHandler(menuHelp_Click));
            register(InboxScreenTaskmaster.TASK_RERUN_REPORT, new EventHandler(menuRerun_Click));
            register(InboxScreenTaskmaster.TASK_SET_AS_FAVOURITE, new EventHandler(menuSetFavourite_Click));
            register(InboxScreenTaskmaster.TASK_REMOVE_FAVOURITE, new EventHandler(menuRemoveFavourite_Click));
            commandManager = new CommandManager(commandRegistry);

            // Listening starts last, once every field that refresh uses has been set; events that
            // come before the window exists are dropped by onEvent.
            eventManager.addEventListener(this);
        }

        private void register(int taskId, EventHandler handler)
        {
            // Each task id gets its metadata from the taskmaster and is wrapped, together with its
            // handler, in one command.
            commandRegistry.register(new WINMOCommand(taskmaster.createTaskMeta(taskId), handler));
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // This runs after base.OnLoad and is the form's first rebuild of the list and menus.
            refresh();
        }

        /// <summary>
        /// Events come from any thread; the form is refreshed on its own thread once it has a
        /// window, and refreshes itself when it gets one. A detail, such as the inbox sync's
        /// progress, shows as a tooltip over the list.
        /// </summary>
        public void onEvent(IEvent event_Renamed)
        {
            // The message string is built only when debug logging is on.
            if (VM.wouldLog(CLASS, VM.DEBUG))
            {
                VM.log(CLASS, VM.DEBUG, "event " + event_Renamed.Code);
            }
            try
            {
                // BeginInvoke needs a window handle, and it throws when there is none, before the
                // form is shown or after it is disposed; the catch below covers a handle lost
                // between the check and the call.
                if (IsHandleCreated && !IsDisposed)
                {
                    BeginInvoke(new System.Threading.ThreadStart(refresh));
                    if (event_Renamed.Code == IEvent_Fields.CODE_DETAIL && event_Renamed.Argument is string)
                    {
                        string message = (string) event_Renamed.Argument;
                        // The text is copied into a local, so the delegate captures the string
                        // rather than the event object.
                        BeginInvoke(new System.Threading.ThreadStart(delegate { inboxControl.showTooltip(message); }));
                    }
                }
            }
            catch (Exception e)
            {
                // the window went away in between
                VM.log(CLASS, VM.DEBUG, "event not delivered: " + e.Message);
            }
        }

        /// <summary>
        /// Rebuilds the list, then the menus for the selected render.
        /// </summary>
        private void refresh()
        {
            // This is always called on the UI thread: from OnLoad, through onEvent's BeginInvoke,
            // and at the end of every run.
            inboxControl.rebuildInbox();
            updateCommands();
        }

        private void updateCommands()
        {
            // A null render, meaning nothing is selected, is passed on unchanged both to the
            // command manager and to getDefaultCommand.
            Render render = inbox.SelectedRender;
            commandManager.selected(rightMenu, render);
            defaultCommand = (WINMOCommand) commandRegistry.getDefaultCommand(render);
            // With no default command, the left key is left blank and disabled, and leftMenu_Click
            // does nothing.
            leftMenu.Text = defaultCommand != null ? defaultCommand.Task.Label : "";
            leftMenu.Enabled = defaultCommand != null;
        }

        /// <summary>
        /// The list tells of a new selection before it hands it to the inbox, so it is handed
        /// over here first.
        /// </summary>
        private void inboxControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            inbox.Selected = inboxControl.SelectedIndex;
            updateCommands();
        }

        private void inboxControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // The key is marked handled so that the list does not also act on Enter.
                e.Handled = true;
                leftMenu_Click(sender, e);
            }
        }

        private void leftMenu_Click(object sender, EventArgs e)
        {
            if (defaultCommand != null)
            {
                // The command runs through its own menu item, so it uses the same handler as the
                // matching entry in the right menu.
                defaultCommand.getMenuItem().PerformClick();
            }
        }

        /// <summary>
        /// Runs one task; its failure is shown by the client application, and the list and menus
        /// are rebuilt afterwards either way.
        /// </summary>
        private void run(string activity, System.Threading.ThreadStart task)
        {
            try
            {
                // The task runs synchronously on the UI thread, and any dialog it opens is modal
                // inside this call.
                task();
            }
            catch (Exception e)
            {
                clientApplication.onException(activity, e);
            }
            // The rebuild runs after a failure too, so the list and menus reflect whatever the
            // task changed before it threw.
            refresh();
        }

        private void menuLogOn_Click(object sender, EventArgs e)
        {
            // The first argument to run names the activity that onException is given if the task
            // throws.
            run("log on", delegate { controller.logon(credentialPrompter); });
        }

        private void menuLogOff_Click(object sender, EventArgs e)
        {
            run("log off", delegate { controller.logoff(); });
        }

        private void menuExitDemoInbox_Click(object sender, EventArgs e)
        {
            run("exit demo inbox", delegate
            {
                controller.logoff();
                WINMOSystem.Instance.forceOnlineMode();
            });
        }

        private void menuOptions_Click(object sender, EventArgs e)
        {
            run("options", delegate
            {
                OptionsForm optionsForm = new OptionsForm(options, resourceManager, eventManager, clientApplication, controller.LocationServices);
                // Options are saved only when the dialog closes with OK; cancelling leaves them as
                // they were.
                if (optionsForm.ShowDialog() == DialogResult.OK)
                {
                    optionsForm.save(options);
                }
            });
        }

        private void menuAbout_Click(object sender, EventArgs e)
        {
            StringBuilder b = new StringBuilder();
            b.Append("<html><body>");
            b.Append("<p>" + CMProductName.PRODUCT_NAME + "</p>");
            // The version is joined as major.minor.build, for example 3.1.42, and passed into the
            // localized template.
            b.Append("<p>" + resourceManager.formatString("ABOUT_VERSION", CMProductInfo.PRODUCT_VERSION_MAJOR + "." + CMProductInfo.PRODUCT_VERSION_MINOR + "." + CMProductInfo.PRODUCT_VERSION_BUILD) + "</p>");
            About about = controller.ServerAbout;
            // When there is no server information, the page says so instead of showing a server
            // version.
            if (about == null)
                b.Append("<p>" + resourceManager.loadString("ABOUT_NO_SERVER") + "</p>");
            else
                b.Append("<p>" + resourceManager.formatString("ABOUT_SERVER_VERSION", about.versionMajor + "." + about.versionMinor + "." + about.versionBuild) + "</p>");
            b.Append("<p>" + Properties.Resources.copyright + "</p>");
            b.Append("</body></html>");
            // The page is shown directly rather than through run, so an exception here bypasses
            // onException and no refresh follows.
            new HtmlForm(resourceManager.loadString("ABOUT_TITLE"), b.ToString(), resourceManager).ShowDialog();
        }

        /// <summary>
        /// The help page the server publishes for the options' locale, read as the other tasks read
        /// from the server.
        /// </summary>
        private void menuHelp_Click(object sender, EventArgs e)
        {
            run("help", delegate
            {
                // The download runs through the task runner using the HelpTask below, and its
                // result is cast to string before it is shown.
                string page = (string) taskRunner.run(new HelpTask(mobileServices, options.getHelpUrl(options.ForceLocale)));
                new HtmlForm(resourceManager.loadString("HELP_TITLE"), page, resourceManager).ShowDialog();
            });
        }

        /// <summary>
        /// Adapts a page download to the task runner: the three properties name the resource
        /// strings for the progress display, and run fetches the page while passing the monitor
        /// along.
        /// </summary>
        private class HelpTask : IMonitorableTask
        {
            private MobileServiceProxy mobileServices;
            private string url;

            public HelpTask(MobileServiceProxy mobileServices, string url)
            {
                this.mobileServices = mobileServices;
                this.url = url;
            }

            public string InitialText1ID
            {
                get { return "DOWNLOADING_1"; }
            }

            public string InitialText2ID
            {
                get { return "DOWNLOADING_2"; }
            }

            public string InitialButtonTextID
            {
                get { return "DOWNLOADING_BUTTON"; }
            }

            public object run(ITaskMonitor taskMonitor)
            {
                return mobileServices.getPage(url, taskMonitor);
            }
        }

        /// <summary>
        /// Close puts the inbox out of sight; the program keeps running until Exit.
        /// </summary>
        private void menuClose_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }

        private void menuExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void menuRefresh_Click(object sender, EventArgs e)
        {
            run("refresh", delegate { controller.refreshInbox(true); });
        }

        private void menuDeleteAll_Click(object sender, EventArgs e)
        {
            // Any answer other than YES returns before run, so nothing is deleted and no refresh
            // follows.
            if (clientApplication.askYesNoQuestion("MENU_DELETE_ALL", "INBOX_CONFIRM_DELETE_ALL") != IClientApplication_Fields.YES)
                return;
            run("delete all", delegate
            {
                inbox.deleteAll();
                // Each change to the inbox is saved straight away through the controller.
                controller.saveInbox();
            });
        }

        private void menuDelete_Click(object sender, EventArgs e)
        {
            Render render = inbox.SelectedRender;
            // When nothing is selected, the method returns before the question is asked.
            if (render == null || clientApplication.askYesNoQuestion("MENU_DELETE", "INBOX_CONFIRM_DELETE") != IClientApplication_Fields.YES)
                return;
            run("delete", delegate
            {
                inbox.deleteAllVersions(render);
                controller.saveInbox();
            });
        }

        private void menuMarkRead_Click(object sender, EventArgs e)
        {
            markSelected(true);
        }

        private void menuMarkUnread_Click(object sender, EventArgs e)
        {
            markSelected(false);
        }

        private void markSelected(bool read)
        {
            // The render is read before run, so the delegate acts on whatever was selected at the
            // moment of the click.
            Render render = inbox.SelectedRender;
            if (render == null)
                return;
            run("mark", delegate
            {
                // A value of true marks the render as opened, and false marks it unopened.
                inbox.markRenderAsOpened(render.renderID, read);
                controller.saveInbox();
            });
        }

        private void menuMarkAllRead_Click(object sender, EventArgs e)
        {
            run("mark all read", delegate
            {
                inbox.markAllItemsAsOpened(true);
                controller.saveInbox();
            });
        }

        private void menuOpen_Click(object sender, EventArgs e)
        {
            Render render = inbox.SelectedRender;
            if (render == null)
                return;
            // Open, rerun, dashboard and favourite tasks all return silently when nothing is
            // selected.
            run("open", delegate { controller.openRenderByID(render.renderID, resourceManager); });
        }

        private void menuRerun_Click(object sender, EventArgs e)
        {
            Render render = inbox.SelectedRender;
            if (render == null)
                return;
            // Rerun looks up the report by the render's cmPath, whereas open and the dashboard
            // tasks use its renderID.
            run("run report", delegate { controller.runReport(resourceManager, render.cmPath); });
        }

        private void menuSearch_Click(object sender, EventArgs e)
        {
            run("search", delegate
            {
                // The search dialog opens with an empty query.
                new SearchForm("", mobileServices, eventManager, resourceManager, taskRunner, clientApplication, controller).ShowDialog();
            });
        }

        /// <summary>
        /// The dashboard is kept by the server, which names its render in the session cookie it
        /// sends back.
        /// </summary>
        private void menuSetDashboard_Click(object sender, EventArgs e)
        {
            Render render = inbox.SelectedRender;
            if (render == null)
                return;
            // The second argument, "set" here and "remove" below, tells the server which change to
            // make.
            run("set dashboard", delegate { mobileServices.setDashboard(render.renderID, "set"); });
        }

        private void menuRemoveDashboard_Click(object sender, EventArgs e)
        {
            Render render = inbox.SelectedRender;
            if (render == null)
                return;
            run("remove dashboard", delegate { mobileServices.setDashboard(render.renderID, "remove"); });
        }

        private void menuSetFavourite_Click(object sender, EventArgs e)
        {
            setFavourite("add");
        }

        private void menuRemoveFavourite_Click(object sender, EventArgs e)
        {
            setFavourite("remove");
        }

        /// <summary>
        /// The favourites are kept by the server, which answers with the user's favourites after
        /// the change; the inbox keeps their paths.
        /// </summary>
        private void setFavourite(string method)
        {
            Render render = inbox.SelectedRender;
            if (render == null)
                return;
            run(method + " favourite", delegate
            {
                // The server's answer replaces the whole local favourites list, so it follows the
                // server after every change.
                PortalItem[] favourites = mobileServices.setFavourite(render.sourcePath, method);
                // Each item's sourcePath is copied in order, so an empty answer clears the local
                // list.
                string[] paths = new string[favourites.Length];
                for (int i = 0; i < favourites.Length; i++)
                {
                    paths[i] = favourites[i].sourcePath;
                }
                inbox.Favourites = paths;
                controller.saveInbox();
            });
        }

        private void menuBrowse_Click(object sender, EventArgs e)
        {
            run("browse", delegate
            {
                // The browser gets two explorers, one for the portal and one for the Atom feeds,
                // and both share the same service proxy.
                new BrowseForm(new IResourceExplorer[] { new PortalSystem(mobileServices), new AtomFeedSystem(mobileServices) }, resourceManager, taskRunner, clientApplication, controller).ShowDialog();
            });
        }

        /// <summary>
        /// The file manager starts in the user's documents folder.
        /// </summary>
        private void menuBrowseFiles_Click(object sender, EventArgs e)
        {
            run("browse files", delegate
            {
                // The folder path comes from the platform's Personal special folder.
                new FileManagerForm(Environment.GetFolderPath(Environment.SpecialFolder.Personal), options, resourceManager, clientApplication, controller, mobileServices).ShowDialog();
            });
        }
    }
}
