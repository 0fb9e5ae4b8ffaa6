namespace com.prirevia.mobile.task
{
	/// <summary>
	/// A running task within a UIFrame.
	/// </summary>
	public interface IMonitorableTask
	{
			string InitialText1ID {get;}
			
			string InitialText2ID {get;}
			
			string InitialButtonTextID {get;}

			/// <summary>
			/// Checks the monitor for cancellation and updates its progress lines.
			/// </summary>
			object run(ITaskMonitor taskMonitor);
	}
}
