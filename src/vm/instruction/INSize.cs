namespace com.prirevia.mobile.vm.instruction
{
    /// <summary>
    /// Gives the current node the width p1 and the height p2, in report pixels.
    /// </summary>
    public class INSize : INBase {

        public INSize() : base(VM.INT_SIZE, Grammar.MNEMONIC_SIZE) {
        }

        public override void execute(render.State state, int p1, int p2) {
            switch (state.exec) {
                case 1:
                case 2:
                case 3:
                case 11:
                    render.RenderState renderState = (render.RenderState)state;
                    renderState.setSize(p1, p2);
                    break;
            }
        }
    }
}
