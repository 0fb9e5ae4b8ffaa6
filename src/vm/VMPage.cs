namespace com.prirevia.mobile.vm
{
	/// <summary>
	/// The alignments of the nodes on a page.
	/// </summary>
	public class VMPage
	{
		public const int HORIZONTAL_ALIGN_UNKNOWN = VM.TEXTALIGN_UNSET;
		public const int HORIZONTAL_ALIGN_LEFT = VM.TEXTALIGN_LEFT;
		public const int HORIZONTAL_ALIGN_RIGHT = VM.TEXTALIGN_RIGHT;
		public const int HORIZONTAL_ALIGN_CENTER = VM.TEXTALIGN_CENTER;
		public const int VERTICAL_ALIGN_UNKNOWN = VM.TEXTVALIGN_UNSET;
		public const int VERTICAL_ALIGN_TOP = VM.TEXTVALIGN_TOP;
	}
}
