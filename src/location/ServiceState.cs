/*
 * Service lifecycle states numbered 0 to 5, with Unknown set apart as -1.
 */
namespace com.prirevia.mobile.location
{
	/// <summary>
	/// @date November 15, 2006
	/// </summary>
	public enum ServiceState
	{
		Off = 0, On = 1, StartingUp = 2, ShuttingDown = 3, Unloading = 4, Uninitialized = 5, Unknown = -1
	}
}
