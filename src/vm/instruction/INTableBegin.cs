namespace com.prirevia.mobile.vm.instruction
{
    /// <summary>
    /// Opens a table during the build pass; rows and cells follow until TableEnd.
    /// </summary>
    public class INTableBegin : INBase {

        public INTableBegin() : base(VM.INT_TABLE_BEGIN, Grammar.MNEMONIC_TABLE_BEGIN) {
        }

        public override void execute(render.State state, int p1, int p2) {
            // Only the build pass acts: the new node takes the instructions up to its end.
            if (state.exec == 0) {
                render.BuildState buildState = (render.BuildState)state;
                buildState.pushBuildNode(new node.TableNode(node.TableNode.FOCUS_NONE, null, null, null), true);
            }
        }
    }
}
