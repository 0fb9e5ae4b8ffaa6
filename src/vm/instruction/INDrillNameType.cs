namespace com.prirevia.mobile.vm.instruction
{
    /// <summary>
    /// A parameter of a drill target: p1 and p2 are the string ids of its name and type.
    /// </summary>
    public class INDrillNameType : INBase {

        public INDrillNameType() : base(VM.INT_DRILL_NAMETYPE, Grammar.MNEMONIC_DRILL_PARAMNAMETYPE) {
        }

        public override void execute(render.State state, int p1, int p2) {
            // Only the drill-target pass acts; every other pass ignores this instruction.
            if (state.exec == VM.EXEC_DRILL_TARGET_INFO) {
                render.DrillTargetState contextState = (render.DrillTargetState)state;
                contextState.addDrillTargetParameter(state.reader.onReaderLoadString(p1), state.reader.onReaderLoadString(p2));
            }
        }
    }
}
