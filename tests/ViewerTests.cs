using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using com.prirevia.mobile.common;
using com.prirevia.mobile.vm;
using com.prirevia.mobile.vm.node;
using com.prirevia.mobile.vm.render;
using com.prirevia.mobile.winmo.ui;
using Xunit;

namespace com.prirevia.mobile.tests
{
    /// <summary>
    /// The jobs of the report screen: SceneController as ClientApplication.showRender makes it,
    /// over a real SceneForm, showing renders of the stand-in server opened as the inbox opens them
    /// </summary>
    public class ViewerTests
    {
        private const string SUMMARY = "/Sales/Quarterly summary", TICKETS = "/Service/Support tickets", REGIONS = "/Sales/Revenue by region";

        /// <summary>
        /// Set by run for each test and disposed when run's using ends.
        /// </summary>
        private ClientHarness h;
        /// <summary>
        /// The screen that key, mouse and click act on; show replaces it, and tests set it back to
        /// return to an earlier screen.
        /// </summary>
        private SceneForm form;
        /// <summary>
        /// Every form shown during the test, disposed by run even when the test fails.
        /// </summary>
        private List<Form> forms = new List<Form>();

        /// <summary>Runs the report and opens its render from the inbox on the scene screen</summary>
        private void open(string report)
        {
            // Answers must be queued before h.run, which is where the prompt asks for them;
            // TICKETS gets all three priorities and REGIONS an empty set of answers.
            if (report == TICKETS)
                h.Prompter.answer(new Dictionary<string, object> { { "Priority", new string[] { "High", "Medium", "Low" } } });
            else if (report == REGIONS)
                h.Prompter.answer(new Dictionary<string, object>());
            // The id of the render that the run produced; h.open then opens it from the inbox, so
            // the viewer sees it as a user would.
            int id = h.run(report).Render.RenderId;
            h.open(id, 0);
            show();
        }

        /// <summary>The scene screen of the render last shown, made as ClientApplication.showRender makes it</summary>
        private void show()
        {
            // The font factory and the timer are the winmo implementations, made by type name.
            FontCache fonts = new FontCache(ClientHarness.make<FontCache.IFontFactory>("winmo.core.FontFactory", h.Options));
            // The controller shares the harness's application, inbox and controller, so what it
            // does on the screen shows up on h.App.Shown.
            SceneController viewer = new SceneController(h.Options, h.Resources, h.Events, h.App.Shown, fonts, ClientHarness.make<ITimer>("winmo.core.Timer"), h.App, h.Runner, 240, h.Proxy, h.Inbox, h.Controller);
            // openRender returns the form it builds; the cast fails if it is not a SceneForm.
            form = (SceneForm) viewer.openRender();
            forms.Add(form);
            // Showing the form and pumping messages lets it lay out the scene before any input is
            // sent.
            form.Show();
            Application.DoEvents();
        }

        private VMScene Scene
        {
            // Follows the scene manager pushed last, so after a command opens a new screen this
            // already reads the new scene while form still points at the old one.
            get { return h.App.Shown.peek().CurrentScene; }
        }

        private void key(Keys key)
        {
            // OnKeyDown is protected on Control, so reflection calls the form's override directly,
            // without focus or a real key message; DoEvents then handles what the key posted.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { new KeyEventArgs(key) });
            Application.DoEvents();
        }

        private void mouse(string method, int x, int y)
        {
            // Pumps no messages; tap and the tests pump after the pointer is released.
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }

        /// <summary>The item of the right menu (or a submenu of it) with the text of the key</summary>
        private MenuItem item(string key)
        {
            // Matches by the resource text, not the key; returns null when absent, which tests use
            // to check an item is not offered.
            return find(form.RightMenu, h.Resources.loadString(key));
        }

        private static MenuItem find(MenuItem menu, string text)
        {
            foreach (MenuItem i in menu.MenuItems)
            {
                // Depth-first: an item is compared first, then its submenus, so the first match in
                // menu order wins.
                MenuItem found = i.Text == text ? i : find(i, text);
                if (found != null)
                    return found;
            }
            return null;
        }

