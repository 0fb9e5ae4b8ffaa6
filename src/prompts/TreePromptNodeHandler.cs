namespace com.prirevia.mobile.prompts
{
	using System;

	/// <summary>
	/// SAX parser event handler which parses treeNode XML items
	/// </summary>
	public class TreePromptNodeHandler : BaseHandler
	{
		public const String ELEMENT = "treePromptNode";

		private TreePromptNode treeNode;
		private String optionKey;
		private String optionValue;

		private int namespaceNameLength = -1;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="tree"> a Tree object </param>
		public TreePromptNodeHandler(TreePromptNode tree)
		{
			treeNode = tree;
		}

		private String stripNamespace(String name)
		{
			int i = name.IndexOf(':');
			if (i == -1)
			{
				return name;
			}
			else
			{
				// The prefix length is cached from the first prefixed name and reused, so all
				// prefixed names are assumed to share one prefix length.
				if (this.namespaceNameLength == -1)
				{
					this.namespaceNameLength = i + 1;
				}
				return name.Substring(this.namespaceNameLength);
			}
		}

		/// <summary>
		/// SAX parser event handler
		/// </summary>
		/// <param name="uri"> XML uri namespace </param>
		/// <param name="localName"> XML element name without namespace </param>
		/// <param name="name"> XML element name </param>
		/// <param name="attributes"> any attributes associated with the XML element </param>
		public override void startElement(String uri, String localName, String name, SaxAttributesSupport attributes)
		{
			if (localName == null || localName.Length==0)
			{
				localName = stripNamespace(name);
			}
			Console.Out.WriteLine("Localname: " + localName);
			Console.Out.WriteLine("Name: " + name);

			if (localName.Equals(ELEMENT))
			{
				// no captured text, each new object should have a new instance of the handler
				captureText(false);
			}
			else if (localName.Equals("useValue") || localName.Equals("displayValue"))
			{
				captureText(true);
			}
			else
			{
				captureText(false);
			}
		}

		/// <summary>
		/// SAX parser event handler
		/// </summary>
		/// <param name="uri"> XML uri namespace </param>
		/// <param name="localName"> XML element name without namespace </param>
		/// <param name="name"> XML element name </param>
		public override void endElement(String uri, String localName, String name)
		{
			if (localName == null || localName.Length==0)
			{
				localName = stripNamespace(name);
			}
			if (localName.Equals(ELEMENT))
			{
				// A node that ended without any options is marked as a leaf.
				if (!treeNode.hasChildren())
				{
					treeNode.setLeaf();
				}
			}
			else if (localName.Equals("useValue"))
			{
				optionKey = Text;
			}
			else if (localName.Equals("displayValue"))
			{
				optionValue = Text;
			}
			else if (localName.Equals("options"))
			{
				Console.Out.WriteLine("adding: " + optionKey + " : " + optionValue);
				// Adds one key/display pair per options element, then clears both so a later
				// option missing a value gets null instead of the previous one.
				treeNode.@add(optionKey, optionValue);
				optionKey = null;
				optionValue = null;
			}
		}
	}

	/// <summary>
	/// Base class for the various XML event handlers.
	/// </summary>
	public abstract class BaseHandler : XmlSaxDefaultHandler
	{
		private System.Text.StringBuilder text;
		private bool collectText;

		public virtual String Text
		{
			get
			{
				if (text != null)
				{
					return text.ToString();
				}
				return null;
			}
		}

		public override void characters(char[] ch, int start, int length)
		{
			if (collectText)
			{
				// text is created only by captureText; characters arriving before any captureText
				// call would hit a null buffer.
				text.Append(ch, start, length);
			}
		}

		public override void ignorableWhitespace(char[] ch, int start, int length)
		{
			if (collectText)
			{
				text.Append(ch, start, length);
			}
		}

		/// <summary>
		/// An element handler can call this method to set whether it want to capture its text.
		/// </summary>
		public void captureText(bool t)
		{
			collectText = t;
			// Each call starts a new empty buffer, so Text returns only what came after the latest
			// element start.
			text = new System.Text.StringBuilder();
		}
	}
}
