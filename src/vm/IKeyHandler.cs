namespace com.prirevia.mobile.vm
{
	/// <summary>
	/// provides an interface for devices to handle certain event handling actions.
	/// </summary>
	public interface IKeyHandler
	{
			/// <summary>
			/// Returns true if the key was handled.
			/// </summary>
			bool sendKey(int key, int flags);
	}

}
