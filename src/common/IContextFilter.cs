/*
 * Predicate that decides, per context entry, whether accept lets it through.
 */
namespace com.prirevia.mobile.common
{
	
	/// <summary>
	/// @date 2003-11-13
	/// </summary>
	public interface IContextFilter
	{
		bool accept(IContextEntry e);  
		
	}
}
