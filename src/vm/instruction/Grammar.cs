/*
 * Holds only string constants: instruction mnemonics, which instruction classes hand to the INBase
 * constructor (INBodyEnd passes MNEMONIC_BODY_END), metadata keys, and keyword values for fonts,
 * text alignment, node styles, flow direction and link prefixes. Nothing here is computed. Each
 * value is const, so it is copied into any assembly that uses it when that assembly is compiled,
 * and changing one means rebuilding its users.
 */
namespace com.prirevia.mobile.vm.instruction{
	public class Grammar{
		/// <summary>
		/// Most mnemonic values are the constant's name in camel case, as MNEMONIC_NEXT_LINE is
		/// NextLine; several drill entries below do not follow this pattern.
		/// </summary>
		public const string MNEMONIC_BACK_COLOR = "BackColor";
		public const string MNEMONIC_BLOCK_BEGIN = "BlockBegin";
		public const string MNEMONIC_BLOCK_END = "BlockEnd";
		public const string MNEMONIC_BODY_BEGIN = "BodyBegin";
		public const string MNEMONIC_BODY_END = "BodyEnd";
		public const string MNEMONIC_BORDER_COLOR = "BorderColor";
	    public const string MNEMONIC_CALL = "Call";
		public const string MNEMONIC_CHART_BEGIN = "ChartBegin";
		public const string MNEMONIC_CHART_END = "ChartEnd";
		public const string MNEMONIC_CLEAR_STYLE = "ClearStyle";
		public const string MNEMONIC_END = "End";
		public const string MNEMONIC_FLOW = "Flow";
		public const string MNEMONIC_FONT = "Font";
		public const string MNEMONIC_FOOTER_BEGIN = "FooterBegin";
		public const string MNEMONIC_FOOTER_END = "FooterEnd";
		public const string MNEMONIC_GROUP_BEGIN = "GroupBegin";
		public const string MNEMONIC_GROUP_END = "GroupEnd";
		public const string MNEMONIC_HEADER_BEGIN = "HeaderBegin";
		public const string MNEMONIC_HEADER_END = "HeaderEnd";
		public const string MNEMONIC_IMAGE = "Image";
		public const string MNEMONIC_LABEL = "Label";
		public const string MNEMONIC_NEXT_LINE = "NextLine";
		public const string MNEMONIC_NOP = "Nop";
		public const string MNEMONIC_PAGE_BEGIN = "PageBegin";
		public const string MNEMONIC_PAGE_END = "PageEnd";
		public const string MNEMONIC_RETURN = "Return";
		public const string MNEMONIC_SPOT_BEGIN = "SpotBegin";
		public const string MNEMONIC_SPOT_INDEX = "SpotIndex";
		public const string MNEMONIC_SPOT_LEFT = "SpotLeft";
		public const string MNEMONIC_SPOT_UP = "SpotUp";
		public const string MNEMONIC_SPOT_RIGHT = "SpotRight";
		public const string MNEMONIC_SPOT_DOWN = "SpotDown";
		public const string MNEMONIC_SPOT_END = "SpotEnd";
		public const string MNEMONIC_TABLE_BEGIN = "TableBegin";
		public const string MNEMONIC_TABLE_CELL = "TableCell";
		public const string MNEMONIC_TABLE_END = "TableEnd";
		public const string MNEMONIC_TABLE_FREEZE = "TableFreeze";
		public const string MNEMONIC_TABLE_ROW = "TableRow";
		public const string MNEMONIC_TEXT = "Text";
		public const string MNEMONIC_TEXT_ALIGN = "TextAlign";
		public const string MNEMONIC_TEXT_COLOR = "TextColor";		
	    public const string MNEMONIC_SET_STYLE = "SetStyle";
	    public const string MNEMONIC_DRILL_CONTEXT_BEGIN = "DrillContextBegin";
	    public const string MNEMONIC_DRILL_CONTEXT_END = "DrillContextEnd";
	    public const string MNEMONIC_DRILL_INDEX = "DrillIndex";
	    /// <summary>
	    /// Here value and name differ: MNEMONIC_PARAMETER and MNEMONIC_PARAMETER_MUN carry a Drill
	    /// prefix, and MNEMONIC_DRILL_BEGIN and MNEMONIC_DRILL_END hold DrillTargetInfoBegin and
	    /// DrillTargetInfoEnd.
	    /// </summary>
	    public const string MNEMONIC_PARAMETER = "DrillParameter";
		public const string MNEMONIC_PARAMETER_MUN = "DrillParameterMun";
	    public const string MNEMONIC_DRILL_BEGIN = "DrillTargetInfoBegin";
	    public const string MNEMONIC_DRILL_END = "DrillTargetInfoEnd";
	    public const string MNEMONIC_DRILL_CMPATH = "DrillCMPath";
	    public const string MNEMONIC_DRILL_LABEL = "DrillLabel";
	    public const string MNEMONIC_DRILL_PARAMNAMETYPE = "DrillParamNameType";
		public const string MNEMONIC_DRILL_SEARCHOBJECT = "DrillSearchObject";
		public const string MNEMONIC_BORDERDISPLAY = "BorderDisplay"; 
		// MailTo MNEMONICS
		public const string MNEMONIC_MAILTO_BEGIN = "MailToBegin";
		public const string MNEMONIC_MAILTO_END = "MailToEnd";
		/// <summary>
		/// The value MailTo is a prefix of every other MailTo value here, so telling these entries
		/// apart needs an exact string comparison.
		/// </summary>
		public const string MNEMONIC_MAILTO_TO = "MailTo";
		public const string MNEMONIC_MAILTO_CC = "MailToCC";
		public const string MNEMONIC_MAILTO_BCC = "MailToBCC";
		public const string MNEMONIC_MAILTO_SUB_BDY = "MailToSubBody";
		
        
		// DASHBOARDING
        public const string MNEMONIC_DRILL_UPDOWN_CONTEXT = "DrillUpDownContext";
	    public const string MNEMONIC_DRILL_WIDGET = "DrillWidget";
		
