using System;
using System.Windows.Forms;

using com.prirevia.mobile.common;
using com.prirevia.mobile.client;
using com.prirevia.mobile.client.tasks;
using com.prirevia.mobile.event_Renamed;
using com.prirevia.mobile.model.data;
using com.prirevia.mobile.task;

namespace com.prirevia.mobile.winmo.ui
{
    /// <summary>
    /// Searches the server's reports for a term and lists what it finds; Run report runs the
    /// chosen report through the controller.
    /// </summary>
    public class SearchForm : VLayoutForm
    {
        private MobileServiceProxy mobileServiceProxy;
        private IEventManager eventManager;
        private IResourceManager resourceManager;
        private IMonitorableTaskRunner taskRunner;
        private IClientApplication clientApplication;
        private Controller controller;

        private TextBox termField;
        private Label resultLabel;
        private ListBox results;
        private MenuItem runReport;
        /// <summary>
        /// Starts empty so that the bounds check in OnClickRunReport holds before any search.
        /// </summary>
        private Report[] reports = new Report[0];

        public SearchForm(string searchText, MobileServiceProxy mobileServiceProxy, IEventManager eventManager, IResourceManager resourceManager, IMonitorableTaskRunner taskRunner, IClientApplication clientApplication, Controller controller)
        {
            this.mobileServiceProxy = mobileServiceProxy;
            this.eventManager = eventManager;
            this.resourceManager = resourceManager;
            this.taskRunner = taskRunner;
            this.clientApplication = clientApplication;
            this.controller = controller;

            this.Text = resourceManager.loadString("SEARCH_TITLE");
            this.Menu = new MainMenu();

            MenuItem search = new MenuItem();
            search.Text = resourceManager.loadString("SEARCH_SEARCH");
            search.Click += new EventHandler(this.OnClickSearch);
            Menu.MenuItems.Add(search);

            runReport = new MenuItem();
            runReport.Text = resourceManager.loadString("SEARCH_MENU_RUN_REPORT");
            runReport.Click += new EventHandler(this.OnClickRunReport);
            // Stays disabled until a search returns at least one report.
            runReport.Enabled = false;
            Menu.MenuItems.Add(runReport);

            MenuItem close = new MenuItem();
            close.Text = resourceManager.loadString("MENU_CLOSE");
            close.Click += new EventHandler(this.OnClickClose);
            Menu.MenuItems.Add(close);

            Label label = new Label();
            label.Text = resourceManager.loadString("SEARCH_ENTER_A_SEARCH_TERM");
            Add(label);

            termField = new TextBox();
            termField.Text = searchText;
            Add(termField);

            // Laid out with the message it may show, so that it has room for it once a search
            // finds nothing.
            resultLabel = new Label();
            resultLabel.Text = resourceManager.loadString("SEARCH_NOREPORTSFOUND");
            Add(resultLabel);
            resultLabel.Text = "";

            results = new ListBox();
            // Half the client height as it is when the form is built.
            results.Height = this.ClientSize.Height / 2;
            // A double-click runs the report through the same handler, so the same index check
            // guards it.
            results.DoubleClick += new EventHandler(this.OnClickRunReport);
            Add(results);
        }

        /// <summary>
        /// Runs the search under the wait dialog and lists the reports found by label.
        /// </summary>
        private void OnClickSearch(Object sender, EventArgs args)
        {
            // An empty term sends no search.
            if (termField.Text.Length == 0)
                return;
            try
            {
                // When the task throws, the exception is reported and the earlier reports and list
                // stay as they were.
                reports = (Report[]) taskRunner.run(new SearchReportTask(mobileServiceProxy, eventManager, termField.Text));
            }
            catch (Exception e)
            {
                clientApplication.onException("search", e);
                return;
            }
            // The list is rebuilt in the order of reports, so a list index is also an index into
            // reports.
            results.Items.Clear();
            for (int i = 0; i < reports.Length; i++)
            {
                results.Items.Add(reports[i].label);
            }
            resultLabel.Text = reports.Length == 0 ? resourceManager.loadString("SEARCH_NOREPORTSFOUND") : "";
            // The first report is selected so that Run report works without picking one.
            if (reports.Length > 0)
                results.SelectedIndex = 0;
            runReport.Enabled = reports.Length > 0;
        }

        /// <summary>
        /// Closes the search and runs the chosen report by its path.
        /// </summary>
        private void OnClickRunReport(Object sender, EventArgs args)
        {
            int index = results.SelectedIndex;
            // With no selection, SelectedIndex is -1 and nothing runs.
            if (index < 0 || index >= reports.Length)
                return;
            // The form closes first, so an error from running the report is reported after the
            // search has gone.
            this.Close();
            try
            {
                controller.runReport(resourceManager, reports[index].cmPath);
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
    }
}
