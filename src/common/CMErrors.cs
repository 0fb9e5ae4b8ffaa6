using System;

namespace com.prirevia.mobile.common
{
  /// <summary>
  /// <para>
  /// All of the error codes in the system. For more information about each code, please see the "bundles" folder in the
  /// MobileServer project.
  /// </para>
  /// </summary>
  public sealed class CMErrors 
	{
	 
		/////////////////////////////////////////////////////////////////////////////////////
		//
		// COMMON MODULE: 1000
		//
		/////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// An error in the common module
		/// </summary>
		public const int GENERIC = 1000;

		/// <summary>
		/// An unsupported operation has occurred
		/// </summary>
		public const int UNSUPPORTED_FEATURE = 1001;

		/// <summary>
		/// An unsupported encoding has been detected
		/// </summary>
    public const int UNSUPPORTED_ENCODING = 1002;

    /// <summary>
    /// Stack exception
    /// </summary>
    public const int STACK = 1003;

    /// <summary>
    /// Not able to read request
    /// </summary>
    public const int FILE_READ = 1004;

    /// <summary>
    /// Failed to read the URL
    /// </summary>
    public const int URL_READ = 1005;

    /// <summary>
    /// Bad URL
    /// </summary>
    public const int MALFORMED_URL = 1006;

		/// <summary>
		/// Transform failure
		/// </summary>
		public const int TRANSFORM_FAILURE = 1007;

		/// <summary>
		/// Parser Configuration exception
		/// </summary>
		public const int PARSER_CONFIGURATION = 1008;

		/// <summary>
		/// Failure while parsing XML
		/// </summary>
    public const int SAX = 1009;

    /// <summary>
    /// A bad scheme was detected in an URL argument
    /// </summary>
    public const int INVALID_URL_SCHEME = 1011;

		/// <summary>
		/// A thread failed
		/// </summary>
		public const int TASK_EXCEPTION = 1012;

		/////////////////////////////////////////////////////////////////////////////////////
		//
		// VALIDATION MODULE: 1400
		//
		///////////////////////////////////////////////////////////////////////////////////// 

		/// <summary>
		/// The item validated was out of the predefined range
		/// </summary>
		public const int VALIDATE_OUT_OF_RANGE = 1400;

		/// <summary>
		/// The entry was expected to be numeric only
		/// </summary>
		public const int VALIDATE_NUMERIC_ONLY = 1401;

		/// <summary>
		/// The entry was expected to be after a certain point
		/// </summary>
		public const int VALIDATE_AFTER_ONLY = 1402;

		/// <summary>
		/// The entry was expected to be before a certain point
		/// </summary>
		public const int VALIDATE_BEFORE_ONLY = 1403;

		/// <summary>
		/// The entry was required to be filled
		/// </summary>
		public const int VALIDATE_REQUIRED = 1404;

		/// <summary>
		/// The selection was invalid
		/// </summary>
		public const int VALIDATE_INVALID_SELECTION = 1405;

		/// <summary>
		/// An error occurred while filling in prompt values
		/// </summary>
		public const int VALIDATE_ERROR_FILLING_PROMPTS = 1406;

    /// <summary>
    /// The value was to low.  Must be above X.
    /// </summary>
    public const int VALIDATE_TO_LOW = 1408;

    /// <summary>
    /// The value was to high.  Must be below X.
    /// </summary>
    public const int VALIDATE_TO_HIGH = 1409;

    /// <summary>
    /// The date was to early.  Must be after X.
    /// </summary>
    public const int VALIDATE_EARLIEST_ACCEPTABLE = 1410;

    /// <summary>
    /// The date was to late.  Must be before X.
    /// </summary>
    public const int VALIDATE_LATEST_ACCEPTABLE = 1411;

    /// <summary>
    /// Some of the prompt values do not validate correctly.
    /// </summary>
    public const int VALIDATE_PROMPTS_INVALID = 1412;

