/*
 * Holds the numeric constants shared by the VM: key, mouse, focus and command codes, font and
 * alignment values, opcodes and metadata keys, execution modes, border and color values, and log
 * severities under many alias names. It also owns two static logger slots. log, wouldLog and
 * dispose forward to whichever slot is set, so logging does nothing until a logger is assigned.
 * getBlobFormatFromFormat converts a format name into one of the IVMWriter_Fields blob numbers.
 */
using System;
using com.prirevia.mobile.common;

namespace com.prirevia.mobile.vm {

	/// <summary>
	/// Defines some important low level constants.
	/// 
	/// introduced: 20060921
	/// </summary>
	public class VM {
    
		// general vm constants
		public const int VERSION = 0;
        
		// focus constants
		public const int FOCUS_NULL = 0;
		/// <summary>
		/// FOCUS_ROW and FOCUS_COLUMN are separate bits (1 and 2), and the _MODE names carry the
		/// same values.
		/// </summary>
		public const int FOCUS_ROW = 1;
		public const int FOCUS_COLUMN = 1 << 1;
		public const int FOCUS_ROW_MODE = FOCUS_ROW;
		public const int FOCUS_COLUMN_MODE = FOCUS_COLUMN;
        
		// key constants 
		public const int KEY_NULL = 0x00; // 0000 0000
		/// <summary>
		/// Key codes form three runs: 1 to 9 for movement and marking, 0x64 to 0x6a for escape,
		/// paging, enter and zoom, and 0xc8 to 0xc9 for the goto keys.
		/// </summary>
		public const int KEY_LEFT = 0x01; // 0000 0001
		public const int KEY_RIGHT = 0x02; // 0000 0010
		public const int KEY_NEXT = 0x03; // 0000 0011
		public const int KEY_PREV = 0x04; // 0000 0100
		public const int KEY_HOME = 0x05; // 0000 0101
		public const int KEY_END = 0x06; // 0000 0110
		public const int KEY_UP = 0x07; // 0000 0111
		public const int KEY_DOWN = 0x08; // 0000 1000
		public const int KEY_TOGGLE_MARK = 0x09; // 0000 1001
		public const int KEY_ESCAPE = 0x64; // 0110 0100
		public const int KEY_PAGE_PREV = 0x65; // 0110 0101
		public const int KEY_PAGE_NEXT = 0x66; // 0110 0110
		public const int KEY_ENTER = 0x67; // 0110 0111
		public const int KEY_ZOOM_IN = 0x68; // 0110 1000
		public const int KEY_ZOOM_OUT = 0x69; // 0110 1001
		public const int KEY_ZOOM_GOTO = 0xc8; // 1100 1000
		public const int KEY_PAGE_GOTO = 0xc9; // 1100 1001
		/// <summary>
		/// Cancel is the back key; zoom focuses the selected object.
		/// </summary>
		public const int KEY_CANCEL = KEY_ESCAPE;
		/// <summary>
		/// KEY_ZOOM extends the 0x64 run after KEY_ZOOM_OUT. The only value shared by two key names
		/// is KEY_CANCEL with KEY_ESCAPE.
		/// </summary>
		public const int KEY_ZOOM = 0x6a; // 0110 1010
        
		// mouse event constants
		public const int MOUSE_DOWN = 1;
		/// <summary>
		/// Mouse events are plain ordered values, not bits.
		/// </summary>
		public const int MOUSE_MOVE = 2;
		public const int MOUSE_UP = 3;
        
		// font constants
		public const int FONT_NORMAL = 0;
		/// <summary>
		/// Font values other than FONT_NORMAL are separate bits that can be combined: FONT_BOLD |
		/// FONT_ITALIC is 5, and FONT_NORMAL (0) means no bit is set.
		/// </summary>
		public const int FONT_BOLD = 1;
		public const int FONT_UNDERLINE = 2;
		public const int FONT_ITALIC = 4;
		public const int FONT_TOOLTIP = 8;
        
