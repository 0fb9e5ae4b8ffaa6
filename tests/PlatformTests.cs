/*
 * Checks client pieces against real platform services. Options are saved to and loaded back from
 * the current user's registry, a report page is painted onto an in-memory bitmap, localized
 * strings are looked up, and the owner-drawn server list is driven by keys. The remaining tests
 * cover how form titles come back as forms close, and the wait dialog's runner. Each test builds
 * its own objects. The registry value and MobForm's static stack of open forms are shared with
 * other code, so they are removed or cleared by the tests that touch them.
 */
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using com.prirevia.mobile.common;
using com.prirevia.mobile.event_Renamed;
using com.prirevia.mobile.task;
using com.prirevia.mobile.vm;
using com.prirevia.mobile.vm.render;
using com.prirevia.mobile.model.ui;
using com.prirevia.mobile.winmo.core;
using com.prirevia.mobile.winmo.ui;
using Xunit;

namespace com.prirevia.mobile.tests
{
    public class PlatformTests
    {
        /// <summary>
        /// Registry value name used by the save, the load and the cleanup. Only this value is
        /// deleted afterwards, not the key that holds it.
        /// </summary>
        private const string OPTIONS_NAME = "PlatformTests.opt";

        [Fact]
        public void OptionsSavedInTheRegistryLoadBackIntoNewOptions()
        {
            ResourceManager resources = new ResourceManager();
            RegistrySerializer serializer = new RegistrySerializer();
            Options saved = new Options(IEventManager_Fields.NULL, resources, serializer);
            saved.setServerUrl("http://127.0.0.1:8080/mobile", false);
            saved.FontSize = 14;
            saved.PageInitialZoom = 150;
            saved.EmailSubject = "weekly sales";
            saved.ForceLocale = "fr";
            try
            {
                // The finally block deletes the value whether or not the asserts pass, so a failed
                // run leaves nothing behind for a later run to load.
                serializer.save(saved, OPTIONS_NAME);

                // A fresh Options object that shares only the serializer shows that each checked
                // value came from the registry, not from the object that saved it.
                Options loaded = new Options(IEventManager_Fields.NULL, resources, serializer);
                serializer.load(loaded, OPTIONS_NAME);

                Assert.Equal("http://127.0.0.1:8080/mobile", loaded.getServerUrl());
                Assert.Equal(14, loaded.FontSize);
                Assert.Equal(150, loaded.PageInitialZoom);
                Assert.Equal("weekly sales", loaded.EmailSubject);
                Assert.Equal("fr", loaded.ForceLocale);
            }
            finally
            {
                // The key is opened writable because DeleteValue needs write access. OpenSubKey
                // returns null when the key does not exist, which is why the null check follows.
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\" + com.prirevia.mobile.common.CMProductName.PRODUCT_NAME, true);
                if (key != null)
                {
                    // Passing false means no exception is thrown if the value is already gone.
                    key.DeleteValue(OPTIONS_NAME, false);
                    key.Close();
                }
            }
            // Once the value is deleted, the test expects loading the same name to fail with
            // CMException rather than leave defaults in place.
            Assert.Throws<CMException>(() => serializer.load(new Options(IEventManager_Fields.NULL, resources, serializer), OPTIONS_NAME));
        }