    /// <summary>
    /// These validation codes carry no summaries. They continue the 1400 block after 1412, and each
    /// value must stay unique within the class because the numbers are shared with the server.
    /// </summary>
    public const int VALIDATE_UNSUPPORTED_MANDATORY_PLURAL = 1413;
    public const int VALIDATE_UNSUPPORTED_OPTIONAL_PLURAL = 1414;
    public const int VALIDATE_UNSUPPORTED_MANDATORY_SINGULAR = 1415;
    public const int VALIDATE_UNSUPPORTED_OPTIONAL_SINGULAR = 1416;
    public const int VALIDATE_ILLEGAL_ARGUMENT = 1417;
    public const int VALIDATE_UNSUPPORTED_OPTIONAL = 1418;
    public const int VALIDATE_UNSUPPORTED_MANDATORY = 1419;
    public const int VALIDATE_FIX_PROMPTS = 1420;

		/////////////////////////////////////////////////////////////////////////////////////
		//
		// SERVER MODULE: 1100s
		//
		/////////////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// The path could not be found or was invalid
		/// </summary>
		public const int SERVER_BAD_REPORT_PATH = 1101;

		/// <summary>
		/// There was a problem connecting to the report server
		/// </summary>
		public const int SERVER_CONNECT_TO_PRIREVIA_SERVER_FAILED = 1102;

		/// <summary>
		/// Login was Unsuccessful
		/// </summary>
		public const int SERVER_LOGIN_FAILED = 1103;

		/// <summary>
		/// The logoff operation failed
		/// </summary>
		public const int SERVER_LOGOFF_FAILED = 1104;

		/// <summary>
		/// The query failed
		/// </summary>
		public const int SERVER_QUERY_FAILED = 1105;

		/// <summary>
		/// An error occurred while parsing the server response
		/// </summary>
		public const int SERVER_RESPONSE_PARSE_ERROR = 1106;

    /// <summary>
		/// An unsupported image format was detected
		/// </summary>
		public const int SERVER_INVALID_IMAGE_TYPE = 1108;

		/// <summary>
		/// The cached download operation failed
		/// </summary>
		public const int SERVER_DOWNLOAD_FAILED = 1109;

		/// <summary>
		/// The server contacted did not understand the request
		/// </summary>
		public const int SERVER_BAD_CONTENT_TYPE = 1110;

		/// <summary>
		/// The report could not be run
		/// </summary>
		public const int SERVER_RUN_REPORT_FAILED = 1111;

		/// <summary>
		/// The authentication operation failed
		/// </summary>
		public const int SERVER_AUTHENTICATION_FAILED = 1112;

		/// <summary>
		/// An error occurred while performing the requested operation on the prompts
		/// </summary>
		public const int SERVER_PROMPT_ERROR = 1113;

		/// <summary>
		/// A call to a service (DRS_Exec, etc.) failed
		/// </summary>
		public const int SERVER_SERVICE_FAILED = 1114;

		/// <summary>
		/// A download operation failed
		/// </summary>
		public const int SERVER_IMAGE_DOWNLOAD_FAILED = 1115;

		/// <summary>
		/// Decoding BLOB contents failed
		/// </summary>
		public const int SERVER_BLOB_DECODE_FAILED = 1116;

		/// <summary>
		/// Decoding code failed
		/// </summary>
		public const int SERVER_CODE_DECODE_FAILED = 1117;

		/// <summary>
		/// Decoding string contents failed
		/// </summary>
		public const int SERVER_STRING_DECODE_FAILED = 1118;

    /// <summary>
    /// Database driver failed upon open.  Not sure what could cause this.
    /// </summary>
    public const int SERVER_DATABASE_DRIVER_FAILED = 1119;

		/// <summary>
		/// Database query to listed failed.
		/// </summary>
		public const int SERVER_DATABASE_QUERY_FAILED = 1120;

		/// <summary>
		/// Database update to listed failed.
		/// </summary>
		public const int SERVER_DATABASE_UPDATE_FAILED = 1121;

		/// <summary>
		///  Failed to generate render ID.
		/// </summary>
		public const int SERVER_FAILED_TO_GENERATE_RENDER_ID = 1122;

