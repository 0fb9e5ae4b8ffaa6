/*
 * Resolves drill-through targets for the widget of the first stored context: getTargetsOnWID
 * filters drillTargets by that WidgetID, and each DrillContext's DrillIndex then picks an entry
 * from the filtered list. The label getter checks every index and, after logging, throws
 * CMException on bad input. The three getSelectedTarget methods look up the pair at selectedIndex
 * and return XML, the target's CMPath or the context's parameter string. Only contexts[0] supplies
 * the widget ID, so every context's DrillIndex is read against that one widget's targets.
 */
namespace com.prirevia.mobile.drill
{
    using System.Collections;
    using CMException = com.prirevia.mobile.common.CMException;
    using CMErrors = com.prirevia.mobile.common.CMErrors;
    using VM = com.prirevia.mobile.vm.VM;
    using XMLHelper = com.prirevia.mobile.xml.XMLHelper;

    /// <summary>Holds the drill-through contexts and the drill-through target info of a
    ///  query result, and provides the target labels, XML, content paths and parameter
    ///  strings for a selected drill-through target.</summary>
    public class DrillHelper
    {
        /// <summary>
        /// This is the logging category for every VM.wouldLog and VM.log call here; it is assigned
        /// once in the static constructor.
        /// </summary>
        private readonly static System.Type CLASS;

        /// <summary>
        /// Holds DrillContext entries; a list position is both the selectedIndex used by the
        /// getSelectedTarget methods and the slot in the label array.
        /// </summary>
        protected internal ArrayList contexts;
        /// <summary>
        /// Holds DrillTargetInfo entries across all widgets; it stays null after the parameterless
        /// constructor.
        /// </summary>
        protected internal ArrayList drillTargets;

        virtual public string[] DrillTargetLabels
        {
            get
            {
                if (contexts.Count == 0)
                {
                    string errorMessage = "no drill-through context available";
                    if (VM.wouldLog(CLASS, VM.ERROR))
                    {
                        VM.log(CLASS, VM.ERROR, errorMessage);
                    }
                    throw new CMException(CMErrors.ERROR_DRILLTHROUGH_FAILURE, errorMessage);
                }

                string[] targetLabels = new string[contexts.Count];
                // The list is filtered once before the loop, since ContextWID is the same for
                // every context.
                ArrayList targetsOnWid = getTargetsOnWID(ContextWID);
                for (int ti = 0; ti < contexts.Count; ti++)
                {
                    DrillContext context = (DrillContext) this.contexts[ti];
                    int index = context.DrillIndex;
                    // Example: targets with widget IDs 7, 7, 9 and a context on widget 9 give a
                    // one-entry list, so DrillIndex 0 is valid and DrillIndex 1 fails here.
                    if (index < 0 || index >= targetsOnWid.Count)
                    {
                        if (VM.wouldLog(CLASS, VM.ERROR))
                        {
                            VM.log(CLASS, VM.ERROR, "getContextWID:" + ContextWID);
                        }
                        if (VM.wouldLog(CLASS, VM.ERROR))
                        {
                            VM.log(CLASS, VM.ERROR, "this.drillTargetSize" + drillTargets.Count + " drillTarget size:" + targetsOnWid.Count);
                        }
                        string errorMessage = "invalid drill through target index: " + index;
                        if (VM.wouldLog(CLASS, VM.ERROR))
                        {
                            VM.log(CLASS, VM.ERROR, errorMessage);
                        }
                        throw new CMException(CMErrors.ERROR_DRILLTHROUGH_FAILURE, errorMessage);
                    }
                    DrillTargetInfo target = (DrillTargetInfo) targetsOnWid[index];
                    targetLabels[ti] = target.Label;
                }

                return targetLabels;
            }
        }

        virtual public int ContextWID
        {
            get
            {
                // Returning -1 makes getTargetsOnWID hand back the full, unfiltered target list.
                if (contexts.Count == 0)
                {
                    // This should not happen
                    return - 1;
                }
                else
                {
                    return ((DrillContext) contexts[0]).WidgetID;
                }
            }
        }

        public DrillHelper()
        {
            // With no contexts, DrillTargetLabels throws and ContextWID returns -1.
            contexts = ArrayList.Synchronized(new ArrayList(10));
        }

        /// <summary>Constructor used internally by VM to make decision if this DrillHelper object is suitable
        ///  for hanging onto the new incoming QueryResult object along with new VMScene.
        /// </summary>
        /// <param name="contexts">a list of DrillContext objects with all parm/value pairs ready for the context the next drill through target would take the user</param>
        /// <param name="drillTargets">a list of target labels with respective parameters so the client can establish parameters from given target selection.</param>
        public DrillHelper(ArrayList contexts, ArrayList drillTargets)
        {
            // Both lists are kept by reference, so later changes the caller makes to them show
            // through here.
            this.contexts = contexts;
            this.drillTargets = drillTargets;
        }

