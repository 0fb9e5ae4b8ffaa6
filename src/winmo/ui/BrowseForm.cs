using System;
using System.Windows.Forms;

using com.prirevia.mobile.common;
using com.prirevia.mobile.client;
using com.prirevia.mobile.task;

namespace com.prirevia.mobile.winmo.ui
{
    /// <summary>
    /// Browses the server's content in a tree with a top node for each explorer (the portal and
    /// its atom feed); a folder lists its entries when it is first opened. Run Report runs the
    /// chosen report through the controller.
    /// </summary>
    public class BrowseForm : MobForm
    {
        private IResourceManager resourceManager;
        private IMonitorableTaskRunner taskRunner;
        private IClientApplication clientApplication;
        private Controller controller;

        private BrowsePortalTree tree;
        private MenuItem runReport;

        /// <summary>
        /// What a node of the tree stands for: a path of an explorer, where a folder's path ends
        /// with '/'. A folder's entries are listed once.
        /// </summary>
        private class Entry
        {
            public IResourceExplorer explorer;
            public string path;
            public bool listed;
        }

        public BrowseForm(IResourceExplorer[] explorers, IResourceManager resourceManager, IMonitorableTaskRunner taskRunner, IClientApplication clientApplication, Controller controller)
        {
            this.resourceManager = resourceManager;
            this.taskRunner = taskRunner;
            this.clientApplication = clientApplication;
            this.controller = controller;

            this.Text = resourceManager.loadString("BROWSE_TITLE");
            this.Menu = new MainMenu();

            runReport = new MenuItem();
            runReport.Text = resourceManager.loadString("BROWSE_MENU_RUN_REPORT");
            runReport.Click += new EventHandler(this.OnClickRunReport);
            runReport.Enabled = false;
            Menu.MenuItems.Add(runReport);

            MenuItem close = new MenuItem();
            close.Text = resourceManager.loadString("MENU_CLOSE");
            close.Click += new EventHandler(this.OnClickClose);
            Menu.MenuItems.Add(close);

            tree = new BrowsePortalTree();
            tree.Dock = DockStyle.Fill;
            tree.BeforeExpand += new TreeViewCancelEventHandler(this.tree_BeforeExpand);
            tree.Selected += new EventHandler(this.tree_Selected);
            tree.DoubleClick += new EventHandler(this.OnClickRunReport);
            tree.KeyDown += new KeyEventHandler(this.tree_KeyDown);
            for (int i = 0; i < explorers.Length; i++)
            {
                tree.Nodes.Add(createNode(explorers[i].HostType, explorers[i], "/"));
            }
            Controls.Add(tree);
        }

        /// <summary>
        /// A folder gets a placeholder child, so that it shows it can be opened.
        /// </summary>
        private TreeNode createNode(string label, IResourceExplorer explorer, string path)
        {
            TreeNode node = new TreeNode(label);
            Entry entry = new Entry();
            entry.explorer = explorer;
            entry.path = path;
            node.Tag = entry;
            if (path.EndsWith("/"))
            {
                node.Nodes.Add(resourceManager.loadString("BROWSE_LOADING"));
            }
            return node;
        }

        /// <summary>
        /// Lists the folder under the wait dialog and puts its entries in place of the
        /// placeholder; a folder that fails to list stays closed and is listed again next time.
        /// </summary>
        private void tree_BeforeExpand(Object sender, TreeViewCancelEventArgs e)
        {
            Entry entry = (Entry) e.Node.Tag;
            if (entry == null || entry.listed)
                return;
            string[] names;
            try
            {
                names = (string[]) taskRunner.run(new ListTask(entry));
            }
            catch (Exception ex)
            {
                e.Cancel = true;
                clientApplication.onException("browse", ex);
                return;
            }
            entry.listed = true;
            e.Node.Nodes.Clear();
            for (int i = 0; i < names.Length; i++)
            {
                e.Node.Nodes.Add(createNode(names[i].TrimEnd('/'), entry.explorer, entry.path + names[i]));
            }
        }

        private TreeNode SelectedReport
        {
            get
            {
                TreeNode node = tree.SelectedNode;
                if (node == null || node.Tag == null || ((Entry) node.Tag).path.EndsWith("/"))
                    return null;
                return node;
            }
        }

        private void tree_Selected(Object sender, EventArgs args)
        {
            runReport.Enabled = SelectedReport != null;
        }

        private void tree_KeyDown(Object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && SelectedReport != null)
            {
                e.Handled = true;
                OnClickRunReport(sender, e);
            }
        }

        /// <summary>
        /// Runs the chosen report by its path; the tree stays open behind the report.
        /// </summary>
        private void OnClickRunReport(Object sender, EventArgs args)
        {
            TreeNode node = SelectedReport;
            if (node == null)
                return;
            Entry entry = (Entry) node.Tag;
            try
            {
                controller.runReport(resourceManager, (string) entry.explorer.describe(entry.path)["cmpath"]);
            }
            catch (Exception e)
            {
                clientApplication.onException("run report", e);
            }
        }

        private void OnClickClose(Object sender, EventArgs args)
        {
            this.Close();
        }

        /// <summary>
        /// Lists the entries of a folder, or the roots for "/", as names that end with '/' for
        /// folders.
        /// </summary>
        private class ListTask : IMonitorableTask
        {
            private Entry entry;

            public ListTask(Entry entry)
            {
                this.entry = entry;
            }

            public string InitialText1ID
            {
                get { return "BROWSE_PORTAL_1"; }
            }

            public string InitialText2ID
            {
                get { return "BROWSE_PORTAL_2"; }
            }

            public string InitialButtonTextID
            {
                get { return "BROWSE_PORTAL_BUTTON"; }
            }

            public object run(ITaskMonitor taskMonitor)
            {
                return entry.path.Equals("/") ? entry.explorer.listRoots() : entry.explorer.list(entry.path);
            }
        }
    }
}
