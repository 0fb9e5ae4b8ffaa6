/*
 * Parses a prompts XML response through SAX-style callbacks into a Prompts object. The prompts
 * start tag creates that object from its label, storeid, tid, wid and sids attributes and opens a
 * fresh item list. Each prompt element then hands its own events, and those of everything nested
 * in it, to one of six sub-handlers until its end tag. Text of conversationID and hasNextPage is
 * stored when those elements close, and closing prompts copies the collected items into
 * PromptItems, so the prompts start tag must come first.
 */
using System;
using System.Collections; 
using Prompts = com.prirevia.mobile.prompts.Prompts;
using CMUrlHelper = com.prirevia.mobile.common.CMUrlHelper;

namespace com.prirevia.mobile.prompts
{
	
	public class PromptsContentHandler:BaseHandler
	{
		virtual public Prompts Prompts
		{
			get
			{
				return this.prompts;
			}
			
		}
		public const System.String ELEMENT = "prompts";
		
		private Prompts prompts;
		private System.Collections.ArrayList items;
		private XmlSaxDefaultHandler active;
		/// <summary>
		/// Stays -1 until the first prefixed name is seen, then holds that prefix length plus the
		/// colon.
		/// </summary>
		private int namespaceNameLength = -1;
		
		private PListBoxHandler listBoxHandler;
		private PTextBoxHandler textBoxHandler;
		private PSearchAndSelectHandler ssHandler;
		private PDateTimeBoxHandler dateTimeBoxHandler;
		private PDataSourceHandler dataSourceHandler;
		private PTreeHandler treeHandler;
		
		/// <summary>
		/// Each sub-handler is created once, given this handler, and reused for every element of
		/// its kind.
		/// </summary>
		public PromptsContentHandler()
		{
			this.ssHandler = new PSearchAndSelectHandler(this);
			this.treeHandler = new PTreeHandler(this);
			this.listBoxHandler = new PListBoxHandler(this);
			this.textBoxHandler = new PTextBoxHandler(this);
			this.dateTimeBoxHandler = new PDateTimeBoxHandler(this);
			this.dataSourceHandler = new PDataSourceHandler(this);
		}
		/// <summary>
		/// Relies on the list created by the prompts start tag; before that tag, items is null and
		/// Add throws.
		/// </summary>
		internal virtual void addPromptItem(Prompt item)
		{
			items.Add(item);
		}
		private Prompt[] listItems()
		{
			Prompt[] a = new Prompt[items.Count];
			System.Collections.IEnumerator itr = items.GetEnumerator();
			int count = 0;
			while (itr.MoveNext())
			{
				a[count++] = (Prompt) itr.Current;
			}
			return a;
		}
		
		/// <summary>
		/// Every later prefixed name is cut at the first name's prefix length, e.g. "rds:prompts"
		/// sets 4 and "rds:PTextBox" becomes "PTextBox", so all prefixes must have the same length.
		/// </summary>
		private System.String stripNamespace(System.String name)
		{
			int wrap = name.IndexOf(':');
			if (wrap == - 1)
			{
				// xml without a namespace.
				return name;
			}
			if (namespaceNameLength == - 1)
			{
				// initialize the 'namespace' value length so we can use that literal
				// for the length from now on.
				namespaceNameLength = wrap + 1;
			}
			return name.Substring(namespaceNameLength);
		}
		public override void  startElement(System.String uri, System.String localName, System.String name, SaxAttributesSupport attributes)
		{
			// Falls back to the qualified name when the parser gives no local name.
			if (localName == null || localName.Length == 0)
				localName = stripNamespace(name);
			
			if (localName.Equals(ELEMENT))
			{
				// The label is URL-decoded only when storeid is present too; otherwise it is
				// passed as read.
				if (attributes.GetValue("label") != null && attributes.GetValue("storeid") != null)
				{
					this.prompts = new Prompts((CMUrlHelper.decodeUrl(attributes.GetValue("label"))), attributes.GetValue("storeid"));
				}
				else
				{
					this.prompts = new Prompts(attributes.GetValue("label"), attributes.GetValue("storeid"));
				}
				this.prompts.Tid = attributes.GetValue("tid");
				this.prompts.Wid = attributes.GetValue("wid");
				this.prompts.BuxStoreIDs = attributes.GetValue("sids");
				this.items = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(10));
				captureText(false);
			}
			else if (localName.Equals("conversationID"))
			{
				captureText(true);
			}
			else if (localName.Equals("hasNextPage"))
			{
				captureText(true);
			}
            else if (localName.Equals("PListBox"))
            {
                active = listBoxHandler;
            }
            else if (localName.Equals("PTextBox"))
            {
                active = textBoxHandler;
            }
            else if (localName.Equals("PDateTimeBox"))
            {
                active = dateTimeBoxHandler;
            }
            else if (localName.Equals("PDataSource"))
            {
                active = dataSourceHandler;
            }
            else if (localName.Equals("PTreePrompt"))
            {
                active = treeHandler;
            }
            else if (localName.Equals("PSearchAndSelect"))
            {
                active = ssHandler;
            }
			
			// The start tag that selected a sub-handler is forwarded to it as well, so the
			// sub-handler sees its own opening element.
			if (active != null)
			{
				active.startElement(uri, localName, name, attributes);
			}
		}
		
		public override void  endElement(System.String uri, System.String localName, System.String name)
		{
			if (localName == null || localName.Length == 0)
				localName = stripNamespace(name);
			
			if (active != null)
			{
				// The end tag reaches the sub-handler before active is cleared, and only the six
				// prompt element names clear it; nested end tags stay with the sub-handler, so a
				// conversationID inside a prompt element is not recorded here.
				active.endElement(uri, localName, name);
				if (localName.Equals("PListBox"))
				{
					active = null;
				}
				else if (localName.Equals("PTextBox"))
				{
					active = null;
				}
				else if (localName.Equals("PDateTimeBox"))
				{
					active = null;
				}
				else if (localName.Equals("PDataSource"))
				{
					active = null;
				}
				else if (localName.Equals("PTreePrompt"))
				{
					active = null;
				}
				else if (localName.Equals("PSearchAndSelect"))
				{
					active = null;
				}
			}
			else
			{
				if (localName.Equals("conversationID"))
				{
					this.prompts.setConversationId(Text);
				}
				else if (localName.Equals("hasNextPage"))
				{
					this.prompts.HasNextPage = Text;
				}
				else if (localName.Equals(ELEMENT))
				{
					// listItems copies the items into an array in the order they were added.
					this.prompts.PromptItems = listItems();
				}
			}
		}
	}
}
