/*
 * Instruction that sets two border colors on the render state, one from each parameter, but only
 * when the state's exec mode is 1, 3 or 11.
 */
namespace com.prirevia.mobile.vm.instruction {
    public class INBorderHorizontalColor : INBase {
        public INBorderHorizontalColor() : base(128, "BorderHorizontalColor") {
        }
        
        public override void  execute(com.prirevia.mobile.vm.render.State state, int p1, int p2) {
            if (state.exec == 1 || state.exec == 3 || state.exec == 11) {
                com.prirevia.mobile.vm.render.RenderState renderState = (com.prirevia.mobile.vm.render.RenderState) state;
                
                // A parameter of 300 leaves that border's color unchanged.
                if (p1 != 300) {
                    renderState.setBorderColor(3, p1);
                }
                
                if (p2 != 300) {
                    renderState.setBorderColor(1, p2);
                }
            }
        }
    }
}
