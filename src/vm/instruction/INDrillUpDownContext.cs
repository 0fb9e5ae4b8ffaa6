namespace com.prirevia.mobile.vm.instruction
{
    /// <summary>
    /// The drill up/down context of a node: p1 is a string id.
    /// </summary>
    public class INDrillUpDownContext : INBase {

        public INDrillUpDownContext() : base(VM.INT_DRILL_UPDOWN_CONTEXT, Grammar.MNEMONIC_DRILL_UPDOWN_CONTEXT) {
        }

        public override void execute(render.State state, int p1, int p2) {
            // Only the drill up/down pass acts; every other pass ignores this instruction.
            if (state.exec == VM.EXEC_DRILL_UPDOWN_CONTEXT) {
                render.DrillUpDownState contextState = (render.DrillUpDownState)state;
                contextState.DrillUpDownContext = state.reader.onReaderLoadString(p1);
            }
        }
    }
}
