/*
 * Instruction that starts a drill context when the state's exec mode is 6 and does nothing in any
 * other mode.
 */
namespace com.prirevia.mobile.vm.instruction {
    public class INDrillContextBegin : INBase {
        public INDrillContextBegin() : base(108, "DrillContextBegin") {}

        public override void execute(com.prirevia.mobile.vm.render.State state, int p1, int p2) {
            int drillContextExecState = 6;

            // only if we're in our specific case, do stuff
            if (state.exec == drillContextExecState) {
                // In that mode the state has to be a DrillContextState, or this cast throws.
                com.prirevia.mobile.vm.render.DrillContextState drillContextState = (com.prirevia.mobile.vm.render.DrillContextState)state;
                drillContextState.drillContextBegin();
            }
        }
    }
}
