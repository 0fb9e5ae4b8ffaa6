using System;
namespace com.prirevia.mobile.vm.instruction
{

    /// <summary>
    /// This class represents VM instruction "DrillCMPath".
    /// </summary>
    public class INDrillCMPath : INBase {

        /// <summary>
        /// Creates a new <code>INDrillCMPath</code>
        /// </summary>
        public INDrillCMPath() : base(105, "DrillCMPath") {
        }

        /// <summary>
        /// Executes VM instruction "DrillCMPath" for a single parameter.
        /// </summary>
        public override void execute(render.State state, int p1, int p2) {

            // Only the drill-target state, exec 7, records a path. p1 is a string ID, and an
            // unknown ID throws from the reader.
            if (state.exec == 7) {

                // Every other pass ignores this instruction.
                render.DrillTargetState bookKeepState = (render.DrillTargetState)state;
                String drillPath = bookKeepState.reader.onReaderLoadString(p1);
                bookKeepState.DrillTargetCMPath = drillPath;
            }
        }

    }

}
