namespace com.prirevia.mobile.event_Renamed
{

	/// <summary>
	/// Defines an interface for working with a manager that sends
	/// and receives event.
	/// 
	/// @date: 02/28/2004
	/// </summary>
	public interface IEventManager
	{
		/// <summary>
		/// Delivers the event to every added listener.
		/// </summary>
		void postEvent(IEvent event_Renamed);

		void addEventListener(IEventListener listener);
	}
}
