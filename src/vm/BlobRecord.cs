/*
 * Plain holder pairing a blob id with its bytes.
 */
namespace com.prirevia.mobile.vm
{
	public sealed class BlobRecord
	{
		public int id;
		public byte[] blob;
	}
}
