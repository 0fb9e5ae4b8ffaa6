/*
 * Turns an HTML or XHTML page, read through SAX callbacks, into a flat list of form elements plus
 * a plain-text rendering of the page. doParse hands the stream to the given parser with this
 * object as the callback. startElement records the form action, inputs, the open select, option
 * values and META refresh URLs, and pushes a text slot. characters fills the top slot, and
 * endElement pops it, cleans it and turns title, anchor, select, option, script and other text
 * into page text and elements. Nothing resets the collected state, so a second parse appends to
 * the first.
 */
namespace com.prirevia.mobile.html
{
	using System;
	using System.Collections;
	using System.IO;
	using System.Text;
	using System.Xml;
	using com.prirevia.mobile.common;
	using com.prirevia.mobile.vm;
	using com.prirevia.mobile.vm.render;
	using com.prirevia.mobile.xml;

	/// <summary>
	/// Create a representation of the HTML form for subsequent
	/// use according to user gestures or generation of a new HTML page
	/// to replace the HTML form.
	/// </summary>
	public class HTFormHandler : XmlSaxDefaultHandler, IHTForm
	{
		private const string HTML_BODY = "body";
		private const string HTML_FORM = "form";
		private const string HTML_TABLE_DATA = "td";
		private const string HTML_INPUT = "input";
		private const string HTML_SELECT = "select";
		private const string HTML_OPTION = "option";
		private const string HTML_ANCHOR = "a";
		private const string HTML_TITLE = "title";
		private const string HTML_SCRIPT = "script";

		private const string HTML_ACTION = "action";
		private const string HTML_TYPE = "type";
		private const string HTML_TEXT = "text";
		private const string HTML_PASSWORD = "password";
		private const string HTML_HIDDEN = "hidden";
		private const string HTML_VALUE = "value";
		private const string HTML_NAME = "name";

		private const string HTML_META = "meta";
		private const string HTML_REFRESH = "refresh";
		private const string HTML_HTTP_EQUIV = "http-equiv";
		private const string HTML_CONTENT = "content";

		private const string JS_REDIRECT = "window.setTimeout(\"window.location.replace('";

		private readonly static Type CLASS = typeof(HTFormHandler);

		/// <summary>
		/// Elements in document order: text, password and hidden inputs are added at start tags,
		/// while selects and plain text blocks are added at end tags.
		/// </summary>
		private ArrayList formElements = ArrayList.Synchronized(new ArrayList(10));
		private string formAction;
		private StringBuilder pageText = new StringBuilder();
		private string pageTitle;

		/// <summary>
		/// State of the select currently open: replaced when a select starts and read when it ends.
		/// </summary>
		private string selectName;
		private ArrayList selectDisplayValues;
		private string selectOptionValue;
		private string refreshUrl;

		/// <summary>
		/// Used as a stack holding one slot per open element; a slot stays null until text arrives,
		/// then holds a StringBuilder.
		/// </summary>
		private ArrayList characters_Renamed_Field = new ArrayList();

		public HTFormHandler()
		{
		}

		/// <summary>
		/// XML and IO exceptions propagate unchanged; any other exception is logged at error
		/// priority and rethrown as an XmlException carrying its text.
		/// </summary>
		public virtual void  doParse(IXMLParser xmlParser, System.IO.Stream inputStream)
		{
			try
			{
				xmlParser.parse(inputStream, this);
			}
			catch (XmlException e)
			{
				throw e;
			}
			catch (System.IO.IOException e)
			{
				throw e;
			}
			catch (System.Exception e)
			{
				if (VM.wouldLog(CLASS, VM.PRIORITY_ERROR))
				{
					VM.log(CLASS, VM.PRIORITY_ERROR, "parser failure", e);
				}
				throw new XmlException(e.ToString());
			}
		}

		public virtual string RefreshUrl
		{
			get { return this.refreshUrl; }
		}

		public virtual HTFormElement[] FormElements
		{
			get
			{
				// Copying into a new array gives callers a snapshot that later parsing does not
				// change.
				HTFormElement[] elements = new HTFormElement[formElements.Count];
				formElements.CopyTo(elements);
				return elements;
			}
		}

