namespace com.prirevia.mobile.location
{
	/// <summary>
	/// @date November 15, 2006
	/// </summary>
	public enum FixQuality
	{
		/// <summary>
		/// Quality of a position fix; Unknown is the first, default value.
		/// </summary>
		Unknown, Gps, DGps
	}
}
