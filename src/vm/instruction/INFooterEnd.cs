namespace com.prirevia.mobile.vm.instruction
{
    /// <summary>
    /// Closes a page footer group during the build pass.
    /// </summary>
    public class INFooterEnd : INBase {

        public INFooterEnd() : base(VM.INT_FOOTER_END, Grammar.MNEMONIC_FOOTER_END) {
        }

        public override void execute(render.State state, int p1, int p2) {
            if (state.exec == 0) {
                render.BuildState buildState = (render.BuildState)state;
                // A footer end must close the group its footer begin opened.
                if (buildState.CurrentNode.Type != Node.TYPE_GROUP) {
                    throw new com.prirevia.mobile.common.CMException(com.prirevia.mobile.common.CMErrors.VM_BAD_PROGRAM, "mismatched footer end");
                }
                buildState.popCurrentNode(0);
            }
        }
    }
}
