namespace com.prirevia.mobile.vm.instruction
{
    /// <summary>
    /// Opens a page header group during the build pass.
    /// </summary>
    public class INHeaderBegin : INBase {

        public INHeaderBegin() : base(VM.INT_HEADER_BEGIN, Grammar.MNEMONIC_HEADER_BEGIN) {
        }

        public override void execute(render.State state, int p1, int p2) {
            // Only the build pass acts: the new node takes the instructions up to its end.
            if (state.exec == 0) {
                render.BuildState buildState = (render.BuildState)state;
                buildState.pushBuildNode(new node.GroupNode(node.GroupNode.GROUPTYPE_HEADER), true);
            }
        }
    }
}
