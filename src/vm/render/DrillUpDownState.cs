using System;

using com.prirevia.mobile.common;

using com.prirevia.mobile.vm.node;


namespace com.prirevia.mobile.vm.render
{
    /// <summary>A drill up down state class </summary>
    ///
    public class DrillUpDownState:State
    {
        /// <summary>The context of the drill units </summary>
        /// 
        private System.String drillUpDownContext;
        /// <summary>The Context of the drill up down units</summary>
        ///
        /// <returns> The string to set the Context to</returns>
        /// 
        public virtual string DrillUpDownContext
        {
            get
            {
                return drillUpDownContext;
            }

            set
            {
                this.drillUpDownContext = value;
            }

        }

        /// <summary>Set the widget id of the drill up down object</summary>
        ///
        /// <returns> The widget id as an integer</returns>
        /// 
        public virtual int DrillUpDownWidget
        {
            get
            {
                return drillUpDownWidget;
            }

            set
            {
                this.drillUpDownWidget = value;
            }

        }

        /// <summary>
        /// -1 means no widget has been set.
        /// </summary>
        private int drillUpDownWidget = -1;
        
        /// <summary>Create instance specifying reader/options </summary>
        ///
        /// <param name="reader">The reader for this state</param>
        ///
        public DrillUpDownState(IVMReader reader)
            : base(DataSource.XML_DRILLUPDOWN, reader)
        {
        }
    }
}
