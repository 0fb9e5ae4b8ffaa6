namespace com.prirevia.mobile.vm
{
	/// <summary>
	/// Key codes (VM.KEY_*) under the names the key handlers give them.
	/// </summary>
	public class KeyConstants
	{
		public const int VM_KEY_LEFTARROW = VM.KEY_LEFT;
		public const int VM_KEY_RIGHTARROW = VM.KEY_RIGHT;
		public const int VM_KEY_UPARROW = VM.KEY_UP;
		public const int VM_KEY_DOWNARROW = VM.KEY_DOWN;
		public const int VM_KEY_TAB_NEXT = VM.KEY_NEXT;
		public const int VM_KEY_TAB_PREV = VM.KEY_PREV;
		public const int VM_KEY_HOME = VM.KEY_HOME;
		public const int VM_KEY_END = VM.KEY_END;
	}

	/// <summary>
	/// Mouse events (VM.MOUSE_*) under the names the mouse handlers give them.
	/// </summary>
	public class MouseConstants
	{
		public const int VM_MOUSE_DOWN = VM.MOUSE_DOWN;
		public const int VM_MOUSE_MOVE = VM.MOUSE_MOVE;
		public const int VM_MOUSE_UP = VM.MOUSE_UP;
	}
}
