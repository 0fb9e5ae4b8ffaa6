namespace com.prirevia.mobile.vm
{
	/// <summary>
	/// images java renderers can cache images and in the winmobile can also cache the
	/// entire resultset and images both on the phone's memory or the storage
	/// </summary>
	public interface IVMCache
	{
		/// <summary>
		/// @return true if the cache can write objects to a new location.
		/// </summary>
		bool canWrite();

		/// <summary>
		/// The image is stored under fileName for a later onCacheLoadImage.
		/// </summary>
		void onCacheSaveImage(string fileName, IVMImage image);

		IVMImage onCacheLoadImage(string fileName);

		/// <summary>
		/// Stores raw bytes, later read back through readDB.
		/// </summary>
		void writeDB(string filename, byte[] bytes);

		/// <summary>
		/// compressed tells the reader whether the stored bytes must be decompressed first.
		/// </summary>
		IVMReader readDB(string filename, bool compressed);

		/// <summary>
		/// Return a list of the valid files that make up the cache.  Caches
		/// may include materialized views or other files that shouldn't be
		/// displayed as part of the results.
		/// 
		/// </summary>
		Entry[] list();

		/// <summary>
		/// for inbox purposes, empty a cache area. single-instancing of engine and inbox is enforced.  In a multiple instance
		/// inbox model you would want to ensure that you don't clear one instance of the inbox because another happens to use
		/// the same inbox.
		/// @date 2003-11-10
		/// </summary>
		void clear();

		/// <summary>
		/// Deletes a given cache file. Use with caution, as SOME things might be dependent on the actual contents of a
		/// cache.  For example, the Data cache in the current implementation is non-public API.
		/// @date 2005-03-16 -- to clear stale metadata files, implemented for V2R2-WinMobile
		/// </summary>
		/// <param name="filename"> </param>
		void delete(string filename);

	}

}
