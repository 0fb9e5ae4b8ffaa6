/*
 * Works only during the build pass (exec 0). It treats p1 as a bit mask and, for each of its seven
 * low bits that is set, clears one style flag on the current node, passing false each time.
 * Example: p1 = 5 sets bits 1 and 4, so flags 16 and 4096 are cleared; bits above 64 are ignored.
 */
using com.prirevia.mobile.vm.node;

namespace com.prirevia.mobile.vm.instruction
{

    /// <summary>
    /// This class represents VM instruction "ClearStyle".
    /// </summary>
    public class INClearStyle : INBase {

        /// <summary>
        /// Creates a new <code>INClearStyle</code>
        /// </summary>
        public INClearStyle() : base(93, "ClearStyle") {
        }

        /// <summary>
        /// Executes VM instruction "ClearStyle" for a single parameter.
        /// </summary>
        public override void execute(render.State state, int p1, int p2) {

            // All other exec passes leave the node untouched.
            if (state.exec == 0) {

                Node node = state.CurrentNode;

                if ((p1 & 1) != 0) {
                    node.clearStyle(16, false);
                }

                if ((p1 & 2) != 0) {
                    node.clearStyle(8, false);
                }

                if ((p1 & 4) != 0) {
                    node.clearStyle(4096, false);
                }

                if ((p1 & 8) != 0) {
                    node.clearStyle(262144, false);
                }

                if ((p1 & 16) != 0) {
                    node.clearStyle(8388608, false);
                }

                if ((p1 & 32) != 0) {
                    node.clearStyle(16777216, false);
                }

                if ((p1 & 64) != 0) {
                    node.clearStyle(33554432, false);
                }
            }
        }
    }
}
