namespace com.prirevia.mobile.task
{
	/// <summary>
	/// An interface for the ProgressDialog (or collector of monitors) to tell a
	/// task that it was cancelled, get the progress strings for each display line (up to two)
	/// and an interrupt button.
	/// </summary>
	public interface ITaskMonitor
	{
			bool Cancelled { get; }

			/// <summary>
			/// Holds up to two progress lines.
			/// </summary>
			string[] getDescriptions();

			/// <summary>
			/// All three arguments are resource IDs rather than display text.
			/// </summary>
			void setDescriptions(string text1ID, string text2ID, string interruptButtonID);

			/// <summary>
			/// The object set here is cancelled when the user interrupts the task.
			/// </summary>
			ICancellable CancellableObject {set;}


			/// <summary>
			/// Throws to unwind the task once Cancelled is true.
			/// </summary>
			void throwIfCancelled();

			 /// <summary>
			 /// Advances progress by one of the steps announced by totalSteps.
			 /// </summary>
			 void nextStep();
	}

}
