namespace com.prirevia.mobile.common
{
	using System;

	/// <summary>
	/// Web-safe Base64: '-' and '_' stand for '+' and '/', and the '=' padding may be left out.
	/// </summary>
	public class CCLWeb64
	{
		/// <summary>
		/// Throws ArgumentException for text that is not web-safe Base64.
		/// </summary>
		public static byte[] decode(string s)
		{
			string b64 = s.Replace('-', '+').Replace('_', '/');
			b64 = b64.PadRight(b64.Length + (4 - b64.Length % 4) % 4, '=');
			try
			{
				return Convert.FromBase64String(b64);
			}
			catch (FormatException e)
			{
				throw new ArgumentException(e.Message);
			}
		}
	}
}
