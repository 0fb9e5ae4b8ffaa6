namespace com.prirevia.mobile.vm
{
    /// <summary>An encapsulation of colors used in the scene
    ///
    /// Colors, when in int form are represented in the format: 0xALPHA_RED_GREEN_BLUE
    /// Unless specified otherwise, all colors are opqque, and thus will
    /// appear in the form: 0x00RRGGBB
    ///
    /// A null (transparent) color is represented as having, minimally, an Alpha = 0xf,
    /// and thus will appear in the form: 0x0fRRGGBB, though typically you will see NULL
    /// defined as 0x0f000000.
    /// </summary>
    public class VMColor
    {
        /// <summary>A transparent color</summary>
        /// 
        public const int NULL = unchecked((int)0x0f000000);

        /// <summary>Default text colour is black (0x000000) </summary>
        /// 
        public static int DEFAULT_TEXT_COLOR = unchecked((int)0x000000);
        /// <summary>Default background colour is white (0xffffff) </summary>
        /// 
        public static int DEFAULT_BACK_COLOR = unchecked((int)0xffffff);
        /// <summary>Default border colour is grey (0xcccccc) </summary>
        /// 
        public static int DEFAULT_BORDER_COLOR = unchecked((int)0xcccccc);

        /// <summary>Default start color of the background gradient </summary>
        /// 
        public const int DEFAULT_BACK_GRADIENT_START = unchecked((int)0xffffffff);
        /// <summary>Default end color of the background gradient </summary>
        /// 
        public const int DEFAULT_BACK_GRADIENT_END = unchecked((int)0xffdddddd);

        /// <summary>Default start color of the bar gradient </summary>
        /// 
        public const int DEFAULT_BAR_GRADIENT_START = unchecked(((int)0xff91a1f3));
        /// <summary>Default end color of the bar gradient </summary>
        /// 
        public const int DEFAULT_BAR_GRADIENT_END = unchecked((int)(0xff2949e7));

        /// <summary>Colors of the selection (fill 0xcccc00) </summary>
        /// 
        public static int SELECTION_BORDER_COLOR = unchecked((int)0x000000);
        /// <summary>
        /// The plain static colors have alpha 0x00, which this class treats as opaque, and they are
        /// writable at run time.
        /// </summary>
        public static int SELECTION_FILL_COLOR = unchecked((int)0xcccc00);
        public static int SELECTION_TEXT_COLOR = unchecked((int)0x000000);

        /// <summary>Background color of the mark (0xff0000) </summary>
        /// 
        public static int MARK_COLOR = unchecked((int)0xff0000);

        /// <summary>Default text color of highlight (black) </summary>
        /// 
        public static int HIGHLIGHT_TEXT_COLOR = unchecked((int)0x000000);
        /// <summary>Default background color of highlight (yellow) </summary>
        /// 
        public static int HIGHLIGHT_BACK_COLOR = unchecked((int)0xffff00);

        /// <summary> Tooltip colors
        /// </summary>
        public static int TOOLTIP_BACKGROUND = unchecked((int)0xf5f6be);
        public static int TOOLTIP_FOREGROUND = unchecked((int)0x000000);
        public static int TOOLTIP_BORDER = unchecked((int)0xc0c0c0);

        /// <summary> Matching colors/text. 
        /// </summary>
        public static int DEFAULT_MATCHING_TEXT_COLOR = unchecked((int)0x000000);
        public static int ALTERNATE_MATCHING_TEXT_COLOR = unchecked((int)0xffffff);
        
    }

    /// <summary>The colour of a node without a background of its own</summary>
    ///
    public struct IVMColor_Fields
    {
        public const int NODE_CLEAR_COLOR = VMColor.NULL;
    }
}
