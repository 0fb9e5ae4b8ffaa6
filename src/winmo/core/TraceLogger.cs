/*
 * Filters log calls by a severity threshold and by class-name prefixes, and builds log lines from
 * a time, class name, severity name, message and exception. The constructor stores the threshold
 * and prefix list, then registers the logger with the event manager. From then on, an
 * options-changed event replaces the threshold with the options' minimum severity. The prefix list
 * stays as it was given.
 */
namespace com.prirevia.mobile.winmo.core
{
	using System;
	using System.Text;

	using com.prirevia.mobile.common;
	using ILGLogger = com.prirevia.mobile.logging.ILGLogger;
	using IEvent = com.prirevia.mobile.event_Renamed.IEvent;
	using IEvent_Fields = com.prirevia.mobile.event_Renamed.IEvent_Fields;
	using IEventListener = com.prirevia.mobile.event_Renamed.IEventListener;
	using IEventManager = com.prirevia.mobile.event_Renamed.IEventManager;
	using VM = com.prirevia.mobile.vm.VM;
	using VMOptions = com.prirevia.mobile.vm.VMOptions;
	
	/// <summary> 
	/// A logger that filters messages by severity and class name prefix.
	/// </summary>
	public class TraceLogger:ILGLogger, IEventListener
	{
		
		/// <summary>
		/// prefixesToIgnore may be null, which disables prefix filtering; severity is the lowest
		/// value wouldLog lets through.
		/// </summary>
		public TraceLogger(IEventManager eventManager, int severity, System.String[] prefixesToIgnore)
		{
			this.severity = severity;
			this.prefixesToIgnore = prefixesToIgnore;
			eventManager.addEventListener(this);
		}
		
		/// <summary> Create a string to output</summary>
		virtual protected internal System.String createMessage(System.String className, int severity, System.String message, System.Exception t)
		{
			System.Text.StringBuilder buf = new System.Text.StringBuilder();
			System.DateTime timestamp = System.DateTime.Now;
			buf.Append(CMStringHelper.formatTime(ref timestamp));
			if (className != null)
			{
				buf.Append(" ["); // $NON-NLS-1$
				buf.Append(className);
				buf.Append("]"); // $NON-NLS-1$
			}
			buf.Append(" "); // $NON-NLS-1$
			// SEVERITY_NAME has four entries, so severity must be 0 to 3; any other value throws
			// IndexOutOfRangeException here.
			buf.Append(SEVERITY_NAME[severity]);
			buf.Append(" "); // $NON-NLS-1$
			// One space follows the severity name and another comes before the message, so the
			// message appears two spaces after the name.
			if (message != null)
			{
				buf.Append(" "); // $NON-NLS-1$
				buf.Append(message);
			}
			if (t != null)
			{
				buf.Append(" "); // $NON-NLS-1$
				buf.Append(t.ToString());
			}
			return buf.ToString();
		}
		
		public virtual void  log(System.Type clazz, int severity, System.String message, System.Exception t)
		{
			if (!wouldLog(clazz, severity))
			{
				return ;
			}
		}
		
		public virtual bool wouldLog(System.Type clazz, int severity)
		{
			// The comparison is strict, so a threshold of 2 passes severities 2 and 3 and drops 0
			// and 1.
			if (severity < this.severity)
				return false;
			
			// FullName includes the namespace, so prefixes are matched against the fully qualified
			// name; clazz must not be null.
			System.String className = clazz.FullName;
			// A null prefix list suppresses nothing; a match on any prefix silences the class, so
			// "com.prirevia.mobile.xml" silences every class in that namespace.
			if (prefixesToIgnore != null)
			{
				for (int j = 0; j < prefixesToIgnore.Length; j++)
					if (className.StartsWith(prefixesToIgnore[j]))
						return false;
			}
			return true;
		}
		
		public virtual void  terminate()
		{
		}
		
		/// <summary> Listen to log options change</summary>
		public void onEvent(IEvent e)
		{
			VMOptions options;
			switch (e.Code)
			{
				
				// Only this code is acted on; the argument must be a VMOptions or the cast throws.
				case IEvent_Fields.CODE_OPTIONS_CHANGED: 
					options = (VMOptions) e.Argument;
					severity = options.MinSeverity;
					break;
				
				default: 
					return ;
				
			}
		}
		
		public virtual void  dispose()
		{
		}
		
		/// <summary>
		/// Each entry's position equals the severity value it names.
		/// </summary>
		private static readonly System.String[] SEVERITY_NAME = new System.String[]{"DEBUG", "INFO", "WARN", "ERROR"};
		
		private int severity;
		private System.String[] prefixesToIgnore;
	}
}
