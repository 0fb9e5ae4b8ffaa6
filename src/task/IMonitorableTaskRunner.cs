using System;

namespace com.prirevia.mobile.task
{
	
	/// <summary>	Interface that supports running a monitorable task. 
	/// An interface for a class that can run a monitorable background task,
	/// and potentially includes error handling (lacking in WorkerThread)
	/// and support for monitoring and, in theory, cancelling the task.
	/// 
	/// </summary>
	public interface IMonitorableTaskRunner
	{
		/// <summary>	Executes the the given task. 
		/// Returns the value the task's run produced.
		/// </summary>
		object run(IMonitorableTask task);
	}

	public struct IMonitorableTaskRunner_Fields
	{
		/// <summary>	A Null runner that does nothing. </summary>
		public static readonly IMonitorableTaskRunner NULL = new AnonymousClassIMonitorableTaskRunner();
	}

	/// <summary>
	/// This NULL runner still runs the task, passes it the null monitor, and returns its result.
	/// </summary>
	public class AnonymousClassIMonitorableTaskRunner : IMonitorableTaskRunner
	{
		public virtual System.Object run(IMonitorableTask task)
		{
			return task.run(ITaskMonitor_Fields.NULL);
		}
	}
}
