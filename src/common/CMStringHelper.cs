namespace com.prirevia.mobile.common
{
	using System;
	using System.Collections;
	using System.Globalization;
	using System.Text;
	using System.Text.RegularExpressions;

	/// <summary>
	/// String splitting, formatting and the parsing of the server's date and time strings.
	/// </summary>
	public class CMStringHelper
	{
		/// <summary>
		/// A day, an hour and a minute in milliseconds, the unit of interval values.
		/// </summary>
		public const long D = 24L * 60 * 60 * 1000;
		public const long H = 60L * 60 * 1000;
		public const long M = 60L * 1000;

		/// <summary>
		/// Null sorts before any string; otherwise an ordinal comparison.
		/// </summary>
		public static int compareStrings(string a, string b)
		{
			if (a == null || b == null)
				return (a == null ? 0 : 1) - (b == null ? 0 : 1);
			return string.CompareOrdinal(a, b);
		}

		/// <summary>
		/// Splits at each separator; keepEmpty keeps the empty parts, e.g. "a;;b" gives "a", "",
		/// "b" with it and "a", "b" without.
		/// </summary>
		public static string[] split(string s, char separator, bool keepEmpty)
		{
			return split(s, new string[] {separator.ToString()}, keepEmpty, false);
		}

		/// <summary>
		/// Splits at the separators, tried in the given order at each position; with
		/// keepSeparators each separator found is a part of its own.
		/// </summary>
		public static string[] split(string s, string[] separators, bool keepEmpty, bool keepSeparators)
		{
			ArrayList parts = new ArrayList();
			int start = 0;
			int i = 0;
			while (i < s.Length)
			{
				string found = null;
				for (int j = 0; j < separators.Length && found == null; j++)
				{
					if (string.CompareOrdinal(s, i, separators[j], 0, separators[j].Length) == 0)
						found = separators[j];
				}
				if (found == null)
				{
					i++;
					continue;
				}
				if (keepEmpty || i > start)
					parts.Add(s.Substring(start, i - start));
				if (keepSeparators)
					parts.Add(found);
				i += found.Length;
				start = i;
			}
			if (keepEmpty || s.Length > start)
				parts.Add(s.Substring(start));
			return (string[]) parts.ToArray(typeof(string));
		}

		/// <summary>
		/// The words of the text, split at spaces and newlines.
		/// </summary>
		public static string[] parseWords(string text)
		{
			return split(text, new string[] {" ", "\n"}, false, false);
		}

		public static string join(string[] parts, string separator)
		{
			return string.Join(separator, parts);
		}

		public static int lastIndexOf(string s, char c)
		{
			return s.LastIndexOf(c);
		}

		/// <summary>
		/// The integer in the string, or defaultValue when there is none.
		/// </summary>
		public static int parseInteger(string s, int defaultValue)
		{
			int value;
			return s != null && Int32.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		/// <summary>
		/// The first server error code in the text, e.g. "DPR-ERR-2022", or null.
		/// </summary>
		public static string extractErrorCode(string text)
		{
			Match m = Regex.Match(text, "[A-Z]{3}-[A-Z]{3}-[0-9]{4}");
			return m.Success ? m.Value : null;
		}

		/// <summary>
		/// "..." and the last length characters of s.
		/// </summary>
		public static string abbreviate(int length, string s)
		{
			return length >= s.Length ? s : "..." + s.Substring(s.Length - length);
		}

		/// <summary>
		/// The first length characters of s and "...".
		/// </summary>
		public static string trimRight(int length, string s)
		{
			return length >= s.Length ? s : s.Substring(0, length) + "...";
		}

		public static string formatAddress(int address)
		{
			return "0x" + address.ToString("X4");
		}

		public static string formatPoint(int x, int y)
		{
			return "(" + x + "," + y + ")";
		}

		/// <summary>
		/// The colour 0xRRGGBB as "#RRGGBB".
		/// </summary>
		public static string formatColor(int rgb)
		{
			return "#" + rgb.ToString("X6");
		}

		/// <summary>
		/// The time stamp of log lines, "yyyy-MM-dd HH:mm:ss.SSS".
		/// </summary>
		public static string formatTime(ref DateTime d)
		{
			return d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Formats with a Java date pattern such as "' 'HH:mm:ss.SSS".
		/// </summary>
		public static string format(ref DateTime d, string javaPattern)
		{
			StringBuilder pattern = new StringBuilder();
			bool quoted = false;
			foreach (char c in javaPattern)
			{
				if (c == '\'')
					quoted = !quoted;
				pattern.Append(!quoted && c == 'S' ? 'f' : c);
			}
			return d.ToString(pattern.ToString(), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// An interval in milliseconds as "days HH:mm:ss.SSS", the form parseInterval reads.
		/// </summary>
		public static string durationToString(long millis)
		{
			return (millis / D) + " " + new DateTime((millis % D) * TimeSpan.TicksPerMillisecond).ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// An interval in milliseconds as the report server reads it, e.g. "P1DT2H3M4.005S".
		/// </summary>
		public static string durationToUseString(long millis)
		{
			return "P" + (millis / D) + "DT" + (millis % D / H) + "H" + (millis % H / M) + "M" + (millis % M / 1000) + "." + (millis % 1000).ToString("000") + "S";
		}

		/// <summary>
		/// Reads "yyyy-MM-dd[( |T)HH:mm[:ss[.SSS]]]"; the parts may have fewer digits, e.g.
		/// "2009-3-7 00:00:0.000".
		/// </summary>
		public static DateTime parseDateTime(string s)
		{
			int[] n = numbers(s, 3, 7);
			return new DateTime(n[0], n[1], n[2], n[3], n[4], n[5], n[6]);
		}

		public static DateTime parseDate(string s)
		{
			return parseDateTime(s);
		}

		/// <summary>
		/// Reads "HH:mm[:ss[.SSS]]" as that time of day on the first day of year 1.
		/// </summary>
		public static DateTime parseTime(string s)
		{
			int[] n = numbers(s, 2, 4);
			return new DateTime(1, 1, 1, n[0], n[1], n[2], n[3]);
		}

		/// <summary>
		/// The first count numbers of the string, at least required of them, the rest 0. The last
		/// is a fraction of a second: its first three digits are the milliseconds.
		/// </summary>
		private static int[] numbers(string s, int required, int count)
		{
			int[] n = new int[count];
			MatchCollection parts = Regex.Matches(s, "[0-9]+");
			if (parts.Count < required)
				throw new FormatException("not a date or time: " + s);
			for (int i = 0; i < parts.Count && i < count; i++)
			{
				string part = parts[i].Value;
				if (i == count - 1)
					part = (part + "00").Substring(0, 3);
				n[i] = Int32.Parse(part, CultureInfo.InvariantCulture);
			}
			return n;
		}
	}
}
