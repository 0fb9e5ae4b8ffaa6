/*
 * Exercises the inbox form's extra tasks end to end: each test signs in through a ClientHarness
 * whose controller is started over a StandInServer with schedules, shows an InboxForm, then clicks
 * right-menu tasks and drives the dialogs they open. Dialogs run through ClientHarness.drive,
 * which polls for a visible form of the wanted type while the click runs. Values read inside a
 * dialog are captured in locals and asserted after it closes. Results are checked through the
 * harness's Application, which keeps the last render given to show and every reported error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using com.prirevia.mobile.common;
using com.prirevia.mobile.inbox;
using com.prirevia.mobile.location;
using com.prirevia.mobile.vm;
using com.prirevia.mobile.winmo.core;
using com.prirevia.mobile.winmo.ui;
using Xunit;

namespace com.prirevia.mobile.tests
{
    /// <summary>
    /// The tasks the inbox offers beyond its list: browsing the portal and its feed, search,
    /// favourites, browsing the device's files, the demo inbox and reports that ask for the
    /// location. Each runs from the real InboxForm over the program's objects (ClientHarness)
    /// against a stand-in server whose schedules have delivered alice's renders.
    /// </summary>
    public class BrowseTests : IDisposable
    {
        /// <summary>
        /// Shared with any second harness a test makes, so a favourite saved by one device is seen
        /// by the other.
        /// </summary>
        private StandInServer server = new StandInServer(schedules: true);
        private ClientHarness h;
        private InboxForm form;
        /// <summary>
        /// Forms and extra harnesses a test creates, disposed newest first before the main harness
        /// and server.
        /// </summary>
        private List<IDisposable> owned = new List<IDisposable>();

        public BrowseTests()
        {
            h = new ClientHarness(server: server);
            h.Controller.start(null, null, null);
            form = show(h);
        }

        public void Dispose()
        {
            // Reversed so each form closes before the harness it was built over.
            owned.Reverse();
            owned.ForEach(o => o.Dispose());
            h.Dispose();
            server.Dispose();
        }

        private InboxForm show(ClientHarness c)
        {
            InboxForm f = c.showInbox();
            owned.Add(f);
            return f;
        }

        /// <summary>The task of the inbox's right menu with the label of the key, or null</summary>
        private MenuItem task(InboxForm f, string key)
        {
            // MenuItems[1] is the right menu; tasks are matched by their loaded label, and
            // FirstOrDefault yields null for an absent task, which the favourite test checks.
            return f.Menu.MenuItems[1].MenuItems.Cast<MenuItem>().FirstOrDefault(i => i.Text == h.Resources.loadString(key));
        }

        private void click(string key)
        {
            task(form, key).PerformClick();
            // Lets the form handle the messages the click posted before the test checks the
            // result.
            Application.DoEvents();
        }

        /// <summary>Clicks the inbox task, drives the dialog it shows and closes it</summary>
        private void click<T>(string key, Action<T> drive) where T : Form
        {
            ClientHarness.drive(() => click(key), drive);
        }

        private void signIn()
        {
            // The left menu item signs in; sign-in counts as done once the schedules' two renders
            // reach the list.
            form.Menu.MenuItems[0].PerformClick();
            ClientHarness.pumpUntil(() => h.Inbox.Items.Length == 2, "the delivered renders in the list");
        }

        private string ShownLabel
        {
            // The label of the render on top of the stack last given to the Application; throws if
            // nothing was shown.
            get { return h.App.Shown.peek().Render.Meta.label; }
        }

        /// <summary>Opens the folders of the path in the tree, as the user does, and selects the last one</summary>
        private static TreeNode select(BrowsePortalTree tree, int explorer, params string[] path)
        {
            // Each folder is expanded before its children are searched; Single fails the test when
            // a name is missing or appears twice.
            TreeNode node = tree.Nodes[explorer];
            foreach (string name in path)
            {
                node.Expand();
                node = node.Nodes.Cast<TreeNode>().Single(n => n.Text == name);
            }
            // A folder at the end is expanded too so callers can read its children; a report leaf
            // has none.
            if (node.Nodes.Count > 0)
                node.Expand();
            tree.SelectedNode = node;
            return node;
        }

        [Fact]
        public void BrowseListsThePortalAndItsFeedAndRunsTheReportChosen()
        {
            signIn();
            string[] portal = null, feed = null;
            // Starts true so the assertion below fails if the capture inside the dialog never ran.
            bool folderRuns = true;
            click<BrowseForm>("MENU_BROWSE", browse =>
            {
                BrowsePortalTree tree = browse.Controls.OfType<BrowsePortalTree>().Single();
                portal = select(tree, 0, "Sales").Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
                // Read while a folder is selected, when the run item must be disabled.
                folderRuns = browse.Menu.MenuItems[0].Enabled;
                feed = select(tree, 1, "Service").Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
                // A report leaf is selected last so the run item starts it.
                select(tree, 1, "Sales", "Quarterly summary");
                browse.Menu.MenuItems[0].PerformClick();
            });

            Assert.Equal(new[] { "Orders by product", "Quarterly summary", "Revenue by region" }, portal);
            Assert.Equal(new[] { "Nearby stores", "Support tickets" }, feed);
            Assert.False(folderRuns);
            Assert.Equal("Quarterly summary", ShownLabel);
            // No exception reached onException while the report ran.
            Assert.Empty(h.App.Errors);
        }

        [Fact]
        public void AReportThatNeedsTheLocationGetsTheFixOfTheGps()
        {
            // Latitude, longitude and accuracy in metres, which the shown text must give back as
            // 48.85, 2.35 within 20 m.
            string fix = Path.GetTempFileName();
            File.WriteAllText(fix, "48.85 2.35 20");
            // The location provider reads this setting; finally clears it and deletes the file so
            // later tests get no fix.
            Environment.SetEnvironmentVariable(IntermediateDriverLocationProvider.FIX_FILE_SETTING, fix);
            try
            {
                // the default choice asks the user, who answers yes
                Assert.Equal(VMOptions.LOCATION_ASK, h.Options.UseLocation);
                signIn();
                // The report needs the location services enabled after sign-in, before it is run.
                ClientHarness.pumpUntil(() => h.Controller.LocationServices.Enabled, "a location provider");
                // One answer set for the report's Warehouse prompt, taken by the Answers double
                // when the prompt form would show.
                h.Prompter.answer(new Dictionary<string, object> { { "Warehouse", "alice" } });
                click<BrowseForm>("MENU_BROWSE", browse =>
                {
                    select(browse.Controls.OfType<BrowsePortalTree>().Single(), 0, "Service", "Nearby stores");
                    browse.Menu.MenuItems[0].PerformClick();
                });

                // Each text node is followed by '|', so the trailing '|' pins the end of that
                // node's text.
                Assert.Contains("Your location: 48.85, 2.35 (within 20 m)|", ClientHarness.text(h.Shown));
            }
            finally
            {
                Environment.SetEnvironmentVariable(IntermediateDriverLocationProvider.FIX_FILE_SETTING, null);
                File.Delete(fix);
            }
        }

        [Fact]
        public void SearchTellsWhenNothingIsFoundAndRunsTheReportFound()
        {
            signIn();
            string nothing = null;
            click<SearchForm>("MENU_SEARCH", search =>
            {
                TextBox term = search.Controls.OfType<TextBox>().Single();
                // A term that matches nothing comes first: the last label then holds the
                // no-results message.
                term.Text = "nothing like it";
                search.Menu.MenuItems[0].PerformClick();
                nothing = search.Controls.OfType<Label>().Last().Text;
                // A failed assertion here is caught by the drive timer and rethrown once the
                // dialog has closed.
                Assert.False(search.Menu.MenuItems[1].Enabled);
                term.Text = "summary";
                search.Menu.MenuItems[0].PerformClick();
                // Runs the report found for 'summary'.
                search.Menu.MenuItems[1].PerformClick();
            });

            Assert.Equal(h.Resources.loadString("SEARCH_NOREPORTSFOUND"), nothing);
            Assert.Equal("Quarterly summary", ShownLabel);
        }

        [Fact]
        public void AFavouriteIsAddedAndRemovedOnTheServerAndTheMenuOffersTheOther()
        {
            signIn();
            // The selected render's source path is the key of the favourite on the server.
            string path = h.Inbox.SelectedRender.sourcePath;

            click("MENU_SET_FAVOURITE");

            Assert.True(h.Inbox.isFavourite(path));
            // Once set, the menu swaps the set task for the remove task.
            Assert.Null(task(form, "MENU_SET_FAVOURITE"));
            // A second harness signs in on the same server as another device, so the favourite
            // must have reached the server.
            using (ClientHarness device = new ClientHarness(server: server).logon())
                Assert.Equal(new[] { path }, device.Proxy.Favourites.Select(f => f.sourcePath));

            click("MENU_REMOVE_FAVOURITE");

            Assert.False(h.Inbox.isFavourite(path));
            Assert.Null(task(form, "MENU_REMOVE_FAVOURITE"));
            Assert.NotNull(task(form, "MENU_SET_FAVOURITE"));
        }

        /// <summary>The stand-in's demo databases, written into a folder of the harness's</summary>
        private string writeDemo()
        {
            // Inside h.Folder, so it is deleted with the harness.
            string demo = Path.Combine(h.Folder, "demo");
            StandInServer.writeDemo(demo);
            return demo;
        }

        [Fact]
        public void BrowseFilesGoesThroughTheFoldersAndOpensAReportDatabase()
        {
            signIn();
            string demo = writeDemo();
            string[] menu = null;
            click<FileManagerForm>("MENU_BROWSE_FILESYSTEM", files =>
            {
                ListBox list = files.Controls.OfType<ListBox>().Single();
                Action<string> open = name =>
                {
                    list.SelectedItem = name;
                    files.Menu.MenuItems[0].PerformClick();
                };
                // The form's title is taken as its current folder; '..' is opened until that
                // folder has no parent.
                while (Directory.GetParent(files.Text) != null)
                    open("..");
                // Folders are listed with a trailing '/', so each segment of the demo path is
                // opened as name plus '/'.
                foreach (string folder in demo.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                    open(folder + "/");
                // The left item, then the right menu's items, read while a database is in the
                // list.
                menu = files.Menu.MenuItems[1].MenuItems.Cast<MenuItem>().Select(i => i.Text).Prepend(files.Menu.MenuItems[0].Text).ToArray();
                // Opening a database file runs its report, checked below as Revenue by region.
                open("2.db");
            });

            Assert.Equal(new[] { h.Resources.loadString("MENU_OPEN"), h.Resources.loadString("MENU_CLOSE") }, menu);
            Assert.Equal("Revenue by region", h.App.Shown.peek().Render.Meta.label);
            Assert.Contains("|West|", ClientHarness.text(h.Shown));
            // The report fits on a single page.
            Assert.Contains("Page 1 of 1|", ClientHarness.text(h.Shown));
        }

        [Fact]
        public void TheStandInsDemoDatabasesMakeADemoInboxThatExitsToLogOn()
        {
            // Builds a second device on the shared server; the form field is pointed at its form,
            // and both go into owned.
            string demo = writeDemo();

            // as Program.cs starts when report databases lie beside the program
            ClientHarness device = new ClientHarness(server: server);
            owned.Add(device);
            // A directory inbox and a cache over the demo folder are passed to start, which the
            // assertions below show leaves the controller in demo state.
            device.Controller.start(ClientHarness.make<IInboxSource>("winmo.core.DirectoryDemoInbox", demo),
                ClientHarness.make<IVMCache>("winmo.core.Cache", demo, true, CMUrlConstants.KEY_NONE, null), null);
            form = show(device);

            Assert.Equal(VMOptions.AUTH_STATE_DEMO, device.Options.AuthenticationState);
            Assert.Equal(new[] { "Quarterly summary", "Revenue by region" }, device.Inbox.Items.Select(i => i.Metadata.label).OrderBy(l => l));
            // A demo inbox offers no logon task.
            Assert.Null(task(form, "MENU_LOG_ON"));
            // open retries while the page downloads; render ids 1 and 2 are the two demo reports.
            Assert.Contains("|2023 Q1|", ClientHarness.text(device.open(1, 0)));
            Assert.Contains("|West|", ClientHarness.text(device.open(2, 0)));
            // the server tasks the demo inbox offers end offline, before any server address is used
            InboxControl list = form.Controls.OfType<InboxControl>().Single();
            // The list fills on its own; messages are pumped until its data source is set.
            ClientHarness.pumpUntil(() => list.DataSource != null, "the demo renders in the list");
            // Found by label, as the assertion above sorts the labels instead of relying on their
            // order.
            list.SelectedIndex = Array.FindIndex((InboxItem[]) list.DataSource, i => i.Metadata.label == "Revenue by region");
            click("DETAILS_MENU_RUN_REPORT");
            // Running from the demo inbox ends offline: exactly one error, a CMException with that
            // code.
            Assert.Equal(CMErrors.ERROR_DEVICE_IS_OFFLINE, Assert.IsType<CMException>(device.App.Errors.Single()).ErrorCode);

            // Exiting leaves the user signed out with no renders, and the left menu offers logon
            // again.
            click("MENU_EXIT_DEMO_INBOX");

            Assert.Equal(VMOptions.AUTH_STATE_NOT_AUTHENTICATED, device.Options.AuthenticationState);
            Assert.Empty(device.Inbox.AllRenders);
            Assert.Equal(device.Resources.loadString("MENU_LOG_ON"), form.Menu.MenuItems[0].Text);
        }
    }
}
