namespace com.prirevia.mobile.common
{

	/// <summary>
	/// Helpers to convert times in milliseconds to date and time strings.
	/// </summary>
	public interface ILocaleFormatter
	{
		/// <summary>
		/// Input is milliseconds since the epoch.
		/// </summary>
		string formatDateLong(long millis);

		string formatTime(long millis);

	}

}