        virtual public string getSelectedTargetXML(int selectedIndex)
        {
            // Nothing is range-checked here, so a bad selectedIndex or DrillIndex surfaces as the
            // ArrayList's ArgumentOutOfRangeException rather than a CMException.
            DrillContext context = (DrillContext) contexts[selectedIndex];
            int index = context.DrillIndex;
            ArrayList targetsOnWid = getTargetsOnWID(ContextWID);
            DrillTargetInfo targetInfo = (DrillTargetInfo) targetsOnWid[index];

            if (context != null && targetInfo != null)
            {
                // Builds a DrillThrough element that wraps the context's XML followed by the
                // target's XML, using XMLHelper's tag helpers.
                string xml = XMLHelper.openTag("DrillThrough");
                xml += context.toXML();
                xml += targetInfo.toXML();
                xml += XMLHelper.closeTag("DrillThrough");
                return xml;
            }
            else
            {
                string errorMessage = "either drillContext or drillTargetInfo is null";
                if (VM.wouldLog(CLASS, VM.ERROR))
                {
                    VM.log(CLASS, VM.ERROR, errorMessage);
                }
                throw new CMException(CMErrors.ERROR_DRILLTHROUGH_FAILURE, errorMessage);
            }
        }

        virtual public string getSelectedTargetCMPath(int selectedIndex)
        {
            DrillContext context = (DrillContext) contexts[selectedIndex];
            int index = context.DrillIndex;
            ArrayList drillTargetsFromWid = getTargetsOnWID(ContextWID);
            DrillTargetInfo targetInfo = (DrillTargetInfo) drillTargetsFromWid[index];
            if (context != null && targetInfo != null)
            {
                // Only the target contributes the result; the context is needed just to find it.
                return targetInfo.CMPath;
            }
            else
            {
                string errorMessage = "either drillContext or drillTargetInfo is null";
                if (VM.wouldLog(CLASS, VM.ERROR))
                {
                    VM.log(CLASS, VM.ERROR, errorMessage);
                }
                throw new CMException(CMErrors.ERROR_DRILLTHROUGH_FAILURE, errorMessage);
            }
        }

        virtual public string getSelectedTargetParamString(int selectedIndex)
        {
            DrillContext context = (DrillContext) contexts[selectedIndex];
            int index = context.DrillIndex;
            ArrayList drillTargetsFromWid = getTargetsOnWID(ContextWID);
            // The target is fetched only to take part in the null check; the returned string comes
            // from the context alone.
            DrillTargetInfo targetInfo = (DrillTargetInfo) drillTargetsFromWid[index];
            if (context != null && targetInfo != null)
            {
                return context.generateDrillParamsString();
            }
            else
            {
                string errorMessage = "either drillContext or drillTargetInfo is null";
                if (VM.wouldLog(CLASS, VM.ERROR))
                {
                    VM.log(CLASS, VM.ERROR, errorMessage);
                }
                throw new CMException(CMErrors.ERROR_DRILLTHROUGH_FAILURE, errorMessage);
            }
        }

        private ArrayList getTargetsOnWID(int wid)
        {
            // For -1 the shared drillTargets list itself is returned, not a copy.
            if (wid == - 1)
            {
                return this.drillTargets;
            }
            // Otherwise a new list keeps the matching targets in their original order, so
            // DrillIndex counts only targets of this widget.
            ArrayList drillTargetsOnWid = ArrayList.Synchronized(new ArrayList(10));
            for (int i = 0; i < drillTargets.Count; i++)
            {
                DrillTargetInfo info = (DrillTargetInfo) this.drillTargets[i];
                if (info.WidgetID == wid)
                {
                    drillTargetsOnWid.Add(info);
                }
            }
            return drillTargetsOnWid;
        }

        /// <summary>
        /// Returns the position in the full list of the first target on widget wid, e.g. 2 for
        /// widget 9 with IDs 7, 7, 9; no match also yields 0, the same as a match at the start.
        /// </summary>
        virtual public int getTargetsOffset(int wid)
        {
            for (int i = 0; i < drillTargets.Count; i++)
            {
                DrillTargetInfo info = (DrillTargetInfo) this.drillTargets[i];
                if (info.WidgetID == wid)
                {
                    return i;
                }
            }
            return 0;
        }

        static DrillHelper()
        {
            CLASS = typeof(DrillHelper);
        }
    }
}
