#pragma warning disable 1591

namespace com.prirevia.mobile.common
{
	/// <summary>
	/// Being sealed, the class cannot be derived from. No constructor is declared, so C# supplies a
	/// public parameterless one, but an instance gives no access to anything: const members can
	/// only be reached through the type name, as in CMIDs.WELCOME, never through an instance.
	/// Because these are const and not static readonly, each value is copied into the compiled code
	/// of every assembly that uses it. A changed value therefore reaches another assembly only
	/// after that assembly is rebuilt.
	/// </summary>
	public sealed class CMIDs
	{
		/// <summary>
		/// Every value in this class equals its identifier, and C# forbids two members with the
		/// same name. So no two constants here share a value, and any value matches exactly one
		/// member. While the rule holds, nameof(CMIDs.UNKNOWN_ERROR_CODE) and
		/// CMIDs.UNKNOWN_ERROR_CODE produce the same string. Editing only the name or only the
		/// value of a member breaks that match for it alone.
		/// </summary>
		public const string UNKNOWN_ERROR_CODE = "UNKNOWN_ERROR_CODE";
		public const string AUTHENTICATE_TITLE = "AUTHENTICATE_TITLE";
		/// <summary>
		/// These five LOGON_ members are not grouped in code with LOGON_1, LOGON_2 and LOGON_BUTTON
		/// further down, nor with MENU_LOG_ON. The class has no nesting, so a shared prefix is only
		/// spelling, and each member is chosen by its full name. LOGON_ENTER_NETWORK_CREDENTIALS
		/// and its _2 variant are two different values.
		/// </summary>
		public const string LOGON_ENTER_NETWORK_CREDENTIALS = "LOGON_ENTER_NETWORK_CREDENTIALS";
		public const string LOGON_ENTER_NETWORK_CREDENTIALS_2 = "LOGON_ENTER_NETWORK_CREDENTIALS_2";
		public const string LOGON_DOMAIN = "LOGON_DOMAIN";
		public const string LOGON_USERNAME = "LOGON_USERNAME";
		public const string LOGON_PASSWORD = "LOGON_PASSWORD";
		/// <summary>
		/// These unprefixed members sit beside prefixed ones with the same words, such as WELCOME
		/// beside MENU_SET_WELCOME, WEB_NO_WELCOME and EUI_NO_WELCOME. Each is a separate value, so
		/// putting one in place of another changes the string that is passed on, even when the
		/// wording looks alike.
		/// </summary>
		public const string WELCOME = "WELCOME";
		/// <summary>
		/// INBOX_USER_DEMO shares the INBOX_ prefix with the block that starts at INBOX_TITLE, but
		/// it is declared apart from that block. A scan of that block alone therefore misses this
		/// member.
		/// </summary>
		public const string INBOX_USER_DEMO = "INBOX_USER_DEMO";
		public const string RECENTLY_RUN_REPORTS = "RECENTLY_RUN_REPORTS";
		public const string WELCOME_SECTION = "WELCOME_SECTION";
		public const string FAVOURITES = "FAVOURITES";
		public const string PROGRESS_PLEASE_WAIT = "PROGRESS_PLEASE_WAIT";
		/// <summary>
		/// From here to ZOOM_SCENE_BUTTON, most stems come in triples ending _1, _2 and _BUTTON,
		/// for example DOWNLOAD_REPORT_1, DOWNLOAD_REPORT_2 and DOWNLOAD_REPORT_BUTTON. The suffix
		/// is part of each value, so a triple holds three distinct strings. A new stem in this
		/// pattern needs all three members declared, each with a value that matches its name.
		/// </summary>
		public const string DOWNLOAD_REPORT_1 = "DOWNLOAD_REPORT_1";
		public const string DOWNLOAD_REPORT_2 = "DOWNLOAD_REPORT_2";
		public const string DOWNLOAD_REPORT_BUTTON = "DOWNLOAD_REPORT_BUTTON";
		public const string BROWSE_PORTAL_1 = "BROWSE_PORTAL_1";
		public const string BROWSE_PORTAL_2 = "BROWSE_PORTAL_2";
		public const string BROWSE_PORTAL_BUTTON = "BROWSE_PORTAL_BUTTON";
		public const string COMPILE_REPORT_1 = "COMPILE_REPORT_1";
		public const string COMPILE_REPORT_2 = "COMPILE_REPORT_2";
		public const string COMPILE_REPORT_BUTTON = "COMPILE_REPORT_BUTTON";
		public const string DELETE_RENDER_1 = "DELETE_RENDER_1";
		public const string DELETE_RENDER_2 = "DELETE_RENDER_2";
		public const string DELETE_RENDER_BUTTON = "DELETE_RENDER_BUTTON";
		/// <summary>
		/// DOWNLOADING_INBOX_1 does not follow the triple pattern, since no DOWNLOADING_INBOX_2 or
		/// DOWNLOADING_INBOX_BUTTON is declared. Its value is also different from DOWNLOADING_1,
		/// which begins the separate DOWNLOADING_ triple on the next line.
		/// </summary>
		public const string DOWNLOADING_INBOX_1 = "DOWNLOADING_INBOX_1";
		public const string DOWNLOADING_1 = "DOWNLOADING_1";
		public const string DOWNLOADING_2 = "DOWNLOADING_2";
		public const string DOWNLOADING_BUTTON = "DOWNLOADING_BUTTON";
		/// <summary>
		/// The DRILL_THROUGH_, DRILL_UP_ and DRILL_DOWN_ triples are separate from
		/// MENU_DRILL_THROUGH, MENU_DRILL_UP and MENU_DRILL_DOWN. They are also separate from
		/// WEB_DRILLTHROUGH, WEB_DRILLUP and WEB_DRILLDOWN, which have no underscore inside the
		/// verb. All nine values differ.
		/// </summary>
		public const string DRILL_THROUGH_1 = "DRILL_THROUGH_1";
		public const string DRILL_THROUGH_2 = "DRILL_THROUGH_2";
		public const string DRILL_THROUGH_BUTTON = "DRILL_THROUGH_BUTTON";
		public const string DRILL_UP_1 = "DRILL_UP_1";
		public const string DRILL_UP_2 = "DRILL_UP_2";
		public const string DRILL_UP_BUTTON = "DRILL_UP_BUTTON";
		public const string DRILL_DOWN_1 = "DRILL_DOWN_1";
		public const string DRILL_DOWN_2 = "DRILL_DOWN_2";
		public const string DRILL_DOWN_BUTTON = "DRILL_DOWN_BUTTON";
		public const string LOGON_1 = "LOGON_1";
		public const string LOGON_2 = "LOGON_2";
		public const string LOGON_BUTTON = "LOGON_BUTTON";
		public const string OPEN_1 = "OPEN_1";
		public const string OPEN_2 = "OPEN_2";
		public const string OPEN_BUTTON = "OPEN_BUTTON";
		/// <summary>
		/// SEARCH_1, SEARCH_2 and SEARCH_BUTTON share the SEARCH_ prefix with the block that starts
		/// at SEARCH_TITLE. Searching by prefix finds both sets, even though nothing in the class
		/// links them.
		/// </summary>
		public const string SEARCH_1 = "SEARCH_1";
		public const string SEARCH_2 = "SEARCH_2";
		public const string SEARCH_BUTTON = "SEARCH_BUTTON";
		public const string ZOOM_SCENE_1 = "ZOOM_SCENE_1";
		public const string ZOOM_SCENE_2 = "ZOOM_SCENE_2";
		public const string ZOOM_SCENE_BUTTON = "ZOOM_SCENE_BUTTON";
		/// <summary>
		/// ZOOMING_SCENE is a standalone value, distinct from the ZOOM_SCENE_1, ZOOM_SCENE_2 and
		/// ZOOM_SCENE_BUTTON triple just above it. It is also distinct from BUILDING_SCENE a few
		/// lines below.
		/// </summary>
		public const string ZOOMING_SCENE = "ZOOMING_SCENE";
		/// <summary>
		/// CANCEL is one of several separate cancel identifiers. The others are MENU_CANCEL,
		/// FINDDIALOG_CANCEL, CALLDIALOG_CANCEL, WEB_CANCEL and WEB_PROMPT_BUTTONS_CANCEL. Their
		/// values all differ, so they are not interchangeable.
		/// </summary>
		public const string CANCEL = "CANCEL";
		public const string LOADED_RENDER = "LOADED_RENDER";
		/// <summary>
		/// RUN_REPORT_DONE and RUN_REPORT_QUEUED differ from the run-report members with a menu
		/// prefix: MENU_RUN_REPORT, BROWSE_MENU_RUN_REPORT, SEARCH_MENU_RUN_REPORT and
		/// DETAILS_MENU_RUN_REPORT.
		/// </summary>
		public const string RUN_REPORT_DONE = "RUN_REPORT_DONE";
		public const string RUN_REPORT_QUEUED = "RUN_REPORT_QUEUED";
		public const string BUILDING_SCENE = "BUILDING_SCENE";
		/// <summary>
		/// The seven HISTORY_ members include two START and FINISH pairs. One pair has SCHEDULED in
		/// its names and one does not, so HISTORY_REPORT_START and HISTORY_SCHEDULED_REPORT_START
		/// are different values.
		/// </summary>
		public const string HISTORY_LOG_IN = "HISTORY_LOG_IN";
		public const string HISTORY_VIEW_REPORT = "HISTORY_VIEW_REPORT";
		public const string HISTORY_SCHEDULED_REPORT_START = "HISTORY_SCHEDULED_REPORT_START";
		public const string HISTORY_SCHEDULED_REPORT_FINISH = "HISTORY_SCHEDULED_REPORT_FINISH";
		public const string HISTORY_REPORT_START = "HISTORY_REPORT_START";
		public const string HISTORY_REPORT_FINISH = "HISTORY_REPORT_FINISH";
		public const string HISTORY_DOWNLOAD_REPORT = "HISTORY_DOWNLOAD_REPORT";
		public const string APP_EVENT = "APP_EVENT";
		/// <summary>
		/// The 74 members from here to MENU_REMOVE_FAVOURITE all carry the MENU_ prefix. One more,
		/// MENU_EXIT_DEMO_INBOX, is declared far below next to DEMO_EXCEPTION_DETAILS. Declaration
		/// order has no effect on any value or on access by name, so members can be regrouped
		/// without changing behaviour.
		/// </summary>
		public const string MENU_ABOUT = "MENU_ABOUT";
		public const string MENU_BACK = "MENU_BACK";
		public const string MENU_CLOSE = "MENU_CLOSE";
		public const string MENU_CANCEL = "MENU_CANCEL";
		public const string MENU_OK = "MENU_OK";
		public const string MENU_YES = "MENU_YES";
		public const string MENU_NO = "MENU_NO";
		/// <summary>
		/// MENU_REPORTS_ONLY and MENU_REPORT_ONLY differ by a single letter, and so do their
		/// values. Choosing the wrong one passes a different string without any compile error.
		/// </summary>
		public const string MENU_REPORTS_ONLY = "MENU_REPORTS_ONLY";
		public const string MENU_REPORT_ONLY = "MENU_REPORT_ONLY";
		public const string MENU_DELETE = "MENU_DELETE";
		public const string MENU_DELETE_ALL = "MENU_DELETE_ALL";
		public const string MENU_OPEN_DEMO_INBOX = "MENU_OPEN_DEMO_INBOX";
		public const string MENU_REFRESH_INBOX = "MENU_REFRESH_INBOX";
		public const string MENU_REFRESH = "MENU_REFRESH";
		public const string MENU_HELP = "MENU_HELP";
		public const string MENU_MARK_READ = "MENU_MARK_READ";
		public const string MENU_MARK_ALL_READ = "MENU_MARK_ALL_READ";
		public const string MENU_MARK_UNREAD = "MENU_MARK_UNREAD";
		/// <summary>
		/// The row and column steps are split within this block. MENU_NEXT_COLUMN and MENU_NEXT_ROW
		/// are here, while MENU_PREV_ROW and MENU_PREV_COLUMN come later, after MENU_TABLE.
		/// MENU_SWITCH_TO_COLUMN_FOCUS and MENU_SWITCH_TO_ROW_FOCUS are a further pair.
		/// </summary>
		public const string MENU_NEXT_COLUMN = "MENU_NEXT_COLUMN";
		public const string MENU_NEXT_ROW = "MENU_NEXT_ROW";
		public const string MENU_OPEN = "MENU_OPEN";
		/// <summary>
		/// There are nine MENU_FOCUS_ members: OBJECT, HEADER, FOOTER, TABLE, CHART, TEXT, IMAGE,
		/// COLUMN and ROW. Their suffixes line up, by name, with the seven OBJECT_TOOLTIP_..._FOCUS
		/// members and the two FOCUS_TOOLTIP_ members further down. Adding a tenth kind here leaves
		/// those tooltip members unmatched unless one is added there too.
		/// </summary>
		public const string MENU_FOCUS_OBJECT = "MENU_FOCUS_OBJECT";
		public const string MENU_FOCUS_HEADER = "MENU_FOCUS_HEADER";
		public const string MENU_FOCUS_FOOTER = "MENU_FOCUS_FOOTER";
		public const string MENU_FOCUS_TABLE = "MENU_FOCUS_TABLE";
		public const string MENU_FOCUS_CHART = "MENU_FOCUS_CHART";
		public const string MENU_FOCUS_TEXT = "MENU_FOCUS_TEXT";
		public const string MENU_FOCUS_IMAGE = "MENU_FOCUS_IMAGE";
		public const string MENU_FOCUS_COLUMN = "MENU_FOCUS_COLUMN";
		public const string MENU_FOCUS_ROW = "MENU_FOCUS_ROW";
		public const string MENU_DRILL_THROUGH = "MENU_DRILL_THROUGH";
		public const string MENU_DRILL_UP = "MENU_DRILL_UP";
		public const string MENU_DRILL_DOWN = "MENU_DRILL_DOWN";
		public const string MENU_OPTIONS = "MENU_OPTIONS";
		/// <summary>
		/// MENU_PAGE and MENU_ZOOM each head a small family: MENU_PAGE_GOTO, _PREV and _NEXT, and
		/// MENU_ZOOM_IN, _OUT, _GOTO, _FIT_WIDTH and _FIT_PAGE. Each suffix adds to the string, so
		/// MENU_ZOOM and MENU_ZOOM_GOTO are two different values.
		/// </summary>
		public const string MENU_PAGE = "MENU_PAGE";
		public const string MENU_PAGE_GOTO = "MENU_PAGE_GOTO";
		public const string MENU_PAGE_PREV = "MENU_PAGE_PREV";
		public const string MENU_PAGE_NEXT = "MENU_PAGE_NEXT";
		public const string MENU_TABLE = "MENU_TABLE";
		public const string MENU_PREV_ROW = "MENU_PREV_ROW";
		public const string MENU_PREV_COLUMN = "MENU_PREV_COLUMN";
		public const string MENU_BROWSE = "MENU_BROWSE";
		public const string MENU_BROWSE_FILESYSTEM = "MENU_BROWSE_FILESYSTEM";
		public const string MENU_SWITCH_TO_COLUMN_FOCUS = "MENU_SWITCH_TO_COLUMN_FOCUS";
		public const string MENU_SWITCH_TO_ROW_FOCUS = "MENU_SWITCH_TO_ROW_FOCUS";
		public const string MENU_ZOOM = "MENU_ZOOM";
		public const string MENU_ZOOM_IN = "MENU_ZOOM_IN";
		public const string MENU_ZOOM_OUT = "MENU_ZOOM_OUT";
		public const string MENU_ZOOM_GOTO = "MENU_ZOOM_GOTO";
		public const string MENU_ZOOM_FIT_WIDTH = "MENU_ZOOM_FIT_WIDTH";
		public const string MENU_ZOOM_FIT_PAGE = "MENU_ZOOM_FIT_PAGE";
		/// <summary>
		/// MENU_FINDNEXT has no underscore between FIND and NEXT, unlike most compound names here.
		/// Its value is exactly "MENU_FINDNEXT", and MENU_FIND and MENU_SEARCH are both separate
		/// from it.
		/// </summary>
		public const string MENU_FIND = "MENU_FIND";
		public const string MENU_FINDNEXT = "MENU_FINDNEXT";
		public const string MENU_SEARCH = "MENU_SEARCH";
		/// <summary>
		/// MENU_LOG_ON and MENU_LOG_OFF put an underscore between LOG and ON, while the LOGON_
		/// members do not. Identifiers and values must be matched character for character.
		/// </summary>
		public const string MENU_LOG_ON = "MENU_LOG_ON";
		public const string MENU_LOG_ON_ANONYMOUS = "MENU_LOG_ON_ANONYMOUS";
		public const string MENU_LOG_OFF = "MENU_LOG_OFF";
		public const string MENU_SEND = "MENU_SEND";
		public const string MENU_MARK_CELL = "MENU_MARK_CELL";
		public const string MENU_UNMARK_CELL = "MENU_UNMARK_CELL";
		public const string MENU_EXIT = "MENU_EXIT";
		public const string MENU_RUN_REPORT = "MENU_RUN_REPORT";
		public const string MENU_ERROR_DETAILS = "MENU_ERROR_DETAILS";
		public const string MENU_SAVE = "MENU_SAVE";
		public const string MENU_MENU = "MENU_MENU";
		public const string MENU_TOOLS = "MENU_TOOLS";
		public const string MENU_REPORT = "MENU_REPORT";
		public const string MENU_LOOKUP = "MENU_LOOKUP";
		public const string MENU_CALL = "MENU_CALL";
		public const string MENU_MAILTO = "MENU_MAILTO";
		/// <summary>
		/// The set and remove members come in pairs: MENU_SET_WELCOME with MENU_REMOVE_WELCOME, and
		/// MENU_SET_FAVOURITE with MENU_REMOVE_FAVOURITE. The INBOX_MARK_AS_ and INBOX_REMOVE_AS_
		/// members below form parallel pairs with their own distinct values.
		/// </summary>
		public const string MENU_SET_WELCOME = "MENU_SET_WELCOME";
		public const string MENU_REMOVE_WELCOME = "MENU_REMOVE_WELCOME";
		public const string MENU_SET_FAVOURITE = "MENU_SET_FAVOURITE";
		public const string MENU_REMOVE_FAVOURITE = "MENU_REMOVE_FAVOURITE";
		/// <summary>
		/// This INBOX_ block holds 19 consecutive members. Together with INBOX_USER_DEMO near the
		/// top, 20 members carry the prefix in all. The three CONFIRM_ members cover delete, delete
		/// all and exit.
		/// </summary>
		public const string INBOX_TITLE = "INBOX_TITLE";
		public const string INBOX_NO_REPORTS = "INBOX_NO_REPORTS";
		public const string INBOX_NO_REPORT_TITLE = "INBOX_NO_REPORT_TITLE";
		public const string INBOX_INBOX_LOADED = "INBOX_INBOX_LOADED";
		public const string INBOX_CONFIRM_DELETE_ALL = "INBOX_CONFIRM_DELETE_ALL";
		public const string INBOX_CONFIRM_DELETE = "INBOX_CONFIRM_DELETE";
		public const string INBOX_CONFIRM_EXIT = "INBOX_CONFIRM_EXIT";
		public const string INBOX_DELETED = "INBOX_DELETED";
		public const string INBOX_DELETED_ALL = "INBOX_DELETED_ALL";
		public const string INBOX_NO_FAVOURITES = "INBOX_NO_FAVOURITES";
		public const string INBOX_FINISHED_REFRESHING_REPORTS = "INBOX_FINISHED_REFRESHING_REPORTS";
		public const string INBOX_SUCCESSFULLY_REFRESHED_REPORTS = "INBOX_SUCCESSFULLY_REFRESHED_REPORTS";
		public const string INBOX_PROBLEM_REFRESHING_REPORTS = "INBOX_PROBLEM_REFRESHING_REPORTS";
		public const string INBOX_RESTORED_INBOX = "INBOX_RESTORED_INBOX";
		public const string INBOX_FAILED_TO_RESTORE_INBOX = "INBOX_FAILED_TO_RESTORE_INBOX";
		public const string INBOX_MARK_AS_FAVOURITE = "INBOX_MARK_AS_FAVOURITE";
		public const string INBOX_REMOVE_AS_FAVOURITE = "INBOX_REMOVE_AS_FAVOURITE";
		public const string INBOX_MARK_AS_WELCOME = "INBOX_MARK_AS_WELCOME";
		public const string INBOX_REMOVE_AS_WELCOME = "INBOX_REMOVE_AS_WELCOME";
		/// <summary>
		/// The twelve RINFO_ members form six pairs, each pairing an IN_ form with an AGO form:
		/// under a minute, X minutes, one hour, X hours, a day (TOMORROW_AT and YESTERDAY_AT) and X
		/// days. Names containing X are ordinary strings here, with nothing substituted into them.
		/// </summary>
		public const string RINFO_IN_LESS_THAN_MINUTE = "RINFO_IN_LESS_THAN_MINUTE";
		public const string RINFO_LESS_THAN_MINUTE_AGO = "RINFO_LESS_THAN_MINUTE_AGO";
		public const string RINFO_IN_X_MINUTES = "RINFO_IN_X_MINUTES";
		public const string RINFO_X_MINUTES_AGO = "RINFO_X_MINUTES_AGO";
		public const string RINFO_IN_ONE_HOUR = "RINFO_IN_ONE_HOUR";
		public const string RINFO_ONE_HOUR_AGO = "RINFO_ONE_HOUR_AGO";
		public const string RINFO_IN_X_HOURS = "RINFO_IN_X_HOURS";
		public const string RINFO_X_HOURS_AGO = "RINFO_X_HOURS_AGO";
		public const string RINFO_TOMORROW_AT = "RINFO_TOMORROW_AT";
		public const string RINFO_YESTERDAY_AT = "RINFO_YESTERDAY_AT";
		public const string RINFO_IN_X_DAYS = "RINFO_IN_X_DAYS";
		public const string RINFO_X_DAYS_AGO = "RINFO_X_DAYS_AGO";
		/// <summary>
		/// The nine BROWSE_ members in this block are separate from the BROWSE_PORTAL_ triple
		/// higher up. BROWSE_MENU_ERROR_DETAILS, BROWSE_MENU_OPTIONS and BROWSE_MENU_RUN_REPORT end
		/// like MENU_ERROR_DETAILS, MENU_OPTIONS and MENU_RUN_REPORT, but the prefix makes each
		/// value different.
		/// </summary>
		public const string BROWSE_TITLE = "BROWSE_TITLE";
		public const string BROWSE_NO_SERVER = "BROWSE_NO_SERVER";
		public const string BROWSE_PRIREVIA_CONNECTION = "BROWSE_PRIREVIA_CONNECTION";
		public const string BROWSE_LOADING = "BROWSE_LOADING";
		public const string BROWSE_NOT_AVAILABLE = "BROWSE_NOT_AVAILABLE";
		public const string BROWSE_MENU_ERROR_DETAILS = "BROWSE_MENU_ERROR_DETAILS";
		public const string BROWSE_MENU_OPTIONS = "BROWSE_MENU_OPTIONS";
		public const string BROWSE_MENU_RUN_REPORT = "BROWSE_MENU_RUN_REPORT";
		public const string BROWSE_CONFIRM_RUN_REPORT = "BROWSE_CONFIRM_RUN_REPORT";
		/// <summary>
		/// The five PAGE_ members are distinct from MENU_PAGE and its family. PAGE_CHOICE and
		/// PAGE_SELECT follow the same CHOICE and SELECT naming as ZOOMGOTO_CHOICE_ZOOM and
		/// ZOOMGOTO_SELECT_ZOOM, but the values differ.
		/// </summary>
		public const string PAGE_REPORT_TIMESTAMP = "PAGE_REPORT_TIMESTAMP";
		public const string PAGE_TOOLTIP_AT_PAGE_N_OF_N = "PAGE_TOOLTIP_AT_PAGE_N_OF_N";
		public const string PAGE_TOOLTIP_ZOOM_N_PERCENT = "PAGE_TOOLTIP_ZOOM_N_PERCENT";
		public const string PAGE_CHOICE = "PAGE_CHOICE";
		public const string PAGE_SELECT = "PAGE_SELECT";
		/// <summary>
		/// Seven of these nine OBJECT_TOOLTIP_ members end in _FOCUS. The last two, MARKED_CELL and
		/// UNMARKED_CELL, match by name the MENU_MARK_CELL and MENU_UNMARK_CELL members above.
		/// </summary>
		public const string OBJECT_TOOLTIP_OBJECT_FOCUS = "OBJECT_TOOLTIP_OBJECT_FOCUS";
		public const string OBJECT_TOOLTIP_TABLE_FOCUS = "OBJECT_TOOLTIP_TABLE_FOCUS";
		public const string OBJECT_TOOLTIP_TEXT_FOCUS = "OBJECT_TOOLTIP_TEXT_FOCUS";
		public const string OBJECT_TOOLTIP_IMAGE_FOCUS = "OBJECT_TOOLTIP_IMAGE_FOCUS";
		public const string OBJECT_TOOLTIP_CHART_FOCUS = "OBJECT_TOOLTIP_CHART_FOCUS";
		public const string OBJECT_TOOLTIP_FOOTER_FOCUS = "OBJECT_TOOLTIP_FOOTER_FOCUS";
		public const string OBJECT_TOOLTIP_HEADER_FOCUS = "OBJECT_TOOLTIP_HEADER_FOCUS";
		public const string OBJECT_TOOLTIP_MARKED_CELL = "OBJECT_TOOLTIP_MARKED_CELL";
		public const string OBJECT_TOOLTIP_UNMARKED_CELL = "OBJECT_TOOLTIP_UNMARKED_CELL";
		public const string FOCUS_TOOLTIP_ROW_FOCUS = "FOCUS_TOOLTIP_ROW_FOCUS";
		public const string FOCUS_TOOLTIP_COLUMN_FOCUS = "FOCUS_TOOLTIP_COLUMN_FOCUS";
		/// <summary>
		/// This OPTIONS_ block holds 20 members. It is unrelated in code to the GEEKOPTIONS_ block
		/// and to BROWSE_MENU_OPTIONS, whose names merely contain the same word.
		/// </summary>
		public const string OPTIONS_TITLE = "OPTIONS_TITLE";
		public const string OPTIONS_SERVER = "OPTIONS_SERVER";
		public const string OPTIONS_SERVER_MRU = "OPTIONS_SERVER_MRU";
		public const string OPTIONS_PAGE_INITIAL_ZOOM = "OPTIONS_PAGE_INITIAL_ZOOM";
		public const string OPTIONS_TEXT_INITIAL_ZOOM = "OPTIONS_TEXT_INITIAL_ZOOM";
		public const string OPTIONS_IMAGE_INITIAL_ZOOM = "OPTIONS_IMAGE_INITIAL_ZOOM";
		/// <summary>
		/// OPTIONS_FIT_TO_WIDTH, MENU_ZOOM_FIT_WIDTH and ZOOMGOTO_FIT_TO_WIDTH are three separate
		/// values, and the same holds for the three FIT_TO_PAGE and FIT_PAGE members. The same is
		/// true of OPTIONS_ZOOM_N_PERCENT, ZOOMGOTO_ZOOM_N_PERCENT and PAGE_TOOLTIP_ZOOM_N_PERCENT.
		/// </summary>
		public const string OPTIONS_FIT_TO_WIDTH = "OPTIONS_FIT_TO_WIDTH";
		public const string OPTIONS_FIT_TO_PAGE = "OPTIONS_FIT_TO_PAGE";
		public const string OPTIONS_ZOOM_N_PERCENT = "OPTIONS_ZOOM_N_PERCENT";
		public const string OPTIONS_FONT_SIZE = "OPTIONS_FONT_SIZE";
		/// <summary>
		/// The sort-order members are a base OPTIONS_INBOX_SORT_ORDER and two longer members ending
		/// in NAME and DATE. The font members are OPTIONS_FONT_SIZE and three ending in SMALL,
		/// MEDIUM and LARGE.
		/// </summary>
		public const string OPTIONS_INBOX_SORT_ORDER = "OPTIONS_INBOX_SORT_ORDER";
		public const string OPTIONS_INBOX_SORT_ORDER_NAME = "OPTIONS_INBOX_SORT_ORDER_NAME";
		public const string OPTIONS_INBOX_SORT_ORDER_DATE = "OPTIONS_INBOX_SORT_ORDER_DATE";
		public const string OPTIONS_MENU_ADVANCED = "OPTIONS_MENU_ADVANCED";
		public const string OPTIONS_FONT_SMALL = "OPTIONS_FONT_SMALL";
		public const string OPTIONS_FONT_MEDIUM = "OPTIONS_FONT_MEDIUM";
		public const string OPTIONS_FONT_LARGE = "OPTIONS_FONT_LARGE";
		public const string OPTIONS_LOCATION = "OPTIONS_LOCATION";
		/// <summary>
		/// OPTIONS_GPS_ALWAY_ON and LOCATION_GPS_ALWAYS_ON are spelled differently and hold
		/// different values. Each value matches its own name as written.
		/// </summary>
		public const string OPTIONS_GPS_ALWAY_ON = "OPTIONS_GPS_ALWAY_ON";
		public const string OPTIONS_GPS_WARNING = "OPTIONS_GPS_WARNING";
		/// <summary>
		/// The twenty LOCATION_ members run from here to LOCATION_GPS_ALWAYS_ON. LOCATION_NO and
		/// LOCATION_YES are separate from MENU_NO, MENU_YES, CRPDIALOG_NO and CRPDIALOG_YES.
		/// </summary>
		public const string LOCATION_NO = "LOCATION_NO";
		public const string LOCATION_YES = "LOCATION_YES";
		public const string LOCATION_DISABLED = "LOCATION_DISABLED";
		public const string LOCATION_STATUS = "LOCATION_STATUS";
		public const string LOCATION_UNAVAILABLE = "LOCATION_UNAVAILABLE";
		public const string LOCATION_UNSUPPORTED = "LOCATION_UNSUPPORTED";
		public const string LOCATION_AVAILABLE = "LOCATION_AVAILABLE";
		public const string LOCATION_OUT_OF_SERVICE = "LOCATION_OUT_OF_SERVICE";
		public const string LOCATION_TEMPORARILY_UNAVAILABLE = "LOCATION_TEMPORARILY_UNAVAILABLE";
		public const string LOCATION_UNKNOWN_STATUS = "LOCATION_UNKNOWN_STATUS";
		public const string LOCATION_OK = "LOCATION_OK";
		public const string LOCATION_STOPPED = "LOCATION_STOPPED";
		public const string LOCATION_READING = "LOCATION_READING";
		/// <summary>
		/// LOCATION_ALWAYS, LOCATION_ASK and LOCATION_NEVER form a set of three. LOCATION_USE_1 and
		/// LOCATION_USE_2 follow the numbered-suffix style of the _1 and _2 triples near the top,
		/// but with no _BUTTON member.
		/// </summary>
		public const string LOCATION_ALWAYS = "LOCATION_ALWAYS";
		public const string LOCATION_ASK = "LOCATION_ASK";
		public const string LOCATION_NEVER = "LOCATION_NEVER";
		public const string LOCATION_USE_1 = "LOCATION_USE_1";
		public const string LOCATION_USE_2 = "LOCATION_USE_2";
		public const string LOCATION_FAILED = "LOCATION_FAILED";
		public const string LOCATION_GPS_ALWAYS_ON = "LOCATION_GPS_ALWAYS_ON";
		/// <summary>
		/// ABOUT_NO_SERVER is distinct from WEB_ABOUT_NO_SERVER, BROWSE_NO_SERVER and the other
		/// no-server members. ABOUT_VERSION and ABOUT_VERSION_NFR are two separate values, and the
		/// suffix is used as written.
		/// </summary>
		public const string ABOUT_TITLE = "ABOUT_TITLE";
		public const string ABOUT_VERSION = "ABOUT_VERSION";
		public const string ABOUT_VERSION_NFR = "ABOUT_VERSION_NFR";
		public const string ABOUT_GETTING_SERVER_INFO = "ABOUT_GETTING_SERVER_INFO";
		public const string ABOUT_NO_SERVER = "ABOUT_NO_SERVER";
		public const string ABOUT_SERVER_VERSION = "ABOUT_SERVER_VERSION";
		/// <summary>
		/// The ERRORDIALOG_ and ERROR_ prefixes are different strings. ERRORDIALOG_DETAILS,
		/// ERROR_DETAILS, MENU_ERROR_DETAILS, BROWSE_MENU_ERROR_DETAILS and DEMO_EXCEPTION_DETAILS
		/// are therefore five separate values.
		/// </summary>
		public const string ERRORDIALOG_TITLE = "ERRORDIALOG_TITLE";
		public const string ERRORDIALOG_OK = "ERRORDIALOG_OK";
		public const string ERRORDIALOG_DETAILS = "ERRORDIALOG_DETAILS";
		public const string ERROR_WARNING = "ERROR_WARNING";
		public const string ERROR_DETAILS = "ERROR_DETAILS";
		public const string ERROR_HINTS = "ERROR_HINTS";
		/// <summary>
		/// The 19 SYNC_ members mostly follow a verb in three forms: an -ING form, a result form
		/// and, for uploading and downloading, an X_PERCENT_COMPLETE form. SYNC_UPLOADING,
		/// SYNC_UPLOADING_X_PERCENT_COMPLETE and SYNC_UPLOADED show the pattern.
		/// </summary>
		public const string SYNC_CONNECTING = "SYNC_CONNECTING";
		public const string SYNC_CONNECTING_CANCELED = "SYNC_CONNECTING_CANCELED";
		public const string SYNC_CONNECTING_FAILED = "SYNC_CONNECTING_FAILED";
		public const string SYNC_CONNECTED = "SYNC_CONNECTED";
		public const string SYNC_STARTING = "SYNC_STARTING";
		public const string SYNC_STARTED = "SYNC_STARTED";
		public const string SYNC_UPLOADING = "SYNC_UPLOADING";
		public const string SYNC_UPLOADING_X_PERCENT_COMPLETE = "SYNC_UPLOADING_X_PERCENT_COMPLETE";
		public const string SYNC_UPLOADED = "SYNC_UPLOADED";
		public const string SYNC_DOWNLOADING = "SYNC_DOWNLOADING";
		public const string SYNC_DOWNLOADING_X_PERCENT_COMPLETE = "SYNC_DOWNLOADING_X_PERCENT_COMPLETE";
		public const string SYNC_DOWNLOADED = "SYNC_DOWNLOADED";
		/// <summary>
		/// CANCELED is spelled with one L in SYNC_CONNECTING_CANCELED and
		/// SYNC_SYNCHRONIZING_CANCELED. Both differ from the CANCEL members elsewhere in the class.
		/// </summary>
		public const string SYNC_SYNCHRONIZING_CANCELED = "SYNC_SYNCHRONIZING_CANCELED";
		public const string SYNC_SYNCHRONIZING_FAILED = "SYNC_SYNCHRONIZING_FAILED";
		public const string SYNC_SYNCHRONIZED = "SYNC_SYNCHRONIZED";
		public const string SYNC_STARTED_BY_USER = "SYNC_STARTED_BY_USER";
		public const string SYNC_STOPPED_BY_USER = "SYNC_STOPPED_BY_USER";
		public const string SYNC_REBUILDING_INBOX = "SYNC_REBUILDING_INBOX";
		public const string SYNC_STARTED_EXPLANATION = "SYNC_STARTED_EXPLANATION";
		/// <summary>
		/// The five FINDDIALOG_ members hold their own title, find, cancel, no-match and find-what
		/// values, separate from MENU_FIND and from the SEARCH_ block.
		/// </summary>
		public const string FINDDIALOG_TITLE = "FINDDIALOG_TITLE";
		public const string FINDDIALOG_FIND = "FINDDIALOG_FIND";
		public const string FINDDIALOG_CANCEL = "FINDDIALOG_CANCEL";
		public const string FINDDIALOG_NOMATCH = "FINDDIALOG_NOMATCH";
		public const string FINDDIALOG_FINDWHAT = "FINDDIALOG_FINDWHAT";
		/// <summary>
		/// CRPDIALOG_YES and CRPDIALOG_NO are the only members with this prefix.
		/// </summary>
		public const string CRPDIALOG_YES = "CRPDIALOG_YES";
		public const string CRPDIALOG_NO = "CRPDIALOG_NO";
		/// <summary>
		/// This SEARCH_ block holds 11 members. SEARCH_ENTER_A_SEARCH_TERM2 appends the 2 with no
		/// underscore, unlike LOGON_ENTER_NETWORK_CREDENTIALS_2, so a suffix cannot be assumed by
		/// pattern.
		/// </summary>
		public const string SEARCH_TITLE = "SEARCH_TITLE";
		public const string SEARCH_SEARCH = "SEARCH_SEARCH";
		public const string SEARCH_EDIT_TERM = "SEARCH_EDIT_TERM";
		public const string SEARCH_TERM = "SEARCH_TERM";
		public const string SEARCH_NEW = "SEARCH_NEW";
		public const string SEARCH_SEARCHING = "SEARCH_SEARCHING";
		public const string SEARCH_ENTER_A_SEARCH_TERM = "SEARCH_ENTER_A_SEARCH_TERM";
		public const string SEARCH_ENTER_A_SEARCH_TERM2 = "SEARCH_ENTER_A_SEARCH_TERM2";
		public const string SEARCH_NOREPORTSFOUND = "SEARCH_NOREPORTSFOUND";
		public const string SEARCH_MENU_RUN_REPORT = "SEARCH_MENU_RUN_REPORT";
		public const string SEARCH_SOURCE_PATH = "SEARCH_SOURCE_PATH";
		/// <summary>
		/// The five ZOOMGOTO_ members end in FIT_TO_WIDTH, FIT_TO_PAGE, ZOOM_N_PERCENT, CHOICE_ZOOM
		/// and SELECT_ZOOM, and each has its own value.
		/// </summary>
		public const string ZOOMGOTO_FIT_TO_WIDTH = "ZOOMGOTO_FIT_TO_WIDTH";
		public const string ZOOMGOTO_FIT_TO_PAGE = "ZOOMGOTO_FIT_TO_PAGE";
		public const string ZOOMGOTO_ZOOM_N_PERCENT = "ZOOMGOTO_ZOOM_N_PERCENT";
		public const string ZOOMGOTO_CHOICE_ZOOM = "ZOOMGOTO_CHOICE_ZOOM";
		public const string ZOOMGOTO_SELECT_ZOOM = "ZOOMGOTO_SELECT_ZOOM";
		/// <summary>
		/// This DETAILS_ block holds 18 members. Four size units follow DETAILS_SIZE and
		/// DETAILS_SIZE_BYTES: KB, MB, GB and DECIMAL, each a suffix on the same stem.
		/// </summary>
		public const string DETAILS_TITLE = "DETAILS_TITLE";
		public const string DETAILS_REPORT_PATH = "DETAILS_REPORT_PATH";
		public const string DETAILS_REPORT_URL = "DETAILS_REPORT_URL";
		public const string DETAILS_PARAMETERS = "DETAILS_PARAMETERS";
		public const string DETAILS_RUN_TIME = "DETAILS_RUN_TIME";
		public const string DETAILS_SIZE = "DETAILS_SIZE";
		public const string DETAILS_SIZE_BYTES = "DETAILS_SIZE_BYTES";
		public const string DETAILS_SIZE_KB = "DETAILS_SIZE_KB";
		public const string DETAILS_SIZE_MB = "DETAILS_SIZE_MB";
		public const string DETAILS_SIZE_GB = "DETAILS_SIZE_GB";
		public const string DETAILS_SIZE_DECIMAL = "DETAILS_SIZE_DECIMAL";
		public const string DETAILS_MENU_RUN_REPORT = "DETAILS_MENU_RUN_REPORT";
		public const string DETAILS_MENU_COPY_REPORT_URL = "DETAILS_MENU_COPY_REPORT_URL";
		/// <summary>
		/// DETAILS_RENDER_SOURCE is followed by four members ending ADHOC, SCHEDULED, DRILLTHROUGH
		/// and PROMPTED. WEB_REPORTSOURCE_SCHEDULED and WEB_REPORTSOURCE_PROMPTED reuse two of
		/// those words under a different prefix and with different values.
		/// </summary>
		public const string DETAILS_RENDER_SOURCE = "DETAILS_RENDER_SOURCE";
		public const string DETAILS_RENDER_SOURCE_ADHOC = "DETAILS_RENDER_SOURCE_ADHOC";
		public const string DETAILS_RENDER_SOURCE_SCHEDULED = "DETAILS_RENDER_SOURCE_SCHEDULED";
		public const string DETAILS_RENDER_SOURCE_DRILLTHROUGH = "DETAILS_RENDER_SOURCE_DRILLTHROUGH";
		public const string DETAILS_RENDER_SOURCE_PROMPTED = "DETAILS_RENDER_SOURCE_PROMPTED";
		/// <summary>
		/// The 40 PROMPTS_ members run to PROMPTS_DESELECT_ALL. Several have WEB_PROMPT_
		/// counterparts by name, such as PROMPTS_INSERT and WEB_PROMPT_INSERT, but the differing
		/// prefix keeps each value unique.
		/// </summary>
		public const string PROMPTS_SELECT_FROM_FOLLOWING = "PROMPTS_SELECT_FROM_FOLLOWING";
		public const string PROMPTS_EDIT_SELECTED = "PROMPTS_EDIT_SELECTED";
		public const string PROMPTS_FIX = "PROMPTS_FIX";
		public const string PROMPTS_SELECTED = "PROMPTS_SELECTED";
		public const string PROMPTS_CONTAINING = "PROMPTS_CONTAINING";
		public const string PROMPTS_ADD_ALL = "PROMPTS_ADD_ALL";
		public const string PROMPTS_REMOVE_ALL = "PROMPTS_REMOVE_ALL";
		public const string PROMPTS_REMOVE_SELECTED = "PROMPTS_REMOVE_SELECTED";
		/// <summary>
		/// PROMPTS_BACK and PROMPTS_BACKBACK are two distinct values, and the second repeats the
		/// word with no separator.
		/// </summary>
		public const string PROMPTS_BACK = "PROMPTS_BACK";
		public const string PROMPTS_BACKBACK = "PROMPTS_BACKBACK";
		public const string PROMPTS_NEXT = "PROMPTS_NEXT";
		public const string PROMPTS_EDIT = "PROMPTS_EDIT";
		public const string PROMPTS_SUBMIT = "PROMPTS_SUBMIT";
		public const string PROMPTS_SEARCHSELECT = "PROMPTS_SEARCHSELECT";
		public const string PROMPTS_CHOICES = "PROMPTS_CHOICES";
		public const string PROMPTS_FINISHED = "PROMPTS_FINISHED";
		public const string PROMPTS_RESET = "PROMPTS_RESET";
		/// <summary>
		/// There are four PROMPTS_SET_TO_ members: EARLIEST, LATEST, LOWEST and HIGHEST.
		/// </summary>
		public const string PROMPTS_SET_TO_EARLIEST = "PROMPTS_SET_TO_EARLIEST";
		public const string PROMPTS_SET_TO_LATEST = "PROMPTS_SET_TO_LATEST";
		public const string PROMPTS_SET_TO_LOWEST = "PROMPTS_SET_TO_LOWEST";
		public const string PROMPTS_SET_TO_HIGHEST = "PROMPTS_SET_TO_HIGHEST";
		public const string PROMPTS_DATASOURCE = "PROMPTS_DATASOURCE";
		public const string PROMPTS_CONNECTION = "PROMPTS_CONNECTION";
		public const string PROMPTS_USERID = "PROMPTS_USERID";
		public const string PROMPTS_PASSWORD = "PROMPTS_PASSWORD";
		public const string PROMPTS_SELECTSIGNONTITLE = "PROMPTS_SELECTSIGNONTITLE";
		public const string PROMPTS_SELECTSIGNON = "PROMPTS_SELECTSIGNON";
		/// <summary>
		/// The five time-unit members here, DAYS through MILLISECONDS, match by name the five
		/// WEB_PROMPT_INTERVAL_ members below. The two sets do not share any values.
		/// </summary>
		public const string PROMPTS_DAYS = "PROMPTS_DAYS";
		public const string PROMPTS_HOURS = "PROMPTS_HOURS";
		public const string PROMPTS_MINUTES = "PROMPTS_MINUTES";
		public const string PROMPTS_SECONDS = "PROMPTS_SECONDS";
		public const string PROMPTS_MILLISECONDS = "PROMPTS_MILLISECONDS";
		public const string PROMPTS_START = "PROMPTS_START";
		public const string PROMPTS_END = "PROMPTS_END";
		public const string PROMPTS_INSERT = "PROMPTS_INSERT";
		public const string PROMPTS_REMOVE = "PROMPTS_REMOVE";
		public const string PROMPTS_SELECT = "PROMPTS_SELECT";
		public const string PROMPTS_DESELECT = "PROMPTS_DESELECT";
		public const string PROMPTS_SELECT_ALL = "PROMPTS_SELECT_ALL";
		public const string PROMPTS_DESELECT_ALL = "PROMPTS_DESELECT_ALL";
		/// <summary>
		/// There are seven SERVER_ members. SERVER_WELCOME_AND_ENTER_URL, SERVER_WELCOME and
		/// SERVER_WELCOME_ENTER_URL all share the WELCOME stem but are three different strings.
		/// </summary>
		public const string SERVER_WELCOME_AND_ENTER_URL = "SERVER_WELCOME_AND_ENTER_URL";
		public const string SERVER_WELCOME = "SERVER_WELCOME";
		public const string SERVER_WELCOME_ENTER_URL = "SERVER_WELCOME_ENTER_URL";
		public const string SERVER_ENTER_URL = "SERVER_ENTER_URL";
		public const string SERVER_URL = "SERVER_URL";
		public const string SERVER_CONNECT = "SERVER_CONNECT";
		public const string SERVER_DETAILS = "SERVER_DETAILS";
		/// <summary>
		/// GEEKOPTIONS_ members run from here to GEEKOPTIONS_WARNING, 38 in all. They begin with a
		/// log-level member and four levels ending DEBUG, INFORMATION, WARNING and ERROR.
		/// </summary>
		public const string GEEKOPTIONS_TITLE = "GEEKOPTIONS_TITLE";
		public const string GEEKOPTIONS_LOG_LEVEL = "GEEKOPTIONS_LOG_LEVEL";
		public const string GEEKOPTIONS_LOG_LEVEL_DEBUG = "GEEKOPTIONS_LOG_LEVEL_DEBUG";
		public const string GEEKOPTIONS_LOG_LEVEL_INFORMATION = "GEEKOPTIONS_LOG_LEVEL_INFORMATION";
		public const string GEEKOPTIONS_LOG_LEVEL_WARNING = "GEEKOPTIONS_LOG_LEVEL_WARNING";
		public const string GEEKOPTIONS_LOG_LEVEL_ERROR = "GEEKOPTIONS_LOG_LEVEL_ERROR";
		/// <summary>
		/// After GEEKOPTIONS_LANGUAGE and GEEKOPTIONS_LANGUAGE_AUTODETECT come 17 language members.
		/// Each has a two-letter suffix, except ZH_CN, which has an underscore inside its suffix. A
		/// new language member would need its value spelled out to match its name like the rest.
		/// </summary>
		public const string GEEKOPTIONS_LANGUAGE = "GEEKOPTIONS_LANGUAGE";
		public const string GEEKOPTIONS_LANGUAGE_AUTODETECT = "GEEKOPTIONS_LANGUAGE_AUTODETECT";
		public const string GEEKOPTIONS_LANGUAGE_EN = "GEEKOPTIONS_LANGUAGE_EN";
		public const string GEEKOPTIONS_LANGUAGE_FR = "GEEKOPTIONS_LANGUAGE_FR";
		public const string GEEKOPTIONS_LANGUAGE_DE = "GEEKOPTIONS_LANGUAGE_DE";
		public const string GEEKOPTIONS_LANGUAGE_JA = "GEEKOPTIONS_LANGUAGE_JA";
		public const string GEEKOPTIONS_LANGUAGE_ES = "GEEKOPTIONS_LANGUAGE_ES";
		public const string GEEKOPTIONS_LANGUAGE_FI = "GEEKOPTIONS_LANGUAGE_FI";
		public const string GEEKOPTIONS_LANGUAGE_IT = "GEEKOPTIONS_LANGUAGE_IT";
		public const string GEEKOPTIONS_LANGUAGE_NL = "GEEKOPTIONS_LANGUAGE_NL";
		public const string GEEKOPTIONS_LANGUAGE_PT = "GEEKOPTIONS_LANGUAGE_PT";
		public const string GEEKOPTIONS_LANGUAGE_RU = "GEEKOPTIONS_LANGUAGE_RU";
		public const string GEEKOPTIONS_LANGUAGE_SV = "GEEKOPTIONS_LANGUAGE_SV";
		public const string GEEKOPTIONS_LANGUAGE_ZH_CN = "GEEKOPTIONS_LANGUAGE_ZH_CN";
		public const string GEEKOPTIONS_LANGUAGE_TR = "GEEKOPTIONS_LANGUAGE_TR";
		public const string GEEKOPTIONS_LANGUAGE_RO = "GEEKOPTIONS_LANGUAGE_RO";
		public const string GEEKOPTIONS_LANGUAGE_CS = "GEEKOPTIONS_LANGUAGE_CS";
		public const string GEEKOPTIONS_LANGUAGE_HU = "GEEKOPTIONS_LANGUAGE_HU";
		public const string GEEKOPTIONS_LANGUAGE_PL = "GEEKOPTIONS_LANGUAGE_PL";
		/// <summary>
		/// The sync settings include two GEEKOPTIONS_SYNC_METHOD_ members, NONE and S2.
		/// GEEKOPTIONS_SERVER_STATUS is followed by ENABLED, ENABLED_STOPPED and DISABLED.
		/// </summary>
		public const string GEEKOPTIONS_SYNCHRONIZATION = "GEEKOPTIONS_SYNCHRONIZATION";
		public const string GEEKOPTIONS_PREFERRED_SYNC_METHOD = "GEEKOPTIONS_PREFERRED_SYNC_METHOD";
		public const string GEEKOPTIONS_SYNC_METHOD_NONE = "GEEKOPTIONS_SYNC_METHOD_NONE";
		public const string GEEKOPTIONS_SYNC_METHOD_S2 = "GEEKOPTIONS_SYNC_METHOD_S2";
		public const string GEEKOPTIONS_SERVER_STATUS = "GEEKOPTIONS_SERVER_STATUS";
		public const string GEEKOPTIONS_SERVER_STATUS_ENABLED = "GEEKOPTIONS_SERVER_STATUS_ENABLED";
		public const string GEEKOPTIONS_SERVER_STATUS_ENABLED_STOPPED = "GEEKOPTIONS_SERVER_STATUS_ENABLED_STOPPED";
		public const string GEEKOPTIONS_SERVER_STATUS_DISABLED = "GEEKOPTIONS_SERVER_STATUS_DISABLED";
		public const string GEEKOPTIONS_SYNC_ID = "GEEKOPTIONS_SYNC_ID";
		public const string GEEKOPTIONS_SYNC_ID_NOT_LOGGED_ON = "GEEKOPTIONS_SYNC_ID_NOT_LOGGED_ON";
		public const string GEEKOPTIONS_HTTP_LOG_ADDRESS = "GEEKOPTIONS_HTTP_LOG_ADDRESS";
		public const string GEEKOPTIONS_RESTART_IS_REQUIRED = "GEEKOPTIONS_RESTART_IS_REQUIRED";
		public const string GEEKOPTIONS_WARNING = "GEEKOPTIONS_WARNING";
		/// <summary>
		/// DTH_OPEN_EXISTING_REPORT and its _2 variant are the only DTH_ members.
		/// </summary>
		public const string DTH_OPEN_EXISTING_REPORT = "DTH_OPEN_EXISTING_REPORT";
		public const string DTH_OPEN_EXISTING_REPORT_2 = "DTH_OPEN_EXISTING_REPORT_2";
		/// <summary>
		/// There are fifteen HELP_ members. The HELP_NAVIGATE_ members with digit suffixes are
		/// declared in the order 1, 9, 2, 8, 4, 6. That order affects neither their values nor
		/// access to them.
		/// </summary>
		public const string HELP_TITLE = "HELP_TITLE";
		public const string HELP_NAVIGATE_INTRO = "HELP_NAVIGATE_INTRO";
		public const string HELP_NAVIGATE_1 = "HELP_NAVIGATE_1";
		public const string HELP_NAVIGATE_9 = "HELP_NAVIGATE_9";
		public const string HELP_NAVIGATE_2 = "HELP_NAVIGATE_2";
		public const string HELP_NAVIGATE_8 = "HELP_NAVIGATE_8";
		public const string HELP_NAVIGATE_4 = "HELP_NAVIGATE_4";
		public const string HELP_NAVIGATE_6 = "HELP_NAVIGATE_6";
		/// <summary>
		/// The HELP_OTHER_ members end in a word, a single letter or a digit: INTRO, ENTER, Q, A,
		/// Z, P and 5. Each value is spelled exactly as its name.
		/// </summary>
		public const string HELP_OTHER_INTRO = "HELP_OTHER_INTRO";
		public const string HELP_OTHER_ENTER = "HELP_OTHER_ENTER";
		public const string HELP_OTHER_Q = "HELP_OTHER_Q";
		public const string HELP_OTHER_A = "HELP_OTHER_A";
		public const string HELP_OTHER_Z = "HELP_OTHER_Z";
		public const string HELP_OTHER_P = "HELP_OTHER_P";
		public const string HELP_OTHER_5 = "HELP_OTHER_5";
		/// <summary>
		/// DEMO_EXCEPTION_DETAILS and MENU_EXIT_DEMO_INBOX are declared on their own, outside the
		/// blocks that share their prefixes.
		/// </summary>
		public const string DEMO_EXCEPTION_DETAILS = "DEMO_EXCEPTION_DETAILS";
		public const string MENU_EXIT_DEMO_INBOX = "MENU_EXIT_DEMO_INBOX";
		/// <summary>
		/// The four CALLDIALOG_ members hold title, call, cancel and phone-number values, separate
		/// from MENU_CALL.
		/// </summary>
		public const string CALLDIALOG_TITLE = "CALLDIALOG_TITLE";
		public const string CALLDIALOG_CALL = "CALLDIALOG_CALL";
		public const string CALLDIALOG_CANCEL = "CALLDIALOG_CANCEL";
		public const string CALLDIALOG_PHONE_NUMBER = "CALLDIALOG_PHONE_NUMBER";
		/// <summary>
		/// CONFIGTEST_LABEL and CONFIGTEST_DESC are the only CONFIGTEST_ members.
		/// </summary>
		public const string CONFIGTEST_LABEL = "CONFIGTEST_LABEL";
		public const string CONFIGTEST_DESC = "CONFIGTEST_DESC";
		/// <summary>
		/// The WEB_ block runs from here to WEB_PLEASESELECTDRILLTARGETS, 127 members in all. Many
		/// of its names run words together with no underscores, such as WEB_VIEWERFOCUSON, so
		/// spelling must be copied exactly.
		/// </summary>
		public const string WEB_VIEWERFOCUSON = "WEB_VIEWERFOCUSON";
		public const string WEB_VIEWERHIDE = "WEB_VIEWERHIDE";
		public const string WEB_VIEWERUNHIDE = "WEB_VIEWERUNHIDE";
		public const string WEB_ADDTOWELCOME = "WEB_ADDTOWELCOME";
		public const string WEB_ADDTOFAVOURITES = "WEB_ADDTOFAVOURITES";
		public const string WEB_APPNAME = "WEB_APPNAME";
		public const string WEB_MYMOBILE_TITLE = "WEB_MYMOBILE_TITLE";
		public const string WEB_BROWSE_TITLE = "WEB_BROWSE_TITLE";
		public const string WEB_SEARCH_TITLE = "WEB_SEARCH_TITLE";
		public const string WEB_RECENTLYRUN = "WEB_RECENTLYRUN";
		public const string WEB_DASHBOARD = "WEB_DASHBOARD";
		public const string WEB_EDIT = "WEB_EDIT";
		public const string WEB_CLOSE = "WEB_CLOSE";
		public const string WEB_CANCEL = "WEB_CANCEL";
		public const string WEB_REMOVE = "WEB_REMOVE";
		public const string WEB_ABOUT = "WEB_ABOUT";
		public const string WEB_ABOUT_VERSION = "WEB_ABOUT_VERSION";
		public const string WEB_ABOUT_BUILD = "WEB_ABOUT_BUILD";
		public const string WEB_OK = "WEB_OK";
		public const string WEB_LOGON = "WEB_LOGON";
		public const string WEB_LOGOFF = "WEB_LOGOFF";
		public const string WEB_NOREPORTS1 = "WEB_NOREPORTS1";
		public const string WEB_NOREPORTS2 = "WEB_NOREPORTS2";
		public const string WEB_NOREPORTS3 = "WEB_NOREPORTS3";
		public const string WEB_REPORTSOURCE_SCHEDULED = "WEB_REPORTSOURCE_SCHEDULED";
		public const string WEB_REPORTSOURCE_PROMPTED = "WEB_REPORTSOURCE_PROMPTED";
		public const string WEB_REFRESHREPORT = "WEB_REFRESHREPORT";
		public const string WEB_OPENINGREPORT = "WEB_OPENINGREPORT";
		public const string WEB_RUNNINGREPORT = "WEB_RUNNINGREPORT";
		public const string WEB_RUNBACKGROUND = "WEB_RUNBACKGROUND";
		public const string WEB_REPORTITLE_LASTRUN = "WEB_REPORTITLE_LASTRUN";
		public const string WEB_FAVOURITES = "WEB_FAVOURITES";
		/// <summary>
		/// The WEB_PROMPT_ members include comparison words, range words, list actions, credential
		/// fields and, under WEB_PROMPT_BUTTONS_, five navigation buttons. Each has its own value.
		/// </summary>
		public const string WEB_PROMPT_LESSTHANOREQUAL = "WEB_PROMPT_LESSTHANOREQUAL";
		public const string WEB_PROMPT_GREATERTHANOREQUAL = "WEB_PROMPT_GREATERTHANOREQUAL";
		public const string WEB_PROMPT_ONORAFTER = "WEB_PROMPT_ONORAFTER";
		public const string WEB_PROMPT_ONORBEFORE = "WEB_PROMPT_ONORBEFORE";
		public const string WEB_PROMPT_BETWEEN = "WEB_PROMPT_BETWEEN";
		public const string WEB_PROMPT_START = "WEB_PROMPT_START";
		public const string WEB_PROMPT_END = "WEB_PROMPT_END";
		public const string WEB_PROMPT_FROM = "WEB_PROMPT_FROM";
		public const string WEB_PROMPT_TO = "WEB_PROMPT_TO";
		public const string WEB_PROMPT_INSERT = "WEB_PROMPT_INSERT";
		public const string WEB_PROMPT_REMOVE = "WEB_PROMPT_REMOVE";
		public const string WEB_PROMPT_SELECT_ALL = "WEB_PROMPT_SELECT_ALL";
		public const string WEB_PROMPT_DESELECT_ALL = "WEB_PROMPT_DESELECT_ALL";
		public const string WEB_PROMPT_SEARCH = "WEB_PROMPT_SEARCH";
		public const string WEB_PROMPT_CHOICE = "WEB_PROMPT_CHOICE";
		public const string WEB_PROMPT_KEYWORDS = "WEB_PROMPT_KEYWORDS";
		public const string WEB_PROMPT_USERNAME = "WEB_PROMPT_USERNAME";
		public const string WEB_PROMPT_PASSWORD = "WEB_PROMPT_PASSWORD";
		public const string WEB_PROMPT_DATASOURCE = "WEB_PROMPT_DATASOURCE";
		public const string WEB_PROMPT_CONNECTION = "WEB_PROMPT_CONNECTION";
		public const string WEB_PROMPT_SELECTSIGNONMSG = "WEB_PROMPT_SELECTSIGNONMSG";
		public const string WEB_PROMPT_SELECTSIGNON = "WEB_PROMPT_SELECTSIGNON";
		public const string WEB_PROMPT_CONNECTFAILED = "WEB_PROMPT_CONNECTFAILED";
		public const string WEB_PROMPT_BUTTONS_CANCEL = "WEB_PROMPT_BUTTONS_CANCEL";
		public const string WEB_PROMPT_BUTTONS_BACK = "WEB_PROMPT_BUTTONS_BACK";
		public const string WEB_PROMPT_BUTTONS_FORWARD = "WEB_PROMPT_BUTTONS_FORWARD";
		public const string WEB_PROMPT_BUTTONS_FINISH = "WEB_PROMPT_BUTTONS_FINISH";
		public const string WEB_PROMPT_BUTTONS_REPROMPT = "WEB_PROMPT_BUTTONS_REPROMPT";
		public const string WEB_PROMPT_INTERVAL_DAYS = "WEB_PROMPT_INTERVAL_DAYS";
		public const string WEB_PROMPT_INTERVAL_HOURS = "WEB_PROMPT_INTERVAL_HOURS";
		public const string WEB_PROMPT_INTERVAL_MINUTES = "WEB_PROMPT_INTERVAL_MINUTES";
		public const string WEB_PROMPT_INTERVAL_SECONDS = "WEB_PROMPT_INTERVAL_SECONDS";
		public const string WEB_PROMPT_INTERVAL_MILLISECONDS = "WEB_PROMPT_INTERVAL_MILLISECONDS";
		public const string WEB_CHECKING_FOR_PROMPTS = "WEB_CHECKING_FOR_PROMPTS";
		public const string WEB_VERSION = "WEB_VERSION";
		public const string WEB_NOITEMSFOUND = "WEB_NOITEMSFOUND";
		public const string WEB_SORRYTHEFOLLOWINGERROR = "WEB_SORRYTHEFOLLOWINGERROR";
		public const string WEB_LOADINGMOBILE = "WEB_LOADINGMOBILE";
		public const string WEB_LOADING = "WEB_LOADING";
		public const string WEB_DRILLUP = "WEB_DRILLUP";
		public const string WEB_DRILLDOWN = "WEB_DRILLDOWN";
		public const string WEB_DRILLTHROUGH = "WEB_DRILLTHROUGH";
		public const string WEB_PAGE = "WEB_PAGE";
		public const string WEB_MORE = "WEB_MORE";
		public const string WEB_ABOUT_NO_SERVER = "WEB_ABOUT_NO_SERVER";
		public const string WEB_NO_FAVOURITES = "WEB_NO_FAVOURITES";
		public const string WEB_NO_WELCOME = "WEB_NO_WELCOME";
		public const string WEB_VALIDATE_ERROR = "WEB_VALIDATE_ERROR";
		public const string WEB_VALIDATE_WARNING = "WEB_VALIDATE_WARNING";
		public const string WEB_VALIDATE_REQUIRED = "WEB_VALIDATE_REQUIRED";
		public const string WEB_VALIDATE_NUMERIC = "WEB_VALIDATE_NUMERIC";
		public const string WEB_VALIDATE_AFTER_ONLY = "WEB_VALIDATE_AFTER_ONLY";
		public const string WEB_VALIDATE_BEFORE_ONLY = "WEB_VALIDATE_BEFORE_ONLY";
		public const string WEB_VALIDATE_EARLIEST_ACCEPTABLE = "WEB_VALIDATE_EARLIEST_ACCEPTABLE";
		public const string WEB_VALIDATE_LATEST_ACCEPTABLE = "WEB_VALIDATE_LATEST_ACCEPTABLE";
		/// <summary>
		/// The WEB_GREGORIAN_ members give three day forms, SHORT, MED and an unsuffixed one, and
		/// two month forms, SHORT and an unsuffixed one.
		/// </summary>
		public const string WEB_GREGORIAN_DAYS_SHORT = "WEB_GREGORIAN_DAYS_SHORT";
		public const string WEB_GREGORIAN_DAYS_MED = "WEB_GREGORIAN_DAYS_MED";
		public const string WEB_GREGORIAN_DAYS = "WEB_GREGORIAN_DAYS";
		public const string WEB_GREGORIAN_MONTHS_SHORT = "WEB_GREGORIAN_MONTHS_SHORT";
		public const string WEB_GREGORIAN_MONTHS = "WEB_GREGORIAN_MONTHS";
		/// <summary>
		/// The seven unit members WEB_YEAR through WEB_MSECOND are followed by seven _SHORT members
		/// in the same order. A unit added to one list would need a partner in the other to keep
		/// them aligned.
		/// </summary>
		public const string WEB_YEAR = "WEB_YEAR";
		public const string WEB_MONTH = "WEB_MONTH";
		public const string WEB_DAY = "WEB_DAY";
		public const string WEB_HOUR = "WEB_HOUR";
		public const string WEB_MINUTE = "WEB_MINUTE";
		public const string WEB_SECOND = "WEB_SECOND";
		public const string WEB_MSECOND = "WEB_MSECOND";
		public const string WEB_YEAR_SHORT = "WEB_YEAR_SHORT";
		public const string WEB_MONTH_SHORT = "WEB_MONTH_SHORT";
		public const string WEB_DAY_SHORT = "WEB_DAY_SHORT";
		public const string WEB_HOUR_SHORT = "WEB_HOUR_SHORT";
		public const string WEB_MINUTE_SHORT = "WEB_MINUTE_SHORT";
		public const string WEB_SECOND_SHORT = "WEB_SECOND_SHORT";
		public const string WEB_MSECOND_SHORT = "WEB_MSECOND_SHORT";
		/// <summary>
		/// The fourteen WEB_DATE_ members split into seven ending AGO and seven ending UNTIL. Each
		/// set has singular and plural minute, hour and day forms plus a less-than-a-minute form.
		/// They parallel the RINFO_ members but share no values with them.
		/// </summary>
		public const string WEB_DATE_LESSTHANMINUTEAGO = "WEB_DATE_LESSTHANMINUTEAGO";
		public const string WEB_DATE_MINUTEAGO = "WEB_DATE_MINUTEAGO";
		public const string WEB_DATE_MINUTESAGO = "WEB_DATE_MINUTESAGO";
		public const string WEB_DATE_HOURAGO = "WEB_DATE_HOURAGO";
		public const string WEB_DATE_HOURSAGO = "WEB_DATE_HOURSAGO";
		public const string WEB_DATE_DAYAGO = "WEB_DATE_DAYAGO";
		public const string WEB_DATE_DAYSAGO = "WEB_DATE_DAYSAGO";
		public const string WEB_DATE_LESSTHANMINUTEUNTIL = "WEB_DATE_LESSTHANMINUTEUNTIL";
		public const string WEB_DATE_MINUTEUNTIL = "WEB_DATE_MINUTEUNTIL";
		public const string WEB_DATE_MINUTESUNTIL = "WEB_DATE_MINUTESUNTIL";
		public const string WEB_DATE_HOURUNTIL = "WEB_DATE_HOURUNTIL";
		public const string WEB_DATE_HOURSUNTIL = "WEB_DATE_HOURSUNTIL";
		public const string WEB_DATE_DAYUNTIL = "WEB_DATE_DAYUNTIL";
		public const string WEB_DATE_DAYSUNTIL = "WEB_DATE_DAYSUNTIL";
		public const string WEB_PROMPT_AM = "WEB_PROMPT_AM";
		public const string WEB_PROMPT_PM = "WEB_PROMPT_PM";
		/// <summary>
		/// WEB_CONNECTING and WEB_CONNECT differ only by the -ING ending, so they are different
		/// values.
		/// </summary>
		public const string WEB_CONNECTING = "WEB_CONNECTING";
		public const string WEB_CONNECT = "WEB_CONNECT";
		public const string WEB_ENTER_KEYWORDS = "WEB_ENTER_KEYWORDS";
		public const string WEB_REFRESHING = "WEB_REFRESHING";
		public const string WEB_PLEASESELECTDRILLTARGETS = "WEB_PLEASESELECTDRILLTARGETS";
		/// <summary>
		/// The three EUI_ members close the class. EUI_NO_FAVOURITES sits beside WEB_NO_FAVOURITES
		/// and INBOX_NO_FAVOURITES, and EUI_NO_WELCOME beside WEB_NO_WELCOME, each a separate
		/// value.
		/// </summary>
		public const string EUI_NO_RENDERS = "EUI_NO_RENDERS";
		public const string EUI_NO_WELCOME = "EUI_NO_WELCOME";
		public const string EUI_NO_FAVOURITES = "EUI_NO_FAVOURITES";
	}
}
