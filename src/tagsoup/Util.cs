/*
 * ASCII-only character tests. Letters and digits are checked by code range, so accented and other
 * non-ASCII letters fail. Whitespace means only a space or a tab, never a newline or a carriage
 * return.
 */
namespace com.prirevia.mobile.tagsoup
{
	public class Util
	{
		public static bool isUpper(char c)
		{
			return ('A' <= c && c <= 'Z');
		}
		public static bool isLetter(char c)
		{
			return ('A' <= c && c <= 'Z') || ('a' <= c && c <= 'z');
		}
		public static bool isLetterOrDigit(char c)
		{
			return isDigit(c) || isLetter(c);
		}
		public static bool isDigit(char c)
		{
			return ('0' <= c && c <= '9');
		}
		public static bool isWhitespace(char c)
		{
			return (c == ' ' || c == '\t');
		}
	}
}
