/*
 * Groups the HTML content-model flags as static fields. Each is a distinct power of two from 2
 * (bit 1) to 4194304 (bit 22), so one int can carry several models combined with | and tested with
 * &.
 */
namespace com.prirevia.mobile.tagsoup {
    /// <summary>
    /// A HTMLModels object full of TagScan constants.
    /// </summary>
    public struct HTMLModels_Fields
    {
        /// <summary>
        /// These are static readonly rather than const, so they cannot serve as switch case labels
        /// or attribute arguments.
        /// </summary>
        public static readonly int M_AREA = 2;
        public static readonly int M_BLOCK = 4;
        public static readonly int M_BLOCKINLINE = 8;
        public static readonly int M_BODY = 16;
        public static readonly int M_CELL = 32;
        public static readonly int M_COL = 64;
        public static readonly int M_DEF = 128;
        public static readonly int M_FORM = 256;
        public static readonly int M_FRAME = 512;
        public static readonly int M_HEAD = 1024;
        public static readonly int M_HTML = 2048;
        public static readonly int M_INLINE = 4096;
        public static readonly int M_LEGEND = 8192;
        public static readonly int M_LI = 16384;
        public static readonly int M_NOLINK = 32768;
        public static readonly int M_OPTION = 65536;
        public static readonly int M_OPTIONS = 131072;
        public static readonly int M_P = 262144;
        public static readonly int M_PARAM = 524288;
        public static readonly int M_TABLE = 1048576;
        public static readonly int M_TABULAR = 2097152;
        public static readonly int M_TR = 4194304;
    }
}
