/*
 * Sets the render state's current text color from the first parameter during paint, debug and zoom
 * execution; every other phase leaves state unchanged.
 */
using com.prirevia.mobile.vm.render;

namespace com.prirevia.mobile.vm.instruction
{
    public class INTextColor : INBase
    {
        public INTextColor() : base(VM.INT_TEXT_COLOR, "TextColor")
        {
        }

        public override void execute(State state, int p1, int p2)
        {
            switch (state.exec)
            {
            case State.EXEC_PAINT:
            case State.EXEC_DEBUG:
            case State.EXEC_ZOOM:
                {
                    RenderState paintState = (RenderState)state;
                    paintState.TextColor = p1;
                    break;
                }

            // Execution value 2 is matched only to do nothing, the same as an unmatched value.
            case 2:
                break;
            }
        }
    }
}