		// text alignment
		public const int TEXTALIGN_UNSET = -1;
		/// <summary>
		/// Horizontal and vertical alignment both use -1 for unset and 0 to 2 for the real
		/// positions.
		/// </summary>
		public const int TEXTALIGN_LEFT = 0;
		public const int TEXTALIGN_RIGHT = 1;
		public const int TEXTALIGN_CENTER = 2;
        
		// text vertical alignment
		public const int TEXTVALIGN_UNSET = -1;
		public const int TEXTVALIGN_TOP = 0;
		public const int TEXTVALIGN_MIDDLE = 1;
		public const int TEXTVALIGN_BOTTOM = 2;
        
		// image types
		public const int IMAGE_NULL = 0;
		public const int IMAGE_PNG = 1;
		public const int IMAGE_JPEG = 2;
		public const int IMAGE_HTML = 3;
        
		// node style
		public const int NODESTYLE_SELECT_OBJECT = 1 << 0;
		/// <summary>
		/// Node styles are single bits 0 to 6, so one int can hold any mix of them.
		/// </summary>
		public const int NODESTYLE_SELECT_PAGE = 1 << 1;
		public const int NODESTYLE_TABLE_LAYOUT = 1 << 2;
		public const int NODESTYLE_DRILL_THROUGH = 1 << 3;
		public const int NODESTYLE_MAILTO = 1 << 4;
		public const int NODESTYLE_DRILL_UP = 1 << 5;
		public const int NODESTYLE_DRILL_DOWN = 1 << 6;
        
		// commands
		public const long COMMAND_FOCUS_OBJECT = 1L << 0;
		/// <summary>
		/// Each command is a single bit of a long, so a set of commands is one mask. For example,
		/// COMMAND_ZOOM_IN | COMMAND_ZOOM_OUT is 2048 + 4096 = 6144.
		/// </summary>
		public const long COMMAND_FOCUS_ROW = 1L << 1;
		public const long COMMAND_FOCUS_COLUMN = 1L << 2;
		public const long COMMAND_TABLE_ROW_PREV = 1L << 4;
		public const long COMMAND_TABLE_ROW_NEXT = 1L << 5;
		public const long COMMAND_TABLE_COL_PREV = 1L << 6;
		public const long COMMAND_TABLE_COL_NEXT = 1L << 7;
		public const long COMMAND_PAGE = 1L << 8; // goto page
		public const long COMMAND_PAGE_NEXT = 1L << 9;
		public const long COMMAND_PAGE_PREV = 1L << 10;
        
		public const long COMMAND_ZOOM_IN = 1L << 11;
		public const long COMMAND_ZOOM_OUT = 1L << 12;
		public const long COMMAND_ZOOM = 1L << 13;
		public const long COMMAND_FIND = 1L << 14;
		public const long COMMAND_FINDNEXT = 1L << 15;
        
		public const long COMMAND_MARK_CELL = 1L << 16;
		public const long COMMAND_UNMARK_CELL = 1L << 17;
		public const long COMMAND_DRILL_THROUGH = 1L << 18;
        
		public const long COMMAND_FONT_BIGGER = 1L << 19;
		public const long COMMAND_FONT_SMALLER = 1L << 20;
        
		public const long COMMAND_SWITCH_TO_COL_FOCUS = 1L << 21;
		public const long COMMAND_SWITCH_TO_ROW_FOCUS = 1L << 22;

		public const long COMMAND_CLOSE = 1L << 23;
        
		public const long COMMAND_BACK = 1L << 24;
        
		public const long COMMAND_CALL = 1L << 25;
        
		public const long COMMAND_LOOK_UP = 1L << 26;
        
		public const long COMMAND_FOCUS_SUBOBJECT = 1L << 27;
        
		public const long COMMAND_MAILTO = 1L << 28;

		public const long COMMAND_DRILL_UP = 1L << 29;
		public const long COMMAND_DRILL_DOWN = 1L << 30;

