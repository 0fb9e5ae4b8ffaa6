/*
 * Sets the colours of all four borders from p1 in exec modes 1, 3 and 11, where the state is a
 * RenderState and mode 3 is its paint pass; all other modes ignore it.
 */
namespace com.prirevia.mobile.vm.instruction
{
    /// <summary>
    /// Sets the colour of all four borders from p1; 300 leaves them unchanged.
    /// </summary>
    public class INBorderColor : INBase {

        public INBorderColor() : base(VM.INT_BORDER_COLOR, Grammar.MNEMONIC_BORDER_COLOR) {
        }

        public override void execute(render.State state, int p1, int p2) {
            switch (state.exec) {
                case 1:
                case 3:
                case 11:
                    render.RenderState renderState = (render.RenderState)state;
                    // The colours set here last only while the current node is pushed: popping it
                    // restores the copy RenderState saved when the node was pushed.
                    if (p1 != VM.UNSET_COLOR) {
                        for (int i = 0; i < renderState.BorderColors.Length; i++) {
                            renderState.setBorderColor(i, p1);
                        }
                    }
                    break;
            }
        }
    }
}
