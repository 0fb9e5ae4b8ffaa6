namespace com.prirevia.mobile.common
{
	using VM = com.prirevia.mobile.vm.VM;

	/// <summary>
	/// Severity names; the same four severities as VM's.
	/// </summary>
	public class LogLevel
	{
		public const int WARN = VM.SEVERITY_WARNING;
		public const int ERROR = VM.SEVERITY_ERROR;
	}

	public struct CMLogger_Fields
	{
		public const int INFO = VM.SEVERITY_INFORMATION;
		public const int ERROR = VM.SEVERITY_ERROR;
		public const int FAULT = VM.SEVERITY_WARNING;
	}
}