		// the commands under the names of the menus
		public const long CMD_FOCUS_OBJECT = COMMAND_FOCUS_OBJECT;
		/// <summary>
		/// The CMD names are aliases with identical values, so a mask built with either naming is
		/// the same number. CMD_FOCUS_OBJECT_TYPE is COMMAND_FOCUS_SUBOBJECT.
		/// </summary>
		public const long CMD_FOCUS_OBJECT_TYPE = COMMAND_FOCUS_SUBOBJECT;
		public const long CMD_FOCUS_ROW = COMMAND_FOCUS_ROW;
		public const long CMD_FOCUS_COLUMN = COMMAND_FOCUS_COLUMN;
		public const long CMD_ROW_PREV = COMMAND_TABLE_ROW_PREV;
		public const long CMD_ROW_NEXT = COMMAND_TABLE_ROW_NEXT;
		public const long CMD_COL_PREV = COMMAND_TABLE_COL_PREV;
		public const long CMD_COL_NEXT = COMMAND_TABLE_COL_NEXT;
		/// <summary>
		/// The tabular names map to the switch-focus and cell-mark commands, not to
		/// COMMAND_FOCUS_ROW or COMMAND_FOCUS_COLUMN.
		/// </summary>
		public const long CMD_TABULAR_FOCUS_ROW = COMMAND_SWITCH_TO_ROW_FOCUS;
		public const long CMD_TABULAR_FOCUS_COL = COMMAND_SWITCH_TO_COL_FOCUS;
		public const long CMD_TABULAR_MARK = COMMAND_MARK_CELL;
		public const long CMD_TABULAR_UNMARK = COMMAND_UNMARK_CELL;
		public const long CMD_GOTO_PAGE = COMMAND_PAGE;
		public const long CMD_NEXT_PAGE = COMMAND_PAGE_NEXT;
		public const long CMD_PREV_PAGE = COMMAND_PAGE_PREV;
		public const long CMD_IN = COMMAND_ZOOM_IN;
		public const long CMD_OUT = COMMAND_ZOOM_OUT;
		public const long CMD_DO_IN_OUT = COMMAND_ZOOM;
		public const long CMD_FIND = COMMAND_FIND;
		public const long CMD_FIND_NEXT = COMMAND_FINDNEXT;
		public const long CMD_DRILL_THROUGH = COMMAND_DRILL_THROUGH;
		public const long CMD_DRILL_UP = COMMAND_DRILL_UP;
		public const long CMD_DRILL_DOWN = COMMAND_DRILL_DOWN;

		// zoom levels that fit the page into the viewport
		public const int ZOOM_T0_FIT_WIDTH = VMScene.ZOOM_FIT_WIDTH;
		/// <summary>
		/// Both zoom values are taken from VMScene, so changing them there changes these as well.
		/// </summary>
		public const int ZOOM_T0_FIT_PAGE = VMScene.ZOOM_FIT_PAGE;

		/// <summary>
		/// No scene shows a prompt, so no scene has this type.
		/// </summary>
		public const int CAPABILITY_REPORT_OUTPUT_TYPE_PROMPT = VMScene.TYPE_NULL;
        
		// text inflow
		public const int FLOW_LEFT_TO_RIGHT = 0;
		public const int FLOW_RIGHT_TO_LEFT = 1;

