namespace com.prirevia.mobile.task
{
	/// <summary>
	/// This interface is used to communicate with the GUI while the task is being
	/// executed. The user must call setDescriptions(String, String, String) before
	/// any other methods may be called.
	/// </summary>
	public interface ITaskMonitor
	{
		/// <summary>
		/// Gets whether the user has cancelled the operation.
		/// </summary>
		bool Cancelled
		{
			get;

		}

		/// <summary>
		/// Sets the cancellable object to be cancelled when the user cancels the
		/// operation.
		/// </summary>
		ICancellable CancellableObject
		{
			set;

		}

		/// <summary>
		/// Polls whether the user has cancelled the current task and the thread running
		/// the task should finish as soon as is prudent. Tasks should call this function
		/// at natural places to clean up, e.g. between phases of the task or when in
		/// a loop.
		/// </summary>
		void throwIfCancelled();

		/// <summary>
		/// Sets the descriptions that should be displayed to the user for the current 
		/// set of steps. This function must be called before any other method in this
		/// interface may be called as they are not guaranteed to take effect otherwise.
		/// </summary>
		/// <param name="text1ID"> the top text to show or null to show no text </param>
		/// <param name="text2ID"> the bottom text to show or null to show no text </param>
		/// <param name="interruptButtonID"> the text to show on the interrupt button or null
		/// to show no button </param>
		void setDescriptions(string text1ID, string text2ID, string interruptButtonID);

		/// <summary>
		/// Increments the step description.
		/// </summary>
		void nextStep();

		string[] getDescriptions();
	}

    public struct ITaskMonitor_Fields
    {
        /// <summary>
        /// A shared do-nothing monitor for callers with no UI: never cancelled, and getDescriptions
        /// returns three null entries.
        /// </summary>
        public static readonly ITaskMonitor NULL;
        static ITaskMonitor_Fields()
        {
            NULL = new AnonymousClassITaskMonitor();
        }
    }

    public class AnonymousClassITaskMonitor : com.prirevia.mobile.task.ITaskMonitor
    {
        public virtual bool Cancelled
        {
            get
            {
                return false;
            }

        }

        public virtual com.prirevia.mobile.task.ICancellable CancellableObject
        {
            set
            {
            }

        }

        public virtual void throwIfCancelled()
        {
        }

        public virtual string[] getDescriptions()
        {
            // Three entries, matching the three arguments of setDescriptions; all stay null.
            string[] result = new string[3];
            return result;
        }

        public virtual void setDescriptions(string text1ID, string text2ID, string interruptButtonID)
        {
        }

        public virtual void nextStep()
        {
        }
    }

}