		/// <summary>
		/// Render Insert Failed in Database
		/// </summary>
		public const int SERVER_RENDER_INSERT_FAILED = 1123;

		/// <summary>
		/// Database String read failed.
		/// </summary>
    public const int SERVER_DATABASE_STRING_READ_FAILED = 1124;

    /// <summary>
    /// Failed to prepare the JDBC statement.
    /// </summary>
    public const int SERVER_DATABASE_PREPARE_STATEMENT_FAILED = 1125;

    /// <summary>
    /// Database insert blob failed.
    /// </summary>
    public const int SERVER_DATABASE_INSERT_BLOB_FAILED = 1126;

    /// <summary>
    /// Database blob read failed.
    /// </summary>
    public const int SERVER_DATABASE_BLOB_READ_FAILED = 1127;

    /// <summary>
    /// Database render read failed.
    /// </summary>
    public const int SERVER_DATABASE_RENDER_READ_FAILED = 1128;

    /// <summary>
    /// Code read from database failed.
    /// </summary>
    public const int SERVER_DATABASE_CODE_READ_FAILED = 1129;

    /// <summary>
    /// The URL parameters require an address, but one was not given
    /// </summary>
    public const int SERVER_BAD_ADDRESS = 1130;

    /// <summary>
    /// Node was not found in the render.
    /// </summary>
    public const int SERVER_NODE_NOT_FOUND = 1131;

    /// <summary>
    /// While getting a node in the render an image was not found.
    /// </summary>
    public const int SERVER_NODE_IMAGE_NOT_FOUND = 1132;

    /// <summary>
    /// The image was not saved to the database.
    /// </summary>
    public const int SERVER_IMAGE_SAVE_FAILED = 1133;

		/// <summary>
		/// The server could not read its data file.
		/// </summary>
		public const int SERVER_READ_FILE_FAILED = 1134;

		/// <summary>
		/// The server could not write its response data.
		/// </summary>
		public const int SERVER_RESPONSE_WRITE_FAILED = 1135;

		/// <summary>
		/// The render_ultis.utb_insert_render function returned a bad render id.
		/// </summary>
		public const int SERVER_BAD_RENDERID = 1136;

		/// <summary>
		/// The server expected a parameter that wasn't there.
		/// </summary>
		public const int SERVER_BAD_PARAMETER = 1137;

		/// <summary>
		/// Cache files build failed.
		/// </summary>
		public const int SERVER_BUILD_CACHE_IO_ERROR = 1138;

    /// <summary>
    /// Could not find row in user table.
    /// </summary>
    public const int SERVER_USER_NOT_FOUND = 1139;

    /// <summary>
    /// Could not generate a user ID.
    /// </summary>
    public const int SERVER_FAILED_TO_GENERATE_USER_ID = 1140;

    /// <summary>
    /// Could not add to the user table.
    /// </summary>
    public const int SERVER_USER_ADD_FAILED = 1141;

    /// <summary>
    /// There was no data based in for a credential store.
    /// </summary>
    public const int SERVER_MISSING_CREDENTIAL = 1142;

    /// <summary>
		/// Impacts offline synchronization. Could not read the schedule from the schedule 
		/// database as an underlying exception was thrown.
		/// </summary>
		public const int SERVER_SCHEDULE_DATABASE_READ_FAILED = 1143;

		/// <summary>
		/// Impacts offline synchronization. Could not write the schedule to the schedule 
		/// database as an underlying exception was thrown.
		/// </summary>
		public const int SERVER_SCHEDULE_DATABASE_WRITE_FAILED = 1144;

		/// <summary>
		/// Impacts retrieving the list of files to be synchronized for a device request.
		/// The device request is for the manifest of an offline playback device.
		/// </summary>
		public const int SERVER_DPR_ERR_2022 = 1145;

		/// <summary>
		/// Impacts database access.
		/// </summary>
		public const int SERVER_DATABASE_CONFIGURATION = 1146;

		/// <summary>
		/// Impacts database access.
		/// </summary>
		public const int SERVER_DATABASE_CONNECTION_POOL_INTERNAL = 1147;

