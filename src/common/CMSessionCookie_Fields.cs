namespace com.prirevia.mobile.common
{
	/// <summary>
	/// The session cookie's name and the names and values of its properties.
	/// </summary>
	public struct CMSessionCookie_Fields
	{
		public const string COOKIE_NAME = "mobsession";

		public const string USER_NAME = "username";
		public const string USER_ID = "userid";
		public const string DISPLAY_NAME = "displayname";
		public const string DEVICEID = "deviceid";
		public const string PLATFORM = "platform";
		public const string DASHBOARD_ID = "dashboard";
		/// <summary>
		/// The services the server offers, e.g. "S2,LOCATION"; looked up by substring.
		/// </summary>
		public const string AVAILABLE_SERVICE_MONIKERS = "services";
		public const string EFFECTIVE_SYNC_METHOD = "syncmethod";

		public const string LOCATION = "LOCATION";

		public const string PLATFORM_WM = "WM";
		public const string PLATFORM_RIM = "RIM";

		public const string SYNC_METHOD_NONE = "NONE";
		public const string SYNC_METHOD_S2 = "S2";
		/// <summary>
		/// Contains SYNC_METHOD_S2: a client or mode that allows manual S2 sync allows S2.
		/// </summary>
		public const string SYNC_METHOD_MANUAL_S2 = "MANUAL_S2";
	}
}
