namespace com.prirevia.mobile.task
{
	/// <summary>
	/// An object that can be cancelled.
	/// </summary>
	public interface ICancellable
	{
		/// <summary>
		/// Requests that the ongoing work stop.
		/// </summary>
		void cancel();


	}

}
