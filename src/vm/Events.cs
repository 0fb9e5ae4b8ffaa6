using com.prirevia.mobile.event_Renamed;

namespace com.prirevia.mobile.vm
{
	/// <summary>
	/// The event codes (IEvent_Fields.CODE_*) the inbox posts and listens for.
	/// </summary>
	public class Events
	{
		public const int INBOX_INVALIDATED = IEvent_Fields.CODE_INBOX_NEEDS_REPAINT;
		public const int INBOX_FAVOURITES_CHANGED_MAYBE = IEvent_Fields.CODE_FAVOURITES_CHANGED;
		public const int INBOX_ITEM_MARKED_OPENED_MAYBE = IEvent_Fields.CODE_INBOX_VIEW_CHANGED;
		public const int OPTIONS_CHANGED = IEvent_Fields.CODE_OPTIONS_CHANGED;
	}

	/// <summary>
	/// Values of a render's metadata.
	/// </summary>
	public struct Model_Fields
	{
		public const int STATUS_NEW = 1;
		public const int SOURCE_MASK = com.prirevia.mobile.model.data.Render.SOURCE_CODE_MASK;
		/// <summary>The renders of a drill, which the inbox list leaves out</summary>
		public const int SOURCE_XDE_REPORTING = com.prirevia.mobile.model.data.Render.SOURCE_CODE_DRILLTHROUGH;
		public const int SOURCE_XDE_ANALYSIS = com.prirevia.mobile.model.data.Render.SOURCE_CODE_DRILL_UP_DOWN;
	}
}
