/*
 * Numbers that tag the kind of content a blob holds, running from 0 to 15 with no gaps.
 */
namespace com.prirevia.mobile.vm
{
	public struct IVMWriter_Fields
	{
		// blob ids
		public static readonly int BLOBFORMAT_COOKIE = 0;
		public static readonly int BLOBFORMAT_RINFO = 1;
		public static readonly int BLOBFORMAT_LDX = 2;
		/// <summary>
		/// Of these, VM.getBlobFormatFromFormat returns only DB, PAGE_HTML, IMAGE or SVG, and -1
		/// for any other name.
		/// </summary>
		public static readonly int BLOBFORMAT_DB = 3;
		public static readonly int BLOBFORMAT_PAGE_HTML = 4;
		/// <summary>
		/// Both the png and jpeg names map to this single IMAGE value.
		/// </summary>
		public static readonly int BLOBFORMAT_IMAGE = 5;
		public static readonly int BLOBFORMAT_RENDER_THUMBNAIL_SMALL = 6;
		public static readonly int BLOBFORMAT_RENDER_THUMBNAIL_LARGE = 7;
		public static readonly int BLOBFORMAT_REPORT_THUMBNAIL_SMALL = 8;
		public static readonly int BLOBFORMAT_REPORT_THUMBNAIL_LARGE = 9;
		public static readonly int BLOBFORMAT_SVG = 10;
		public static readonly int BLOBFORMAT_TABLE_HTML = 11;
		public static readonly int BLOBFORMAT_ATTCH_IMAGE = 12;
		public static readonly int BLOBFORMAT_CONVERSATION_STATE = 13;
		public static readonly int BLOBFORMAT_DASHBOARD = 14;
		public static readonly int BLOBFORMAT_BUX_CONVERSATION_STATE = 15;
	}

}
