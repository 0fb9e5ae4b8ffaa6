using com.prirevia.mobile.vm.node;

namespace com.prirevia.mobile.vm.instruction
{

    /// <summary>
    /// This class represents VM instruction "SetStyle".
    /// </summary>
    public class INSetStyle : INBase {

        /// <summary>
        /// Creates a new <code>INSetStyle</code>
        /// </summary>
        public INSetStyle() : base(92, "SetStyle") {
        }

        /// <summary>
        /// Executes VM instruction "SetStyle" for a single parameter.
        /// </summary>
        public override void execute(render.State state, int p1, int p2) {

            // Each bit of p1 sets one style group on the current node, the bits of ClearStyle.
            if (state.exec == 0) {

                Node node = state.CurrentNode;

                if ((p1 & 1) != 0) {
                    node.setStyle(16, false);
                }

                if ((p1 & 2) != 0) {
                    node.setStyle(8, false);
                }

                if ((p1 & 4) != 0) {
                    node.setStyle(4096, false);
                }

                if ((p1 & 8) != 0) {
                    node.setStyle(262144, false);
                }

                if ((p1 & 16) != 0) {
                    node.setStyle(8388608, false);
                }

                if ((p1 & 32) != 0) {
                    node.setStyle(16777216, false);
                }

                if ((p1 & 64) != 0) {
                    node.setStyle(33554432, false);
                }
            }
        }
    }
}
