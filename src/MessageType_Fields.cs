namespace com.prirevia.mobile
{
	using VM = com.prirevia.mobile.vm.VM;

	/// <summary>
	/// Severity names; the same four severities as VM's.
	/// </summary>
	public struct MessageType_Fields
	{
		public const int INFO = VM.SEVERITY_INFORMATION;
		public const int WARNING = VM.SEVERITY_WARNING;
	}
}
