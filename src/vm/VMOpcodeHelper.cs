namespace com.prirevia.mobile.vm
{
	/// <summary> Encode an instruction opcode and its operands.
	/// 
	/// In the opcode arg, the low byte is the instruction opcode.
	/// 
	/// The 1st and 2nd operands, if any, must be encoded as
	/// code bytes &lt;MODE|OPERATOR&gt;&lt;DATUM&gt;.
	/// 
	/// If the instruction has one operand:
	///		op1mode = &lt;mode&gt;
	///     op2mode = 0
	///
	/// If the instruction has two operands:
	///		op1mode = &lt;first mode&gt;
	///     op2mode = &lt;second mode&gt;
	/// 
	/// </summary>
	public class VMOpcodeHelper
	{
		// instructions
		public const int INSTRUCTION_NOP = VM.INT_NOP;
		public const int INSTRUCTION_META = VM.INT_META;
		public const int INSTRUCTION_SOP = VM.INT_PAGE_BEGIN;
		public const int INSTRUCTION_EOP = VM.INT_PAGE_END;

		// meta keys
		public const int OPCODE_META_VERSION = VM.P1_META_VERSION;
		public const int OPCODE_META_RENDERLABEL = VM.P1_META_TITLE;
		public const int OPCODE_META_TIMESTAMP = VM.P1_META_TIMESTAMP;
		public const int OPCODE_META_PAGECOUNT = VM.P1_META_PAGECOUNT;
		public const int OPCODE_META_PATH = VM.P1_META_SOURCEPATH;
		public const int OPCODE_META_GATEWAYURL = VM.P1_META_GATEWAYURL;
		public const int OPCODE_META_CMPATH = VM.P1_META_CMPATH;
		public const int OPCODE_META_STATUS = VM.P1_META_STATUS;
		public const int OPCODE_META_DRILLPARAMSSTRING = VM.P1_META_DRILLPARAMS;
		public const int OPCODE_META_RENDERSOURCECODE = VM.P1_META_SOURCECODE;
		public const int OPCODE_META_IDENTIFIER = VM.P1_META_IDENTIFIER;
		public const int OPCODE_META_RENDERTHUMBNAIL = VM.P1_META_THUMBNAIL_SMALL;
		public const int OPCODE_META_DASHBOARDTHUMBNAIL = VM.P1_META_DASHBOARD;
		public const int OPCODE_META_DESCRIPTION = VM.P1_META_DESCRIPTION;

		// node types the selection looks into: the body wrapping a page, groups, and the
		// spots of a chart, whose image is left out
		public const int ELEM_WRAPPER = Node.TYPE_BODY;
		public const int ELEM_GROUP = Node.TYPE_GROUP;
		public const int ELEM_SPOT = Node.TYPE_SPOT;
		public const int ELEM_ROWS = Node.TYPE_GROUP;
		public const int ELEM_MEMBERS = Node.TYPE_IMAGE;
		public const int GROUP_SINGLE_MEASURE = com.prirevia.mobile.vm.node.GroupNode.GROUPTYPE_CHART;

		/// <summary> Encode an instruction opcode and operands.
		/// 
		/// </summary>
		public static int encodeOpcode(int instruction, int p1mode, int p2mode)
		{
			// The first mode goes in bits 10-11 and the second in bits 8-9, above the instruction byte.
			// For example, instruction 3 with p1mode 1 encodes to (1<<10)|3 = 1027; adding p2mode 2 gives (1<<10)|(2<<8)|3 = 1539.
			int opcode = 0;
			if (p1mode > 0)
			{
				opcode |= p1mode << 10;
			}
			if (p2mode > 0)
			{
				opcode |= p2mode << 8;
			}
			opcode |= instruction;
			return opcode;
		}

		public sealed class CodeRecord
		{
			public int instruction = - 1;
			public int p1mode; // mode for first operand
			public int p1; // first operand
			public int p2mode; // mode for second operand
			public int p2; // second operand
		}

		/// <summary> Decode an instruction opcode and operands.
		/// 
		/// </summary>
		public static void  decode(int opcode, int p1, int p2, CodeRecord record)
		{
			record.instruction = opcode & 0xFF;
			opcode >>= 8;
			// The mask keeps the two low bits of each shifted value.
			record.p2mode = opcode & 0x3;
			opcode >>= 2;
			record.p1mode = opcode & 0x3;
			record.p1 = p1;
			record.p2 = p2;
		}

		/// <summary> Decode an instruction opcode, ignoring operands.
		/// 
		/// </summary>
		public static int decodeOpcodeToInstruction(int opcode)
		{
			return opcode & 0xFF;
		}
	}
}