        private void click(string key)
        {
            MenuItem i = item(key);
            // Fails with the key's name instead of a null reference when the item is missing.
            Assert.True(i != null, key + " is not in the menu");
            i.PerformClick();
            Application.DoEvents();
        }

        /// <summary>Clicks the menu item and answers the dialog of type T that it opens</summary>
        private void click<T>(string key, Action<T> answer) where T : Form
        {
            // The dialog is modal, so ClientHarness.drive makes the click and hands the dialog it
            // opens to answer.
            ClientHarness.drive(() => click(key), answer);
        }

        /// <summary>Handles the waiting messages, then raises Idle, as the program's loop does between the user's actions</summary>
        private static void idle()
        {
            // not Application.Run, which would wait on a quit that Mono posts to the thread that made its first window
            Application.DoEvents();
            // Raising Idle after DoEvents gives the program's idle handlers their turn, as between
            // real user actions.
            Application.RaiseIdle(EventArgs.Empty);
        }

        private static T control<T>(Form form) where T : Control
        {
            // Only the form's direct children are searched; the first control of type T is
            // returned, or null.
            foreach (Control c in form.Controls)
                if (c is T)
                    return (T) c;
            return null;
        }

        /// <summary>Taps the node with the text, as the pointer does on the screen</summary>
        private void tap(string text)
        {
            // The centre of the node's absolute rect, offset by the viewport; e.g. x 20, width 60
            // and viewport x 5 give 20 + 30 + 5 = 55.
            VMRect r = EngineReport.findText(Scene.RootNode, text).getAbsoluteRect();
            int x = r.x + r.cx / 2 + Scene.Viewport.x, y = r.y + r.cy / 2 + Scene.Viewport.y;
            mouse("OnMouseDown", x, y);
            mouse("OnMouseUp", x, y);
            Application.DoEvents();
        }

        /// <summary>Focuses the table of the text and selects the text's cell, as the pointer and Enter do</summary>
        private void cell(string text)
        {
            // The first tap selects the whole table, Enter enters it, and the second tap then
            // selects the cell.
            tap(text);
            key(Keys.Enter);
            tap(text);
            // The cell must hold exactly the one text, e.g. "North|".
            Assert.Equal(text + "|", Selected);
        }

        private string Selected
        {
            // The texts of the selected node and its descendants, each followed by '|'.
            get { return text(Scene.Selection.SelectedNode); }
        }

        private static string text(Node node)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            texts(node, sb);
            return sb.ToString();
        }

        private static void texts(Node node, System.Text.StringBuilder sb)
        {
            // A node's own text comes before its children's, depth-first; a header row with
            // Quarter, Revenue and Cost gives "Quarter|Revenue|Cost|".
            if (node is TextNode)
                sb.Append(((TextNode) node).Text).Append('|');
            for (int i = 0; i < node.ChildCount; i++)
                texts(node.getChild(i), sb);
        }

        private void run(Action test)
        {
            // The finally disposes the forms before the using disposes the harness and its server.
            using (h = new ClientHarness().logon())
            {
                try
                {
                    test();
                }
                finally
                {
                    forms.ForEach(f => f.Dispose());
                }
            }
        }

        [Fact]
        public void KeysAndThePointerMoveTheSelectionAndScroll()
        {
            run(() =>
            {
                open(SUMMARY);
                // The selection starts on the title.
                Assert.StartsWith("Quarterly summary|", Selected);
                key(Keys.Down);
                // The first Down moves onto a group, the second into the table's header row.
                Assert.IsType<GroupNode>(Scene.Selection.SelectedNode);
                key(Keys.Down);
                Assert.StartsWith("Quarter|Revenue|Cost|", Selected);
                key(Keys.Up);
                tap("Quarterly summary");
                Assert.Equal("Quarterly summary|", Selected);

                // a drag moves the page with the pointer
                int y = Scene.Viewport.y;
                mouse("OnMouseDown", 100, 500);
                mouse("OnMouseMove", 100, 300);
                mouse("OnMouseUp", 100, 300);
                // Pressing at y 500 and releasing at 300 drags 200 pixels up, so the viewport's y
                // drops by 200 and the selection stays put.
                Assert.Equal(y - 200, Scene.Viewport.y);
                Assert.Equal("Quarterly summary|", Selected);

                // the scene is laid out again for the new size of the screen
                form.Width = 300;
                Application.DoEvents();
                // Resizing the form lays the scene out again to the new width.
                Assert.Equal(300, Scene.Viewport.ViewportWidth);
            });
        }

