/*
 * Runs a report search for one keyword through the service proxy, passing the task monitor along.
 * It then posts the resulting array as a search-done event on the event manager and also returns
 * it. The three ID properties return fixed string keys.
 */
using System;
using com.prirevia.mobile.common;
using com.prirevia.mobile.event_Renamed;
using com.prirevia.mobile.model.data;
using com.prirevia.mobile.task;
using com.prirevia.mobile.vm;

namespace com.prirevia.mobile.client.tasks {
    public class SearchReportTask : IMonitorableTask {
        /// <summary>
        /// Used only as the logging category for the VM log checks in run.
        /// </summary>
        private static readonly System.Type CLASS = typeof(SearchReportTask);

        private MobileServiceProxy serverManager;
        private IEventManager eventManager;

        private String keyword;
        public virtual String InitialText1ID { get { return "SEARCH_1"; } }
        public virtual String InitialText2ID { get { return "SEARCH_2"; } }
        public virtual String InitialButtonTextID { get { return "SEARCH_BUTTON"; } }

        public SearchReportTask(MobileServiceProxy serverManager, IEventManager eventManager, String keyword) {
            this.serverManager = serverManager;
            this.eventManager = eventManager;
            this.keyword = keyword;
        }

        public virtual Object run(ITaskMonitor taskMonitor) {
            if (VM.wouldLog(CLASS, VM.INFO)) VM.log(CLASS, VM.INFO, "searching reports...");
            Report[] reports = serverManager.search(keyword, taskMonitor);
            if (VM.wouldLog(CLASS, VM.INFO)) VM.log(CLASS, VM.INFO, "search " + reports.Length + " reports(s)");
            // The event is posted before run returns, with this task as the source and the same
            // array as the payload.
            this.eventManager.postEvent(new Event(this, IEvent_Fields.CODE_SEARCH_DONE, reports));
            return reports;
        }
    }
}
