using System;
namespace com.prirevia.mobile.vm.instruction
{

    /// <summary>
    /// This class represents VM instruction "BlockEnd".
    /// </summary>
    public class INBlockEnd : INBase {

        /// <summary>
        /// Creates a new <code>INBlockEnd</code>
        /// </summary>
        public INBlockEnd() : base(113, "BlockEnd") {
        }

        /// <summary>
        /// Executes VM instruction "BlockEnd" for a single parameter.
        /// </summary>
        public override void execute(render.State state, int p1, int p2) {

            if (state.exec == 0) {
                render.BuildState buildState = (render.BuildState)state;

                // BlockEnd must close the node a block opened, which has type 9; anything else on
                // top of the stack means the nesting is broken, and the build fails before the
                // wrong node is popped.
                if (buildState.CurrentNode.Type != 9) {
                    throw new com.prirevia.mobile.common.CMException(com.prirevia.mobile.common.CMErrors.VM_BAD_PROGRAM, "mismatched block end");
                }
                buildState.popCurrentNode(0);
            }
        }
    }
}