		/// <summary>
		/// Per-direction border colours, kept alongside the single MNEMONIC_BORDER_COLOR.
		/// </summary>
		public const string MNEMONIC_BORDER_HORIZONTAL_COLOR = "BorderHorizontalColor";
		public const string MNEMONIC_BORDER_VERTICAL_COLOR = "BorderVerticalColor";
		public const string MNEMONIC_SIZE = "Size";
		
	    /// <summary>
	    /// Metadata keys. Most are mixed case, but META_STATUS and META_DRILLPARAMS hold the
	    /// upper-case STATUS and DRILLSTR, the latter unlike its name, so refer to the constants
	    /// rather than retyping the text.
	    /// </summary>
	    public const string META_TIMESTAMP = "Timestamp";
	    public const string META_TITLE = "Title";
	    public const string META_VERSION = "Version";
	    public const string META_PAGECOUNT = "PageCount";
	    public const string META_SOURCEPATH = "SourcePath";
	    public const string META_GATEWAYURL = "GatewayUrl";
	    public const string META_IDENTIFIER = "Identifier";
	    public const string META_CMPATH = "CMPath";
	    public const string META_STATUS = "STATUS";
	    public const string META_DRILLPARAMS = "DRILLSTR";
        public const string META_THUMBNAIL_SMALL = "ThumbnailSmall";
	    public const string META_DASHBOARD = "Dashboard";
		public const string META_DESCRIPTION = "Description";
		public const string META_SOURCECODE = "SourceCode";
		
		/// <summary>
		/// Font keywords in upper case; NORMAL sits beside the styles BOLD, ITALIC and UNDERLINE.
		/// </summary>
		public const string FONT_BOLD = "BOLD";
	    public const string FONT_ITALIC = "ITALIC";
	    public const string FONT_NORMAL = "NORMAL";
	    public const string FONT_UNDERLINE = "UNDERLINE";
		
		public const string TEXTALIGN_CENTER = "CENTER";
	    public const string TEXTALIGN_LEFT = "LEFT";
	    public const string TEXTALIGN_RIGHT = "RIGHT";
		
		/// <summary>
		/// Node style keywords drop the underscores of their constant names:
		/// NODESTYLE_SELECT_OBJECT is SELECTOBJECT, NODESTYLE_DRILL_UP is DRILLUP.
		/// </summary>
		public const string NODESTYLE_SELECT_OBJECT = "SELECTOBJECT";
	    public const string NODESTYLE_SELECT_PAGE = "SELECTPAGE";
	    public const string NODESTYLE_TABLE_LAYOUT = "TABLELAYOUT";
	    public const string NODESTYLE_IMAGE_AREA = "IMAGEAREA";
	    public const string NODESTYLE_DRILL_THROUGH = "DRILLTHROUGH";
	    public const string NODESTYLE_MAILTO = "MAILTO";
	    public const string NODESTYLE_DRILL_UP = "DRILLUP";
	    public const string NODESTYLE_DRILL_DOWN = "DRILLDOWN";
		
		/// <summary>
		/// Flow direction keywords, also written without separators.
		/// </summary>
		public const string FLOW_LEFT_TO_RIGHT = "LEFTTORIGHT";
	    public const string FLOW_RIGHT_TO_LEFT = "RIGHTTOLEFT";
		public const string PREFIX_HTTP = "http://";
        public const string PREFIX_HTTPS = "https://";
		public const string PREFIX_FILE = "file://";
		/// <summary>
		/// cid: has no slashes, since a Content-ID URL is cid: followed directly by the identifier.
		/// </summary>
		public const string PREFIX_CID = "cid:";		
	}		
}
