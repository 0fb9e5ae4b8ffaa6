/*
 * Plain holder pairing a string id with its text.
 */
namespace com.prirevia.mobile.vm
{
	public sealed class StringRecord
	{
		public int id;
		public string string_Renamed;
	}
}
