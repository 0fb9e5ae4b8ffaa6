namespace com.prirevia.mobile.common
{
	/// <summary>
	/// HTTP status codes after which the client asks for another server URL.
	/// </summary>
	public struct IServerResponse_Fields
	{
		public const int BAD_REQUEST = 400;
		public const int NOT_FOUND = 404;
		public const int METHOD_NOT_ALLOWED = 405;
		public const int GONE = 410;
		public const int BAD_GATEWAY = 502;
	}
}
