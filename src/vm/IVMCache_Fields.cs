/*
 * Holds NULL, a shared do-nothing IVMCache built once in the static constructor, plus the Entry
 * record that cache listings return. The null cache reports that it cannot write and answers image
 * and database loads with null. It lists an empty array rather than null, and it ignores saves,
 * writes, deletes and clears.
 */
namespace com.prirevia.mobile.vm
{
	using CMException = com.prirevia.mobile.common.CMException;
	using ITaskMonitor = com.prirevia.mobile.task.ITaskMonitor;
	
    public struct IVMCache_Fields
    {
        public static readonly IVMCache NULL;
        static IVMCache_Fields()
        {
            NULL = new AnonymousClassIVMCache();
        }
    }

    public class AnonymousClassIVMCache : IVMCache
    {
        public virtual bool canWrite()
        {
            return false;
        }

        public virtual IVMImage onCacheLoadImage(System.String fileName)
        {
            return null;
        }

        public virtual void onCacheSaveImage(System.String fileName, IVMImage image)
        {
        }

        public virtual void writeDB(System.String filename, byte[] bytes)
        {
        }

        public virtual IVMReader readDB(System.String filename, bool compressed)
        {
            return null;
        }

        public virtual Entry[] list()
        {
            return new Entry[0];
        }

        public virtual void clear()
        {
        }

        public virtual void delete(System.String filename)
        {
        }
    }
    
	/// <summary>
	/// One cache listing item: a file name paired with its size.
	/// </summary>
	public class Entry
	{
		public string filename;
		public int size;
		
		public Entry()
		{
		}
		
		public Entry(string filename, int size)
		{
			this.filename = filename;
			this.size = size;
		}
	}
}
