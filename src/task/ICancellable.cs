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

	public struct ICancellable_Fields
	{
		/// <summary>
		/// Cancels nothing; stands where no work is running.
		/// </summary>
		public static readonly ICancellable NULL = new AnonymousClassICancellable();
	}

	public class AnonymousClassICancellable : ICancellable
	{
		public virtual void cancel()
		{
		}
	}
}
