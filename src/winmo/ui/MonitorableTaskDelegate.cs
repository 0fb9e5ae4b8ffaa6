/*
 * Matches IMonitorableTask.run: takes an ITaskMonitor and returns an object result.
 */
using com.prirevia.mobile.task;

namespace com.prirevia.mobile.winmo.ui
{
		public delegate object MonitorableTaskDelegate(ITaskMonitor taskMonitor);
}
