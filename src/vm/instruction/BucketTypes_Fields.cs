namespace com.prirevia.mobile.vm.instruction
{
	/// <summary>
	/// The exec modes under the names of the passes over the code.
	/// </summary>
	public struct BucketTypes_Fields
	{
		public const int SCAN = VM.EXEC_SIZE;
		public const int BBOX = VM.EXEC_LAYOUT;
		public const int RENDERING = VM.EXEC_PAINT;
		public const int BOUND_QUERYEDIT = VM.EXEC_ZOOM_PAINT;
		public const int PARSE_DRILL_CONTEXT = VM.EXEC_DRILL_CONTEXT;
	}
}
