namespace com.prirevia.mobile.task
{
	/// <summary>
	/// This interface is used to communicate with the GUI while the task is being
	/// executed. The user must call setDescriptions(String, String, String) before
	/// any other methods may be called.
	/// An interface for the ProgressDialog (or collector of monitors) to tell a
	/// task that it was cancelled, get the progress strings for each display line (up to two)
	/// and an interrupt button.
	/// </summary>
	public interface ITaskMonitor
	{
		/// <summary>
		/// Gets whether the user has cancelled the operation.
		/// </summary>
		bool Cancelled { get; }

		/// <summary>
		/// Sets the cancellable object to be cancelled when the user cancels the
		/// operation.
		/// The object set here is cancelled when the user interrupts the task.
		/// </summary>
		ICancellable CancellableObject {set;}

		/// <summary>
		/// Polls whether the user has cancelled the current task and the thread running
		/// the task should finish as soon as is prudent. Tasks should call this function
		/// at natural places to clean up, e.g. between phases of the task or when in
		/// a loop.
		/// Throws to unwind the task once Cancelled is true.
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
		/// All three arguments are resource IDs rather than display text.
		void setDescriptions(string text1ID, string text2ID, string interruptButtonID);

		/// <summary>
		/// Increments the step description.
		/// Advances progress by one of the steps announced by totalSteps.
		/// </summary>
		void nextStep();

		/// <summary>
		/// Holds up to two progress lines.
		/// </summary>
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
