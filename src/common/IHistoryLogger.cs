namespace com.prirevia.mobile.common
{

	/// <summary>
	/// Defines an interface that allows user activity to be logged.
	/// Use a class implementing this interface during runtime to
	/// plugin into the logging mechanism, it's up to the implementer
	/// to define where/how the logging is done.
	/// </summary>
	public interface IHistoryLogger
	{
		/// <summary>
		/// Performs a logging action given user specified inputs.
		/// </summary>
		/// <param name="userID"> the user's id(s) that performed certain actions </param>
		/// <param name="eventID"> the action that the user performed </param>
		/// <param name="renderID"> the render being operated on </param>
		/// <param name="details"> additional details about the action </param>
		void logActivity(int[] userID, int eventID, int[] renderID, string details);

		/// <summary>
		/// Single-ID form of the array overload for one user and one render.
		/// </summary>
		void logActivity(int userID, int eventID, int renderID, string details);

	}

}