		/// <summary>
		/// A database administrator needs to upgrade their database for this software to work.
		/// </summary>
		public const int SERVER_DATABASE_SCHEMA_UPGRADE_FAILED = 1148;

		/// <summary>
		/// Could not generate a path for the credential file.
		/// </summary>
		public const int SERVER_CREDENTIAL_PATH_FAILED = 1149;

		/// <summary>
		/// Could not read from the configuration file.
		/// </summary>
		public const int SERVER_READ_CONFIGURATION_FAILED = 1150;

		/// <summary>
		/// Could not find a report to schedule.
		/// </summary>
    public const int SERVER_DPR_ERR_2058 = 1151;

    /// <summary>
    /// A generic error occurred on the server which is not handled. The details of the 
    /// error need to be reviewed in the server log.
    /// </summary>
    public const int SERVER_SERVER_ERROR = 1152;

		/// <summary>
		/// Cannot close a database because it is disposed.
		/// </summary>
		public const int SERVER_DATABASE_DISPOSED = 1155;

		/// <summary>
		/// This would occur if we reached our conn.connect() function without a 200 code. 
		/// the code is replaced by an exception in the connect function. this one is just left as a guard.
		/// </summary>
		public const int SERVER_BAD_HTTP_RESPONSE_CODE = 1156;

		/// <summary>
		/// The response the client was expecting was not returned.
		/// </summary>
		public const int SERVER_INVALID_RESPONSE = 1157;

		/// <summary>
		/// The authentication mode requested is not supported. This could indicate that 
		/// the client is trying to load a session that was created under a different 
		/// authentication mode.
		/// </summary>
		public const int SERVER_UNSUPPORTED_AUTHENTICATION = 1158;

		/// <summary>
		/// The server is not available. This happens for example when the demo mode is
		/// being used.
		/// </summary>
		public const int SERVER_NOT_AVAILABLE = 1159;

		/// <summary>
		/// VMInternalException
		/// </summary>
		public const int SERVER_INTERNAL = 1160;

		/// <summary>
		/// CommonException
		/// </summary>
		public const int SERVER_COMM_ERROR = 1161;

		/// <summary>
		/// Some sort of failure in running the report automatically.
		/// </summary>
		public const int SERVER_BUS_OPERATION_FAILED = 1162;

		/// <summary>
		/// 403 Http Status code
		/// </summary>
    public const int SERVER_403 = 1163;

    /// <summary>
    /// 413 Http Status code
    /// </summary>
    public const int SERVER_413 = 1164;

    /// <summary>
    /// Rendering could not be found in the database.
    /// </summary>
		public const int SERVER_RENDER_NOT_FOUND = 1165;

		/// <summary>
		/// The MobileServer cannot work with the database because of its version. Logging this error.
		/// </summary>
		public const int SERVER_DATABASE_VERSION_NOT_SUPPORTED = 1166;

		/// <summary>
		/// the device request resulted in server exception contacting
		/// content manager
		/// </summary>
		public const int SERVER_DPR_ERR_2014 = 1167;

		/// <summary>
		/// scheduling is not supported
		/// </summary>
		public const int SERVER_SCHEDULE_NOT_SUPPORTED = 1168;

		/// <summary>
		/// running a scheduled report failed
		/// </summary>
		public const int SERVER_RUN_SCHEDULED_REPORT_FAILED = 1169;

		/// <summary>
		/// 404 Http Status code
		/// </summary>
		public const int SERVER_404 = 1170;

		/// <summary>
		/// 400 Http Status code
		/// </summary>
		public const int SERVER_400 = 1171;



		/////////////////////////////////////////////////////////////////////////////////////
		//
		// VIRTUAL MACHINE MODULE: 1200-1299
		//
		///////////////////////////////////////////////////////////////////////////////////// 


		/// <summary>
		/// VM encountered a bad parameter
		/// </summary>
		public const int VM_BAD_PARAMETER = 1200;

		/// <summary>
		/// VM encountered an invalid instruction while interpreting a program
		/// </summary>
		public const int VM_BAD_INSTRUCTION = 1201;

