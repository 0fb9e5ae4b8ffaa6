/*
 * Collects the fixed strings that client requests and server answers share: parameter names,
 * boolean values, operation names, content types, header names and key type names. Parameter names
 * are held in single-element arrays, while every other name is a plain string constant. The
 * operation names are values for the PARAM_OPERATION parameter, and the key types are values for
 * the HEADER_KEY_TYPE header.
 */
namespace com.prirevia.mobile.common
{
	using System;

	/// <summary>
	/// Names shared by the client and the mobile server: request parameters (element 0 of each
	/// PARAM_ array is the name sent), operations, content types, headers and key types.
	/// </summary>
	public class CMUrlConstants
	{
		// request parameters
		public static readonly String[] PARAM_OPERATION = new String[]{"op"};
		/// <summary>
		/// The constant names differ from the strings sent, e.g. PARAM_CONTENT_BODY sends "body",
		/// so search by the string value when matching the server side.
		/// </summary>
		public static readonly String[] PARAM_METHOD = new String[]{"method"};
		public static readonly String[] PARAM_RESOURCE = new String[]{"resource"};
		public static readonly String[] PARAM_CONTENT_BODY = new String[]{"body"};
		public static readonly String[] PARAM_REPORT_PATH = new String[]{"path"};
		public static readonly String[] PARAM_ATOM_LINK = new String[]{"atomLink"};
		public static readonly String[] PARAM_QUERY = new String[]{"query"};
		public static readonly String[] PARAM_NO_ADDITIONAL_CONTENT = new String[]{"noAdditionalContent"};
		public static readonly String[] PARAM_CONTEXT_XML = new String[]{"context"};
		public static readonly String[] PARAM_DRILL_DIRECTION = new String[]{"direction"};
		public static readonly String[] PARAM_RENDERID = new String[]{"renderID"};
		public static readonly String[] PARAM_WIDGETID = new String[]{"widgetID"};
		public static readonly String[] PARAM_PAGE_INDEX = new String[]{"page"};
		public static readonly String[] PARAM_OFFSET = new String[]{"offset"};
		public static readonly String[] PARAM_COMPRESSED = new String[]{"compressed"};
		public static readonly String[] PARAM_REPROMPT = new String[]{"reprompt"};
		public static readonly String[] PARAM_TEMP_STOREID = new String[]{"tempStoreID"};
		public static readonly String[] PARAM_BUX_TEMPID = new String[]{"tid"};
		public static readonly String[] PARAM_WIDGET_STOREIDS = new String[]{"sids"};
		public static readonly String[] PARAM_DELETED_IDS = new String[]{"deletedIDs"};
		/// <summary>
		/// The location parameters are grouped here: an availability flag, then latitude, longitude
		/// and accuracy.
		/// </summary>
		public static readonly String[] PARAM_LOCATION_AVAILABLE = new String[]{"locationAvailable"};
		public static readonly String[] PARAM_LOCATION_LATITUDE = new String[]{"latitude"};
		public static readonly String[] PARAM_LOCATION_LONGITUDE = new String[]{"longitude"};
		public static readonly String[] PARAM_LOCATION_ACCURACY = new String[]{"accuracy"};

		/// <summary>
		/// These are lowercase, unlike bool.ToString(), which gives "True" and "False", so use
		/// these strings rather than formatting a bool.
		/// </summary>
		public const String VALUE_BOOLEAN_TRUE = "true";
		public const String VALUE_BOOLEAN_FALSE = "false";

		// operations, sent as the value of PARAM_OPERATION
		public const String SERVLET_ABOUT = "about";
		public const String SERVLET_GET_SETTINGS = "settings";
		public const String SERVLET_GET_KEY = "key";
		public const String SERVLET_BROWSE_PORTAL = "browse";
		public const String SERVLET_BROWSE_ATOM_FEED = "atomFeed";
		public const String SERVLET_SEARCH = "search";
		/// <summary>
		/// The operation strings often differ from the constant names, e.g. SERVLET_COMPILE_REPORT
		/// sends "runReport" and SERVLET_CHUNKREQUEST sends "chunk".
		/// </summary>
		public const String SERVLET_COMPILE_REPORT = "runReport";
		public const String SERVLET_DRILLTHROUGH = "drillThrough";
		public const String SERVLET_DRILL_UP_DOWN = "drillUpDown";
		public const String SERVLET_DOWNLOAD_DB = "downloadDB";
		public const String SERVLET_CHUNKREQUEST = "chunk";
		public const String SERVLET_BROWSE_TREE_PROMPT = "treePrompt";
		public const String SERVLET_CCS = "ccs";
		public const String SERVLET_DASHBOARD = "dashboard";
		public const String SERVLET_FAVOURITE = "favourite";

		// content types of the binary answers
		public const String CONTENT_TYPE_MOB_DB = "application/x-mob-db";
		/// <summary>
		/// The "x-" prefix marks these as nonstandard media types.
		/// </summary>
		public const String CONTENT_TYPE_MOB_KEY = "application/x-mob-key";
		public const String CONTENT_TYPE_MOB_PROMPT_COMPRESSED = "application/x-mob-prompt-compressed";

		// headers
		public const String HEADER_AUTHENTICATE = "WWW-Authenticate";
		/// <summary>
		/// HEADER_AUTHENTICATE and HEADER_LOCATION are standard HTTP header names, while the
		/// "X-Mob-" headers are custom ones.
		/// </summary>
		public const String HEADER_LOCATION = "Location";
		public const String HEADER_DB_LENGTH = "X-Mob-DB-Length";
		public const String HEADER_OFFSET = "X-Mob-Offset";
		public const String HEADER_KEY_TYPE = "X-Mob-Key-Type";

		// key types, sent in HEADER_KEY_TYPE
		public const String KEY_NONE = "NONE";
		/// <summary>
		/// The numbers are AES key lengths in bits: 128, 192 and 256 bits are 16, 24 and 32 bytes.
		/// </summary>
		public const String KEY_AES_128 = "AES-128";
		public const String KEY_AES_192 = "AES-192";
		public const String KEY_AES_256 = "AES-256";
	}
}
