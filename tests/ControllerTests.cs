/*
 * Drives Controller end to end through ClientHarness against a StandInServer: logging on, stopping
 * and restarting, logging off, refreshing the inbox, opening renders by id and page, prompted
 * runs, search, portal and feed browsing, tree prompts, location, drilling, and a demo inbox read
 * from files. Each test builds its own harness. Tests that need a second device build another
 * ClientHarness over the same Server, so renders one device runs reach the other's inbox. Prompt
 * answers are queued on the Prompter before a run, as name-to-value dictionaries; a value may be a
 * function that receives the prompts and returns the answer. Results are checked mostly through
 * ClientHarness.text of what a run or open shows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.prirevia.mobile.client;
using com.prirevia.mobile.client.tasks;
using com.prirevia.mobile.common;
using com.prirevia.mobile.event_Renamed;
using com.prirevia.mobile.inbox;
using com.prirevia.mobile.jzlib;
using com.prirevia.mobile.location;
using com.prirevia.mobile.model.data;
using com.prirevia.mobile.prompts;
using com.prirevia.mobile.vm;
using Xunit;

namespace com.prirevia.mobile.tests
{
    /// <summary>The jobs of the client, run through Controller against the stand-in server</summary>
    public class ControllerTests
    {
        /// <summary>
        /// The report most tests run; its shown text includes the row 2024 Q1|55800|, which several
        /// tests look for.
        /// </summary>
        private const string SUMMARY = "/Sales/Quarterly summary";

        /// <summary>
        /// Pairs the arguments up as name, value, name, value. An odd count throws
        /// IndexOutOfRangeException at the last name, a repeated name keeps its last value, and no
        /// arguments give an empty dictionary, which the drill tests queue as answer sets with no
        /// values.
        /// </summary>
        private static Dictionary<string, object> answers(params object[] nameValues)
        {
            Dictionary<string, object> d = new Dictionary<string, object>();
            for (int i = 0; i < nameValues.Length; i += 2)
                d[(string) nameValues[i]] = nameValues[i + 1];
            return d;
        }

        /// <summary>
        /// Returns the first listed prompt item whose Name equals name, or null when none does.
        /// </summary>
        private static Prompt item(Prompts prompts, string name)
        {
            return Array.Find(prompts.listPromptItems(), p => p.Name == name);
        }

        // start, stop, log on and off, refresh

        [Fact]
        public void LogonReadsSettingsKeyAndAboutThenDownloadsTheInbox()
        {
            using (ClientHarness h = new ClientHarness())
            {
                // The other device runs the summary before h logs on, so that render already waits
                // on the server and must be the one render h's first inbox download brings.
                int id;
                using (ClientHarness other = new ClientHarness(server: h.Server).logon())
                    id = other.run(SUMMARY).Render.RenderId;

                h.logon();

                Assert.Equal(VMOptions.AUTH_STATE_AUTHENTICATED, h.Options.AuthenticationState);
                Assert.Equal(1, h.Credentials.Prompts);
                Assert.Equal("24", h.Controller.ServerSettings.getString(CMServerSettings.LEASE_DURATION_HOURS, null));
                // The server sends the lease as the string "24", in hours, and the options hold it
                // in seconds: 24 * 3600 = 86400.
                Assert.Equal(24 * 3600, h.Options.LeaseDurationSeconds);
                Assert.Equal("10", h.Controller.ServerAbout.versionMajor);
                // The default harness user gets an unencrypted cache; the next test's user, bob,
                // gets an encrypted one.
                Assert.Equal(VMOptions.CACHE_ENCRYPTION_UNENCRYPTED, h.Options.CacheEncryption);
                Assert.IsType<S2Inbox>(h.Inbox.InboxSource);
                Assert.Equal(new int[] { id }, h.waitForRenders(1));
                Assert.Equal(1, h.App.Logons);
            }
        }

        [Fact]
        public void AnEncryptedCacheGetsItsKeyAtLogonAndOpensItsReports()
        {
            // As bob the cache is encrypted, so reading the run's report back proves the key
            // obtained at logon opens it.
            using (ClientHarness h = new ClientHarness("bob", "bob123").logon())
            {
                Assert.Equal(VMOptions.CACHE_ENCRYPTION_ENCRYPTED, h.Options.CacheEncryption);
                Assert.Contains("2024 Q1|55800|", ClientHarness.text(h.run(SUMMARY)));
            }
        }

        [Fact]
        public void StopSavesTheInboxWhichTheNextStartLoads()
        {
            using (ClientHarness h = new ClientHarness().logon())
            {
                int id = h.run(SUMMARY).Render.RenderId;
                // The inbox is saved here, before restart builds the next harness, which must come
                // up authenticated without a logon of its own.
                h.Controller.stop();

                using (ClientHarness next = h.restart())
                {
                    Assert.Equal(VMOptions.AUTH_STATE_AUTHENTICATED, next.Options.AuthenticationState);
                    Assert.Equal(new int[] { id }, next.waitForRenders(1));
                    // The render was shown by run, and its already-opened flag must survive the
                    // save and the load.
                    Assert.NotEqual(0, next.Inbox.Items[0].getFlags() & InboxItem.FLAG_ALREADY_OPENED);
                    Assert.Contains("2024 Q1|55800|", ClientHarness.text(next.open(id, 0)));
                }
            }
        }

        [Fact]
        public void LogoffClearsTheSessionAndEmptiesTheInbox()
        {
            using (ClientHarness h = new ClientHarness().logon())
            {
                h.run(SUMMARY);
                // Compared against this count, so only the logoff below is measured.
                int logoffs = h.App.Logoffs;
                h.Controller.logoff();

                Assert.Equal(VMOptions.AUTH_STATE_NOT_AUTHENTICATED, h.Options.AuthenticationState);
                Assert.True(string.IsNullOrEmpty(h.Options.CookiesHeader));
                // The source is replaced by the shared EmptyInbox.instance, and no renders remain
                // listed.
                Assert.Same(EmptyInbox.instance, h.Inbox.InboxSource);
                Assert.Empty(h.Inbox.AllRenders);
                Assert.Equal(logoffs + 1, h.App.Logoffs);
            }
        }

        [Fact]
        public void RefreshAndTheServersNextCallBringRendersRunElsewhere()
        {
            // Two devices on one server: other runs the report, and h must pick its renders up.
            using (ClientHarness h = new ClientHarness().logon())
            using (ClientHarness other = new ClientHarness(server: h.Server).logon())
            {
                int first = other.run(SUMMARY).Render.RenderId;
                // An explicit refresh brings the first render.
                h.Controller.refreshInbox(true);
                Assert.Equal(new int[] { first }, h.waitForRenders(1));

                int second = other.run(SUMMARY).Render.RenderId;
                // as a response's <nextCall seconds="1"/> asks
                h.Controller.NextCall = 1;
                // Contains rather than Equal: the list then holds both renders, and their order is
                // not checked.
                Assert.Contains(second, h.waitForRenders(2));
            }
        }

        // opening renders

        [Fact]
        public void EachPageOfARenderOpensByIdFromItsOwnDownload()
        {
            using (ClientHarness h = new ClientHarness().logon())
            {
                // Captured by the answer function so the search results can be checked after the
                // run.
                PSearchAndSelect search = null;
                h.Prompter.answer(answers("Product", (Func<Prompts, object>) (prompts =>
                {
                    search = (PSearchAndSelect) item(prompts, "Product");
                    // Searching for "i" must fill search.Options with two options; the answer then
                    // picks Bikes and Lights.
                    h.Proxy.searchAndSelectPrompt(search, prompts, "i", null);
                    return new string[] { "Bikes", "Lights" };
                })));
                int id = h.run("/Sales/Orders by product").Render.RenderId;
                Assert.Equal(2, search.Options.Count);

                // Page index 2 is the third page, so its footer reads Page 3 of 3. It must open
                // without errors, and since only Bikes and Lights were chosen, it must list no
                // Helmets row.
                string text = ClientHarness.text(h.open(id, 2));
                Assert.Empty(h.App.Errors);
                Assert.Contains("Page 3 of 3|", text);
                Assert.DoesNotContain("|Helmets|", text);
            }
        }

        [Fact]
        public void AnExpiredLeaseLogsOffInsteadOfOpening()
        {
            using (ClientHarness h = new ClientHarness().logon())
            {
                int id = h.run(SUMMARY).Render.RenderId;
                // the device has been away from the server for longer than the 24 hour lease
                h.Options.LeaseStartTimeMillis -= 25 * 3600 * 1000L;
                // Delivering the options-changed event is what makes the controller see the moved
                // lease start.
                h.deliver(IEvent_Fields.CODE_OPTIONS_CHANGED, h.Options);

                // Cleared so the check below proves this open showed nothing.
                h.App.Shown = null;
                h.Controller.openRenderByID(id, h.Resources);
                Assert.Null(h.App.Shown);
                // Instead of opening, the controller reports exactly one CMException with the
                // logged-off code and ends the session.
                Assert.Equal(Resources_Fields.RESOURCES_EVERYTHING_LOGGED_OFF, ((CMException) Assert.Single(h.App.Errors)).ErrorCode);
                Assert.Equal(VMOptions.AUTH_STATE_NOT_AUTHENTICATED, h.Options.AuthenticationState);
            }
        }

        // running reports

        [Fact]
        public void PromptsAreValidatedAndTheirAnswersFilterTheReport()
        {
            using (ClientHarness h = new ClientHarness().logon())
            {
                // Built from ticks, so the value is ninety minutes past DateTime's zero: the
                // interval the report prints as P0DT1H30M0.000S.
                DateTime ninetyMinutes = new DateTime(90 * CMStringHelper.M);
                // Two answer sets are used in order. The first leaves Priority out and must be
                // rejected exactly once, with error 1404; the second adds Priority and the run
                // goes ahead.
                h.Prompter.answer(answers("Handling", ninetyMinutes))
                    .answer(answers("Handling", ninetyMinutes, "Priority", new string[] { "High" }));
                string text = ClientHarness.text(h.run("/Service/Support tickets"));

                Assert.Equal(1404, Assert.Single(h.Prompter.Rejected).ErrorCode);
                Assert.Contains("Priority: High|", text);
                Assert.Contains("Handling: P0DT1H30M0.000S|", text);
                // T-203 passes the High priority filter, while T-201 must be filtered out.
                Assert.Contains("|T-203|", text);
                Assert.DoesNotContain("|T-201|", text);
            }
        }

        [Fact]
        public void AnIntervalIsSentInMillisecondsWhateverItsPrecision()
        {
            // With DisplaySeconds on, an interval written with a day part and one written without
            // both send 1 hour 30 minutes with a milliseconds part, .000S.
            PDateTimeBox handling = new PDateTimeBox(PDateTimeBox.INTERVAL);
            handling.Name = "Handling";
            handling.DisplaySeconds = true;
            Assert.Contains("<useValue>P0DT1H30M0.000S</useValue>", handling.toPromptAnswers(PDateTimeBox.parseInterval("0 01:30:00")));
            Assert.Contains("<useValue>P0DT1H30M0.000S</useValue>", handling.toPromptAnswers(PDateTimeBox.parseInterval("01:30:00")));
        }

        [Fact]
        public void SearchFindsReportsThatRunByTheirPath()
        {
            using (ClientHarness h = new ClientHarness().logon())
            {
                // Searching for "summary" must find exactly one report, whose cmPath then runs
                // just as a typed path does.
                Report found = Assert.Single((Report[]) h.Runner.run(new SearchReportTask(h.Proxy, h.Events, "summary")));
                Assert.Equal("Quarterly summary", found.label);
                Assert.Contains("2024 Q1|55800|", ClientHarness.text(h.run(found.cmPath)));
            }
        }

        [Fact]
        public void ThePortalAndItsAtomFeedListFoldersAndReports()
        {
            using (ClientHarness h = new ClientHarness().logon())
            {
                PortalSystem portal = new PortalSystem(h.Proxy);
                // Roots carry a trailing slash; list takes a folder path and returns what the
                // folder holds.
                Assert.Equal(new string[] { "Sales/", "Service/" }, portal.listRoots());
                Assert.Equal(new string[] { "Orders by product", "Quarterly summary", "Revenue by region" }, portal.list("/Sales/"));
                // getPortalItem looks the report up by its full path, and its cmPath runs it.
                Assert.Contains("2024 Q1|55800|", ClientHarness.text(h.run(portal.getPortalItem(SUMMARY).cmPath)));

                AtomFeedSystem feed = new AtomFeedSystem(h.Proxy);
                // The Atom feed offers the same two roots as the portal.
                Assert.Equal(new string[] { "Sales/", "Service/" }, feed.listRoots());
                Assert.Equal(new string[] { "Nearby stores", "Support tickets" }, feed.list("/Service/"));
            }
        }

        [Fact]
        public void TreePromptsBrowseTheServerLevelByLevel()
        {
            using (ClientHarness h = new ClientHarness().logon())
            {
                string[] roots = null, north = null;
                // Warehouse takes a plain value. Region is answered by browsing its tree prompt
                // within the prompts' conversation.
                h.Prompter.answer(answers("Warehouse", "alice", "Region", (Func<Prompts, object>) (prompts =>
                {
                    TreePromptSystem tree = new TreePromptSystem(h.Proxy, (PTree) item(prompts, "Region"), prompts.getConversationId());
                    roots = tree.listRoots();
                    // Children come back in the server's order, Oslo before Bergen, not sorted.
                    north = tree.list("/North");
                    // The answer sent is the chosen node's UseValue.
                    return new string[] { tree.getTreePromptNode("/North/Bergen").UseValue };
                })));
                string text = ClientHarness.text(h.run("/Service/Nearby stores"));

                Assert.Equal(new string[] { "North", "South", "West" }, roots);
                Assert.Equal(new string[] { "Oslo", "Bergen" }, north);
                Assert.Contains("Region: North/Bergen|", text);
                // the stock of Bergen's two stores alone
                Assert.Contains("|North|62|", text);
                // this device has no GPS: no provider, and the server hears no location
                Assert.False(h.Controller.LocationServices.Enabled);
                Assert.Contains("Your location is not available.|", text);
            }
        }

        [Fact]
        public void LocationServicesChooseTheDevicesGpsAndSendItsFix()
        {
            // The fix file holds three numbers, which the report shows as 59.91, 10.75 and an
            // accuracy of 12 m.
            string fix = Path.GetTempFileName();
            File.WriteAllText(fix, "59.91 10.75 12");
            // Set before the harness is built and logs on, so the location provider can find the
            // fix file.
            Environment.SetEnvironmentVariable(IntermediateDriverLocationProvider.FIX_FILE_SETTING, fix);
            try
            {
                using (ClientHarness h = new ClientHarness())
                {
                    // Location use is switched on before logon.
                    h.Options.UseLocation = VMOptions.LOCATION_USE_ALWAYS;
                    h.logon();
                    // The provider becomes available in the background, so the test waits for it
                    // before running the report.
                    ClientHarness.waitFor(() => h.Controller.LocationServices.Enabled, "a location provider");
                    h.Prompter.answer(answers("Warehouse", "alice"));
                    Assert.Contains("Your location: 59.91, 10.75 (within 12 m)|", ClientHarness.text(h.run("/Service/Nearby stores")));
                }
            }
            finally
            {
                // Cleared and deleted in finally so later tests, such as the tree prompt test that
                // expects no location, run with no GPS.
                Environment.SetEnvironmentVariable(IntermediateDriverLocationProvider.FIX_FILE_SETTING, null);
                File.Delete(fix);
            }
        }

        // drilling

        [Fact]
        public void DrillDownAndUpFollowTheLevelsOfTheCell()
        {
            using (ClientHarness h = new ClientHarness().logon())
            {
                // Two empty answer sets are queued, so any prompting during this report's run is
                // answered with no values.
                h.Prompter.answer(answers()).answer(answers());
                int id = h.run("/Sales/Revenue by region").Render.RenderId;

                VMDrillUpDownHelper down = new VMDrillUpDownHelper(h.cell("North"));
                // Drilling down on North must show its cities, Oslo among them, and leave Lyon
                // out.
                h.Controller.drillUpDown(h.Resources, id, ProfileParam.ACTION_DRILLDOWN, down.Context, down.WidgetID, 0);
                string text = ClientHarness.text(h.Shown);
                Assert.Contains("|Oslo|", text);
                Assert.DoesNotContain("|Lyon|", text);

                VMDrillUpDownHelper up = new VMDrillUpDownHelper(h.cell("Oslo"));
                // The drill produced a new render, so the drill up starts from the render shown,
                // not from id.
                h.Controller.drillUpDown(h.Resources, h.Shown.Render.RenderId, ProfileParam.ACTION_DRILLUP, up.Context, up.WidgetID, 0);
                text = ClientHarness.text(h.Shown);
                Assert.Contains("|South|", text);
                Assert.DoesNotContain("|Oslo|", text);
            }
        }

        [Fact]
        public void DrillThroughRunsTheTargetWithTheCellsValue()
        {
            using (ClientHarness h = new ClientHarness().logon())
            {
                h.Prompter.answer(answers()).answer(answers());
                int id = h.run("/Sales/Revenue by region").Render.RenderId;
                // Each level is drilled from the render currently shown, North and then Oslo, to
                // reach the level where the Bikes cell appears.
                foreach (string member in new string[] { "North", "Oslo" })
                {
                    VMDrillUpDownHelper down = new VMDrillUpDownHelper(h.cell(member));
                    h.Controller.drillUpDown(h.Resources, h.Shown.Render.RenderId, ProfileParam.ACTION_DRILLDOWN, down.Context, down.WidgetID, 0);
                }

                VMDrillHelper through = new VMDrillHelper(h.cell("Bikes"));
                // Bikes offers two drill targets. Index 0, Orders by product, is run with the
                // cell's value as its Product answer.
                Assert.Equal(new string[] { "Orders by product", "Quarterly summary" }, through.DrillTargetLabels);
                h.Controller.drillThrough(h.Resources, through.getSelectedTargetXML(0));
                string text = ClientHarness.text(h.Shown);
                Assert.Contains("Product: Bikes|", text);
                Assert.Contains("|SO-1002|", text);
                Assert.DoesNotContain("|Lights|", text);
            }
        }

        // the demo inbox

        [Fact]
        public void TheDemoInboxOpensEachPageOfItsDatabases()
        {
            using (ClientHarness h = new ClientHarness())
            {
                // The demo folder holds a plain database, 1042.db, a zlib-compressed one, 7.dbz,
                // and demo.prop.
                string demo = Path.Combine(h.Folder, "demo");
                Directory.CreateDirectory(demo);
                File.WriteAllBytes(Path.Combine(demo, "1042.db"), EngineReport.sales().toBytes());
                // The using closes the stream, finishing the compressed data before the inbox
                // reads the folder.
                using (ZOutputStream z = new ZOutputStream(File.Create(Path.Combine(demo, "7.dbz")), JZlib.Z_BEST_COMPRESSION))
                {
                    byte[] chart = EngineReport.chart().toBytes();
                    z.Write(chart, 0, chart.Length);
                }
                File.WriteAllText(Path.Combine(demo, "demo.prop"), "DemoInboxName=Sales demo\n");
                // DirectoryDemoInbox is reached by reflection. Its static getDemoInboxName takes
                // the folder, and the name it returns is passed to start.
                Type inboxType = typeof(Controller).Assembly.GetType("com.prirevia.mobile.winmo.core.DirectoryDemoInbox");
                string name = (string) inboxType.GetMethod("getDemoInboxName").Invoke(null, new object[] { demo });

                // Started with the demo source and a cache over the same folder keyed with
                // KEY_NONE, with no logon at all.
                h.Controller.start(ClientHarness.make<IInboxSource>("winmo.core.DirectoryDemoInbox", demo),
                    ClientHarness.make<IVMCache>("winmo.core.Cache", demo, true, CMUrlConstants.KEY_NONE, null), name);

                Assert.Equal(VMOptions.AUTH_STATE_DEMO, h.Options.AuthenticationState);
                // The render ids come from the file names, 1042 then 7. Page 0 of 1042 holds the
                // sales report's group text and page 1 holds its footer.
                Assert.Equal(new int[] { 1042, 7 }, h.Inbox.AllRenders);
                Assert.Contains("|North details|", ClientHarness.text(h.open(1042, 0)));
                Assert.Contains("Page 2 of 2|", ClientHarness.text(h.open(1042, 1)));
            }
        }
    }
}
