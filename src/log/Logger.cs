namespace com.prirevia.mobile.log
{
	using VM = com.prirevia.mobile.vm.VM;

	/// <summary>
	/// Severity names; the same four severities as VM's.
	/// </summary>
	public class Logger
	{
		public const int DEBUG = VM.SEVERITY_DEBUG;
		public const int INFO = VM.SEVERITY_INFORMATION;
		public const int ERROR = VM.SEVERITY_ERROR;
	}
}
