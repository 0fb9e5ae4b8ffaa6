/*
 * Builds a Prompt from SAX events by copying captured element text into it, switching text capture
 * on and off through the shared PromptsContentHandler. Assigning Prompt starts a prompt;
 * startElement enables capture only for tags whose text endElement will read, and endElement
 * stores that text, reading any boolean tag as true when its text starts with "t". Option and
 * range values build up in fields across several elements and are committed when options or
 * rangeOptions closes. commitPrompt passes the prompt to the content handler and clears it, after
 * which both element methods ignore input until a new prompt is assigned.
 */
namespace com.prirevia.mobile.prompts
{
	using System;
	
	using PDateTimeBox = com.prirevia.mobile.prompts.PDateTimeBox;
	
	public class BasePromptHandler:XmlSaxDefaultHandler
	{
		virtual public Prompt Prompt
		{
			set
			{
				
				this.prompt = value;
				// Capture starts off, so only text inside a later element of interest is read.
				captureText(false);
			}
			
		}
		virtual public PromptsContentHandler ConversationHandler
		{
			get
			{
				return conversationHandler;
			}
			
		}
		virtual public String Text
		{
			get
			{
				return conversationHandler.Text;
			}
			
		}
		virtual public bool CapturingOptions
		{
			get
			{
				return selections;
			}
			
		}
		
		public BasePromptHandler(PromptsContentHandler conversationHandler)
		{
			this.conversationHandler = conversationHandler;
		}
		public void  captureText(bool b)
		{
			conversationHandler.captureText(b);
		}
		
		public void  commitPrompt()
		{
			conversationHandler.addPromptItem(prompt);
			// With the prompt cleared, startElement and endElement return at once until Prompt is
			// assigned again.
			this.prompt = null;
		}
		
		public override void  startElement(String uri, String localName, String name, SaxAttributesSupport attributes)
		{
			// With no current prompt, the element is ignored.
			if (prompt == null)
				return ;
			
			if (localName.Equals("selections"))
			{
				conversationHandler.captureText(false);
				this.selections = true;
				return ;
			}
			else if (localName.Equals("rangeOptions"))
			{
				// Range options also set selections, so their useValue and displayValue text is
				// captured and stored as it is for plain options.
				rangeSelections = true;
				this.selections = true;
				return ;
			}
			// interesting tags
			else if ((localName.Equals("autoSubmit")) || (localName.Equals("name")) || (localName.Equals("columnName")) || (localName.Equals("range")) || (localName.Equals("multiSelect")) || (localName.Equals("required")) || (selections && ((localName.Equals("useValue")) || (localName.Equals("displayValue")))))
				conversationHandler.captureText(true);
			else
				conversationHandler.captureText(false);
		}
		
		public override void  endElement(String uri, String localName, String qname)
		{
			if (prompt == null)
				return ;
			
			if (localName.Equals("autoSubmit"))
			{
				// Booleans are true only for text starting with a lower-case "t": "true" gives
				// true, while "True" or "1" give false.
				prompt.Auto = conversationHandler.Text.StartsWith("t");
				return ;
			}
			else if (localName.Equals("columnName"))
			{
				prompt.ColumnName = conversationHandler.Text;
				return ;
			}
			else if (localName.Equals("name"))
			{
				prompt.Name = conversationHandler.Text;
				return ;
			}
			else if (localName.Equals("range"))
			{
				prompt.setRange(conversationHandler.Text.StartsWith("t"));
				return ;
			}
			else if (localName.Equals("multiSelect"))
			{
				prompt.MultiSelect = conversationHandler.Text.StartsWith("t");
				return ;
			}
			else if (localName.Equals("required"))
			{
				prompt.Required = conversationHandler.Text.StartsWith("t");
				return ;
			}
			else if (rangeSelections && localName.Equals("start"))
			{
                // start and end copy the key and value last read from useValue and displayValue,
                // so those elements must close before start or end does.
                startOptionKey = this.optionKey;
				startOptionValue = optionValue;
				return ;
			}
			else if (rangeSelections && localName.Equals("end"))
			{
                endOptionKey = this.optionKey;
				endOptionValue = optionValue;
				return ;
			}
			else if (localName.Equals("rangeOptions"))
			{
                // A range is committed when rangeOptions closes, and its four parts are then
                // cleared so the next range starts empty.
                prompt.addRangeSelection(startOptionKey, startOptionValue, endOptionKey, endOptionValue);
				
				startOptionKey = null;
				startOptionValue = null;
				endOptionKey = null;
				endOptionValue = null;
				return ;
			}
			else if (localName.Equals("rangeSelections"))
			{
				rangeSelections = false;
				return ;
			}
			else if (selections && localName.Equals("useValue"))
			{
				// <selectOption> elements use the text values for both the key and
				// the value
				optionKey = conversationHandler.Text;
				return ;
			}
			else if (selections && localName.Equals("displayValue"))
			{
				// <selectOption> elements use the text values for both the key and
				// the value
				optionValue = conversationHandler.Text;
				// if displayValue is blank, then set it equal to useValue
				if (optionValue.Length == 0)
				{
                    // For example, useValue "A" followed by an empty displayValue stores "A" as
                    // both key and value; this relies on useValue closing first.
                    optionValue = this.optionKey;
				}
				return ;
			}
			else if (localName.Equals("selections"))
			{
				selections = false;
				return ;
			}
			else if (CapturingOptions && localName.Equals("options"))
			{
				// Prompt.addSelection takes the use value first and keys its map by the display
				// value; the pair is then reset for the next option.
				prompt.addSelection(optionKey, optionValue);
				this.optionKey = null;
				this.optionValue = null;
				return ;
			}
		}
		
		private PromptsContentHandler conversationHandler;
		private Prompt prompt;
		private bool selections;
        private String optionKey;
		private String optionValue;
		private bool rangeSelections;
        private String startOptionKey;
		private String startOptionValue;
        private String endOptionKey;
		private String endOptionValue;
	}
}