		public virtual string FormAction
		{
			get { return formAction; }
		}

		public virtual string PageText
		{
			get { return this.pageText.ToString(); }
		}

		public virtual string ErrorCode
		{
			get
			{
				// Recomputed from the whole page text on every access.
				string errorCode = CMStringHelper.extractErrorCode(this.PageText);
				return errorCode;
			}
		}

		public virtual string PageTitle
		{
			get { return this.pageTitle; }
		}

		/// <summary>
		/// Returns true at the first text, password or select element; hidden fields and page text
		/// do not count, and an unknown type throws SystemException.
		/// </summary>
		public virtual bool hasUpdatableElements()
		{
			IEnumerator i = formElements.GetEnumerator();
			HTFormElement element;
			while (i.MoveNext())
			{
				element = (HTFormElement) i.Current;
				switch (element.Type)
				{
					case HTFormElement.TYPE_INPUT_TEXT:
					case HTFormElement.TYPE_INPUT_PASSWORD:
					case HTFormElement.TYPE_INPUT_SELECT:
						return true;
					case HTFormElement.TYPE_PAGE_ELEMENT:
						break;
					case HTFormElement.TYPE_HIDDEN:
						break;
					default:
						throw new SystemException("internal error: unknown HTFormElement type");
				}
			}
			return false;
		}

		// SAX overrides

		public override void startElement(string namespaceURI, string sName, string qName, SaxAttributesSupport attrs)
		{

			if (VM.wouldLog(CLASS, VM.PRIORITY_DEBUG))
			{
				VM.log(CLASS, VM.PRIORITY_DEBUG, "start: " + qName);
			}

			// For HTML, tags are case-insensitive, attributes are case-sensitive
			// for XHTML, tags and attributes are case-sensitive
			qName = qName.ToLower(System.Globalization.CultureInfo.InvariantCulture);

			if (string.CompareOrdinal(qName, HTML_FORM) == 0)
			{
				// Only the first form's action is kept; later form tags do not overwrite it.
				if (formAction == null)
				{
					formAction = AttributesHelper.getValueInsensitive(attrs, HTML_ACTION);
				}
			}
			else if (string.CompareOrdinal(qName, HTML_INPUT) == 0)
			{
				string type = AttributesHelper.getValueInsensitive(attrs, HTML_TYPE);
				if (type != null)
				{
					type = type.ToLower(System.Globalization.CultureInfo.InvariantCulture);
				}
				// The name attribute is matched case-sensitively, unlike type and value; an input
				// lacking either, or of another type such as submit, adds nothing.
				string name = attrs.GetValue(HTML_NAME);
				if (type != null && name != null)
				{
					// so value defined by value=... is used for all inputs
					string val = AttributesHelper.getValueInsensitive(attrs, HTML_VALUE);
					// An empty value becomes null, so elements carry null for both a missing and
					// an empty value.
					if (val != null && val.Length == 0)
					{
						val = null;
					}
					if (string.CompareOrdinal(HTML_TEXT, type) == 0)
					{
						formElements.Add(new HTFormElement(HTFormElement.TYPE_INPUT_TEXT, name, val));
					}
					else if (string.CompareOrdinal(HTML_PASSWORD, type) == 0)
					{
						formElements.Add(new HTFormElement(HTFormElement.TYPE_INPUT_PASSWORD, name, val));
					}
					else if (string.CompareOrdinal(HTML_HIDDEN, type) == 0)
					{
						formElements.Add(new HTFormElement(HTFormElement.TYPE_HIDDEN, name, val));
					}
				}
			}
			else if (string.CompareOrdinal(qName, HTML_SELECT) == 0)
			{
				this.selectName = attrs.GetValue(HTML_NAME);
				// A new list per select drops the options gathered for any earlier select.
				selectDisplayValues = ArrayList.Synchronized(new ArrayList(10));
			}
			else if (string.CompareOrdinal(qName, HTML_OPTION) == 0)
			{
				selectOptionValue = attrs.GetValue(HTML_VALUE);
			}
			else if (string.CompareOrdinal(qName, HTML_META) == 0)
			{
				// until Prirevia server generates native XHTML-format pages
				// use a test routine to process the HTTP-EQUIV attribute of
				// the the META tag and if value is equal to REFRESH then
				// extract the refresh URL
				string httpEquiv = AttributesHelper.getValueInsensitive(attrs, HTML_HTTP_EQUIV);
				if (httpEquiv != null && httpEquiv.ToLower(System.Globalization.CultureInfo.InvariantCulture).Equals(HTML_REFRESH))
				{
					// so parse the CONTENT attribute
					string content = AttributesHelper.getValueInsensitive(attrs, HTML_CONTENT);
					// Example: content "0;url=/page" gives pairs "0" and "url=/page"; the first
					// has no '=' and is skipped, the second sets refreshUrl to "/page". A later
					// matching pair overwrites an earlier one.
					string[] nameValuePairs = CMStringHelper.split(content, ';', true);	// returns non-null, however each String may be empty
					for (int i = 0; i < nameValuePairs.Length; i++)
					{
						int indexEql = nameValuePairs[i].IndexOf(System.Convert.ToChar('='));
						if (indexEql > 0 && string.CompareOrdinal("url", nameValuePairs[i].Substring(0, (indexEql) - (0)).ToLower(System.Globalization.CultureInfo.InvariantCulture)) == 0)
						{
							refreshUrl = nameValuePairs[i].Substring(indexEql + 1, nameValuePairs[i].Length - (indexEql + 1));
						}
					}
				}
			}

			// Every start tag pushes a slot, matched by the pop in endElement, so text is credited
			// to the innermost open element only.
			characters_Renamed_Field.Add(null);
		}

