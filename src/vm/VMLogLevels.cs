namespace com.prirevia.mobile.vm
{
	/// <summary>
	/// Severity names; the same four severities as VM's.
	/// </summary>
	public class VMLogLevels
	{
		/// <summary>
		/// The prompts and answers exchanged with the server.
		/// </summary>
		public const int PROMPTHANDLER = VM.SEVERITY_DEBUG;
		public const int ERROR = VM.SEVERITY_ERROR;
	}

	public struct VMLogger_Fields
	{
		public const int WARN = VM.SEVERITY_WARNING;
		public const int FATAL = VM.SEVERITY_ERROR;
	}
}