		// int constants
		public const int INT_NULL = -1;
		/// <summary>
		/// A new CodeRecord, whose fields default to 0, holds INT_END as its opcode.
		/// </summary>
		public const int INT_END = 0x0000; // 0000 0000
		/// <summary>
		/// The opcode is the low byte of a code record's opcode field.
		/// </summary>
		public const int OP_SHIFT = 8;
		/// <summary>
		/// Opcodes are written in hex and the binary comments repeat the same values.
		/// INT_TABLE_CELL at 0x50 is 80 in decimal, although the record formatter prints it as 50.
		/// </summary>
		public const int INT_NOP = 0x0001; // 0000 0001
		public const int INT_CALL = 0x0002; // 0000 0010
		public const int INT_RETURN = 0x0003; // 0000 0011
		public const int INT_META = 0x0004; // 0000 0100
		public const int INT_BODY_BEGIN = 0x0040; // 0100 0000
		public const int INT_BODY_END = 0x0041; // 0100 0001
		public const int INT_FOOTER_BEGIN = 0x0042; // 0100 0010
		public const int INT_FOOTER_END = 0x0043; // 0100 0011
		public const int INT_NEXT_LINE = 0x0044; // 0100 0100
		public const int INT_HEADER_BEGIN = 0x0045; // 0100 0101
		public const int INT_HEADER_END = 0x0046; // 0100 0110
		public const int INT_PAGE_BEGIN = 0x0047; // 0100 0111
		public const int INT_PAGE_END = 0x0048; // 0100 1000
		public const int INT_TABLE_BEGIN = 0x0049; // 0100 1001
		public const int INT_TABLE_CELL = 0x0050; // 0101 0000
		public const int INT_TABLE_END = 0x0051; // 0101 0001
		public const int INT_TABLE_FREEZE = 0x0052; // 0101 0010
		public const int INT_TABLE_ROW = 0x0053; // 0101 0011
		public const int INT_TEXT = 0x0054; // 0101 0100
		public const int INT_FONT = 0x0055; // 0101 0101
		public const int INT_TEXT_COLOR = 0x0056; // 0101 0110
		public const int INT_BACK_COLOR = 0x0057; // 0101 0111
		public const int INT_TEXT_ALIGN = 0x0058; // 0101 1000
		public const int INT_IMAGE = 0x0059; // 0101 1001
		public const int INT_GROUP_BEGIN = 0x005a; // 0101 1010
		public const int INT_GROUP_END = 0x005b; // 0101 1011
		public const int INT_SET_STYLE = 0x005c; // 0101 1100
		public const int INT_CLEAR_STYLE = 0x005d; // 0101 1101
		public const int INT_BORDER_COLOR = 0x005e; // 0101 1110
		public const int INT_FLOW = 0x005f; // 0101 1111
		public const int INT_CHART_BEGIN = 0x0060; // 0110 0000
		public const int INT_CHART_END = 0x0061; // 0110 0001
		public const int INT_SPOT_BEGIN = 0x0062; 
		public const int INT_SPOT_END = 0x0063; 
		public const int INT_LABEL = 0x0064;
		public const int INT_DRILL_INDEX = 0x0065; 
		public const int INT_DRILL_PARAMETER = 0x0066;
		public const int INT_DRILL_BEGIN = 0x0067; 
		public const int INT_DRILL_END = 0x0068;
		public const int INT_DRILL_CMPATH = 0x0069; 
		public const int INT_DRILL_NAMETYPE = 0x006a; 
		public const int INT_DRILL_SEARCHPATH = 0x006b;
		public const int INT_DRILL_CONTEXT_BEGIN = 0x006c; 
		public const int INT_DRILL_CONTEXT_END = 0x006d; 
		public const int INT_DRILL_LABEL = 0x006e;
		public const int INT_DRILL_PARAMETER_MUN = 0x006f;
		public const int INT_BLOCK_BEGIN = 0x0070; 
		public const int INT_BLOCK_END = 0x0071;
		public const int INT_BORDER_DISPLAY = 0x0072; 
		public const int INT_MAILTO_BEGIN = 0x0073; 
		public const int INT_MAILTO_END = 0x0074; 
		public const int INT_MAILTO_TO = 0x0075; 
		public const int INT_MAILTO_CC = 0x0076; 
		public const int INT_MAILTO_BCC = 0x0077; 
		public const int INT_MAILTO_SUBJECT_BODY = 0x0078; 
		public const int INT_DRILL_UPDOWN_CONTEXT = 0x0079; 
		public const int INT_DRILL_WIDGET = 0x007a;
		public const int INT_SPOT_INDEX = 0x007b; 
		public const int INT_SPOT_LEFT = 0x007c; 
		public const int INT_SPOT_UP = 0x007d; 
		public const int INT_SPOT_RIGHT = 0x007e; 
		public const int INT_SPOT_DOWN = 0x007f; 
		/// <summary>
		/// The last two opcodes, 0x80 and 0x81, are 128 and 129, the highest values in this list.
		/// </summary>
		public const int INT_BORDER_HORIZONTAL_COLOR = 0x0080; 
		public const int INT_BORDER_VERTICAL_COLOR = 0x0081; 
        