        [Fact]
        public void APagePaintedOntoABitmapShowsItsTextWhereTheLayoutPutIt()
        {
            ResourceManager resources = new ResourceManager();
            Options options = new Options(IEventManager_Fields.NULL, resources, ISerializer_Fields.NULL);
            // The checks below compare node rectangles directly with bitmap pixels, which relies
            // on the page being drawn at its unscaled size.
            options.PageInitialZoom = 100;
            VMRender render = new VMRender();
            // The sales report is turned into bytes and read back as an in-memory database, which
            // is the form the render is opened from.
            render.openRender(42, VMMemDatabase.fromInputStream(new MemoryStream(EngineReport.sales().toBytes())));
            SceneManagerStack stack = new SceneManagerStack();
            // gotoPage is called on the top of the stack, so the SceneManager has to be pushed
            // first.
            stack.push(new SceneManager(options, render, resources, null, IVMCache_Fields.NULL, null));

            // The bitmap is cleared to white, so any dark pixel after painting can only come from
            // the scene.
            Bitmap bitmap = new Bitmap(240, 320);
            using (Graphics g = Graphics.FromImage(bitmap))
                g.Clear(Color.White);
            // Fonts come from the platform font factory, which the harness creates from its type
            // name, so text is measured and drawn with real fonts.
            Painter painter = new Painter(bitmap, new FontCache(ClientHarness.make<FontCache.IFontFactory>("winmo.core.FontFactory", options)));
            // Page 0 is laid out to the bitmap's 240 by 320 size. This layout must happen before
            // paintScene, which draws the nodes where the layout put them.
            VMScene scene = stack.peek().gotoPage(0, 240, 320, painter, null, 0, ITaskMonitor_Fields.NULL);
            scene.paintScene(painter, null);

            // the title's ink lies inside the title's node, and nothing is drawn right of it
            VMRect title = EngineReport.findText(scene.RootNode, "Sales by region").getAbsoluteRect();
            // Requiring more than 20 dark pixels inside the title's rectangle shows that text was
            // drawn there, not just a stray pixel.
            Assert.True(dark(bitmap, title.x, title.y, title.Right, title.Bottom) > 20);
            // The strip starts 4 pixels right of the title and is trimmed by 3 pixels at top and
            // bottom, so edge smoothing is not counted. It runs to the bitmap's right edge at 240.
            Assert.Equal(0, dark(bitmap, title.Right + 4, title.y + 3, 240, title.Bottom - 3));
        }

        /// <summary>
        /// Counts pixels darker than brightness 0.4 in the box from (x0, y0) up to but not
        /// including (x1, y1), clipped to the bitmap. For example, x0 = 230 and x1 = 250 scans only
        /// columns 230 to 239.
        /// </summary>
        private static int dark(Bitmap bitmap, int x0, int y0, int x1, int y1)
        {
            int n = 0;
            for (int x = x0; x < x1 && x < bitmap.Width; x++)
                for (int y = y0; y < y1 && y < bitmap.Height; y++)
                    if (bitmap.GetPixel(x, y).GetBrightness() < 0.4f)
                        n++;
            return n;
        }

        [Fact]
        public void StringsOfAnotherLocaleFallBackToEnglishAndFollowTheMappings()
        {
            ResourceManager resources = new ResourceManager();
            // French locale, plus a mapping from DOWNLOADING_1 to DOWNLOADING_INBOX_1. Every
            // assert expects English text, so keys are expected to fall back to English when the
            // French text is missing.
            resources.Locale = "fr";
            resources.Mappings = new string[][] { new string[] { "DOWNLOADING_1", "DOWNLOADING_INBOX_1" } };

            // The text returned is the one for the mapped key, not the key that was asked for.
            Assert.Equal("Refreshing the inbox", resources.loadString("DOWNLOADING_1"));
            Assert.Equal("Downloading: 40% complete", resources.formatString("SYNC_DOWNLOADING_X_PERCENT_COMPLETE", "40"));
            // Error 1404 with the argument Region is expected to render as its code prefix
            // followed by the message with the argument filled in.
            Assert.Equal("MOB-ERR-1404 A value is required for Region.", new CMException(1404, new string[] { "Region" }).getLocalizedMessage(resources));
        }

        /// <summary>
        /// Exposes the protected OnKeyDown, so keys can be sent without the list having focus or a
        /// window on screen.
        /// </summary>
        private class KeyedServerList : ServerListControl
        {
            public void press(Keys key)
            {
                OnKeyDown(new KeyEventArgs(key));
            }
        }

