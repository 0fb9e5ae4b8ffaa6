using System.IO;
namespace com.prirevia.mobile.common
{
	using IStatusProvider = com.prirevia.mobile.status.IStatusProvider;

	/// <summary>
	/// Creates an InputStream to the request stream.  This level
	/// of abstraction permits flexible entry points to content from
	/// a variety of sources.
	/// 
	/// @date 2003-11-29
	/// </summary>
	public interface IInputStreamFactory
	{

		/// <summary>
		/// Cookies and form fields are sent with the request built for the URL, resolved against
		/// parentPath.
		/// </summary>
		Stream create(string url, string parentPath, System.Collections.Hashtable cookies, System.Collections.Hashtable formFields);

		/// <summary>
		/// Variant that authenticates with a passport and a session cookie instead of tables.
		/// </summary>
		Stream create(string url, string parentPath, string camPassport, string crnCookie);

		/// <summary>
		/// Reads the whole stream into memory, so very large responses cost their full size.
		/// </summary>
		byte[] slurp(Stream in_Renamed);

		byte[] slurp(string url, string parentPath, System.Collections.Hashtable cookies, System.Collections.Hashtable formFields);

		byte[] slurp(string url, string parentPath, string camPassport, string crnCookie);

	}

}
