/*
 * Collects name/value pairs from setting elements that appear directly inside the response
 * element. The start of a setting records its name attribute in currentSettingName, and its end
 * stores the element's text under that name in the settings table, which callers read through
 * Settings. Both overrides call the base handler first, so the response-level handling still runs.
 */
using com.prirevia.mobile.common;
using com.prirevia.mobile.vm;
using System;
using System.Collections;
namespace com.prirevia.mobile.xml
{
    public class XMLGetSettingsHandler : XMLResponseHandler
    {
        private static readonly Type CLASS = typeof(XMLGetSettingsHandler);

        private const int STATE_SETTING = 8;

        protected internal Hashtable settings;
        protected internal string currentSettingName = null;

        public XMLGetSettingsHandler()
        {
            // A setting element is accepted directly inside the response element.
            addStateTransition("setting", STATE_RESPONSE, STATE_SETTING);

            // Synchronized wrapper, so the table can be read through Settings while parsing fills
            // it.
            settings = Hashtable.Synchronized(new Hashtable());
        }

        public override Hashtable Settings
        {
            // Returns the live table, not a copy, so later additions are visible to callers.
            get { return settings; }
        }

        public override void onStateHandlerStartState(int state, SaxAttributesSupport attrs)
        {
            base.onStateHandlerStartState(state, attrs);
            switch (state)
            {
                case STATE_SETTING:
                    currentSettingName = attrs.GetValue("name");
                    break;
            }
        }

        public override void onStateHandlerEndState(int state, string characters)
        {
            base.onStateHandlerEndState(state, characters);
            switch (state)
            {
                case STATE_SETTING:
                    // A setting whose name attribute was null is not stored.
                    if (currentSettingName != null)
                    {
                        if (VM.wouldLog(CLASS, VM.SEVERITY_INFO))
                        {
                            VM.log(CLASS, VM.SEVERITY_INFO, currentSettingName + " = " + characters);
                        }
                        // A subclass may replace the protected settings field. A CMLinkedHashtable
                        // is filled through put, and any other Hashtable through the indexer,
                        // where a repeated name overwrites the earlier value.
                        if (settings is CMLinkedHashtable)
                        {
                            ((CMLinkedHashtable)settings).put(currentSettingName, characters);
                        }
                        else
                        {
                            settings[currentSettingName] = characters;
                        }
                    }
                    break;
            }
        }
    }
}
