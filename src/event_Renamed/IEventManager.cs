namespace com.prirevia.mobile.event_Renamed
{
	/// <summary>	Interface that posts and listens for events. 
	/// Defines an interface for working with a manager that sends
	/// and receives event.
	/// 
	/// @date: 02/28/2004
	/// </summary>
	public interface IEventManager
	{
		/// <summary>	Posts the given event to all event listeners. 
		/// Delivers the event to every added listener.
		/// </summary>
		void postEvent(IEvent event_Renamed);

		/// <summary>	Adds the given event listener. </summary>
		void addEventListener(IEventListener listener);
	}

	public struct IEventManager_Fields
	{
		/// <summary>	A null event manager interface that does nothing. </summary>
		public static readonly IEventManager NULL = new AnonymousClassIEventManager();
	}

	/// <summary>
	/// Events are dropped and listeners are never stored, so no listener added through this manager
	/// is ever called.
	/// </summary>
	public class AnonymousClassIEventManager : IEventManager
	{
		public virtual void postEvent(IEvent event_Renamed)
		{
		}
		public virtual void addEventListener(IEventListener listener)
		{
		}
	}
}
