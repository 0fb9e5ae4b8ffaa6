namespace com.prirevia.mobile.common
{
	/// <summary>
	/// Boxes values for the object arguments of events.
	/// </summary>
	public class CMBoxedHelper
	{
		public static object newBoolean(bool value)
		{
			return value;
		}
	}
}
