namespace com.prirevia.mobile.vm
{
	/// <summary>
	/// provides an interface for devices to handle certain event handling actions.
	/// </summary>
	public interface IMouseHandler
	{
			/// <summary>
			/// The mouse value identifies the action at the point x, y.
			/// </summary>
			void sendMouse(int mouse, int x, int y);
	}

}
