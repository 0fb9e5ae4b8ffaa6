/*
 * Exercises InboxForm through its menus against a StandInServer whose schedules deliver renders.
 * xUnit makes a new instance for each test, so each test gets its own server, harness and form
 * from the constructor and releases them in Dispose. The left soft key is the first menu item, and
 * the tasks sit under the second. click finds a task by its localized label and pumps messages so
 * its handlers run; a task that isn't offered comes back null, which tests use to check the menu.
 * The last test uses its own VMInbox over DeliveringInbox to cover a render arriving from another
 * thread.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using com.prirevia.mobile.common;
using com.prirevia.mobile.inbox;
using com.prirevia.mobile.vm;
using com.prirevia.mobile.winmo.core;
using com.prirevia.mobile.winmo.ui;
using Xunit;

namespace com.prirevia.mobile.tests
{
    /// <summary>
    /// The inbox screen as Program.Main starts it: the real InboxForm over the program's objects
    /// (ClientHarness), against a stand-in server whose schedules have delivered alice's renders,
    /// driven through its menus as the user drives them.
    /// </summary>
    public class InboxTests : IDisposable
    {
        private StandInServer server = new StandInServer(schedules: true);
        private ClientHarness h;
        private InboxForm form;
        private InboxControl list;

        public InboxTests()
        {
            h = new ClientHarness(server: server);
            // as Program.cs starts when no report databases lie beside the program
            ClientHarness.make<IInboxSource>("winmo.core.DirectoryDemoInbox", h.Folder);
            // Started with null source, cache and name, so nothing is signed in yet and the left
            // key offers Log On.
            h.Controller.start(null, null, null);
            form = h.showInbox();
            // The form must hold exactly one InboxControl.
            list = form.Controls.OfType<InboxControl>().Single();
        }

        public void Dispose()
        {
            // The form is released first, then the harness, then the server the harness uses.
            form.Close();
            form.Dispose();
            h.Dispose();
            server.Dispose();
        }

        private MenuItem LeftMenu
        {
            get { return form.Menu.MenuItems[0]; }
        }

        /// <summary>The task of the right menu with the label of the key, or null</summary>
        private MenuItem task(string key)
        {
            // Matches the item whose text equals the resource string for key, so lookups follow
            // the loaded resources. Returns null when no item matches.
            return form.Menu.MenuItems[1].MenuItems.Cast<MenuItem>().FirstOrDefault(i => i.Text == h.Resources.loadString(key));
        }

        private void click(string key)
        {
            task(key).PerformClick();
            // Pumps pending messages so the click's handlers, and the list updates they cause,
            // have run before the next check.
            Application.DoEvents();
        }

        private string[] Labels
        {
            // DataSource must already be set; signIn waits for that before reading Labels.
            get { return ((InboxItem[]) list.DataSource).Select(i => i.Metadata.label).ToArray(); }
        }

        /// <summary>Log On, the left soft key before the first sign-in, then the two renders synced</summary>
        private void signIn()
        {
            LeftMenu.PerformClick();
            // Waits, pumping messages, until both scheduled renders are listed.
            ClientHarness.pumpUntil(() => list.DataSource != null && Labels.Length == 2, "the delivered renders in the list");
        }

        [Fact]
        public void SigningInFromTheInboxFillsItWithTheRendersTheServerHoldsAndSelectsOne()
        {
            Assert.Equal(h.Resources.loadString("MENU_LOG_ON"), LeftMenu.Text);

            signIn();

            Assert.Equal(VMOptions.AUTH_STATE_AUTHENTICATED, h.Options.AuthenticationState);
            Assert.Equal(new[] { "Quarterly summary", "Revenue by region" }, Labels.OrderBy(l => l));
            Assert.InRange(list.SelectedIndex, 0, 1);
            Assert.Equal(h.Resources.loadString("MENU_OPEN"), LeftMenu.Text);
            Assert.NotNull(task("MENU_DELETE"));
        }

        [Fact]
        public void DeleteRemovesEveryRenderOfTheSelectedReportHereAndOnTheServer()
        {
            signIn();
            int older = h.Inbox.Items.Single(i => i.Metadata.label == "Quarterly summary").Metadata.renderID;
            // A second run of the summary adds a newer render. The list still has two rows, one
            // per report, so the wait is for that row to carry the newer id.
            int newer = h.run("/Sales/Quarterly summary").Render.RenderId;
            ClientHarness.pumpUntil(() => Labels.Length == 2 && ((InboxItem[]) list.DataSource).Any(i => i.Metadata.renderID == newer), "the newer render listed for its report");
            list.SelectedIndex = Array.IndexOf(Labels, "Quarterly summary");

            // Deleting the row must remove both the older and the newer render of that report.
            click("MENU_DELETE");

            Assert.Equal(new[] { "Revenue by region" }, Labels);
            Assert.DoesNotContain(older, h.Inbox.AllRenders);
            Assert.DoesNotContain(newer, h.Inbox.AllRenders);
            // the next request tells the server, whose inbox list then leaves both renders out
            click("MENU_REFRESH_INBOX");
            ClientHarness.pumpUntil(() => !h.Inbox.InboxSource.listRenders().Intersect(new[] { older, newer }).Any(), "the server's list without the renders");
        }

        [Fact]
        public void HelpShowsTheHelpPageTheServerPublishes()
        {
            signIn();
            string page = null;

            // The help page is read from the TextBox of the HtmlForm the click opens.
            ClientHarness.drive<HtmlForm>(() => click("MENU_HELP"), help => page = help.Controls.OfType<TextBox>().Single().Text);

            Assert.StartsWith("Prirevia Mobile help", page);
            Assert.Contains("Run Again runs the selected report once more", page);
            // The page must have come from the server: its log shows the GET of the help page.
            lock (server.Log)
                Assert.Contains(server.Log, line => line.StartsWith("GET ") && line.Contains("/documentation/en/mobile_index.html"));
        }

        [Fact]
        public void MarkReadAndUnreadFlipTheSelectedItemAndMarkAllReadMarksEvery()
        {
            signIn();
            list.SelectedIndex = 0;
            // ids follow the list's order, so ids[0] belongs to the selected item.
            int[] ids = ((InboxItem[]) list.DataSource).Select(i => i.Metadata.renderID).ToArray();
            Func<int, bool> opened = id => (h.Inbox.Items.Single(i => i.Metadata.renderID == id).getFlags() & InboxItem.FLAG_ALREADY_OPENED) != 0;
            // An unread selected item offers Mark Read but not Mark Unread, and the reverse holds
            // once it is read.
            Assert.Null(task("MENU_MARK_UNREAD"));

            click("MENU_MARK_READ");
            Assert.True(opened(ids[0]));
            Assert.False(opened(ids[1]));
            Assert.Null(task("MENU_MARK_READ"));

            click("MENU_MARK_UNREAD");
            Assert.False(opened(ids[0]));

            click("MENU_MARK_ALL_READ");
            Assert.True(opened(ids[0]) && opened(ids[1]));
            // Once every item is read, Mark All Read is no longer offered.
            Assert.Null(task("MENU_MARK_ALL_READ"));
        }

        [Fact]
        public void TheWelcomeReportIsSetAndRemovedOnTheServer()
        {
            signIn();
            int id = h.Inbox.SelectedRender.renderID;

            click("MENU_SET_WELCOME");

            Assert.Equal(id, h.Inbox.getWelcomeItem(h.Options).Metadata.renderID);
            Assert.Null(task("MENU_SET_WELCOME"));
            // A second device logging on reads the welcome render's id from its session cookie,
            // which shows the server stored it.
            using (ClientHarness device = new ClientHarness(server: server).logon())
                Assert.Equal(id.ToString(), device.Options.getSessionCookieProperty(CMSessionCookie_Fields.DASHBOARD_ID));
            click("MENU_REMOVE_WELCOME");
            Assert.Null(h.Inbox.getWelcomeItem(h.Options));
            Assert.NotNull(task("MENU_SET_WELCOME"));
        }

        [Fact]
        public void LogOffEmptiesTheInboxAndOffersLogOnAgain()
        {
            signIn();

            click("MENU_LOG_OFF");

            Assert.Equal(VMOptions.AUTH_STATE_NOT_AUTHENTICATED, h.Options.AuthenticationState);
            Assert.Empty(Labels);
            Assert.Equal(h.Resources.loadString("MENU_LOG_ON"), LeftMenu.Text);
            Assert.Null(task("MENU_LOG_OFF"));
        }

        [Fact]
        public void OptionsShowTheirChoicesInTheFormAndOkSavesThem()
        {
            ComboBox[] choices = null;
            ClientHarness.drive<OptionsForm>(() => click("MENU_OPTIONS"), options =>
            {
                choices = options.Controls.OfType<ComboBox>().ToArray();
                // The 150 choice is selected, and the first menu item of the options form
                // confirms.
                choices[1].SelectedItem = choices[1].Items.Cast<model.ui.IntChoice>().Single(c => c.value_Renamed == 150);
                options.Menu.MenuItems[0].PerformClick();
            });

            // text zoom, then the sync method's one choice, shown selected, all inside the form
            Assert.Equal(150, h.Options.TextInitialZoom);
            Assert.NotNull(choices[4].SelectedItem);
            Assert.All(choices, c => Assert.True(c.Right <= c.Parent.ClientSize.Width));
            // A fresh Options loaded from the serializer shows the zoom was saved, not only set in
            // memory.
            Options saved = new Options(h.Events, h.Resources, h.Serializer);
            h.Serializer.load(saved, VMOptions.SERIALIZED_NAME);
            Assert.Equal(150, saved.TextInitialZoom);
        }

        /// <summary>A source whose render arrives from another thread while the inbox lists the renders, as the sync's downloads do</summary>
        private sealed class DeliveringInbox : DemoInbox
        {
            public VMInbox Listener;
            public model.data.Render Late;
            /// <summary>
            /// Set once the delivery starts, so only the first listing delivers.
            /// </summary>
            public Thread Delivery;

            public override int[] listRenders()
            {
                // The ids are read before the delivery starts, so the array returned leaves out
                // the late render.
                int[] ids = base.listRenders();
                if (Late != null && Delivery == null)
                {
                    // Adds the render and tells the inbox it changed, which must make the inbox
                    // list it afterwards.
                    Delivery = new Thread(() => { addRender(Late, null); Listener.inboxChanged(true); });
                    Delivery.Start();
                    // the delivery may end before the list is built from the ids read
                    Delivery.Join(300);
                }
                return ids;
            }
        }

        [Fact]
        public void ARenderDeliveredWhileTheListIsBuiltIsListedAfterwards()
        {
            VMInbox inbox = new VMInbox(h.Events, h.Options);
            DeliveringInbox source = new DeliveringInbox();
            source.addRender(new model.data.Render { renderID = 1, storeID = "a", label = "Quarterly summary" }, null);
            inbox.InboxSource = source;
            source.Listener = inbox;
            // Late is set last, so any listing made when the source was attached starts no
            // delivery.
            source.Late = new model.data.Render { renderID = 2, storeID = "b", label = "Revenue by region" };

            // The first listing holds only render 1 and starts the delivery.
            Assert.Single(inbox.Items);
            source.Delivery.Join();
            // Once the delivery has been joined, the inbox lists both renders.
            Assert.Equal(2, inbox.Items.Length);
        }
    }
}
