namespace com.prirevia.mobile.tagsoup
{
	using System;
	using System.IO;
	using System.Text;
	using IXMLParser = com.prirevia.mobile.xml.IXMLParser;

	/// <summary>
	/// Parses HTML as it comes into well-formed parse events: elements the schema says cannot
	/// stand where they are close the open ones or get their parents opened around them, stray
	/// end tags are dropped, empty elements end at once and everything still open ends with the
	/// text. Script and style content is delivered as text.
	/// </summary>
	public class Parser : IXMLParser, ScanHandler
	{
		private Schema theSchema = new HTMLSchema();
		private Scanner theScanner = new HTMLScanner();
		private XmlSaxDefaultHandler theContentHandler;

		/// <summary>
		/// Top of the stack of open elements, linked through Element.next(); the bottom is the
		/// schema's root, which is never reported.
		/// </summary>
		private Element theStack;
		private Element theNewElement;
		private string theAttributeName;
		private int theEntity;

		public virtual void parse(Stream inputstream, XmlSaxDefaultHandler defaulthandler)
		{
			theContentHandler = defaulthandler;
			theStack = new Element(theSchema.getElementType("<root>"), true);
			theNewElement = null;
			theAttributeName = null;
			theScanner.resetDocumentLocator(null, null);
			theContentHandler.startDocument();
			theScanner.scan(new StreamReader(inputstream, Encoding.UTF8, true), this);
		}

		public virtual int Entity
		{
			get
			{
				return theEntity;
			}
		}

		/// <summary>
		/// Looks up a named or numeric (#N, #xN) reference; 0 when unknown.
		/// </summary>
		public virtual void entity(char[] buff, int offset, int length)
		{
			string name = new string(buff, offset, length);
			theEntity = 0;
			if (name.StartsWith("#x") || name.StartsWith("#X"))
				Int32.TryParse(name.Substring(2), System.Globalization.NumberStyles.HexNumber, null, out theEntity);
			else if (name.StartsWith("#"))
				Int32.TryParse(name.Substring(1), out theEntity);
			else
				theEntity = theSchema.getEntity(name);
			if (theEntity < 0 || theEntity > 0x10FFFF || (theEntity >= 0xD800 && theEntity <= 0xDFFF))
				theEntity = 0;
		}

		/// <summary>
		/// Starts a new element; an unknown name gets a type that may stand anywhere.
		/// </summary>
		public virtual void gi(char[] buff, int offset, int length)
		{
			string name = new string(buff, offset, length);
			if (theSchema.getElementType(name) == null)
				theSchema.elementType(name, Schema.M_ANY, Schema.M_ANY, 0);
			theNewElement = new Element(theSchema.getElementType(name), true);
			theAttributeName = null;
		}

		public virtual void aname(char[] buff, int offset, int length)
		{
			theAttributeName = new string(buff, offset, length);
		}

		public virtual void aval(char[] buff, int offset, int length)
		{
			if (theNewElement != null && theAttributeName != null)
				theNewElement.setAttribute(theAttributeName, null, new string(buff, offset, length));
			theAttributeName = null;
		}

		/// <summary>
		/// An attribute without a value takes its name as value.
		/// </summary>
		public virtual void adup(char[] buff, int offset, int length)
		{
			aval(buff, offset, length);
		}

		public virtual void stagc(char[] buff, int offset, int length)
		{
			Element e = theNewElement;
			if (e == null)
				return;
			rectify(e);
			if (theStack != e)
				return;
			if (e.model() == Schema.M_EMPTY)
				pop();
			else if ((e.flags() & Schema.F_CDATA) != 0)
				theScanner.startCDATA();
		}

		/// <summary>
		/// A tag closed with "/&gt;" starts and ends its element.
		/// </summary>
		public virtual void stage(char[] buff, int offset, int length)
		{
			Element e = theNewElement;
			if (e == null)
				return;
			rectify(e);
			if (theStack == e)
				pop();
		}

		/// <summary>
		/// Ends the named element and every element opened inside it; an end tag matching no
		/// open element is dropped.
		/// </summary>
		public virtual void etag(char[] buff, int offset, int length)
		{
			string name = new string(buff, offset, length);
			Element sp;
			for (sp = theStack; sp.next() != null; sp = sp.next())
			{
				if (String.Compare(sp.name(), name, StringComparison.OrdinalIgnoreCase) == 0)
					break;
			}
			if (sp.next() == null)
				return;
			while (theStack != sp)
				pop();
			pop();
		}

		/// <summary>
		/// Text goes into the open element if it may hold text, else into the parents the schema
		/// opens for it; white space where no text may stand is dropped.
		/// </summary>
		public virtual void pcdata(char[] buff, int offset, int length)
		{
			Element text = new Element(theSchema.getElementType("<pcdata>"), false);
			if (!theStack.canContain(text))
			{
				bool white = true;
				for (int i = offset; i < offset + length && white; i++)
					white = Char.IsWhiteSpace(buff[i]);
				if (white)
					return;
				rectify(text);
			}
			char[] chars = new char[length];
			Array.Copy(buff, offset, chars, 0, length);
			theContentHandler.characters(chars, 0, length);
		}

		public virtual void cdsect(char[] buff, int offset, int length)
		{
			pcdata(buff, offset, length);
		}

		public virtual void eof(char[] buff, int offset, int length)
		{
			while (theStack.next() != null)
				pop();
			theContentHandler.endDocument();
		}

		public virtual void cmnt(char[] buff, int offset, int length)
		{
		}

		public virtual void decl(char[] buff, int offset, int length)
		{
		}

		public virtual void pi(char[] buff, int offset, int length)
		{
		}

		public virtual void pitarget(char[] buff, int offset, int length)
		{
		}

		/// <summary>
		/// Finds the innermost open element that may hold e, opening e's parents in turn until
		/// one fits; ends the elements above it and starts the chain. Nothing happens when no
		/// place is found.
		/// </summary>
		private void rectify(Element e)
		{
			theNewElement = null;
			Element sp;
			while (true)
			{
				for (sp = theStack; sp != null; sp = sp.next())
				{
					if (sp.canContain(e))
						break;
				}
				if (sp != null || e.parent() == null)
					break;
				Element parent = new Element(e.parent(), true);
				parent.Next = e;
				e = parent;
			}
			if (sp == null)
				return;
			while (theStack != sp)
				pop();
			while (e != null)
			{
				Element next = e.next();
				if (!e.name().Equals("<pcdata>"))
					push(e);
				e = next;
			}
		}

		private void push(Element e)
		{
			e.clean();
			AttributesImpl atts = e.atts();
			SaxAttributesSupport attributes = new SaxAttributesSupport();
			for (int i = 0; i < atts.GetLength(); i++)
				attributes.Add(atts.GetURI(i), atts.GetLocalName(i), atts.GetFullName(i), atts.GetType(i), atts.GetValue(i));
			e.Next = theStack;
			theStack = e;
			theContentHandler.startElement(e.namespace_Renamed(), e.localName(), e.name(), attributes);
		}

		private void pop()
		{
			Element e = theStack;
			theStack = e.next();
			theContentHandler.endElement(e.namespace_Renamed(), e.localName(), e.name());
		}
	}
}
