using com.prirevia.mobile.common;
using com.prirevia.mobile.event_Renamed;
using com.prirevia.mobile.logging;
using com.prirevia.mobile.vm;
using System;
using System.IO;
using System.Reflection;
using System.Text;
namespace com.prirevia.mobile.winmo.core
{
    /// <summary>
    /// Writes formatted log lines to a file beside the executing assembly, and follows
    /// option-change events to update the minimum severity at run time.
    /// </summary>
    internal class FileSystemLogger : ILGLogger, IEventListener
    {
        /// <summary>
        /// Indexed directly by severity, so severity values must lie in 0..3 or createMessage
        /// throws.
        /// </summary>
        private static string[] SEVERITY_NAME = { "DEBUG", "INFO", "WARN", "ERROR" };

        private int severity;
        private string[] prefixesToIgnore;
        private StreamWriter outLog;

        /**
        * Constructor
        * 
        * @param eventManager    the event manager to use for the logger
        * @param severity        severity of the messages
        * @param prefiesToIgnore list of class name prefixes to ignore
        */
        public FileSystemLogger(IEventManager eventManager, int severity, string[] prefixesToIgnore, string fileName)
        {
            this.severity = severity;
            this.prefixesToIgnore = prefixesToIgnore;

            // CodeBase gives the URI of the executing assembly, so the log file sits in the
            // application's own directory.
            String fullPath = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);

            // Subscribe to the eventManager
            eventManager.addEventListener(this);

            // If the file cannot be opened, outLog stays null; later writes then throw inside
            // their own catch and logging quietly does nothing.
            try
            {
                // The false argument truncates any existing file, so each run starts a fresh log.
                this.outLog = new StreamWriter(fullPath + "\\" + fileName, false);
                this.outLog.WriteLine("FileSystemLogger start");
            }
            catch (Exception) { }
        }

        /**
        * The format to use for the log message.
        * 
        * @param className   name of the class, or null if the message didn't come
        *                    from a class.
        * @param severity    severity of the message
        * @param message     message to log, or null if none
        * @param t           exception that was generated, or null if none
        * @return log message formatted string
        */
        protected internal virtual string createMessage(string className, int severity, string message, Exception t)
        {
            StringBuilder buff = new StringBuilder();
            DateTime currentTime = DateTime.Now;
            buff.Append(CMStringHelper.formatTime(ref currentTime));
            if (className != null)
            {
                buff.Append(" [");
                buff.Append(className);
                buff.Append("]");
            }
            buff.Append(" ");
            // Severity is not range-checked here; an out-of-range value throws
            // IndexOutOfRangeException to the caller.
            buff.Append(SEVERITY_NAME[severity]);
            buff.Append(" ");
            if (message != null)
            {
                buff.Append(" ");
                buff.Append(message);
            }
            if (t != null)
            {
                buff.Append(" ");
                buff.Append(t.ToString());
            }
            // WriteLine adds its own line terminator after this one, so each entry ends with an
            // extra line break.
            buff.Append("\n");

            return buff.ToString();
        }

        /**
        * Check if a message of the given level would actually be logged.
        * Used to compare if message is loggable based on severity
        *
        * @param clazz clazz of the object doing the logging
        * @param severity level to compare against the limit
        * @return true if would log
        */
        public bool wouldLog(Type clazz, int severity)
        {
            // Lower numbers are less severe; anything below the configured minimum is dropped
            // before prefix matching.
            if (severity < this.severity)
            {
                return false;
            }
            String name = clazz.FullName;
            if (prefixesToIgnore != null)
            {
                // Prefix match on the full type name, so one entry suppresses a whole namespace
                // and everything under it.
                for (int i = 0; i < prefixesToIgnore.Length; i++)
                {
                    if (name.StartsWith(prefixesToIgnore[i]))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /**
        * Log a callback
        * 
        * @param clazz     the class doing the logging
        * @param severity  the severity of the message
        * @param message   an english message
        * @param t         an exception which was caught and the cause of the log
        */
        public void log(Type clazz, int severity, string message, Exception t)
        {
            if (!wouldLog(clazz, severity))
            {
                return;
            }

            try
            {
                // Write failures are swallowed so that logging can never break the caller.
                this.outLog.WriteLine(createMessage(clazz.FullName, severity, message, t));
            }
            catch (Exception) { }
        }

        public void dispose()
        {
            try
            {
                this.outLog.WriteLine("FileSystemLogger stop");
                this.outLog.Close();
            }
            catch (Exception) { }
        }

        /**
        * We are being asked to handle an event
        *
        * @param event    event to process
        */
        public void onEvent(IEvent e)
        {
            switch (e.Code)
            {
                // Only option-change events matter; they carry the new options as the argument,
                // and the new minimum takes effect on the next log call.
                case IEvent_Fields.CODE_OPTIONS_CHANGED:
                    VMOptions options = (VMOptions)e.Argument;
                    severity = options.MinSeverity;
                    break;
            }
        }
    }
}
