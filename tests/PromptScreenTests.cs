/*
 * Runs whole reports through the client's real prompt screens. A Screens object queues steps, each
 * tied to a form type and an optional readiness check. Every 50 ms a timer posts a tick to the
 * test thread, and the tick applies the next step to the most recently shown form that is still
 * open. The report runs on a worker thread while the test thread pumps messages, so modal prompt
 * forms open and close as they would for a user. When a run ends, its answers and rows are read
 * from the text of the render shown. A step that throws, or the 30-second deadline passing,
 * cancels every open form and makes run rethrow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using com.prirevia.mobile.winmo.ui;
using Xunit;

namespace com.prirevia.mobile.tests
{
    /// <summary>
    /// Reports of the stand-in server run with their prompts answered on the program's own prompt
    /// screens: the PromptPrompter that Program.cs makes shows PromptController's forms, and the
    /// test's steps act on each form as it comes up, as a user would.
    /// </summary>
    public class PromptScreenTests
    {
        /// <summary>
        /// Server report paths whose prompts the tests answer.
        /// </summary>
        private const string TICKETS = "/Service/Support tickets", ORDERS = "/Sales/Orders by product";

        [Fact]
        public void ATextAndAMultiSelectListFilterTheRows()
        {
            using (Screens s = new Screens())
            {
                // Steps run in queue order, so the chain lists the forms in the order they come
                // up: each answer opens one prompt's page and presses its OK, then ok presses OK
                // on the prompt list.
                s.answer("Team", page => control<TextBox>(page).Text = "Desk").answer("Priority", page => check(page, "High", "Low")).ok();
                string text = s.run(TICKETS);
                // Each assert includes the | around a value, so it matches a whole cell. For
                // example, the T-201 check cannot be met by a longer id that contains those
                // characters.
                Assert.Contains("Team: Desk|", text);
                Assert.Contains("Priority: High, Low|", text);
                Assert.Contains("|T-201|", text);
                Assert.DoesNotContain("|T-203|", text);
                Assert.DoesNotContain("|T-204|", text);
            }
        }

        [Fact]
        public void ADateTimeRangeAndAnIntervalAreSentAsSet()
        {
            using (Screens s = new Screens())
            {
                // The page has four pickers: the start's date and time, then the end's. The text
                // below expects them sent as one range from start to end.
                s.answer("Opened", page =>
                {
                    // the date and the time of the start, then of the end
                    control<DateTimePicker>(page, 0).Value = new DateTime(2024, 2, 5);
                    control<DateTimePicker>(page, 1).Value = new DateTime(2024, 2, 5, 0, 0, 0);
                    control<DateTimePicker>(page, 2).Value = new DateTime(2024, 2, 9);
                    control<DateTimePicker>(page, 3).Value = new DateTime(2024, 2, 9, 12, 0, 0);
                }).answer("Handling", page =>
                {
                    // The page's first NumericUpDown keeps its value. The second and third get 1
                    // and 30, which come back as an interval of one hour and thirty minutes.
                    control<NumericUpDown>(page, 1).Text = "1";
                    control<NumericUpDown>(page, 2).Text = "30";
                }).answer("Priority", page => check(page, "High")).ok();
                string text = s.run(TICKETS);
                Assert.Contains("Opened: 2024-02-05T00:00:00 to 2024-02-09T12:00:00|", text);
                Assert.Contains("Handling: P0DT1H30M0.000S|", text);
                Assert.Contains("|T-205|", text);
                Assert.DoesNotContain("|T-210|", text);
                Assert.DoesNotContain("|T-201|", text);
            }
        }

        [Fact]
        public void ASearchAndSelectAndASingleSelectListFilterTheOrders()
        {
            using (Screens s = new Screens())
            {
                // searchProduct queues both the search and the pick from its results, ahead of the
                // Region page.
                searchProduct(s, "ke", "Bikes").answer("Region", page =>
                {
                    ListViewItem west = control<ListView>(page).Items.Cast<ListViewItem>().First(row => row.Text == "West");
                    west.Selected = west.Focused = true;
                }).ok();
                string text = s.run(ORDERS);
                Assert.Contains("Product: Bikes|", text);
                Assert.Contains("Region: West|", text);
                Assert.Contains("|SO-1010|", text);
                Assert.DoesNotContain("|SO-1002|", text);
                Assert.DoesNotContain("|SO-1004|", text);
            }
        }

        [Fact]
        public void ARefusedValueIsFixedOnItsPageAndAMissingRequiredOneReopensTheForm()
        {
            using (Screens s = new Screens())
            {
                string refusal = null;
                // Text that is not a number is refused when the answer's OK is pressed, and the
                // next step acts on the validation form that appears.
                s.answer("Units", page => control<TextBox>(page, 0).Text = "many")
                    .on<PromptValidationError>(error =>
                    {
                        // The error form's text box holds the localized refusal, kept here for the
                        // assert after the run. Its second menu item leads back to the page, which
                        // the following step fills in again.
                        refusal = control<TextBox>(error).Text;
                        error.Menu.MenuItems[1].PerformClick();
                    })
                    .on<ControlForm>(page =>
                    {
                        // Back on the page, both boxes get numbers, which the run echoes as a
                        // range from 10 to 12.
                        control<TextBox>(page, 0).Text = "10";
                        control<TextBox>(page, 1).Text = "12";
                        menu(page, "OK");
                    })
                    .ok()
                    .on<Form>(box => box.Close(), box => box.GetType().Name == "MessageBoxForm");
                searchProduct(s, "light", "Lights").ok();
                string text = s.run(ORDERS);
                Assert.Equal("MOB-ERR-1401 The value of Units must be a number.", refusal);
                Assert.Contains("Units: 10 to 12|", text);
                Assert.Contains("|SO-1022|", text);
                Assert.DoesNotContain("|SO-1016|", text);
            }
        }

        [Fact]
        public void ATreeIsBrowsedThroughTheServerAndASavedSignonIsChosen()
        {
            using (Screens s = new Screens())
            {
                // Expanding the first node has its children fetched through the server. OK is not
                // pressed yet, and the next step waits until the children have arrived before
                // choosing one.
                s.answer("Region", page => control<TreeView>(page).Nodes[0].Expand(), false)
                    .on<ControlForm>(page =>
                    {
                        TreeView tree = control<TreeView>(page);
                        tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == "Bergen");
                        menu(page, "OK");
                    }, page => control<TreeView>(page).Nodes[0].Nodes[0].Text == "Oslo")
                    .answer("Warehouse", page => control<ListView>(page).Items[1].Focused = true).ok();
                string text = s.run("/Service/Nearby stores");
                Assert.Contains("Region: North/Bergen|", text);
                Assert.Contains("|North|62|", text);
            }
        }

        [Fact]
        public void LongAnswersAreSentInChunks()
        {
            using (Screens s = new Screens())
            {
                // 400 four-letter words joined by spaces make 1999 characters. The log check below
                // expects that answer to have been sent with at least one chunk request.
                string team = string.Join(" ", Enumerable.Repeat("Desk", 400));
                s.answer("Team", page => control<TextBox>(page).Text = team).answer("Priority", page => check(page, "Low")).ok();
                Assert.Contains("Team: " + team + "|", s.run(TICKETS));
                // The server adds lines to Log while requests run, so the test reads the list
                // under a lock on it.
                lock (s.H.Server.Log)
                    Assert.Contains(s.H.Server.Log, line => line.Contains("op=" + common.CMUrlConstants.SERVLET_CHUNKREQUEST));
            }
        }

        [Fact]
        public void CancelAbandonsTheRun()
        {
            using (Screens s = new Screens())
            {
                // Cancel on the prompt list ends the prompting, and the asserts expect that
                // nothing is shown and no render is kept in the inbox.
                s.on<PromptForm>(form => menu(form, "Cancel"));
                s.run(TICKETS);
                Assert.Null(s.H.App.Shown);
                Assert.Empty(s.H.Inbox.AllRenders);
            }
        }

        /// <summary>
        /// Queues typing the search text and pressing Search without pressing OK. A later step
        /// selects the product and presses OK, but only once the results list has rows, since the
        /// results come back from the server some time after Search is pressed.
        /// </summary>
        private static Screens searchProduct(Screens s, string search, string product)
        {
            return s.answer("Product", page =>
            {
                control<TextBox>(page).Text = search;
                menu(page, "Search");
            }, false).on<ControlForm>(page =>
            {
                control<ListView>(page).Items.Cast<ListViewItem>().First(row => row.Text == product).Selected = true;
                menu(page, "OK");
            }, page => control<ListView>(page).Items.Count > 0);
        }

        /// <summary>The index-th control of the type on the form</summary>
        private static T control<T>(Control parent, int index = 0) where T : Control
        {
            // ElementAt throws when the form has fewer controls of that type. Inside a step, that
            // exception fails the run through attempt.
            return parent.Controls.OfType<T>().ElementAt(index);
        }

        private static void menu(Form form, string text)
        {
            // First throws when no menu item has that text.
            form.Menu.MenuItems.Cast<MenuItem>().First(item => item.Text == text).PerformClick();
        }

        private static void check(Form page, params string[] rows)
        {
            // Checks exactly the named rows and unchecks all the others, so checks made earlier do
            // not carry over.
            foreach (ListViewItem row in control<ListView>(page).Items)
                row.Checked = rows.Contains(row.Text);
        }

        /// <summary>
        /// The harness's client with the program's PromptPrompter, made on the test's thread,
        /// which pumps messages while a report runs on another, as the program's main thread does
        /// while its tasks run. Steps queued with on() run on it in turn, each on the form last
        /// shown once it is of the step's type and ready; a step that opens a modal form returns
        /// when that form closes, the later steps running meanwhile.
        /// </summary>
        private sealed class Screens : IDisposable
        {
            /// <summary>
            /// Created and signed in once for each Screens.
            /// </summary>
            public readonly ClientHarness H = new ClientHarness().logon();
            /// <summary>
            /// Each step holds the form type it waits for, a readiness check, and the action. Only
            /// the step at the head of the queue is ever tried.
            /// </summary>
            private readonly Queue<Tuple<Type, Func<Form, bool>, Action<Form>>> steps = new Queue<Tuple<Type, Func<Form, bool>, Action<Form>>>();
            /// <summary>
            /// Forms in the order they were first seen visible; the last one is treated as the top.
            /// </summary>
            private readonly List<Form> shown = new List<Form>();
            /// <summary>
            /// A bare control created on the test thread. It is used only as a BeginInvoke target,
            /// so timer callbacks run on that thread.
            /// </summary>
            private readonly Control invoker = new Control();
            /// <summary>
            /// The first exception a step threw; later ones do not replace it.
            /// </summary>
            private Exception failure;
            private DateTime deadline;
            /// <summary>
            /// Lets ticks that were posted before the run ended return without doing anything.
            /// </summary>
            private bool running;

            public Screens()
            {
                // the forms other tests left on the stack of open forms belong to no run of this one
                ((Stack<MobForm>) typeof(MobForm).GetField("stack", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
                // Reading Handle forces the window handle to be created now, on this thread.
                // BeginInvoke needs that handle and runs its delegate on the thread that created
                // it.
                IntPtr handle = invoker.Handle;
                H.Proxy.PromptPrompter = new PromptPrompter(H.Resources, H.Pool, H.Proxy);
            }

            public Screens on<T>(Action<T> act, Func<T, bool> when = null) where T : Form
            {
                // Wraps the typed action and check as delegates that take a Form. Before calling
                // them, tick checks the form's type with IsInstanceOfType, so the casts succeed.
                steps.Enqueue(Tuple.Create(typeof(T), (Func<Form, bool>) (f => when == null || when((T) f)), (Action<Form>) (f => act((T) f))));
                return this;
            }

            /// <summary>Opens the prompt's page from the prompt list, then acts on the page and presses its OK</summary>
            public Screens answer(string prompt, Action<ControlForm> set, bool pressOK = true)
            {
                // the list is bound a row at a time, as the rows are made
                Func<PromptForm, int> row = form => ((PromptItem[]) control<PromptList>(form).DataSource ?? new PromptItem[0]).ToList().FindIndex(item => item.Prompt.Name == prompt);
                // row returns the prompt's index among the list's bound items. While the list is
                // not yet bound, DataSource is null and row returns -1. The step waits until the
                // index is found.
                return on<PromptForm>(form =>
                {
                    PromptList list = control<PromptList>(form);
                    list.SelectedIndex = row(form);
                    // Enter is sent through the protected OnKeyPress, called by reflection, which
                    // opens the selected prompt's page.
                    typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(list, new object[] { new KeyPressEventArgs('\r') });
                }, form => row(form) >= 0).on<ControlForm>(page =>
                {
                    set(page);
                    // With pressOK set to false, the caller can queue more steps on the same page
                    // before OK is pressed.
                    if (pressOK)
                        menu(page, "OK");
                });
            }

            public Screens ok()
            {
                return on<PromptForm>(form => menu(form, "OK"));
            }

            /// <summary>Runs the report as the portal and search screens do, and returns the texts of the render shown</summary>
            public string run(string report)
            {
                // One 30-second deadline covers every step of the run, and tick enforces it.
                deadline = DateTime.Now.AddSeconds(30);
                Exception error = null;
                Thread task = new Thread(() =>
                {
                    try
                    {
                        H.run(report);
                    }
                    catch (Exception e)
                    {
                        // The run's exception is kept and rethrown on the test thread once the
                        // worker ends.
                        error = e;
                    }
                });
                // ticks come as messages, so that they come within the modal forms' loops too
                running = true;
                // A pool thread fires every 50 ms and only posts tick, so each step runs on the
                // test thread, even inside a modal form's message loop.
                System.Threading.Timer timer = new System.Threading.Timer(state => invoker.BeginInvoke((MethodInvoker) tick), null, 50, 50);
                task.Start();
                // Joins in 20 ms slices and pumps messages between them, so the posted ticks are
                // processed while the worker runs.
                while (!task.Join(20))
                    Application.DoEvents();
                // Disposing with a wait handle signals once the timer has stopped and any callback
                // in progress has finished. Ticks already posted then find running cleared and
                // return when the DoEvents below processes them.
                ManualResetEvent stopped = new ManualResetEvent(false);
                timer.Dispose(stopped);
                stopped.WaitOne();
                running = false;
                Application.DoEvents();
                // When both exist, the step's failure is used as the inner exception.
                if (failure != null || error != null)
                    throw new Exception("the run failed", failure ?? error);
                // Steps left over mean that a form the test expected never came up.
                Assert.Empty(steps);
                // Returns empty text when nothing was shown, as after Cancel.
                return H.Shown == null ? "" : ClientHarness.text(H.Shown);
            }

            private void tick()
            {
                if (!running)
                    return;
                // Closed or hidden forms are dropped and newly visible ones appended, so the last
                // entry is the latest shown form that is still open. Forms of another thread
                // (InvokeRequired) are left out, because steps act from this thread.
                shown.RemoveAll(f => f.IsDisposed || !f.Visible);
                shown.AddRange(Application.OpenForms.Cast<Form>().Where(f => f.Visible && !f.InvokeRequired && !shown.Contains(f)).ToList());
                if (shown.Count == 0)
                    return;
                Form top = shown[shown.Count - 1];
                attempt(() =>
                {
                    // Checked before the head step, so a form that no step matches fails at the
                    // deadline instead of hanging. The message names the top form and the type
                    // being waited for.
                    if (DateTime.Now > deadline)
                        throw new TimeoutException("no step for " + top.GetType().Name + (steps.Count == 0 ? "" : " while waiting for " + steps.Peek().Item1.Name));
                    // The head step keeps waiting while the top form has another type or is not
                    // ready, and later steps are not tried meanwhile.
                    if (steps.Count == 0 || !steps.Peek().Item1.IsInstanceOfType(top) || !steps.Peek().Item2(top))
                        return;
                    // The step is dequeued before it runs. If it opens a modal form and blocks
                    // there, ticks arriving inside that form's loop can run the following steps.
                    steps.Dequeue().Item3(top);
                });
            }

            private void attempt(Action action)
            {
                try
                {
                    action();
                }
                catch (Exception x)
                {
                    // what is left open is cancelled, which abandons the prompting
                    failure = failure ?? x;
                    // Clearing the queue stops any further steps. Forms are cancelled from the top
                    // down, so each modal loop returns Cancel to whatever opened it.
                    steps.Clear();
                    foreach (Form f in shown.ToArray().Reverse())
                    {
                        f.DialogResult = DialogResult.Cancel;
                        f.Close();
                    }
                }
            }

            public void Dispose()
            {
                invoker.Dispose();
                H.Dispose();
            }
        }
    }
}
