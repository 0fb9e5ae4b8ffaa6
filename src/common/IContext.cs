namespace com.prirevia.mobile.common
{

	using IEventListener = com.prirevia.mobile.event_Renamed.IEventListener;

	/// <summary>
	/// Represents a collection/namespace of objects.
	/// 
	/// @date 2003-11-13 Opened up the addListener methed to take a listener type.
	/// Modified 2004-02-09
	/// </summary>
	public interface IContext
	{

		string Name
		{
			get;
		}

		/// <summary>
		/// The filter decides which entries produce notifications to the listener.
		/// </summary>
		void addListener(IEventListener l, IContextFilter filter);

		void removeListener(IEventListener l);

		/// <summary>
		/// When factory is true the instance is an IContextFactory that builds the real object on
		/// first lookup.
		/// </summary>
		void register(object key, object instance, bool factory);

		object get_Renamed(object key);

		bool contains(object key);

		/// <summary>
		/// Returns the removed instance.
		/// </summary>
		object unregister(object key);

		object[] keys();

		void unregisterAll();

	}

}
