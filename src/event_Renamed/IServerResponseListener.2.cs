namespace com.prirevia.mobile.event_Renamed
{
	using IConfiguration = com.prirevia.mobile.configuration.IConfiguration;

	/// <summary>
	/// Defines an interface for handling responses from a web server.
	/// This interface is required so that ServerObject does not have
	/// a dependency on any particular application.
	/// </summary>
	public interface IServerResponseListener
	{
		/// <summary>
		/// Setters only: the server pushes values into the listener after a response is read.
		/// </summary>
		int NextCall {set;}


		/// <summary>
		/// Set of inbox identifiers reported by the server.
		/// </summary>
		com.prirevia.mobile.common.CMIntSet S2Inbox {set;}


		IConfiguration Settings {set;}

	}

}
