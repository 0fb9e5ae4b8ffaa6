namespace com.prirevia.mobile.vm.instruction
{
    /// <summary>
    /// Shows or suppresses the borders: p1 holds two bits per side (left, top, right, bottom from
    /// bit 0), VM.SHOW_BORDER or VM.SUPPRESS_BORDER; VM.UNSET_BORDER leaves the side unchanged.
    /// </summary>
    public class INBorderDisplay : INBase {

        public INBorderDisplay() : base(VM.INT_BORDER_DISPLAY, Grammar.MNEMONIC_BORDERDISPLAY) {
        }

        public override void execute(render.State state, int p1, int p2) {
            switch (state.exec) {
                case 1:
                case 3:
                case 11:
                    render.RenderState renderState = (render.RenderState)state;
                    for (int i = 0; i < renderState.getBorderDisplay().Length; i++) {
                        int display = (p1 >> (2 * i)) & 3;
                        if (display != VM.UNSET_BORDER) {
                            renderState.setBorderDisplay(i, display == VM.SHOW_BORDER);
                        }
                    }
                    break;
            }
        }
    }
}
