using System;

using com.prirevia.mobile.common;

namespace com.prirevia.mobile.winmo.core
{
	/// <summary>
    /// Used to format dates, times, currency, and anything else that requires
    /// locale recognition.
    /// </summary>
	class LocaleFormatter : ILocaleFormatter
	{
		/// <summary>
		/// There are 10,000 DateTime ticks of 100 ns in one millisecond.
		/// </summary>
		private const long MILLIS_TO_100_NANOSECONDS	 =	  10000L;
		/// <summary>
		/// This is the DateTime tick count at the Unix epoch, 1970-01-01 UTC.
		/// </summary>
		private const long MILLIS_TO_DOTNET_OFFSET       =	621355968000000000L;

		/// <summary>
		/// millis counts milliseconds since the Unix epoch.
		/// </summary>
		public String formatDateLong(long millis)
		{
			System.DateTime dt = new System.DateTime(MILLIS_TO_DOTNET_OFFSET + millis * MILLIS_TO_100_NANOSECONDS);
			
			return dt.ToLongDateString();
		}

		public String formatTime(long millis) 
		{
			// No epoch offset is added here, so millis is read as a span from midnight. For
			// example, 3,600,000 is one hour past midnight.
			System.DateTime dt = new System.DateTime(millis * MILLIS_TO_100_NANOSECONDS);

			return dt.ToShortTimeString();
		}

	}
}