        [Fact]
        public void PagesGoNextPreviousAndToTheOneChosen()
        {
            run(() =>
            {
                open(TICKETS);
                Assert.Equal(0, h.App.Shown.peek().CurrentPage);
                click("MENU_PAGE_NEXT");
                Assert.Equal(1, h.App.Shown.peek().CurrentPage);
                Assert.Contains("Page 2 of 2|", ClientHarness.text(Scene));
                // Turning the page opens a new screen and hides this one, so show is called before
                // the next command.
                Assert.False(form.Visible);

                show();
                // On the last page, next page is not offered.
                Assert.Null(item("MENU_PAGE_NEXT"));
                click("MENU_PAGE_PREV");
                Assert.Contains("Page 1 of 2|", ClientHarness.text(Scene));

                show();
                click<GotoPageForm>("MENU_PAGE_GOTO", pages =>
                {
                    // Index 1 is the second page; the dialog's first menu item confirms the
                    // choice.
                    control<ListBox>(pages).SelectedIndex = 1;
                    pages.Menu.MenuItems[0].PerformClick();
                });
                Assert.Contains("Page 2 of 2|", ClientHarness.text(Scene));

                // the page keys too
                show();
                // PageUp on page 2 goes back to page 1.
                key(Keys.PageUp);
                Assert.Equal(0, h.App.Shown.peek().CurrentPage);
                Assert.Contains("Page 1 of 2|", ClientHarness.text(Scene));
                Assert.Empty(h.App.Errors);
            });
        }

