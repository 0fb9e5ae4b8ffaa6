namespace com.prirevia.mobile.event_Renamed
{
	
	/// <summary>
	/// Provides an interface for managing Set-Cookie/Cookie headers over HTTP.
	/// Since the occasional header is odd, we need to handle these intelligently.
	/// </summary>
  public interface ICookieManager
	{
    /// <summary>
    /// Combined value to send as the Cookie request header.
    /// </summary>
    string CookiesHeader {get;}
		/// <summary>
		/// Storing a key again replaces its earlier value.
		/// </summary>
		void setCookie(string key, string value_Renamed);
	}
}
