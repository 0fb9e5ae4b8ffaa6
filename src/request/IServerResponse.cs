using System.IO;
namespace com.prirevia.mobile.request
{
	/// <summary>
	/// represent the response entity received by ServerObject or readied by a subclass. kind of
	/// like an HttpServletResponse wrapped around an HttpURLConnection response.
	/// </summary>
	public interface IServerResponse
	{
			/// <summary>
			/// return the status code returned by the server response
			/// </summary>
			int ResponseCode { get; }

			/// <summary>
			/// returns a stream with the response body
			/// </summary>
			Stream InputStream { get; }

			/// <summary>
			/// returns the set-cookie headers currently reported by the request.  set-cookie header contents are returned as a string, not parsed in any way.
			/// </summary>
			string[] Cookies { get; }

			string ContentType { get; }

			/// <summary>
			/// Reported length of the body as given by the response.
			/// </summary>
			int ContentLength { get; }

			string AuthenticationDomain { get; }

			/// <summary>
			/// Searches the body text for the target string.
			/// </summary>
			bool responseBodyContains(string target);

			string getHeader(string header);

			/// <summary>
			/// Releases the response and its stream; InputStream is not read afterwards.
			/// </summary>
			void close();

	}

}
