namespace com.prirevia.mobile.task
{
	/// <summary>
	/// Thrown when the user cancels the task that was running; not an error.
	/// </summary>
	public class CancellationException : System.Exception
	{
		public CancellationException() : base("cancelled")
		{
		}
	}
}