		// int constants delimiter
		public static readonly int INT_LAST = INT_SIZE;
		/// <summary>
		/// INT_SIZE is one above the highest opcode, 129, so a table of INT_SIZE entries indexed by
		/// opcode covers 0 to 129. INT_LAST can refer to it before its declaration because a const
		/// is fixed at compile time, so INT_LAST is 130 as well.
		/// </summary>
		public const int INT_SIZE = 130;

		// int constants for initial metadata key/value pair
		public const int P1_META_VERSION = 0x01;
		public const int P1_META_TITLE = 0x02;
		public const int P1_META_TIMESTAMP = 0x03;
		public const int P1_META_PAGECOUNT = 0x04;
		public const int P1_META_SOURCEPATH = 0x05;
		public const int P1_META_GATEWAYURL = 0x06;
		public const int P1_META_CMPATH = 0x07;
		public const int P1_META_STATUS = 0x08;
		public const int P1_META_DRILLPARAMS = 0x09;
		/// <summary>
		/// These keys are written in hex, so P1_META_SOURCECODE is 16 and P1_META_DESCRIPTION is
		/// 20, with no key between 9 and 16.
		/// </summary>
		public const int P1_META_SOURCECODE = 0x10;
		public const int P1_META_IDENTIFIER = 0x11;
		public const int P1_META_THUMBNAIL_SMALL = 0x12;
		public const int P1_META_DASHBOARD = 0x13;
		public const int P1_META_DESCRIPTION = 0x14;

		// parameter modes
		public const int PMODE_NULL = -1;
		/// <summary>
		/// The parameter mode, table and execution mode groups each use -1 as their null value and
		/// count up from 0.
		/// </summary>
		public const int PMODE_LITERAL = 0;
		public const int PMODE_REGISTER = 1;
		public const int PMODE_TABLE = 2;
		public const int PMODE_STACK = 3;
        
		// tables 
		public const int TABLE_NULL = -1;
		public const int TABLE_CODE = 0;
		public const int TABLE_STRING = 1;
		public const int TABLE_IMAGE = 2;
        
		// vm execution modes
		public const int EXEC_NULL = -1;
		public const int EXEC_BUILD = 0;
		public const int EXEC_SIZE = 1;
		public const int EXEC_LAYOUT = 2;
		public const int EXEC_PAINT = 3;
		public const int EXEC_FIND = 4;
		public const int EXEC_TEXT = 5;
		public const int EXEC_DRILL_CONTEXT = 6;
		public const int EXEC_DRILL_TARGET_INFO = 7; // get the drill target name and type
		public const int EXEC_MAILTO_CONTEXT = 8;
		public const int EXEC_DRILL_UPDOWN_CONTEXT = 9;
		public const int EXEC_SPOT = 10;
		public const int EXEC_ZOOM_PAINT = 11;
		/// <summary>
		/// Painting a node into its zoom image, and building that image.
		/// </summary>
		public const int EXEC_ASYNC = EXEC_ZOOM_PAINT;
		/// <summary>
		/// IMAGEBUILDER_OPERATION and EXEC_ASYNC both equal EXEC_ZOOM_PAINT (11), so a switch
		/// cannot give them separate case labels; C# rejects duplicate case values.
		/// </summary>
		public const int IMAGEBUILDER_OPERATION = EXEC_ZOOM_PAINT;

		// border indices
		public const int TOP_BORDER = 0;
		/// <summary>
		/// Border indices go clockwise from the top, 0 to 3, matching a four-entry array.
		/// </summary>
		public const int RIGHT_BORDER = 1;
		public const int BOTTOM_BORDER = 2;
		public const int LEFT_BORDER = 3;
        
