namespace com.prirevia.mobile.common
{
	using CMStringBufferHelper = com.prirevia.mobile.common.CMStringBufferHelper;
	
	/// <summary>
	/// Has no members.
	/// </summary>
	public class TimingStats
	{
	}
}
