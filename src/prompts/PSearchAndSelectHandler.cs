/*
 * Turns SAX events for a PSearchAndSelect prompt into a PSearchAndSelect object. startElement
 * creates the box and turns on text capture for its simple child elements; endElement copies the
 * captured text into the box. useValue and displayValue are held in fields until the closing
 * options element adds them as one option and clears them. Unhandled elements go to the base
 * handler.
 */
namespace com.prirevia.mobile.prompts
{
    using boolean = System.Boolean;
	
	/// <summary>Handler for the PSearchAndSelect element.</summary>
	public class PSearchAndSelectHandler : BasePromptHandler
	{
		public const System.String ELEMENT = "PSearchAndSelect";
		private PSearchAndSelect box;

		/* storage of useValue and displayValue from pat until option is committed */
		private System.String useValue;
		private System.String displayValue;

		internal PSearchAndSelectHandler(PromptsContentHandler conversationHandler):base(conversationHandler)
		{
		}
		
		public override void  startElement(System.String uri, System.String localName, System.String name, SaxAttributesSupport attributes)
		{
			if (localName.Equals(ELEMENT))
			{
				box = new PSearchAndSelect();
				Prompt = box;
			}
			else if (localName.Equals("id") || localName.Equals("parameter") || localName.Equals("caseInsensitive") || localName.Equals("matchAll") || localName.Equals("matchAnywhere"))
			{
				captureText(true);
            }
            else if (!CapturingOptions && (localName.Equals("useValue") || localName.Equals("displayValue")))
            {
                captureText(true);
            }
            else
				base.startElement(uri, localName, name, attributes);
		}
		
		/// <summary>
		/// The three flags use a case-sensitive test for a leading "t", so "true" sets true and
		/// "True" sets false.
		/// </summary>
		public override void  endElement(System.String uri, System.String localName, System.String qname)
		{
			if (localName.Equals(ELEMENT))
			{
				commitPrompt();
            }
            else if (localName.Equals("id"))
                box.Id = Text;
            else if (!CapturingOptions && (localName.Equals ("useValue")))
                useValue = Text;
            else if (!CapturingOptions && (localName.Equals ("displayValue")))
                displayValue = Text;
            else if (!CapturingOptions && (localName.Equals ("options")))
            {
                // Display comes first, then use: useValue "US" and displayValue "United States"
                // add the option ("United States", "US"). A value missing from the option is
                // passed as null.
                box.addOption(displayValue, useValue);
                useValue = null;
                displayValue = null;
            }
            else if (localName.Equals("parameter"))
				box.Parameter = Text;
			else if (localName.Equals("caseInsensitive"))
				box.CaseInsensitive = Text.StartsWith("t");
			else if (localName.Equals("matchAll"))
				box.MatchAll = Text.StartsWith("t");
			else if (localName.Equals("matchAnywhere"))
				box.MatchAnywhere = Text.StartsWith("t");
			else
				base.endElement(uri, localName, qname);
		}
	}
}
