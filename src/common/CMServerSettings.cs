/*
 * Gathers string names for server settings, grouped by dotted prefixes such as Cache, Reports,
 * Scheduler and Jsr179, plus default values for the database connection pool limit (5) and the
 * thread pool limit (20).
 */
namespace com.prirevia.mobile.common
{
    public class CMServerSettings
    {
        /// <summary>
        /// Being const, these strings are copied into every referencing assembly at compile time,
        /// so changing one requires rebuilding the code that uses it.
        /// </summary>
        public const System.String ADVANCED_SETTINGS_STATE = "_internal";
        public const System.String CACHE_SYMBIAN_STORAGE_ENC = "Cache.SymbianStorageEncryption";
        public const System.String CACHE_WINMO_STORAGE_ENC = "Cache.WinMoStorageEncryption";
        public const System.String CACHE_SWT_STORAGE_ENC = "Cache.SWTStorageEncryption";
        public const System.String CREDENTIAL_CACHE_DURATION_HOURS = "CredentialCache.DurationHours";
        public const System.String DEBUG_DUMP_BUS_MESSAGES = "Debug.DumpBusMessages";
        public const System.String DEBUG_FILE_TEMP_STORAGE = "Debug.FileTempStorage";
        public const System.String GATEWAY_URI = "Server.GatewayURI";
        public const System.String MAX_POOL_SIZE_KEY = "Database.MaxConnectionPoolSize";
        /// <summary>
        /// The default pool size of 5 sits beside its key; it is an int, unlike the string keys
        /// around it.
        /// </summary>
        public const int MAX_POOL_SIZE_DEFAULT = 5;
        public const System.String REPORT_MAX_PAGES = "Reports.MaxPages";
        public const System.String REPORT_DELIVERY_CHUNK_SIZE = "Reports.DeliveryChunkSize";
        public const System.String REPORTS_BLACKBERRYMAXMESSAGESIZEBYTES = "Reports.BlackBerryMaxMessageSizeBytes";
        public const System.String REPORTS_WINMOMAXMESSAGESIZEBYTES = "Reports.WinMoMaxMessageSizeBytes";
        public const System.String REPORTS_SWTMAXMESSAGESIZEBYTES = "Reports.SWTMaxMessageSizeBytes";
        public const System.String REPORTS_SYMBIANMAXMESSAGESIZEBYTES = "Reports.SymbianMaxMessageSizeBytes";
        public const System.String REPORTS_INBOX_CHUNK_SIZE = "Reports.InboxChunkSize";
        public const System.String SETTING_THREAD_POOL_MAX_SIZE = "ThreadPool.MaxSize";
        /// <summary>
        /// This is the default of 20 for the ThreadPool.MaxSize key above.
        /// </summary>
        public const int SETTING_THREAD_POOL_MAX_SIZE_DEFAULT = 20;
        public const System.String SCHEDULER_CLIENT_TOLERANCE_HOURS = "Scheduler.ClientToleranceHours";
        public const System.String SCHEDULE_UPDATE_FREQ = "Scheduler.ClientToleranceHours";
        public const System.String SCHEDULE_MAX_LATE_SCHEDULE_MINS = "Scheduler.MaxLateScheduleMinutes";
        public const System.String TIME = "Server.Time";
        public const System.String URLS = "Server.URLs";

        /// <summary>
        /// These are static fields rather than const, so any code can reassign them at run time,
        /// and they cannot appear as switch case labels or attribute arguments.
        /// </summary>
        public static System.String ADMIN_USERS = "Admin.Users";
        public static System.String LEASE_DURATION_HOURS = "Lease.DurationHours";
        public static System.String LOCATION_ENABLED = "Location.Enabled";
        public static System.String MDS_HOST = "MDS.Host";
        public static System.String MDS_PORT = "MDS.Port";
        public static System.String MDS_HOST_COUNT = "MDS.HostCount";
        public static System.String PORTAL_CONSUMER_ROOT = "Portal.ConsumerRoot";

        /// <summary>
        /// Its value is the literal "100", not a dotted key like its neighbors.
        /// </summary>
        public static System.String RIM_PUSH_DEVICE_PORT = "100";

        public const System.String SYNCHRONIZATION_ENABLED = "Synchronization.Enabled";
        public const System.String SYNCHRONIZATION_STARTED = "Synchronization.Started";

        public const System.String JSR179_VERTICAL_ACCURACY = "Jsr179.VerticalAccuracy";
        public const System.String JSR179_HORIZONTAL_ACCURACY = "Jsr179.HorizontalAccuracy";
        public const System.String JSR179_COST_ALLOWED = "Jsr179.CostAllowed";
        public const System.String JSR179_POWER_CONSUMPTION = "Jsr179.PowerConsumption";

        /// <summary>
        /// It lives under the Location prefix like LOCATION_ENABLED but, unlike it, is const.
        /// </summary>
        public const System.String LOCATION_ENABLE_HOTGPS = "Location.EnableHotGPS";
    }
}
