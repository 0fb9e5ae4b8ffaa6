namespace com.prirevia.mobile.vm.instruction
{
    /// <summary>
    /// Ends a drill target, adding it to the targets found.
    /// </summary>
    public class INDrillEnd : INBase {

        public INDrillEnd() : base(VM.INT_DRILL_END, Grammar.MNEMONIC_DRILL_END) {
        }

        public override void execute(render.State state, int p1, int p2) {
            // Only the drill-target pass acts; every other pass ignores this instruction.
            if (state.exec == VM.EXEC_DRILL_TARGET_INFO) {
                render.DrillTargetState contextState = (render.DrillTargetState)state;
                contextState.drillTargetEnd();
            }
        }
    }
}
