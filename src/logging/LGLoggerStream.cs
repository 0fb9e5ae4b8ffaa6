/*
 * Writes timestamped log lines to a StreamWriter and keeps a shortened copy of recent ones in a
 * circular in-memory logger that dump can read. A line is written only when its severity reaches
 * minSeverity and, if logMatches is set, its class's full name starts with one of the entries. The
 * constructor registers the instance with the event manager so that options-changed events can
 * reset minSeverity. That setter and the event both discard the ring when the new severity implies
 * a different ring size, and log rebuilds it lazily.
 */
namespace com.prirevia.mobile.logging{
    using System.IO;
    using System.Text;
    using System;
    using CMCircularLogger = com.prirevia.mobile.common.CMCircularLogger;
    using CMStringHelper = com.prirevia.mobile.common.CMStringHelper;
    using VMOptions = com.prirevia.mobile.vm.VMOptions;
    using IEvent = com.prirevia.mobile.event_Renamed.IEvent;
    using IEvent_Fields = com.prirevia.mobile.event_Renamed.IEvent_Fields;
    using IEventListener = com.prirevia.mobile.event_Renamed.IEventListener;
    using IEventManager = com.prirevia.mobile.event_Renamed.IEventManager;

    public class LGLoggerStream : ILGLogger, IEventListener
    {
        /// <summary>
        /// This appears to be a typical value used for spelled-out messages in English.
        /// For languages with longer words, such as German, it may be worth boosting this value.
        /// </summary>
        private static int MAX_LENGTH_FOR_IN_MEMORY_LOG = 150;

        private int minSeverity;
        private string[] logMatches;
        private StreamWriter printStream;
        /// <summary>
        /// This stays null until the first line is logged, and becomes null again after a severity
        /// change alters its size, which drops the lines it held.
        /// </summary>
        private CMCircularLogger mostRecent;

        virtual public int MinSeverity
        {
            set
            {
                this.minSeverity = value;
                if (mostRecent != null && getMaxForMostRecent(value) != mostRecent.RingSize)
                {
                    mostRecent = null;  // force recreation of mostRecent
                }
            }
        }

        /// <summary>
        /// Null disables filtering; each entry is a prefix compared against the full class name.
        /// </summary>
        virtual public string[] Matches
        {
            set
            {
                this.logMatches = value;
            }
        }

        public LGLoggerStream(IEventManager eventManager, StreamWriter printStream, int minSeverity, string[] logMatches)
        {
            this.printStream = printStream;
            this.minSeverity = minSeverity;
            this.logMatches = logMatches;
            eventManager.addEventListener(this);
        }

        virtual public void dump(StringBuilder sb)
        {
            if (mostRecent != null)
            {
                mostRecent.dump(sb);
            }
        }

        virtual public void onEvent(IEvent @event)
        {
            switch (@event.Code)
            {
                case IEvent_Fields.CODE_OPTIONS_CHANGED:
                    // The argument is cast to VMOptions, so an options-changed event carrying any
                    // other type throws InvalidCastException here.
                    minSeverity = ((VMOptions) @event.Argument).MinSeverity;
                    if (mostRecent != null && getMaxForMostRecent(minSeverity) != mostRecent.RingSize)
                    {
                        mostRecent = null;  // force recreation of mostRecent
                    }
                    break;
                default:
                    break;
            }
        }

        virtual public bool wouldLog(Type clazz, int severity)
        {
            // Ignores clazz, so it can return true for classes that log would still drop through
            // logMatches.
            return severity >= minSeverity;
        }

        virtual public void log(Type clazz, int severity, string message, Exception t)
        {
            if (severity < minSeverity)
            {
                return;
            }

            // Matching uses the full name; only the printed category is shortened afterwards.
            string category = clazz.FullName;
            if (logMatches != null && !isClassMatched(category))
            {
                // an array of character strings specified, but our
                // category doesn't match. NOTE: We use the full
                // class name for the string match.
                return;
            }

            category = getClassName(category);

            try
            {
                DateTime now = System.DateTime.Now;

                string toLog = CMStringHelper.formatTime(ref now) + " [" + category + "] " + message;

                printStream.WriteLine(toLog);

                // The first line creates the ring sized for the current minSeverity; each later
                // line calls next before being logged into it.
                if (mostRecent == null)
                {
                    mostRecent = new CMCircularLogger(getMaxForMostRecent(minSeverity), CMCircularLogger.FLAG_NEWLINES);
                }
                else
                {
                    mostRecent.next();
                }

                // Ensure that the log message isn't too long for the in-memory log.
                if (toLog.Length > MAX_LENGTH_FOR_IN_MEMORY_LOG)
                {
                    // The limit applies only to the ring: lines longer than 150 characters are cut
                    // and get "..." appended, while the stream still receives the full line.
                    mostRecent.log(toLog.Substring(0, MAX_LENGTH_FOR_IN_MEMORY_LOG) + "...");
                }
                else
                {
                    mostRecent.log(toLog);
                }

                // Stack traces go only to the stream, not into the in-memory ring.
                if (t != null)
                {
                    SupportClass.WriteStackTrace(t, printStream);
                }
                // The stream is flushed after every message rather than left to the writer's
                // buffering.
                printStream.Flush();
            }
            catch (Exception)
            {
                // failures while logging are ignored
            }
        }

        /// <summary>
        /// Ring size depends on severity: 0 keeps 15 lines, 1 keeps 10, and 2 or any other value
        /// keeps 5.
        /// </summary>
        private int getMaxForMostRecent(int minSeverity)
        {
            switch (minSeverity)
            {
                case 0: // debug
                    return 15;

                case 1: // information
                    return 10;

                case 2: // warning
                    return 5;

                default:
                    return 5;
            }
        }

        private bool isClassMatched(string category)
        {
            if (category == null)
            {
                return false;
            }

            for (int i = 0; i < logMatches.Length; i++)
            {
                // Rather than modify the category string, we calculate
                // a new limit to test with.
                int minlen = System.Math.Min(category.Length, logMatches[i].Length);
                // Example: the category com.prirevia.mobile.drill.DrillHelper matches the entry
                // com.prirevia.mobile.drill; an entry longer than the category matches only if it
                // equals it, and an empty entry matches everything.
                if (category.Substring(0, minlen).Equals(logMatches[i]))
                {
                    return true;
                }
            }

            return false;
        }

        private static string getClassName(string className)
        {
            string result;
            // Example: a.b.Widget gives Widget; a name without dots is returned whole.
            int indexLastDot = CMStringHelper.lastIndexOf(className, '.');
            if (indexLastDot == -1)
            {
                // running without namespaces?
                result = className;
            }
            else
            {
                result = className.Substring(indexLastDot + 1);
            }

            return result;
        }

        virtual public void dispose()
        {
            // won't manage print stream.
        }
    }
}
