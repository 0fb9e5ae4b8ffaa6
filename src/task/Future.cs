namespace com.prirevia.mobile.task
{
	/// <summary>
	/// This interface is not-so unlike the Future interface in any myriad
	/// of places online, but it's a workaround for J2ME's missing
	/// definition.
	/// </summary>
	public interface Future
	{
		bool isDone();

		/// <summary>
		/// The result of the finished task; check isDone first.
		/// </summary>
		object get_Renamed();
	}
}
