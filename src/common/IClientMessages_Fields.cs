namespace com.prirevia.mobile.common
{
	using VM = com.prirevia.mobile.vm.VM;

	/// <summary>
	/// Image types by the names of the client messages; the same values as VM's IMAGE_*.
	/// </summary>
	public struct IClientMessages_Fields
	{
		public const int QE_IMPUT_IMAGE_INVALID = VM.IMAGE_NULL;
		public const int QE_IMPUT_IMAGE_PNG = VM.IMAGE_PNG;
		public const int QE_IMPUT_IMAGE_JPEG = VM.IMAGE_JPEG;
		public const int QE_IMPUT_IMAGE_HTML = VM.IMAGE_HTML;
	}

	/// <summary>
	/// Error codes of the command results.
	/// </summary>
	public struct CMCommandExceptionInfo_Fields
	{
		public const int MESSAGE_NO_OUTPUT_AVAILABLE = CMErrors.ERROR_FAILED_TO_PAINT_SCENE;
	}
}
