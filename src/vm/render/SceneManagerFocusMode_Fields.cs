namespace com.prirevia.mobile.vm.render
{
    /// <summary>The focus modes of the scenes on the stack of a SceneManager</summary>
    ///
    public struct SceneManagerFocusMode_Fields
    {
	public const int SMFM_NONE = VM.FOCUS_NULL;
	public const int SMFM_ROW = VM.FOCUS_ROW;
	public const int SMFM_COLUMN = VM.FOCUS_COLUMN;
    }

    /// <summary>Directions and flags of the selection moves a SceneManager makes</summary>
    ///
    public struct ISelection_Fields
    {
	public const int TRAVERSE_FORWARD = 1;
	public const int FILTER_ANY = 0;
	public const int FILTER_INTERACTIVE = Selection.FLAG_INVALIDATE | Selection.FLAG_LIMIT_SCROLL;
    }

    /// <summary>The commands (VM.COMMAND_*) a SceneManager runs for a key</summary>
    ///
    public struct StandardCommand_Fields
    {
	public const long PREVPAGE = VM.COMMAND_PAGE_PREV;
	public const long NEXTPAGE = VM.COMMAND_PAGE_NEXT;
	public const long FOCUSOBJECT = VM.COMMAND_FOCUS_OBJECT;
	public const long FOCUSROW = VM.COMMAND_FOCUS_ROW;
	public const long FOCUSCOLUMN = VM.COMMAND_FOCUS_COLUMN;
	public const long MARKCELLS = VM.COMMAND_MARK_CELL;
	public const long UNMARKCELLS = VM.COMMAND_UNMARK_CELL;
	public const long ZOOMIN = VM.COMMAND_ZOOM_IN;
	public const long ZOOMOUT = VM.COMMAND_ZOOM_OUT;
    }

    /// <summary>The authentication states (VMOptions.AUTH_STATE_*) without a server to load from</summary>
    ///
    public struct MobileStatusConstants_Fields
    {
	public const int MOBILE_NOT_AUTHENTICATED = VMOptions.AUTH_STATE_NOT_AUTHENTICATED;
	public const int MOBILE_INVALID_SERVER = VMOptions.AUTH_STATE_DEMO;
    }
}
