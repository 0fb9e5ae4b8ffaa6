namespace com.prirevia.mobile.vm.instruction
{
    /// <summary>
    /// Opens a body during the build pass; all other passes ignore it.
    /// </summary>
    public class INBodyBegin : INBase {

        public INBodyBegin() : base(VM.INT_BODY_BEGIN, Grammar.MNEMONIC_BODY_BEGIN) {
        }

        public override void execute(render.State state, int p1, int p2) {
            // Only the build pass acts: the new node takes the instructions up to its end.
            if (state.exec == 0) {
                render.BuildState buildState = (render.BuildState)state;
                buildState.pushBuildNode(new node.BodyNode(), true);
            }
        }
    }
}
