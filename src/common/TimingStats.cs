/*
 * Declares an empty public class with no members beyond the default constructor.
 */
namespace com.prirevia.mobile.common
{
	
	public class TimingStats
	{
	}
}
