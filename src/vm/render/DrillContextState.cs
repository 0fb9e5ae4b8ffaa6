/*
 * Collects drill contexts while a program runs. drillContextBegin opens a new context, and the
 * setters and setDrillParameter fill it while it is open. drillContextEnd appends it to the list
 * and closes it.
 */
using System;
using IVMReader = com.prirevia.mobile.vm.IVMReader;
using VM = com.prirevia.mobile.vm.VM;
using System.Collections;

namespace com.prirevia.mobile.vm.render
{
    public class DrillContextState : State
    {
        private com.prirevia.mobile.drill.DrillContext drillContext;
        private System.Collections.ArrayList drillContextList = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(10));
        public DrillContextState(IVMReader reader) : base(STATE_DRILLCONTEXT, reader)
        {
        }

        public virtual void  drillContextBegin()
        {
            // Calling begin again before end discards the open context without adding it.
            drillContext = new com.prirevia.mobile.drill.DrillContext();
        }

        public virtual void  drillContextEnd()
        {
            if (drillContext != null)
            {
                drillContextList.Add(drillContext);
            }
            drillContext = null;
        }

        public virtual int DrillIndex
        {
            set
            {
                // With no open context, the value is dropped silently; the other setters behave
                // the same way.
                if (drillContext != null)
                {
                    drillContext.DrillIndex = value;
                }
            }
        }

        public virtual int WidgetID
        {
            set
            {
                if (drillContext != null)
                {
                    drillContext.WidgetID = value;
                }
            }
        }

        public virtual string DrillParameterMun
        {
            set
            {
                if (drillContext != null)
                {
                    drillContext.ParameterMun = value;
                }
            }
        }

        public virtual void  setDrillParameter(System.String name, System.String value_Renamed)
        {
            if (drillContext != null)
            {
                drillContext.addParameter(name, value_Renamed);
            }
        }

        public virtual System.Collections.ArrayList DrillContexts
        {
            get
            {
                // Returns the live synchronized list, not a copy, so later drillContextEnd calls
                // show up in it.
                return this.drillContextList;
            }
        }
    }
}
