/*
 * Reads characters from a StreamReader and reports what it finds to a ScanHandler.
 */
namespace com.prirevia.mobile.tagsoup
{
	using System.IO;

	/// <summary>
	/// @date 2004-09-02
	/// </summary>
	public interface Scanner
	{

		void scan(StreamReader r, ScanHandler h);

		void resetDocumentLocator(string publicid, string systemid);

		void startCDATA();


	}

}
