namespace com.prirevia.mobile.jzlib
{
	/// <summary>
	/// Compression levels of the zlib format.
	/// </summary>
	public sealed class JZlib
	{
		public const int Z_NO_COMPRESSION = 0;
		public const int Z_BEST_SPEED = 1;
		public const int Z_BEST_COMPRESSION = 9;
		public const int Z_DEFAULT_COMPRESSION = -1;
	}
}
