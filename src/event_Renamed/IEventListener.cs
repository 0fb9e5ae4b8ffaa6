namespace com.prirevia.mobile.event_Renamed
{
	/// <summary>
	/// Responds to events passed by instances of IEvent.
	/// 
	/// @date: 02/28/2004
	/// </summary>
	public interface IEventListener
	{
		/// <summary>
		/// Called once for each event posted to a manager the listener is registered with.
		/// </summary>
		void onEvent(IEvent event_Renamed);
	}
}
