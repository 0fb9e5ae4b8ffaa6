/*
 * During the build pass (exec 0), sets the freeze values of the current table node from p1 and p2.
 * It first requires that node to be of type 2 and raises any negative value to 0.
 */
using com.prirevia.mobile.vm.node;

namespace com.prirevia.mobile.vm.instruction
{
    public class INTableFreeze : INBase
    {
        /// <summary>
        /// Creates a new <code>INTableFreeze</code>
        /// </summary>
        public INTableFreeze()
            : base(82, "TableFreeze")
        {
        }

        /// <summary>
        /// Executes VM instruction "TableFreeze" with parameters "p1" and "p2".
        /// </summary>
        public override void execute(render.State state, int p1, int p2)
        {
            if (state.exec == 0) {

                if (state.CurrentNode.Type != 2) {
                    throw new com.prirevia.mobile.common.CMException(com.prirevia.mobile.common.CMErrors.VM_BAD_PROGRAM, "TableFreeze not in table scope");
                }

                TableNode tableNode = (TableNode)state.CurrentNode;

                // Example: p1 = -2 and p2 = 3 give setFreeze(0, 3).
                p1 = System.Math.Max(p1, 0);
                p2 = System.Math.Max(p2, 0);

                tableNode.setFreeze(p1, p2);
            }
        }
    }
}
