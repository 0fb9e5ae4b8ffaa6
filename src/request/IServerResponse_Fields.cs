/*
 * Exposes one shared read-only count, 512, named for peeking into responses.
 */
namespace com.prirevia.mobile.request
{
	public struct IServerResponse_Fields
	{
		public static readonly int NUMBER_OF_BYTES_TO_PEEK_IN_RESPONSE = 512;
	}
}