        [Fact]
        public void OwnerDrawnListMovesItsSelectionByKeys()
        {
            using (KeyedServerList list = new KeyedServerList())
            {
                list.ItemHeight = 20;
                // Three rows of 20 pixels plus 2 pixels of border, so one page of the list is
                // three rows.
                list.Height = 2 + 3 * 20;
                ArrayList servers = new ArrayList();
                for (int i = 0; i < 10; i++)
                    servers.Add(new IntChoice("server " + i, i));
                list.DataSource = servers;
                // A freshly bound list starts with no selection.
                Assert.Null(list.SelectedValue);

                list.press(Keys.Down);
                list.press(Keys.Down);
                // From no selection, the first Down selects row 0 and the second moves to row 1.
                Assert.Equal(1, list.SelectedValue.value_Renamed);
                list.press(Keys.PageDown);
                // PageDown moves by the three visible rows: 1 + 3 = 4.
                Assert.Equal(4, list.SelectedIndex);
                list.press(Keys.End);
                list.press(Keys.Down);
                // End goes to row 9, and Down on the last row stays there.
                Assert.Equal("server 9", list.SelectedValue.label);
                list.press(Keys.Home);
                list.press(Keys.Up);
                // Likewise, Up on row 0 stays on row 0.
                Assert.Equal(0, list.SelectedIndex);
            }
        }

        private sealed class Titled : MobForm
        {
            public Titled(string title) { Text = title; }
        }

        [Fact]
        public void AFormClosedBeneathTheTopLetsTheFirstFormGetItsTitleBack()
        {
            ((System.Collections.Generic.Stack<MobForm>) typeof(MobForm).GetField("stack", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null)).Clear();
            // The stack cleared just above holds forms that other tests left open; without the
            // clear they would sit beneath these three.
            Titled inbox = new Titled("Inbox"), report = new Titled("Report"), prompt = new Titled("Prompt");
            inbox.Show();
            report.Show();
            prompt.Show();
            // The middle form closes while Prompt is still on top. The assert expects that once
            // Prompt closes as well, Inbox is on top and shows its own title again.
            report.Close();
            prompt.Close();
            Assert.Equal("Inbox", inbox.Text);
            // Closed so that this form and its stack entry do not carry over into later tests.
            inbox.Close();
        }

        /// <summary>
        /// Its run returns 1 at once, so each task ends almost as soon as the runner starts it.
        /// </summary>
        private class AtOnce : IMonitorableTask
        {
            public string InitialText1ID { get { return "OPEN_1"; } }
            public string InitialText2ID { get { return "OPEN_2"; } }
            public string InitialButtonTextID { get { return "OPEN_BUTTON"; } }

            public object run(ITaskMonitor taskMonitor)
            {
                return 1;
            }
        }

        [Fact]
        public void TheWaitDialogClosesWhenItsTaskEndsAtOnce()
        {
            // InitAsync prepares the dialog's images and fonts. The waitFor polls the private
            // labelFontHeight until it is positive, so the runs below do not overlap that
            // preparation.
            WaitDialog.InitAsync();
            System.Reflection.FieldInfo measured = typeof(WaitDialog).GetField("labelFontHeight", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            ClientHarness.waitFor(() => (int) measured.GetValue(null) > 0, "the wait dialog's images and fonts");
            IMonitorableTaskRunner runner = new WaitDialog.Runner(new ResourceManager());
            int ran = 0;
            // The runs happen on their own thread, so a dialog that stays open blocks only that
            // thread. Join with a timeout then turns such a hang into a failed assert.
            System.Threading.Thread ui = new System.Threading.Thread(() =>
            {
                // Each run adds its result of 1 to ran, so ran counts how many runs returned.
                for (int i = 0; i < 200; i++)
                    ran += (int) runner.run(new AtOnce());
            });
            // Marked as a background thread so a hung run does not keep the test process alive.
            ui.IsBackground = true;
            ui.Start();
            // The timeout is 60000 ms, and the failure message reports how many runs finished
            // before the hang.
            Assert.True(ui.Join(60000), "a wait dialog stayed open after " + ran + " quick tasks");
            Assert.Equal(200, ran);
        }
    }
}
