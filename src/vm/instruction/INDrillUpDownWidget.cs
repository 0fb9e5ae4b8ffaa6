/*
 * Stores the widget number from the instruction's first operand on the drill-related state being
 * executed. Each of the three drill exec modes puts the same p1 into a different field, and any
 * other mode ignores the instruction.
 */
namespace com.prirevia.mobile.vm.instruction {

    using com.prirevia.mobile.vm;
    using com.prirevia.mobile.vm.render;

    /// <summary> INDrillUpDownWidget</summary>
    public class INDrillUpDownWidget : INBase {

        /// <summary> INDrillUpDownWidget</summary>
        public INDrillUpDownWidget() : base(VM.INT_DRILL_WIDGET, "DrillWidget") {
        }

        /// <summary> execute</summary>
        public override void execute(State state, int p1, int p2) {
            // Each cast depends on the exec mode matching the concrete state class that is running
            // the program. p2 is not read in any case.
            switch(state.exec) {
            case EXEC_BUILD_DRILLUPDOWN:
                
                DrillUpDownState buildDrillUpDown = (DrillUpDownState)state;
                buildDrillUpDown.DrillUpDownWidget = p1;
                break;
            case EXEC_CONTEXT_DRILL:
                
                DrillContextState contextDrill = (DrillContextState)state;
                contextDrill.WidgetID = p1;
                break;
            case EXEC_TARGET_DRILLUP:

                DrillTargetState targetDrillUpDown = (DrillTargetState)state;
                targetDrillUpDown.WidgetID = p1;
                break;
            }
        }
    }
}
