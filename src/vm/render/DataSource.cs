namespace com.prirevia.mobile.vm.render
{
    /// <summary>The exec modes of the states that read a render's data rather than its layout</summary>
    ///
    public class DataSource
    {
	public const int XML_BUILD = VM.EXEC_BUILD;
	public const int XML_DRILL = VM.EXEC_DRILL_TARGET_INFO;
	public const int XML_DRILLUPDOWN = VM.EXEC_DRILL_UPDOWN_CONTEXT;
    }
}