		public override void characters(char[] buf, int offset, int len)
		{

			// performance optimization for ignorable whitespace
			if (len == 0)
			{
				return ;
			}

			// concatenate the characters
			// "characters_Renamed_Field" is a Stack, all elements either null or a StringBuffer
			System.Text.StringBuilder top = (System.Text.StringBuilder) characters_Renamed_Field[characters_Renamed_Field.Count - 1];
			if (top == null)
			{
				top = new System.Text.StringBuilder();
				characters_Renamed_Field[characters_Renamed_Field.Count - 1] = top;
			}
			// Text chunks within one element are joined; after a trailing '.' or ':' a space is
			// inserted unless the new chunk starts with a newline, so "Total:" then "5" becomes
			// "Total: 5".
			if (buf[0] != '\n')
			{
				int nb = top.Length;
				if (nb > 0)
				{
					char c = top[nb - 1];
					if (c == '.' || c == ':')
					{
						top.Append(' ');
					}
				}
			}
			top.Append(buf, offset, len);
		}

		public override void endElement(string namespaceURI, string sName, string qName)
		{

			string chars = null;

			// Pops the slot pushed by the matching startElement; null means the element had no
			// direct text.
			StringBuilder element = (StringBuilder) ((characters_Renamed_Field is RenderState.AnonymousClassStack) ? ((RenderState.AnonymousClassStack) characters_Renamed_Field).pop() : SupportClass.StackSupport.Pop(characters_Renamed_Field));

			if (element == null)
			{
				if (VM.wouldLog(CLASS, VM.PRIORITY_DEBUG))
				{
					VM.log(CLASS, VM.PRIORITY_DEBUG, "end: " + qName);
				}
			}
			else
			{
				// cleanCharacters may still return null, leaving chars null for the branches
				// below.
				chars = cleanCharacters(element.ToString());

				if (VM.wouldLog(CLASS, VM.PRIORITY_DEBUG))
				{
					VM.log(CLASS, VM.PRIORITY_DEBUG, "end: " + qName + " (" + chars + ")");
				}
			}

			// For HTML, tags are case-insensitive, attributes are case-sensitive
			// for XHTML, tags and attributes are case-sensitive
			qName = qName.ToLower(System.Globalization.CultureInfo.InvariantCulture);

			if (string.CompareOrdinal(qName, HTML_TITLE) == 0)
			{
				// The title is stored and also appended to page text in parentheses.
				if (chars != null)
				{
					pageTitle = chars;
					pageText.Append("(");
					pageText.Append(chars);
					pageText.Append(") ");
				}
			}
			else if (string.CompareOrdinal(qName, HTML_ANCHOR) == 0)
			{
				if (chars != null)
				{
					pageText.Append("[");
					pageText.Append(chars);
					pageText.Append("] ");
				}
			}
			else if (string.CompareOrdinal(qName, HTML_SELECT) == 0)
			{
				// A select without a name is dropped along with its options; otherwise its option
				// labels go to page text, for example options Red and Blue give "(Red, Blue) ".
				if (selectName != null && selectName.Length > 0)
				{
					HTFormElement.DisplayValuePair[] displayValues = new HTFormElement.DisplayValuePair[selectDisplayValues.Count];

					pageText.Append("(");
					string prefix = "";
					int i;
					for (i = 0; i < selectDisplayValues.Count; i++)
					{
						displayValues[i] = (HTFormElement.DisplayValuePair)selectDisplayValues[i];
						pageText.Append(prefix);
						pageText.Append(displayValues[i].display);
						prefix = ", ";
					}
					pageText.Append(") ");

					HTFormElement element2 = new HTFormElement(HTFormElement.TYPE_INPUT_SELECT, selectName, null);
					element2.DisplayValues = displayValues;
					formElements.Add(element2);
				}
			}
			else if (string.CompareOrdinal(qName, HTML_OPTION) == 0)
			{
				// An option is kept only with both a non-empty value attribute and non-empty text.
				if (selectOptionValue != null && selectOptionValue.Length > 0 && chars != null && chars.Length > 0)
				{
					selectDisplayValues.Add(new HTFormElement.DisplayValuePair(chars, selectOptionValue));
				}
			}
			else if (string.CompareOrdinal(qName, HTML_SCRIPT) == 0)
			{
				// until Prirevia server generates native XHTML-format pages
				// Use a test routine to process SCRIPT tag characters and
				// extract the refresh URL
				// (the refresh URL should be passed as a REFRESH attribute of
				// the HTTP-EQUIV attribute of a META tag)
				if (chars != null)
				{
					checkScriptForRedirect(chars);
				}
			}
			else if (chars != null && chars.Length > 0)
			{
				formElements.Add(new HTFormElement(HTFormElement.TYPE_PAGE_ELEMENT, chars, null));
				pageText.Append(chars);
				pageText.Append(" ");
			}
		}

