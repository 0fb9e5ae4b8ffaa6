using System.IO;

namespace com.prirevia.mobile.vm
{

	/// <summary>
	/// @date 2003-03-29
	/// Readers use a multi-phase protocol.
	/// 
	/// 1. When the VMEngine opens the query, first all the code blocks must be
	///    read.  Your implementation should read each code block and then call
	///    onSetCodeBlock for that code block.  It is up to you to store the code
	///    blocks and to make loadCode work from the stored code blocks.
	/// 2. Then for each string the reader calls to onSetString with each string
	///    so that the engine knows the maximum string size and the maximum number
	///    of strings.  The engine doesn't store the strings, the reader has to
	///    store them somehow.
	/// 3. When the engine is done it hands the reader back to the client that
	///    owns the reader and then closes it.  If the engine doesn't read all
	///    the strings it stops reading naturally and you might never see all
	///    of the variable string being set at once.  If it reads all the strings
	///    and you need to reuse the reader you might make it read to the end
	///    and discard the remaining strings.  Or not.
	/// </summary>
	public interface IVMReader
	{

		/// <summary>
		/// Called once before loading, per the multi-phase protocol above.
		/// </summary>
		int onReaderOpen();

		void onReaderClose();

		/// <summary>
		/// Returns whether a code record exists at the address.
		/// </summary>
		bool onReaderLoadCode(int address, CodeRecord code);

		/// <summary>
		/// The engine keeps no strings, so the reader must serve any ID it announced.
		/// </summary>
		string onReaderLoadString(int stringID);

		byte[] onReaderLoadBlob(int blobID);

		void dispose();

		/// <summary>
		/// Writes the reader's content to the stream.
		/// </summary>
		void serialize(Stream out_Renamed);

	}

}
