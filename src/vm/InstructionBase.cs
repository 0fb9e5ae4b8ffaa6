namespace com.prirevia.mobile.vm
{
	/// <summary>
	/// Opcodes under the names the instruction classes give them.
	/// </summary>
	public class InstructionBase
	{
		public const int INSTRUCTION_HEADEREND = VM.INT_HEADER_END;
		public const int INSTRUCTION_TABLEEND = VM.INT_TABLE_END;
		public const int INSTRUCTION_TEXTALIGN = VM.INT_TEXT_ALIGN;
		public const int INSTRUCTION_SPOTINDEX = VM.INT_SPOT_INDEX;
	}
}
