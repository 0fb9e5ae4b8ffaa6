namespace com.prirevia.mobile.event_Renamed
{

	/// <summary>
	/// Defines an event that can be sent between components in the system.
	/// Events are intended to be interpretable by heterogeneous or unrelated
	/// event managers.
	/// 
	/// @date: 02/28/2004
	/// </summary>
	public interface IEvent
	{
		object Source
		{
			get;
		}


		/// <summary>
		/// One of the IEvent_Fields codes; the meaning of Argument depends on it.
		/// </summary>
		int Code
		{
			get;
		}


		object Argument
		{
			get;
		}

	}

	public struct IEvent_Fields
	{
		/// <summary>
		/// Codes are matched by value and must stay unique; new codes go after the highest one in
		/// use.
		/// </summary>
		public const int CODE_NULL = 0;
		public const int CODE_FONT_CHANGE = 1;
		public const int CODE_PAGE_CHANGE = 2;
		public const int CODE_INBOX_LOADED = 3;
		public const int CODE_SEARCH_DONE = 4;
		public const int CODE_SYNCHRONIZING_STATE_CHANGED = 5;
		public const int CODE_CONNECTION_STATE_CHANGED = 6;
		public const int CODE_INBOX_VIEW_CHANGED = 7;
		public const int CODE_SETTINGS_CHANGED = 8;
		/// <summary>
		/// The context registration codes lack the CODE_ prefix but share the same numbering.
		/// </summary>
		public const int CONTEXT_UNREGISTERED = 9;
		public const int CODE_AUTHENTICATION_STATE_CHANGED = 10;
		public const int CODE_OPTIONS_CHANGED = 11;
		public const int CODE_INBOX_NEEDS_REPAINT = 12;
		public const int CONTEXT_REGISTERED = 13;
		public const int CODE_DETAIL = 14;
		public const int CODE_FIRST_SYNCHRONIZATION_STARTED = 15;
		public const int CODE_FAVOURITES_CHANGED = 16;
		public const int CODE_WELCOME_CHANGED = 17;
		public const int CODE_LOGIN = 18;
	}

}
