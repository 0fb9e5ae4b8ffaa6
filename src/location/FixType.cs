namespace com.prirevia.mobile.location
{
	/// <summary>
	/// @date November 15, 2006
	/// </summary>
	public enum FixType
	{
		/// <summary>
		/// Whether the fix is two- or three-dimensional.
		/// </summary>
		Unknown, XyD, XyzD
	}
}
