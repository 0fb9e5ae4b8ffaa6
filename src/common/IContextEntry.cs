namespace com.prirevia.mobile.common
{
	
	/// <summary>
	/// Represents an entry (element) inside a context.  Each
	/// entry has a key to identify the instance entry, and 
	/// for lazy evaluation, represents a factory that will create
	/// and register an instance on demand if an instance is asked
	/// for but the factory was specified.
	/// 
	/// @date 2003-11-13
	/// </summary>
	public interface IContextEntry
	{
		/// <summary>
		/// The entry instance. This may be null for lazy entry creation. 
		/// </summary>
		object Instance { get; }
		

		/// <summary>
		/// The entry key.
		/// </summary>
		object Key { get; }
		

		/// <summary>
		/// Return true if the instance is a factory.
		/// </summary>
		bool Factory { get; }
		
	}
}
