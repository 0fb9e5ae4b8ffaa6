namespace com.prirevia.mobile.xml
{
	using System;
	using System.Collections;
	using System.Text;
	using com.prirevia.mobile.common;

	public class XMLHelper
	{
		private static Hashtable xmlCharacters;
		
		/// <summary>
		/// Null and unknown strings map to 0; "folder" maps to 1 and "report" maps to 3.
		/// </summary>
		public static int crackItemType(System.String itemTypeString)
		{
			if (itemTypeString == null)
				return 0;
			if (itemTypeString.Equals("folder"))
				return 1;
			if (itemTypeString.Equals("report"))
				return 3;
			return 0;
		}
		
		/// <summary>
		/// Only ']' is escaped, as "&amp;#93;"; a null input yields an empty string.
		/// </summary>
		public static System.String encodeXmlSymbian(System.String in_Renamed)
		{
			int length = in_Renamed == null ? 0 : in_Renamed.Length;
			System.Text.StringBuilder out_Renamed = new System.Text.StringBuilder(length);
			for (int i = 0; i < length; i++)
			{
				char character = in_Renamed[i];
				switch (character)
				{
					
					case ']': 
						out_Renamed.Append("&#93;");
						break;
					
					default: 
						out_Renamed.Append(character);
						break;
					
				}
			}
			return out_Renamed.ToString();
		}
		
		/// <summary>
		/// Besides the usual markup characters, '?' and ']' are escaped as numeric references; a
		/// null input yields an empty string.
		/// </summary>
		public static System.String encodeXml(System.String in_Renamed)
		{
            const string AMP = "&amp;";
            const string APOS = "&#39;";
            const string QUOT = "&quot;";
            const string LT = "&lt;";
            const string GT = "&gt;";
            const string BRACKET = "&#93;";
            const string QUESTION = "&#63;";

			int length = in_Renamed == null ? 0 : in_Renamed.Length;
			System.Text.StringBuilder out_Renamed = new System.Text.StringBuilder(length);
			for (int i = 0; i < length; i++)
			{
				char character = in_Renamed[i];
				switch (character)
				{
					
					case '&':
                        out_Renamed.Append(AMP);
						break;
					
					case '<':
                        out_Renamed.Append(LT);
						break;
					
					case '>':
                        out_Renamed.Append(GT);
						break;
					
					case '\'': 
                        out_Renamed.Append(APOS);
						break;
					
					case '"': 
                        out_Renamed.Append(QUOT);
						break;
					
					case ']': 
                        out_Renamed.Append(BRACKET);
						break;

                    case '?':
                        out_Renamed.Append(QUESTION);
                        break;

					default: 
						out_Renamed.Append(character);
						break;
					
				}
			}
			return out_Renamed.ToString();
		}
		
		public static System.String openTag(System.String element)
		{
			return "<" + element + ">";
		}
		
		public static System.String openTag(System.String element, System.String attName, System.String attValue)
		{
			return "<" + element + " " + attName + "=\"" + attValue + "\">";
		}
		
		public static System.String closeTag(System.String element)
		{
			return "</" + element + ">";
		}
		
		/// <summary>
		/// Null or empty input is returned unchanged. Decoding is a single pass, so "&amp;amp;lt;"
		/// becomes "&amp;lt;" and not "&lt;".
		/// </summary>
		public static System.String xmlDecode(System.String sXMLEncoded)
		{
			if (sXMLEncoded == null || sXMLEncoded.Length < 1)
				return sXMLEncoded;
			
			const string start = "&";
			const string end = ";";
			
			System.Text.StringBuilder result = new System.Text.StringBuilder();
			
			// compare all tags
			int pos = 0;
			while (pos < sXMLEncoded.Length)
			{
				int at = sXMLEncoded.IndexOf(start, pos);
				
				if (at == - 1)
				{
					// not found, add end of string
					result.Append(sXMLEncoded.Substring(pos));
					
					// exit loop
					pos = sXMLEncoded.Length;
				}
				else
				{
					// The ';' is searched from the '&' onward; if none follows, the rest of the
					// string is copied as it is.
					int at2 = sXMLEncoded.IndexOf(end, at);
					if (at2 == - 1)
					{
						// malformed XML entity, no end
						// add what we have
						result.Append(sXMLEncoded.Substring(pos));
						
						// exit the loop
						pos = sXMLEncoded.Length;
					}
					else
					{
						// we found a candidate entity
						// add the segment before the entity
						result.Append(sXMLEncoded.Substring(pos, (at) - (pos)));
						
						// extract the entity
						System.String entity = sXMLEncoded.Substring(at, (at2 + 1) - (at));
						
						// see if we know about this entity - if we don't
						// just put it in the result as it is
						System.String replacement = (System.String) XMLHelper.xmlCharacters[entity];
						// For an unknown entity only the '&' is copied and the search resumes
						// right after it, so "&x &lt;" decodes to "&x <".
						if (replacement == null)
						{
							// not a known entity, just copy the existing chars
							// to the output - and repeat the search at pos+1
							result.Append(sXMLEncoded.Substring(at, (at + 1) - (at)));
							pos = at + 1;
						}
						else
						{
							// found a known entity, convert it, add it to the 
							// result and then remove it from the sXMLEncoded string
							result.Append(replacement);
							pos = at2 + 1;
						}
					}
				}
			}
			return result.ToString();
		}


		/// <summary>
		/// Both arrays pair by index and must keep the same length and order, or the static
		/// constructor maps entities to the wrong characters.
		/// </summary>
		private static string[] XML_CHARACTERS = {"&amp;",  "&lt;",   "&gt;",   "&quot;", "&apos;", "&#63;",  "&#93;",  "&#39;"};
		private static string[] ORIGINAL_CHARACTERS = {  "&",      "<",      ">",      "\"",     "'",      "?",      "]",      "'"};

		// Initialize a hashtable with all the XML entity codes and their 
		// corresponding real character
		static XMLHelper()
		{
			XMLHelper.xmlCharacters = Hashtable.Synchronized(new Hashtable());
			for (int i = 0; i < XML_CHARACTERS.Length; ++i)
			{
				if (XMLHelper.xmlCharacters is CMLinkedHashtable)
				{
					((CMLinkedHashtable) XMLHelper.xmlCharacters).put(XML_CHARACTERS[i], ORIGINAL_CHARACTERS[i]);
				}
				else
				{
					XMLHelper.xmlCharacters[XML_CHARACTERS[i]]=ORIGINAL_CHARACTERS[i];
				}
			}
		}
	}
}
