namespace com.prirevia.mobile.status
{

	/// <summary>
	/// @date 2004-07-12
	/// </summary>
	public interface IStatusProvider
	{
		/// <summary>
		/// Gets the status to be displayed in the MobileClient taskbar.
		/// Dont use starting with "Status:" as that is reserved for testing.
		/// </summary>
		string Status
		{
			// The "Status:" prefix is reserved, so production text must not begin with it.
			get;
		}
	}

}
