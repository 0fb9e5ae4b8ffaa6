namespace com.prirevia.mobile.task
{
	/// <summary>
	/// An interface for a class that can run a monitorable background task,
	/// and potentially includes error handling (lacking in WorkerThread)
	/// and support for monitoring and, in theory, cancelling the task.
	/// 
	/// </summary>
	public interface IMonitorableTaskRunner
	{
			/// <summary>
			/// Returns the value the task's run produced.
			/// </summary>
			object run(IMonitorableTask task);
	}
}
