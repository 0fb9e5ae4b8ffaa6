namespace com.prirevia.mobile.tagsoup
{
	using System;
	using System.IO;
	using System.Text;

	/// <summary>
	/// Splits HTML text into tags, attributes, text, comments and declarations for a ScanHandler.
	/// Character references in text and attribute values are resolved through the handler's
	/// entity callback; a '&lt;' that starts no markup is text.
	/// </summary>
	public class HTMLScanner : Scanner
	{
		private bool cdata;
		private string lastGi = "";

		public virtual void resetDocumentLocator(string publicid, string systemid)
		{
		}

		/// <summary>
		/// The text after the current start tag is raw up to the matching end tag.
		/// </summary>
		public virtual void startCDATA()
		{
			cdata = true;
		}

		public virtual void scan(StreamReader r, ScanHandler h)
		{
			string s = r.ReadToEnd();
			StringBuilder text = new StringBuilder();
			int i = 0;
			while (i < s.Length)
			{
				char c = s[i];
				if (cdata)
				{
					cdata = false;
					int end = s.IndexOf("</" + lastGi, i, StringComparison.OrdinalIgnoreCase);
					if (end < 0)
						end = s.Length;
					text.Append(s, i, end - i);
					i = end;
				}
				else if (c == '&')
				{
					i = reference(s, i, text, h);
				}
				else if (c == '<' && i + 1 < s.Length && (Util.isLetter(s[i + 1]) || s[i + 1] == '!' || s[i + 1] == '?' || (s[i + 1] == '/' && i + 2 < s.Length && Util.isLetter(s[i + 2]))))
				{
					call(h.pcdata, text.ToString());
					text.Length = 0;
					i = markup(s, i, h);
				}
				else
				{
					text.Append(c);
					i++;
				}
			}
			call(h.pcdata, text.ToString());
			h.eof(new char[0], 0, 0);
		}

		private delegate void Callback(char[] buff, int offset, int length);

		private static void call(Callback callback, string s)
		{
			if (s.Length > 0)
				callback(s.ToCharArray(), 0, s.Length);
		}

		/// <summary>
		/// Scans the markup starting with '&lt;' at i and returns the index after it.
		/// </summary>
		private int markup(string s, int i, ScanHandler h)
		{
			if (String.CompareOrdinal(s, i, "<!--", 0, 4) == 0)
				return section(s, i + 4, "-->", h.cmnt);
			if (String.CompareOrdinal(s, i, "<![CDATA[", 0, 9) == 0)
				return section(s, i + 9, "]]>", h.cdsect);
			if (s[i + 1] == '!')
				return section(s, i + 2, ">", h.decl);
			if (s[i + 1] == '?')
				return section(s, i + 2, ">", h.pi);
			if (s[i + 1] == '/')
			{
				int start = i + 2;
				i = name(s, start);
				call(h.etag, s.Substring(start, i - start));
				int close = s.IndexOf('>', i);
				return close < 0 ? s.Length : close + 1;
			}
			int gi = i + 1;
			i = name(s, gi);
			lastGi = s.Substring(gi, i - gi);
			call(h.gi, lastGi);
			while (true)
			{
				while (i < s.Length && Char.IsWhiteSpace(s[i]))
					i++;
				if (i >= s.Length || s[i] == '>')
				{
					h.stagc(new char[0], 0, 0);
					return i + 1;
				}
				if (s[i] == '/' && i + 1 < s.Length && s[i + 1] == '>')
				{
					h.stage(new char[0], 0, 0);
					return i + 2;
				}
				int attr = i;
				while (i < s.Length && s[i] != '=' && s[i] != '>' && s[i] != '/' && !Char.IsWhiteSpace(s[i]))
					i++;
				if (i == attr)
				{
					i++;
					continue;
				}
				string aname = s.Substring(attr, i - attr);
				while (i < s.Length && Char.IsWhiteSpace(s[i]))
					i++;
				call(h.aname, aname);
				if (i >= s.Length || s[i] != '=')
				{
					call(h.adup, aname);
					continue;
				}
				i++;
				while (i < s.Length && Char.IsWhiteSpace(s[i]))
					i++;
				StringBuilder value = new StringBuilder();
				char quote = i < s.Length && (s[i] == '"' || s[i] == '\'') ? s[i++] : '\0';
				while (i < s.Length && (quote != '\0' ? s[i] != quote : s[i] != '>' && !Char.IsWhiteSpace(s[i])))
				{
					if (s[i] == '&')
						i = reference(s, i, value, h);
					else
						value.Append(s[i++]);
				}
				if (quote != '\0' && i < s.Length)
					i++;
				h.aval(value.ToString().ToCharArray(), 0, value.Length);
			}
		}

		private static int name(string s, int i)
		{
			while (i < s.Length && s[i] != '>' && s[i] != '/' && !Char.IsWhiteSpace(s[i]))
				i++;
			return i;
		}

		/// <summary>
		/// Hands the text up to the terminator to callback and returns the index after it.
		/// </summary>
		private static int section(string s, int i, string terminator, Callback callback)
		{
			int end = s.IndexOf(terminator, i, StringComparison.Ordinal);
			if (end < 0)
				end = s.Length;
			callback(s.ToCharArray(i, end - i), 0, end - i);
			return Math.Min(s.Length, end + terminator.Length);
		}

		/// <summary>
		/// Resolves the reference at '&amp;' in s[i] into buffer, or keeps the '&amp;' as text when
		/// the handler knows no such entity; returns the index after what was used.
		/// </summary>
		private static int reference(string s, int i, StringBuilder buffer, ScanHandler h)
		{
			int start = i + 1;
			int end = start;
			bool hex = false;
			if (end < s.Length && s[end] == '#')
			{
				end++;
				hex = end < s.Length && (s[end] == 'x' || s[end] == 'X');
				if (hex)
					end++;
			}
			int first = end;
			while (end < s.Length && (hex ? Uri.IsHexDigit(s[end]) : Util.isLetterOrDigit(s[end])))
				end++;
			int entity = 0;
			if (end > first)
			{
				call(h.entity, s.Substring(start, end - start));
				entity = h.Entity;
			}
			if (entity == 0)
			{
				buffer.Append('&');
				return i + 1;
			}
			buffer.Append(Char.ConvertFromUtf32(entity));
			return end < s.Length && s[end] == ';' ? end + 1 : end;
		}
	}
}
