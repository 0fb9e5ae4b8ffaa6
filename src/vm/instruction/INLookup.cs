namespace com.prirevia.mobile.vm.instruction
{

	/// <summary>
	/// Helper class for the instruction lookup
	/// <para>
	/// (and debugging it)
	/// </para>
	/// </summary>
	public sealed class INLookup
	{
		/// <summary>
		/// No arguments.
		/// </summary>
		public const int NONE = 0;
		/// <summary>
		/// First argument not present.
		/// </summary>
		public const int P1NONE = 0x01;
		/// <summary>
		/// First argument is a byte.
		/// </summary>
		public const int P1BYTE = 0x02;
		/// <summary>
		/// First argument is a 16-bit word.
		/// </summary>
		public const int P1SHORT = 0x04;
		/// <summary>
		/// First argument is a 32-bit int.
		/// </summary>
		public const int P1INT = 0x08;
		/// <summary>
		/// Second argument not present.
		/// </summary>
		public const int P2NONE = 0x10;
		/// <summary>
		/// Second argument is a byte.
		/// </summary>
		public const int P2BYTE = 0x20;
		/// <summary>
		/// Second argument is a 16-bit word.
		/// </summary>
		public const int P2SHORT = 0x40;
		/// <summary>
		/// Second argument is a 32-bit int.
		/// </summary>
		public const int P2INT = 0x80;

		/// <summary>
		/// Return a mask indicating how many arguments this instruction takes.
		/// </summary>
		public static int getArgs(int opcode)
		{
			switch (opcode)
			{
				case 73:
					return P1SHORT;

				case 80:
				case 82:
				case 94:
					return P1SHORT | P2SHORT;

				case 84:
				case 85:
				case 86:
				case 87:
				case 100:
				case 101:
				case 105:
				case 107:
				case 110:
				case 111:
				case 114:
				case 117:
				case 118:
				case 119:
				case 121:
				case 123:
				case 124:
				case 125:
				case 126:
				case 127:
					return P1INT;

				case 89:
				case 98:
				case 102:
				case 106:
				case 120:
				case 128:
				case 129:
				case 130:
					return P1INT | P2INT;

				case 88:
				case 92:
				case 93:
				case 95:
					return P1BYTE;

				default:
					return NONE;
			}
		}
	}

}