		/// <summary>
		/// VM detected a bad program
		/// </summary>
		public const int VM_BAD_PROGRAM = 1202;

		/// <summary>
		/// The assembler file could not be found
		/// </summary>
		public const int VM_ASSEMBLER_PROGRAM_NOT_FOUND = 1203;

		/// <summary>
		/// The output file for the assembler could not be written
		/// </summary>
		public const int VM_ASSEMBLER_OUTPUT_FILE_WRITE_FAILED = 1204;

		/// <summary>
		/// CCSResult failure
		/// </summary>
		public const int VM_CCS_RESULT = 1205;

		/// <summary>
		/// A bad sequence was encountered while running a series of programs or requests
		/// </summary>
		public const int VM_BAD_SEQUENCE = 1206;

		/// <summary>
		/// Failed to open Demo
		/// </summary>
		public const int VM_DEMO_LOAD_FAILED = 1207;

		/// <summary>
		/// Failed to find options class
		/// </summary>
		public const int VM_OPTIONS_ERROR = 1208;

		/////////////////////////////////////////////////////////////////////////////////////
		//
		// LOCATION DATA: 1500-1599
		//
		///////////////////////////////////////////////////////////////////////////////////// 


		/// <summary>
		/// Failed to start.
		/// </summary>
		public const int LOCATION_CANNOT_START = 1501;

		/// <summary>
		/// Failed to read data.
		/// </summary>
		public const int LOCATION_CANNOT_READ = 1502;

		/// <summary>
		/// Failed to parse config.
		/// </summary>
		public const int LOCATION_CANNOT_PARSE_CONFIG = 1503;

		/////////////////////////////////////////////////////////////////////////////////////
		//
		// ERROR REPORTING: 2000
		//
		/////////////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// A generic error occurred that was not detailed enough to be handled specifically. More information
		/// about the source of the error will have to be obtained from the log file.
		/// </summary>
		public const int ERROR_GENERIC = 2000;

		/// <summary>
		/// The code that creates objects from the MSON response has failed. This is caught from
		/// IllegalDataStructureException.
		/// </summary>
		public const int ERROR_FAILED_TO_BUILD_SCENE = 2001;

		/// <summary>
		/// When creating a view to represent a node for rendering, an exception was thrown.
		/// This is a generic exception.
		/// </summary>
		public const int ERROR_FAILED_TO_PAINT_SCENE = 2002;
    
		/// <summary>
		/// The WebRequest to the Mobile Server has failed with a GeneralException. This error is
		/// thrown and encompasses all exceptions that can occur during this request except for a CCSExcpetion.
		/// </summary>
    public const int ERROR_CONNECT_TO_MOBILE_SERVER_FAILED = 2003;

		/// <summary>
		/// The check for the content-type constant has failed. This constant does not match
		/// the one expected "text/xml".
		/// </summary>
		public const int ERROR_INVALID_RESPONSE_RETURNED = 2004;

		/// <summary>
		/// The checks on the result of running a report have failed. This error is thrown
		/// when no code is seen as having been returned or when the call to 
		/// setInternalServerResult(String mimeType, String resultString) is made in the
		/// MobileClient with a NULL mimeType and resultString from the response.
		/// </summary>
		public const int ERROR_FAILED_TO_RUN_REPORT = 2005;

		/// <summary>
		/// A Connect function call has failed. Troubles in obtaining a URL from the requestMessage or the GET
		/// method from setMethod function are the main point of failure that cause this error message. 
		/// </summary>
		public const int ERROR_CONNECT_FAILED = 2007;

		/// <summary>
		/// An attempt was made to download an image but the URL was found to have an invalid
		/// image type.
		/// </summary>
		public const int ERROR_INVALID_IMAGE_TYPE = 2008;

		/// <summary>
		/// Downloading an image failed in the ImageDownloader.run function when 
		/// obtaining the chart images.
		/// </summary>
		public const int ERROR_IMAGE_DOWNLOAD_FAILED = 2009;

