/*
 * Wraps another ILGLogger, passing every log call and wouldLog query through to it while also
 * keeping the most recent messages in a bounded in-memory list. Events are forwarded only when the
 * wrapped logger also implements IEventListener, which the constructor checks once.
 */
using System;
using com.prirevia.mobile.event_Renamed;
using System.Collections;

namespace com.prirevia.mobile.logging
{
    public class LogBuffer : ILGLogger, IEventListener
    {
        private ILGLogger logger;

        private IEventListener l;

        /// <summary>
        /// Messages are kept oldest first and guarded by the list's SyncRoot, which log and Items
        /// both lock.
        /// </summary>
        private ArrayList items;

        private int maxSize;

        public LogBuffer(ILGLogger logger, int size)
        {
            this.logger = logger;
            items = new ArrayList();
            maxSize = size;
            if (logger is IEventListener)
            {
                l = (IEventListener)logger;
            }
        }

        public virtual string[] Items
        {
            // Copies the list under the same lock that log uses, so the snapshot is consistent,
            // and messages logged afterwards do not appear in it.
            get { lock (items.SyncRoot) { string[] r = new string[items.Count]; for (int i = 0; i < items.Count; i ++) { r[i] = (String) items[i]; } return r; } }
        }

        #region IEventListener Members
        public virtual void onEvent(IEvent event_Renamed)
        {
            if (l != null)
            {
                l.onEvent(event_Renamed);
            }
        }
        #endregion

        #region ILGLogger Members
        public virtual void log(System.Type clazz, int severity, string message, Exception t)
        {
            // Only messages the wrapped logger would accept are buffered. The forwarding call
            // below runs either way and leaves the filtering to the wrapped logger.
            if (wouldLog(clazz, severity))
            {
                lock (items.SyncRoot)
                {
                    // Once the buffer is full, the oldest entry is removed before adding, so Count
                    // never exceeds maxSize, given a positive size.
                    if (items.Count == maxSize)
                    {
                        items.RemoveAt(0);
                    }
                    // The exception text follows the message with no separator, so message "x"
                    // with exception e is stored as "x" immediately followed by e.ToString().
                    items.Add(message + (t == null ? "" : t.ToString()));
                }
            }
            logger.log(clazz, severity, message, t);
        }

        public virtual bool wouldLog(System.Type clazz, int severity)
        {
            return logger.wouldLog(clazz, severity);
        }

		/// <summary>
		/// Does nothing; the wrapped logger is not disposed here.
		/// </summary>
		public virtual void dispose()
		{
		}
		#endregion
	}
}
