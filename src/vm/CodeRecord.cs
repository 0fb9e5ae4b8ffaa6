/*
 * One VM code record: address, opcode and two operands, with a field-by-field copy.
 */
namespace com.prirevia.mobile.vm
{
	public sealed class CodeRecord
	{
		public int address;
		public int opcode;
		public int p1;
		public int p2;

		public void copy(CodeRecord other)
		{
			address = other.address;
			opcode = other.opcode;
			p1 = other.p1;
			p2 = other.p2;
		}
	}
}
