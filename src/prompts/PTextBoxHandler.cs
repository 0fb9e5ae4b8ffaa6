using System;

namespace com.prirevia.mobile.prompts
{
	
	/// <summary>
	/// SAX-based handler that reads messages from the server about text box prompts.
	/// </summary>
	class PTextBoxHandler : BasePromptHandler
	{
		/// <summary>
		/// The element name of the text box.
		/// </summary>
		public const System.String ELEMENT = "PTextBox";
		
		/// <summary>
		/// The text box just read in.
		/// </summary>
		private PTextBox box = null;
		
		internal PTextBoxHandler(PromptsContentHandler conversationHandler):base(conversationHandler)
		{
		}
		
		/// <summary> Start an element.
		/// 
		/// </summary>
		public override void  startElement(System.String uri, System.String localName, System.String name, SaxAttributesSupport attributes)
		{
			if (localName.Equals(ELEMENT))
			{
				box = new PTextBox();
				Prompt = box;
			}
			else if (localName.Equals("numericOnly") || localName.Equals("multiLine") || localName.Equals("masked"))
			{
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
			else if (localName.Equals("numericOnly"))
			{
				box.NumericOnly = Text.StartsWith("t");
			}
			else if (localName.Equals("multiLine"))
			{
				box.MultiLine = Text.StartsWith("t");
			}
			else if (localName.Equals("masked"))
			{
				box.Masked = Text.StartsWith("t");
			}
			else
			{
				base.endElement(uri, localName, qname);
			}
		}
	}
}
