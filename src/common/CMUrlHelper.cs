namespace com.prirevia.mobile.common
{
	using System;
	using System.IO;
	using System.Text;

	/// <summary>
	/// URL encoding of argument values (UTF-8, '+' for a space, an escape char and two hex
	/// digits for other bytes), the escaping of source path elements and the reading of
	/// WWW-Authenticate headers.
	/// </summary>
	public class CMUrlHelper
	{
		/// <summary>
		/// The parts of a WWW-Authenticate header such as 'Basic realm="Reports"'.
		/// </summary>
		public class AuthenticateHeader
		{
			public string scheme;
			public string realm;
		}

		public static string encodeUrl(string s)
		{
			return encodeUrl(s, '%');
		}

		/// <summary>
		/// Letters, digits and "-_.*" stay as they are, unless one of them is the escape char.
		/// </summary>
		public static string encodeUrl(string s, char escape)
		{
			StringBuilder sb = new StringBuilder();
			byte[] bytes = Encoding.UTF8.GetBytes(s);
			for (int i = 0; i < bytes.Length; i++)
			{
				char c = (char) bytes[i];
				if (c == ' ')
					sb.Append('+');
				else if (c != escape && ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || "-_.*".IndexOf(c) >= 0))
					sb.Append(c);
				else
					sb.Append(escape).Append(bytes[i].ToString("X2"));
			}
			return sb.ToString();
		}

		public static string decodeUrl(string s)
		{
			return decodeUrl(s, '%');
		}

		public static string decodeUrl(string s, char escape)
		{
			return decode(s, escape, true);
		}

		/// <summary>
		/// Escapes '%' and '/' so the text can stand as one element of a '/' path.
		/// </summary>
		public static string encodeSourcePathElement(string s)
		{
			return s.Replace("%", "%25").Replace("/", "%2F");
		}

		public static string decodeSourcePathElement(string s)
		{
			return decode(s, '%', false);
		}

		/// <summary>
		/// An escape char not followed by two hex digits stands for itself.
		/// </summary>
		private static string decode(string s, char escape, bool plusIsSpace)
		{
			MemoryStream bytes = new MemoryStream();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				int b;
				if (c == escape && i + 2 < s.Length && Int32.TryParse(s.Substring(i + 1, 2), System.Globalization.NumberStyles.AllowHexSpecifier, null, out b))
				{
					bytes.WriteByte((byte) b);
					i += 2;
				}
				else
				{
					byte[] cb = Encoding.UTF8.GetBytes(plusIsSpace && c == '+' ? " " : c.ToString());
					bytes.Write(cb, 0, cb.Length);
				}
			}
			return Encoding.UTF8.GetString(bytes.ToArray());
		}

		/// <summary>
		/// Reads the scheme and the realm; a null header gives an empty one.
		/// </summary>
		public static AuthenticateHeader parseAuthenticateHeader(string header)
		{
			AuthenticateHeader result = new AuthenticateHeader();
			if (header == null)
				return result;
			header = header.Trim();
			int space = header.IndexOf(' ');
			result.scheme = space < 0 ? header : header.Substring(0, space);
			int realm = header.IndexOf("realm=", StringComparison.OrdinalIgnoreCase);
			if (realm >= 0)
			{
				string value = header.Substring(realm + "realm=".Length);
				if (value.StartsWith("\""))
				{
					int end = value.IndexOf('"', 1);
					result.realm = end < 0 ? value.Substring(1) : value.Substring(1, end - 1);
				}
				else
				{
					int end = value.IndexOf(',');
					result.realm = (end < 0 ? value : value.Substring(0, end)).Trim();
				}
			}
			return result;
		}
	}
}
