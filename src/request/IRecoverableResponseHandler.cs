namespace com.prirevia.mobile.request
{

	/// <summary>
	/// Represents a handler that can both recognize response scenarios
	/// perform a recovery and restart the request.
	/// 
	/// @date 2004-05-28
	/// </summary>
	public interface IRecoverableResponseHandler
	{

		/// <summary>
		/// Only responses for which this returns true should be passed to handle.
		/// </summary>
		bool canHandle(IServerResponse response);

		/// <summary>
		/// Returns the request to retry after recovery; originalRequest is the first request in the
		/// chain.
		/// </summary>
		IServerRequest handle(IServerRequest originalRequest, IServerRequest request, IServerResponse response, com.prirevia.mobile.task.ITaskMonitor taskMonitor);

	}

}
