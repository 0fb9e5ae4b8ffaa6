/*
 * Tracks whether a task was cancelled and forwards cancellation to one registered ICancellable,
 * with a private lock guarding both the flag and the object. Once cancel runs, the flag stays set,
 * because nothing clears it; an object registered after that is cancelled at once instead of being
 * stored. Progress and description calls do nothing here.
 */
using System;
namespace com.prirevia.mobile.task
{
	public class CancellableTaskMonitor : ITaskMonitor
	{
		private object lock_Renamed = new object();
		private ICancellable cancellableObject;
		private bool isCancelled_Renamed_Field;
        public virtual bool Cancelled
        {
            get
            {
                bool result;
                lock (this.lock_Renamed)
                {
                    result = this.isCancelled_Renamed_Field;
                }
                return result;
            }
        }
        public virtual ICancellable CancellableObject
        {
            set
            {
                ICancellable obj = null;
                lock (this.lock_Renamed)
                {
                    // Storing the object after cancel would leave it running, so it is cancelled
                    // below instead.
                    if (this.isCancelled_Renamed_Field)
                    {
                        obj = value;
                    }
                    else
                    {
                        this.cancellableObject = value;
                    }
                }
                if (obj != null)
                {
                    try
                    {
                        obj.cancel();
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
        }
		public virtual void nextStep()
		{
		}
		public virtual string[] getDescriptions()
		{
			string[] array = new string[3];
			return array;
		}
		public virtual void setDescriptions(string text1ID, string text2ID, string interruptButtonID)
		{
		}
		public virtual void throwIfCancelled()
		{
			lock (this.lock_Renamed)
			{
				if (this.isCancelled_Renamed_Field)
				{
					throw new CancellationException();
				}
			}
		}
		public virtual void cancel()
		{
			ICancellable obj = null;
			lock (this.lock_Renamed)
			{
				obj = this.cancellableObject;
				this.isCancelled_Renamed_Field = true;
				this.cancellableObject = null;
			}
			// The object's cancel runs after the lock is released and any exception it throws is
			// swallowed; because the field was cleared, a second cancel call has nothing to
			// forward.
			if (obj != null)
			{
				try
				{
					obj.cancel();
				}
				catch (System.Exception)
				{
				}
			}
		}
	}
}