		// border status
		public const byte UNSET_BORDER = 0;
		/// <summary>
		/// UNSET_BORDER is 0, which is also a byte's default, so a newly allocated byte array
		/// starts with every border unset.
		/// </summary>
		public const byte SHOW_BORDER = 1;
		public const byte SUPPRESS_BORDER = 2;
        
		// colors
		public const int UNSET_COLOR = 300;
		/// <summary>
		/// Formatted once when the class is initialised, from the UNSET_COLOR value 300.
		/// </summary>
		public static readonly String UNSET_COLOR_RGB = CMStringHelper.formatColor(UNSET_COLOR);
        
		// runtime type identifiers
		public const int RTTI_NULL = -1;
		/// <summary>
		/// Runtime type numbers are not listed in order, but 1 to 11 each appear exactly once.
		/// </summary>
		public const int RTTI_SWT_IMAGE = 1;
		public const int RTTI_RIM_BITMAP_IMAGE = 2;
		public const int RTTI_RIM_ENCODED_IMAGE = 6; 
		public const int RTTI_RIM_COMPOSITE_IMAGE = 7; 
		public const int RTTI_RIM_TILED_IMAGE = 3; 
		public const int RTTI_OPTIONS = 4; 
		public const int RTTI_AWT_IMAGE = 5;
		public const int RTTI_INBOX = 8;
		public const int RTTI_ME_BITMAP_IMAGE = 9;
		public const int RTTI_ME_COMPOSITE_IMAGE = 10;
		public const int RTTI_ME_TILED_IMAGE = 11;
        
		// log message severity
		public const int SEVERITY_DEBUG = 0;
		public const int SEVERITY_INFORMATION = 1;
		public const int SEVERITY_WARNING = 2;
		public const int SEVERITY_ERROR = 3;
		// other names the code gives the same four severities
		public const int DEBUG = SEVERITY_DEBUG, INFO = SEVERITY_INFORMATION, WARN = SEVERITY_WARNING, ERROR = SEVERITY_ERROR;
		/// <summary>
		/// VERBOSE maps to debug and FATAL to error, so no alias reaches above SEVERITY_ERROR.
		/// </summary>
		public const int VERBOSE = SEVERITY_DEBUG, FATAL = SEVERITY_ERROR, SEVERITY_INFO = SEVERITY_INFORMATION, SEVERITY_WARN = SEVERITY_WARNING;
		public const int LOG_TRACE = SEVERITY_DEBUG, LOG_DEBUG = SEVERITY_DEBUG, LOG_INFO = SEVERITY_INFORMATION, LOG_WARN = SEVERITY_WARNING, LOG_WARNING = SEVERITY_WARNING, LOG_ERROR = SEVERITY_ERROR;
		/// <summary>
		/// A caught exception is logged at warning level.
		/// </summary>
		public const int LOG_CAUGHT = SEVERITY_WARNING;
		public const int LOGLEVEL_TRACE = SEVERITY_DEBUG, LOGLEVEL_PAINT = SEVERITY_DEBUG, LOGLEVEL_INFO = SEVERITY_INFORMATION, LOGLEVEL_WARNING = SEVERITY_WARNING, LOGLEVEL_ERROR = SEVERITY_ERROR, LOGLEVEL_SEVERE = SEVERITY_ERROR;
		/// <summary>
		/// Statistics and screen reader output are debug-level.
		/// </summary>
		public const int LEVEL_DEBUG = SEVERITY_DEBUG, LEVEL_STATS = SEVERITY_DEBUG, LEVEL_SCREENREADER = SEVERITY_DEBUG, LEVEL_INFO = SEVERITY_INFORMATION, LEVEL_WARN = SEVERITY_WARNING;
		public const int PRIORITY_DEBUG = SEVERITY_DEBUG, PRIORITY_ERROR = SEVERITY_ERROR, TRACE_DEBUG = SEVERITY_DEBUG, TRACE_SEVERE = SEVERITY_ERROR;

		public static int LOGTREEFORMAT_REGULAR = 0;

