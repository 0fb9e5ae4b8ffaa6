namespace com.prirevia.mobile.vm.instruction
{
    /// <summary>
    /// Ends a drill context, adding it to the contexts found.
    /// </summary>
    public class INDrillContextEnd : INBase {

        public INDrillContextEnd() : base(VM.INT_DRILL_CONTEXT_END, Grammar.MNEMONIC_DRILL_CONTEXT_END) {
        }

        public override void execute(render.State state, int p1, int p2) {
            // Only the drill-context pass acts; every other pass ignores this instruction.
            if (state.exec == VM.EXEC_DRILL_CONTEXT) {
                render.DrillContextState contextState = (render.DrillContextState)state;
                contextState.drillContextEnd();
            }
        }
    }
}
