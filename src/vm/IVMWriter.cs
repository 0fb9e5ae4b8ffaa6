using System.Collections;

namespace com.prirevia.mobile.vm
{
	/// <summary>
	/// Define an interface a writer has to support.  This permits the
	/// creation of memory writers, image buffers and null writers (for testing
	/// memory size before writing).
	/// 
	/// @date 2003-02-16 added special tags for code first, then string literal
	/// @date 2003-02-17 added prefetching of string literal indexes
	/// @date 2003-02-23 added blob tags and blob cache, implemented buffer and null writers
	/// @date 2005-08-02 added blob cache and image shrinking, extracted writer cache
	/// @date 2005-08-12 blob index cache on ZipWriter is now persistent, used for shared images support
	/// </summary>
	public interface IVMWriter
	{

		/// <summary>
		/// @date 2004-05-24
		/// </summary>
		int Size
		{
			// Bytes written so far, letting a null writer measure size without output.
			get;
		}

		/// <summary>
		/// @date 2005-03-02 moved the binary cache into the streamer.  formerly a static member in the DataViewPage
		/// @return returns the blob cache associated with this particular writer. will be null if the implementation doesn't keep one
		/// </summary>
		Hashtable BlobCache
		{
			get;
		}

		/// <summary>
		/// @date 2005-08-05, used to shink images on RimSynchronizer.  may not be supported by the plugin.
		/// @return the cache corresponding to image regeneration used by a writer, or null if unsupported.
		/// </summary>
		Hashtable TempCache
		{
			get;
		}

		/// <summary>
		/// @date 2005-08-04, used to shink images on RimSynchronizer.  may not be supported by the plugin.
		/// @return returns true if the build is to shrink images and is supported by the writer.
		/// </summary>
		bool ShinkImages
		{
			get;
		}

		/// <summary>
		/// Call before any write; onWriterClose ends the session.
		/// </summary>
		int onWriterOpen();

		void onWriterClose();

		/// <summary>
		/// Write a single code </summary>
		/// <param name="opcode"> </param>
		/// <param name="p1"> </param>
		/// <param name="p2">
		/// @return </param>
		int onWriterWriteCode(int opcode, int p1, int p2);

		/// <summary>
		/// Write a string </summary>
		/// <param name="literal">
		/// @return </param>
		int onWriterWriteString(string literal);

		/// <summary>
		/// Write a blob.
		/// </summary>
		/// <param name="bytes"> The byte array holding the content. </param>
		/// <param name="format"> The format to use (i.e. Format.FORMAT_JPG). This
		/// indicates how the content should be processed </param>
		/// <returns> The index of the blob
		/// @date 2005-08-02 added shrink images param (do not pass for ::V1TO2 protocol!) as a workaround. </returns>
		int onWriterWriteBlob(byte[] bytes, int format);

		/// <summary>
		/// Write a blob.
		/// </summary>
		/// <param name="bytes"> The byte array holding the content. </param>
		/// <param name="format"> The format to use (i.e. Format.FORMAT_JPG). This
		/// indicates how the content should be processed. </param>
		/// <param name="objectIndex"> For image regeneration -> 0 is temporary, >0 indicates a node id </param>
		/// <param name="page"> for image regeneration, specifies the target page the blob gets written to. </param>
		/// <returns> the index for tagging the blob node with. </returns>
		int onWriterWriteBlob(byte[] bytes, int format, int objectIndex, int page);




	}

}
