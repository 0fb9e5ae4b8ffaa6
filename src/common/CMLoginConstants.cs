namespace com.prirevia.mobile.common
{
	using VMOptions = com.prirevia.mobile.vm.VMOptions;

	/// <summary>
	/// The choices of the location options, as VMOptions stores them.
	/// </summary>
	public class CMLoginConstants
	{
		public const int USE_LOCATION_NEVER = VMOptions.LOCATION_USE_NEVER;
		public const int USE_LOCATION_ASK = VMOptions.LOCATION_ASK;
		public const int USE_LOCATION_ALWAYS = VMOptions.LOCATION_USE_ALWAYS;
		public const int GPS_ALWAYS_ON_NEVER = VMOptions.GPS_ALWAYS_ON_NEVER;
		public const int GPS_ALWAYS_ON_ASK = VMOptions.GPS_ALWAYS_ON_ASK;
		public const int GPS_ALWAYS_ON_ALWAYS = VMOptions.GPS_ALWAYS_ON_ALWAYS;
	}
}
