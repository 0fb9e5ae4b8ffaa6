/*
 * Supplies NULL, a single shared ICookieManager that reports no Cookie header and ignores every
 * cookie it is given.
 */
using System;
namespace com.prirevia.mobile.event_Renamed
{
	public struct ICookieManager_Fields
	{
		public static readonly ICookieManager NULL;
		static ICookieManager_Fields()
		{
			NULL = new AnonymousClassICookieManager();
		}
	}
	
	public class AnonymousClassICookieManager:ICookieManager
	{
		virtual public System.String CookiesHeader
		{
			get
			{
				return null;
			}
			
		}
		virtual public void  setCookie(System.String key, System.String value_Renamed)
		{
		}
	}
}
