/*
 * Parses the reply to a drill-selections request into the DrillContextParam given to the
 * constructor. Two transitions accept selectChoices at the start and selectOption inside it. Each
 * selectOption start adds its useValue and displayValue attributes as one selection, while element
 * ends and unexpected elements are ignored.
 */
using com.prirevia.mobile.drill;
using System;
namespace com.prirevia.mobile.xml
{
    /**
    * Handler to take care of returned data when retrieving the drill selections.
    * 
    * STATE: 0 -> 1
    * XMLStateHandler.selectChoices
    * XMLStateHandler.selectOption
    */
    public class XMLDrillThroughSelectionsHandler : XMLStateHandler
    {
        /**
        * selectChoices state
        */
        protected internal const int STATE_DRILL_SELECTCHOICES = 1;

        /**
        * selectOption State
        */
        protected internal const int STATE_DRILL_SELECTOPTION = 2;

        /**
        * Drill parameter that caused this, if any
        */
        private DrillContextParam nameValue;

        /**
        * Constructor
        */
        public XMLDrillThroughSelectionsHandler(DrillContextParam nameValue) : base(true)
        {
            // May be null; the reply is then parsed, but nothing is recorded.
            this.nameValue = nameValue;
            addStateTransition("selectChoices", STATE_START, STATE_DRILL_SELECTCHOICES);
            addStateTransition("selectOption", STATE_DRILL_SELECTCHOICES, STATE_DRILL_SELECTOPTION);
        }

        /// <summary>
        /// Element ends carry nothing needed here, because each option holds its data in
        /// attributes.
        /// </summary>
        public override void onStateHandlerEndState(int state, string characters) { }

        protected internal override void onStateHandlerInvalidElement(int state, string element) { }

        public override void onStateHandlerStartState(int state, SaxAttributesSupport attrs)
        {
            switch (state)
            {
                case STATE_DRILL_SELECTOPTION:
                    {
                        String useValue = attrs.GetValue("useValue");
                        String description = attrs.GetValue("displayValue");

                        // An option whose useValue is null is dropped; a null displayValue is
                        // passed through as the description.
                        if (nameValue != null && useValue != null)
                        {
                            nameValue.addSelection(useValue, description);
                        }
                    }
                    break;
            }
        }
    }
}
