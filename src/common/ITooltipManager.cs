namespace com.prirevia.mobile.common
{

	/// <summary>
	/// A minimal type to break the inbox's direct dependency on the mobile
	/// client.
	/// 
	/// </summary>
	public interface ITooltipManager
	{
			/// <summary>
			/// Keeps the inbox free of references to the mobile client.
			/// </summary>
			void showTooltip(string message);

	}

}