		public virtual void checkScriptForRedirect(string jsContent)
		{
			// Example: for window.setTimeout("window.location.replace('/next')",0) the index lands
			// on '/', the next single quote ends the URL, and refreshUrl becomes "/next",
			// overwriting any earlier value.
			int index = jsContent.IndexOf(JS_REDIRECT);
			if (index >= 0)
			{
				index = index + JS_REDIRECT.Length;
				int closingQuote = jsContent.IndexOf(System.Convert.ToChar('\''), index);
				refreshUrl = jsContent.Substring(index, (closingQuote) - (index));
				if (VM.wouldLog(CLASS, VM.PRIORITY_DEBUG))
				{
					VM.log(CLASS, VM.PRIORITY_DEBUG, "refreshURL: " + refreshUrl);
				}
			}
		}

		/// <summary>
		/// Trims first, then turns remaining interior newlines into spaces; text that is only one
		/// char 160 yields null, as does null or empty input.
		/// </summary>
		private static string cleanCharacters(string characters)
		{
			string ret = null;
			if (characters != null && characters.Length > 0)
			{
				ret = characters.Trim();
				// strip carriage returns
				ret = ret.Replace('\n', ' ');

				if (ret.Length == 1 && ret[0] == ((char) 160))
				{
					// '&nbsp;'
					ret = null;
				}
			}
			return ret;
		}
	}
}
