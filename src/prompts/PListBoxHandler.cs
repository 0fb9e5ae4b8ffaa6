using System;

namespace com.prirevia.mobile.prompts
{
	
	/// <summary>
	/// SAX-based handler that reads messages from the server about list box prompts.
	/// </summary>
	class PListBoxHandler : BasePromptHandler
	{
		/// <summary>
		/// The element name of the list box.
		/// </summary>
		public const System.String ELEMENT = "PListBox";
		
		/// <summary>
		/// The list box just read in.
		/// </summary>
		private PListBox box = null;
		
		/// <summary>
		/// The current option's use value.
		/// </summary>
		private System.String useValue = null;
		
		/// <summary>
		/// The current option's display value.
		/// </summary>
		private System.String displayValue = null;
		
		internal PListBoxHandler(PromptsContentHandler conversationHandler):base(conversationHandler)
		{
		}
		
		/// <summary> Start an element.
		/// 
		/// </summary>
		public override void  startElement(System.String uri, System.String localName, System.String name, SaxAttributesSupport attributes)
		{
			// The opening element creates a new PListBox and makes it the current prompt before
			// any options arrive.
			if (localName.Equals(ELEMENT))
			{
				box = new PListBox();
				Prompt = box;
			}
			else if (!CapturingOptions && (localName.Equals("useValue") || localName.Equals("displayValue")))
			{
				// Text is captured only outside option-capturing mode; otherwise these elements go
				// to the base handler.
				captureText(true);
			}
			else
			{
				base.startElement(uri, localName, name, attributes);
			}
		}
		
		/// <summary> The end of an XML element.
		/// 
		/// </summary>
		public override void  endElement(System.String uri, System.String localName, System.String qname)
		{
			if (localName.Equals(ELEMENT))
			{
				commitPrompt();
			}
			else if (!CapturingOptions && localName.Equals("useValue"))
			{
				useValue = Text;
			}
			else if (!CapturingOptions && localName.Equals("displayValue"))
			{
				displayValue = Text;
			}
			else if (!CapturingOptions && localName.Equals("options"))
			{
				// Each closing "options" element adds one pair. Both values are then cleared, so a
				// value missing from the next entry is null rather than the previous entry's
				// value.
				box.addOption(useValue, displayValue);
				useValue = null;
				displayValue = null;
			}
			else
			{
				base.endElement(uri, localName, qname);
			}
		}
	}
}