		/// <summary>
		/// An exception has been thrown in the code responsible for retrieving the status code and obtaining the
		/// data in the input stream of that Web request.
		/// </summary>
		public const int ERROR_SERVER_RESPONSE_PARSE_FAILED = 2010;

		/// <summary>
		/// An attempt was made to run a report while in demo mode and a 
		/// SERVER_NOT_AVAILABLE_IN_DEMO (70) error was triggered.
		/// </summary>
		public const int ERROR_SERVER_NOT_AVAILABLE_IN_DEMO = 2011;

		/// <summary>
		/// Impacts running a report while working offline on your device.
		/// </summary>
		public const int ERROR_DEVICE_IS_OFFLINE = 2012;

		/// <summary>
		/// Impacts doing a full sync.
		/// </summary>
		public const int ERROR_FULL_SYNC_FAILED = 2015;

		/// <summary>
		/// Exception in that the per-user database file on the device could not be opened.
		/// </summary>
		public const int ERROR_DATABASE_OPEN_FAILED = 2016;

		/// <summary>
		/// Exception in that the per-user database file on the device could not be read.
		/// </summary>
		public const int ERROR_DATABASE_READ_FAILED = 2017;

		/// <summary>
		/// Synchronizing with the server failed.
		/// </summary>
		public const int ERROR_SYNC_FAILED = 2018;

		/// <summary>
		/// Impacts getting the root render of a report.
		/// </summary>
		public const int ERROR_RENDER_READ_FAILED = 2019;

		/// <summary>
		/// Impacts getting the server settings off the device.
		/// </summary>
		public const int ERROR_SETTINGS_FILE_MISSING = 2021;

		/// <summary>
		/// Indicates that your device lease has expired and you must synchronize with the
		/// server.
		/// </summary>
		public const int ERROR_LEASE_EXPIRED = 2023;

		/// <summary>
		/// General drillthrough failure.
		/// </summary>
		public const int ERROR_DRILLTHROUGH_FAILURE = 2025;

		/// <summary>
		/// The server is an older version and not compatible
		/// </summary>
		public const int ERROR_SERVER_VERION_IS_OLDER = 2026;
		
		/// <summary>
		/// A registry error happened.
		/// </summary>
		public const int ERROR_REGISTRY = 2027;

		/// <summary>
		/// A serialization error has happened.
		/// </summary>
		public const int ERROR_SERIALIZATION = 2028;

		/// <summary>
		/// No Portal roots are found
		/// </summary>
		public const int ERROR_NO_PORTAL_ROOTS = 2029;

		/// <summary> 
		///operation cancellation has been taken care of.
		///</summary>
		public const int ERROR_OPERATION_CANCELLED = 2030;

		/// <summary>
		/// reading before the last save happened
		/// </summary>
		public const int ERROR_READING_CACHE = 2031;

		/////////////////////////////////////////////////////////////////////////////////////
		//
		// CONFIG TEST: 2100
		//
		/////////////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Impacts connecting with the Mobile Server.
		/// </summary>
		public const int CONFIGTEST_ERROR_2100 = 2100;

		/// <summary>
		/// Impacts connecting with the Mobile Server.
		/// </summary>
		public const int CONFIGTEST_ERROR_2101 = 2101;

		/// <summary>
		/// Impacts attendedly configured users (Communication Manager doGET).
		/// </summary>
		public const int CONFIGTEST_ERROR_2102 = 2102;

		/// <summary>
		/// Impacts unattended users (Communication Manager doGET).
		/// </summary>
		public const int CONFIGTEST_ERROR_2103 = 2103;

		/// <summary>
		/// Impacts attendednly configured users  (Communication Manager doPOST).
		/// </summary>
		public const int CONFIGTEST_ERROR_2104 = 2104;

		/// <summary>
		/// Impacts unattendedly configured users (Communication Manager doPOST).
		/// </summary>
		public const int CONFIGTEST_ERROR_2105 = 2105;

		/// <summary>
		/// Impacts the session specified in the URL. (RequesterImp)
		/// </summary>
		public const int CONFIGTEST_ERROR_2106 = 2106;
	}
}