		public static int LOGTREEFORMAT_CSV = 1;

		/// <summary>
		/// Equals 8192 bytes.
		/// </summary>
		public static int MAX_BYTES_PER_RECORD = 1024 * 8;

		/// <summary>
		/// Two independent logger slots. Every log call goes to each slot that is set; with both
		/// null, nothing is logged.
		/// </summary>
		public static logging.ILGLogger logger = null;

		public static logging.ILGLogger logger2 = null;
    
        
		/// <summary>
		/// Logs a message.
		/// </summary>
		/// <param name="severity"> severity of message
		/// </param>
		/// <param name="clazz"> class whose message is being logged </param>
		public static void log(Type clazz, int severity, String message) {
			log(clazz, severity, message, null);
		}
        
        
		/// <summary>
		/// Logs a throwable.
		/// </summary>
		/// <param name="severity"> severity of throwable 
		/// </param>
		/// <param name="clazz"> class whose throwable is being logged </param>
		public static void log(Type clazz, int severity, Exception t) {
			// A null message here becomes (no message) in the full overload.
			log(clazz, severity, null, t);
		}
        
        
		/// <summary>
		/// Logs a message and a throwable.
		/// </summary>
		/// <param name="severity"> severity of message and throwable
		/// </param>
		/// <param name="clazz"> class whose message is being logged </param>
		public static void log(Type clazz, int severity, String message, Exception t) {
			// The defaults are applied in this order. So log(null, SEVERITY_DEBUG, null) reaches
			// the loggers with class VM, at SEVERITY_ERROR, with the text null class while logging
			// '(no message)'.
			if (message == null) {
				message = "(no message)";
			}

			// A missing class is reported rather than dropped: the message is logged against VM
			// and raised to error level.
			if (clazz == null) {
				clazz = typeof(VM);
				severity = SEVERITY_ERROR;
				message = "null class while logging '" + message + "'";
			}

			if (logger != null) {
				logger.log(clazz, severity, message, t);
			}

			if (logger2 != null) {
				logger2.log(clazz, severity, message, t);
			}
		}
        
		/// <summary>
		/// Whether this logs would log this message.
		/// </summary>
		/// <param name="severity"> severity of message and throwable
		/// </param>
		/// <param name="clazz"> class whose message is being logged </param>
		public static bool wouldLog(Type clazz, int severity) {
			// A null class returns false here, although log would still emit such a message at
			// error level. A caller that guards with wouldLog therefore skips that path.
			if (clazz == null) {
				return false;
			}

			// True if either logger would accept the message. Callers use this to avoid building
			// long log strings, as the sync helper does.
			return (logger != null && logger.wouldLog(clazz, severity)) || (logger2 != null && logger2.wouldLog(clazz, severity));
		}

		/// <summary>
		/// Dispose of the resources presently in this vm.
		/// </summary>
		public static void dispose() {
			// Each logger that is set is disposed; the fields keep their references.
			if (logger != null) {
				logger.dispose();
			}

			if (logger2 != null) {
				logger2.dispose();
			}
		}

		/// <param name="format"> a value like png, jpeg, svg, db, html.
		/// 
		///  </param>
		public static int getBlobFormatFromFormat(String format) {
			// Comparisons are exact and case-sensitive: jpeg gives 5 (BLOBFORMAT_IMAGE) and dbz
			// gives 3, while PNG or jpg give -1. A null name throws NullReferenceException.
			if (format.Equals("svg")) {
				return IVMWriter_Fields.BLOBFORMAT_SVG;
			}
			else if (format.Equals("html") || format.Equals("html")) {
				return IVMWriter_Fields.BLOBFORMAT_PAGE_HTML;
			}
			else if (format.Equals("db") || format.Equals("dbz")) {
				return IVMWriter_Fields.BLOBFORMAT_DB;
			}
			else if (format.Equals("png") || format.Equals("jpeg")) {
				return IVMWriter_Fields.BLOBFORMAT_IMAGE;
			}      
			else {
				return -1;
			}
		}
	}

}
