namespace com.prirevia.mobile.event_Renamed
{
	/// <summary>	Interface that posts and listens for events. </summary>
	public interface IEventManager
	{
		/// <summary>	Posts the given event to all event listeners. </summary>
		void postEvent(IEvent evt);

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
