namespace com.prirevia.mobile.common
{
	/// <summary>
	/// Drill actions, passed to Controller.drillUpDown as its mode.
	/// </summary>
	public class ProfileParam
	{
		public const int ACTION_DRILLUP = 3;
		public const int ACTION_DRILLDOWN = 4;
	}
}
