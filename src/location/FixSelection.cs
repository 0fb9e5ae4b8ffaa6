namespace com.prirevia.mobile.location
{
	/// <summary>
	/// @date November 15, 2006
	/// </summary>
	public enum FixSelection
	{
		/// <summary>
		/// Whether the fix mode was chosen automatically or manually.
		/// </summary>
		Unknown, Auto, Manual
	}
}
