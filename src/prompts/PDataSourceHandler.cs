/*
 * Parses one PDataSource element from a SAX stream into a PDataSource and hands it to the owning
 * PromptsContentHandler when the element closes. Text capture on the shared content handler is
 * switched on only for name, searchPath and selected, and their text is read back at the matching
 * end tag. The inConnection and inSignon flags route those values to the connection fields, the
 * signon being built, or the data source itself.
 */
using System;
using com.prirevia.mobile.common;

namespace com.prirevia.mobile.prompts
{
    public class PDataSourceHandler : XmlSaxDefaultHandler
	{
		public const String ELEMENT = "PDataSource";
		private PDataSource box;
		private PromptsContentHandler conversationHandler;
		private bool inConnection = false;
		private bool inSignon = false;
		private PDataSource.Signon activeSignon;
		
		internal PDataSourceHandler(PromptsContentHandler conversationHandler)
		{
			this.conversationHandler = conversationHandler;
		}
		
        public override void startElement(String uri, String localName, String name, SaxAttributesSupport attributes)
		{
			if (localName.Equals(ELEMENT))
			{
				box = new PDataSource();
				conversationHandler.captureText(false);
			}
			else if (localName.Equals("name") || localName.Equals("searchPath") || localName.Equals("selected"))
			{
				conversationHandler.captureText(true);
			}
			else if (localName.Equals("connection"))
			{
				inConnection = true;
			}
			else if (localName.Equals("signon"))
			{
				inSignon = true;
				// A fresh signon is started for each signon element, and it is kept only if a name
				// was read before it closes.
				activeSignon = PDataSource.createSignon();
			}
			else
			{
				conversationHandler.captureText(false);
			}
		}
		
        public override void endElement(String uri, String localName, String qname)
		{
			if (localName.Equals(ELEMENT))
			{
				conversationHandler.addPromptItem(box);
			}
			else if (localName.Equals("name"))
			{
				if (inConnection)
				{
					box.ConnectionName = conversationHandler.Text;
				}
				else if (inSignon)
				{
					activeSignon.Name = conversationHandler.Text;
				}
				else
				{
					box.Name = conversationHandler.Text;
				}
			}
			else if (localName.Equals("searchPath"))
			{
				if (inConnection)
				{
					box.ConnectionSearchPath = conversationHandler.Text;
				}
				else if (inSignon)
				{
					activeSignon.SearchPath = conversationHandler.Text;
				}
			}
			else if (localName.Equals("selected"))
			{
				if (inConnection)
				{
					// Any text starting with lowercase "t" counts as true; everything else,
					// including "True", is false.
					box.ConnectionSelected = conversationHandler.Text.StartsWith("t");
				}
				else if (inSignon)
				{
					activeSignon.Selected = conversationHandler.Text.StartsWith("t");
				}
			}
			else if (localName.Equals("connection"))
			{
				inConnection = false;
			}
			else if (localName.Equals("signon"))
			{
				inSignon = false;
				if (activeSignon.Name != null)
				{
					box.addSignon(activeSignon);
				}
				activeSignon = null;
			}
		}
	}
}
