namespace com.prirevia.mobile.vm.instruction
{
    /// <summary>
    /// Sets the font style flags (VM.FONT_*) from p1 in the size, layout and paint passes.
    /// </summary>
    public class INFont : INBase {

        public INFont() : base(VM.INT_FONT, Grammar.MNEMONIC_FONT) {
        }

        public override void execute(render.State state, int p1, int p2) {
            switch (state.exec) {
                case 1:
                case 2:
                case 3:
                case 11:
                    render.RenderState renderState = (render.RenderState)state;
                    renderState.Font = p1;
                    break;
            }
        }
    }
}
