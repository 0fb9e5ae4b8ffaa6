namespace com.prirevia.mobile.tagsoup
{
	public class Util
	{
		/// <summary>
		/// Only ASCII ranges are recognised; other Unicode letters and digits return false.
		/// </summary>
		public static bool isUpper(char c)
		{
			bool Result = ('A' <= c && c <= 'Z');
			return Result;
		}
		public static bool isLetter(char c)
		{
			bool Result = ('A' <= c && c <= 'Z') || ('a' <= c && c <= 'z');
			return Result;
		}
		public static bool isLetterOrDigit(char c)
		{
			bool Result = isDigit(c) || isLetter(c);
			return Result;
		}
		public static bool isDigit(char c)
		{
			bool Result = ('0' <= c && c <= '9');
			return Result;
		}
		public static bool isWhitespace(char c)
		{
			// Only space and tab count as whitespace, not line breaks.
			bool Result = (c == ' ' || c == '\t');
			return Result;
		}
	}
}
