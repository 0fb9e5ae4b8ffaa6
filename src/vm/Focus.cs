namespace com.prirevia.mobile.vm
{
	/// <summary>
	/// The ways a table can be focused.
	/// </summary>
	public class Focus
	{
		public const int ROW = VM.FOCUS_ROW;
		public const int COLUMN = VM.FOCUS_COLUMN;
	}
}
