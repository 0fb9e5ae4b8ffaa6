using System;

namespace com.prirevia.mobile.prompts
{
    using CMStringHelper = com.prirevia.mobile.common.CMStringHelper;

    // DateTime Handler Settings

    internal class PDateTimeBoxHandler : BasePromptHandler
    {
        /// <summary>
        /// Element whose start creates a date/time prompt and whose end commits it.
        /// </summary>
        public const String ELEMENT = "PDateTimeBox";

        private PDateTimeBox box;

        internal PDateTimeBoxHandler(PromptsContentHandler conversationHandler)
            : base(conversationHandler)
        {
        }


        /// <summary> Called when a new start tag is found in an XML document).  This method creates
        /// a new date/time box when the appropriate start tag is found.</summary>
        /// <param name="uri">The Namespace URI, or the empty string if the element has no 
        /// Namespace URI or if Namespace processing is not being performed.
        /// </param>
        /// <param name="localName">The local name (without prefix), or the empty string 
        /// if Namespace processing is not being performed.  This is the tag name.
        /// </param>
        /// <param name="name">The qualified name (with prefix), or the empty string if 
        /// qualified names are not available.
        /// </param>
        /// <param name="attributes">The attributes attached to the element.  If there are no
        /// attributes, it shall be an empty Attributes object.
        /// </param>
        public override void startElement(String uri, String localName, String name, SaxAttributesSupport attributes)
        {
            // valueType, calendarType, displaySeconds, displayMilliSeconds, firstDate and lastDate
            // start capture even outside a box. Every other element goes to the base handler,
            // which ignores it until a prompt is set.
            if (localName.Equals(ELEMENT))
            {
                // A fresh box for each element. Setting Prompt lets the base handler fill in name,
                // required, range and the selections.
                box = new PDateTimeBox();
                this.Prompt = box;
            }
            else if
            (
                localName.Equals("valueType") ||
                localName.Equals("calendarType") ||
                localName.Equals("displaySeconds") ||
                localName.Equals("displayMilliSeconds") ||
                localName.Equals("firstDate") ||
                localName.Equals("lastDate")
            )
                captureText(true);
            else
                base.startElement(uri, localName, name, attributes);
        }


        /// <summary>Called when the parse process reaches a closing tag.   This 
        /// sets the values for the current date/time box.</summary>
        /// <param name="uri">The Namespace URI, or the empty string if the element has no 
        /// Namespace URI or if Namespace processing is not being performed.
        /// </param>
        /// <param name="localName">The local name (without prefix), or the empty string 
        /// if Namespace processing is not being performed.  This is the tag name.
        /// </param>
        /// <param name="qname">The qualified name (with prefix), or the empty string if 
        /// qualified names are not available.
        /// </param>
        public override void endElement(String uri, String localName, String qname)
        {
            // The box-specific elements are written into box without a null check, so they must
            // appear inside a PDateTimeBox element. firstDate gets midnight appended and lastDate
            // 23:59:59.999, so both bounds cover whole days, and the element text must be a date
            // only.
            if (localName.Equals(ELEMENT))
            {
                // Hands the box to the conversation handler and clears the base prompt, so later
                // elements are ignored until the next PDateTimeBox.
                commitPrompt();
            }
            else if (localName.Equals("valueType"))
                box.ValueType = Text;
            else if (localName.Equals("calendarType"))
                box.CalendarType = Text;
            else if (localName.Equals("displaySeconds"))
                box.DisplaySeconds = (Text.StartsWith("t"));
            else if (localName.Equals("displayMilliSeconds"))
                box.DisplayMilliSeconds = (Text.StartsWith("t"));
            else if (localName.Equals("firstDate"))
                box.FirstDate = CMStringHelper.parseDateTime(Text + " 00:00:0.000");
            else if (localName.Equals("lastDate"))
                box.LastDate = CMStringHelper.parseDateTime(Text + " 23:59:59.999");
            else
                base.endElement(uri, localName, qname);
        }
    }
}
