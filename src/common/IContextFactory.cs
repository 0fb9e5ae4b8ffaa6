namespace com.prirevia.mobile.common
{
					
	/// <summary>
	/// Creates objects on demand.
	/// 
	/// @date 2003-11-13
	/// </summary>
	public interface IContextFactory
	{
		/// <summary>
		/// Create an entry.  This may involve loading a resource, processing
		/// varying states, or anything else.
		/// 
		/// @return an instance.
		/// </summary>
		object create();
	}
}
