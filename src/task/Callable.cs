namespace com.prirevia.mobile.task
{
	/// <summary>
	/// This interface is not-so unlike the Runnable interface in any myriad
	/// of places online, but it's a workaround for J2ME's missing
	/// definition.
	/// </summary>
	public interface Callable
	{
			/// <summary>
			/// Returns the task result, which may be null.
			/// </summary>
			object call();
	}

}