        [Fact]
        public void ZoomStepsFitsAndGoesToALevel()
        {
            run(() =>
            {
                h.Options.PageInitialZoom = 100;
                open(SUMMARY);
                Assert.Equal(100, Scene.ZoomLevel);
                click("MENU_ZOOM_IN");
                // Each zoom step is 25: 100 to 125, then two steps out give 75.
                Assert.Equal(125, Scene.ZoomLevel);
                click("MENU_ZOOM_OUT");
                click("MENU_ZOOM_OUT");
                Assert.Equal(75, Scene.ZoomLevel);
                key(Keys.Q);
                // Q brings the level back to 100 here.
                Assert.Equal(100, Scene.ZoomLevel);

                click("MENU_ZOOM_FIT_WIDTH");
                // Fitting the width makes the page between nine tenths and all of the form's
                // width.
                Assert.InRange(Scene.RootNode.Rect.cx, form.Width * 9 / 10, form.Width);
                click("MENU_ZOOM_FIT_PAGE");
                Assert.True(Scene.RootNode.Rect.cy <= form.Height && Scene.RootNode.Rect.cx <= form.Width);

                MenuItem levels = item("MENU_ZOOM_GOTO");
                // The fourth level of the submenu is asserted to be 75.
                levels.MenuItems[3].PerformClick();
                Assert.Equal(75, Scene.ZoomLevel);
                // the level shown is checked
                typeof(MenuItem).GetMethod("OnPopup", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(levels, new object[] { EventArgs.Empty });
                Assert.True(levels.MenuItems[3].Checked);
            });
        }

        [Fact]
        public void FocusShowsAnObjectARowOrAColumnStepsThroughThemAndMarksACell()
        {
            run(() =>
            {
                open(SUMMARY);
                tap("Cost");
                // The focus item's text depends on what is selected, so its key is asked of the
                // scene.
                click(CommandHelper.getFocusObjectText(Scene));
                // A focused object's scene path starts with "f".
                Assert.Equal("f", Scene.ScenePath.Substring(0, 1));
                tap("48200");
                click("MENU_FOCUS_ROW");
                // The part of the path up to the last '-' and one more character must end in "-r";
                // e.g. "f0-r3" gives "f0-r".
                Assert.EndsWith("-r", Scene.ScenePath.Substring(0, Scene.ScenePath.LastIndexOf('-') + 2));
                Assert.Equal("48200|", Selected);
                click("MENU_NEXT_ROW");
                click("MENU_NEXT_ROW");
                click("MENU_PREV_ROW");
                // Two rows down and one back leaves the selection one row below 48200.
                Assert.Equal("51900|", Selected);
                click("MENU_SWITCH_TO_COLUMN_FOCUS");
                Assert.Contains("-c", Scene.ScenePath);
                click("MENU_NEXT_COLUMN");
                Assert.Equal("33400|", Selected);
                click("MENU_PREV_COLUMN");
                Assert.Equal("51900|", Selected);

                click("MENU_MARK_CELL");
                Assert.True(Scene.Selection.SelectedNode.checkStyle(Node.STYLE_MARKED));
                // A marked cell offers unmark instead of mark.
                Assert.Null(item("MENU_MARK_CELL"));
                click("MENU_UNMARK_CELL");
                Assert.False(Scene.Selection.SelectedNode.checkStyle(Node.STYLE_MARKED));

                // back to the table, the page, and then the screen closes
                form.LeftMenu.PerformClick();
                // The left menu steps back from the row to the table, Escape from the table to the
                // page, whose path is empty.
                Assert.Equal("f", Scene.ScenePath.Substring(0, 1));
                key(Keys.Escape);
                Assert.Equal("", Scene.ScenePath);
                Assert.True(form.Visible);
                SceneManager manager = h.App.Shown.peek();
                form.LeftMenu.PerformClick();
                Assert.False(form.Visible);
                // Leaving the page closes the screen and pops its scene manager.
                Assert.NotSame(manager, h.App.Shown.peek());
            });
        }

        [Fact]
        public void DrillDownAndUpOpenTheLevelsOfTheCell()
        {
            run(() =>
            {
                open(REGIONS);
                cell("North");
                click("MENU_DRILL_DOWN");
                // Drilling down opens the drilled render on a new screen and hides this one.
                Assert.False(form.Visible);
                string text = ClientHarness.text(Scene);
                Assert.Contains("|Oslo|", text);
                // Drilling into North shows its cities and no other region.
                Assert.DoesNotContain("|South|", text);

                show();
                cell("Oslo");
                click("MENU_DRILL_UP");
                text = ClientHarness.text(Scene);
                Assert.Contains("|South|", text);
                // Drilling up from Oslo shows the regions again instead of the cities.
                Assert.DoesNotContain("|Oslo|", text);
                Assert.Empty(h.App.Errors);
            });
        }

        [Fact]
        public void DrillThroughRunsTheTargetChosenAndAFailedDrillShowsItsError()
        {
            run(() =>
            {
                open(REGIONS);
                cell("North");
                click("MENU_DRILL_DOWN");
                show();
                cell("Oslo");
                click("MENU_DRILL_DOWN");
                show();
                // Two drills down reach the product level, where the cell has drill-through
                // targets.
                cell("Bikes");
                string[] labels = null;
                click<GotoPageForm>("MENU_DRILL_THROUGH", targets =>
                {
                    ListBox list = control<ListBox>(targets);
                    labels = new string[] { (string) list.Items[0], (string) list.Items[1] };
                    list.SelectedIndex = 1;
                    targets.Menu.MenuItems[0].PerformClick();
                });
                // The dialog lists the targets in this order; index 1 runs the summary.
                Assert.Equal(new string[] { "Orders by product", "Quarterly summary" }, labels);
                Assert.Equal("Quarterly summary", h.App.Shown.peek().Render.Meta.label);
                Assert.Empty(h.App.Errors);

                // back from the target, the server gone
                SceneForm products = form;
                // The target's screen is shown and left by its left menu, which returns to the
                // products screen kept before it.
                show();
                form.LeftMenu.PerformClick();
                form = products;
                // With the server stopped, running the first target fails, and the error's details
                // command must be offered.
                h.Server.Dispose();
                click<GotoPageForm>("MENU_DRILL_THROUGH", targets => targets.Menu.MenuItems[0].PerformClick());
                click("MENU_ERROR_DETAILS");
                // The failure is recorded once, as a CMException.
                Assert.IsType<CMException>(Assert.Single(h.App.Errors));
            });
        }

        [Fact]
        public void DrillUpAfterADrillThroughWhosePagesWereTurnedLeavesFromTheScreenShown()
        {
            run(() =>
            {
                open(REGIONS);
                cell("West");
                click("MENU_DRILL_DOWN");
                show();
                cell("Dublin");
                click("MENU_DRILL_DOWN");
                show();
                SceneForm products = form;
                cell("Bikes");
                // Orders by product asks for parameters, so an empty set of answers is queued
                // before the drill through runs it.
                h.Prompter.answer(new Dictionary<string, object>());
                click<GotoPageForm>("MENU_DRILL_THROUGH", targets => targets.Menu.MenuItems[0].PerformClick());
                Assert.Equal("Orders by product", h.App.Shown.peek().Render.Meta.label);
                show();
                // Each page turn opens a new screen, so show follows each one before leaving the
                // target.
                click("MENU_PAGE_NEXT");
                show();
                click("MENU_PAGE_PREV");
                show();
                form.LeftMenu.PerformClick();

                form = products;
                // Drilling up on the products screen kept from before must work after the target's
                // screens were opened and left.
                click("MENU_DRILL_UP");
                Assert.Empty(h.App.Errors);
                string text = ClientHarness.text(Scene);
                Assert.Contains("|Dublin|", text);
                Assert.DoesNotContain("|Bikes|", text);
            });
        }

        [Fact]
        public void FindSelectsTheFirstMatchAndFindNextTheOthers()
        {
            run(() =>
            {
                open(TICKETS);
                click<FindForm>("MENU_FIND", find =>
                {
                    control<TextBox>(find).Text = "high";
                    find.Menu.MenuItems[0].PerformClick();
                });
                // "high" first matches the prompt line at the top of the page.
                Assert.Equal("Priority: High, Medium, Low|", Selected);
                click("MENU_FINDNEXT");
                Assert.StartsWith("Team|Ticket|", Selected);
                click("MENU_FINDNEXT");
                // After the table row, find next comes back to the first match.
                Assert.Equal("Priority: High, Medium, Low|", Selected);
                // the screen has taken back the keys from the dialog
                idle();
                // Once the dialog has closed and idle has run, the screen holds the focus again.
                Assert.True(form.Focused);
            });
        }

        [Fact]
        public void SearchStartsFromTheSelectionAndRunsTheReportFound()
        {
            run(() =>
            {
                open(TICKETS);
                key(Keys.Down);
                string term = null;
                click<SearchForm>("MENU_SEARCH", search =>
                {
                    TextBox text = control<TextBox>(search);
                    // The search box starts with the text of the node selected by the Down key.
                    term = text.Text;
                    text.Text = "summary";
                    // The first menu item searches; the second runs the result selected in the
                    // list.
                    search.Menu.MenuItems[0].PerformClick();
                    control<ListBox>(search).SelectedIndex = 0;
                    search.Menu.MenuItems[1].PerformClick();
                });
                Assert.Equal("Priority: High, Medium, Low", term);
                Assert.Equal("Quarterly summary", h.App.Shown.peek().Render.Meta.label);
            });
        }

        [Fact]
        public void HelpListsTheKeys()
        {
            run(() =>
            {
                open(SUMMARY);
                string help = null;
                click<HtmlForm>("MENU_HELP", page =>
                {
                    // The help page's text is read from its text box before its first menu item
                    // closes it.
                    help = control<TextBox>(page).Text;
                    page.Menu.MenuItems[0].PerformClick();
                });
                Assert.Contains(h.Resources.loadString("HELP_NAVIGATE_9"), help);
                // The section on other keys starts on a new line.
                Assert.Contains("\n" + h.Resources.loadString("HELP_OTHER_INTRO"), help);
                Assert.Contains(h.Resources.loadString("HELP_OTHER_5"), help);
            });
        }
    }
}
