namespace com.prirevia.mobile.common
{
	
	/// <summary>
	/// Resource manager that provides locale based services
	/// currently the locale is set by selection of a different
	/// set of resource files. 
	/// 
	/// @date 2003-12-02
	/// </summary>
	public interface IResourceManager
	{

		string Locale
		{
			set;
		}

		/// <summary>
		/// Setting mappings changes which key maps to which resource entry.
		/// </summary>
		string[][] Mappings
		{
			set;
		}

		string loadString(string key);

		string formatString(string key, string arg);

		/// <summary>
		/// Arguments replace placeholders in the string for the key in order.
		/// </summary>
		string formatString(string key, string[] args);

	}

}
