namespace com.prirevia.mobile.vm.instruction
{
    /// <summary>
    /// This class represents VM instruction "BorderVerticalColor".
    /// </summary>
    public class INBorderVerticalColor : INBase {

        /// <summary>
        /// Creates a new <code>INBorderVerticalColor</code>
        /// </summary>
        public INBorderVerticalColor()
            : base(129, "BorderVerticalColor")
        {

        }

        /// <summary>
        /// Executes VM instruction "BorderVerticalColor" for a single parameter.
        /// </summary>
        public override void execute(render.State state, int p1, int p2) {

            // Only render states 1, 3 and 11 apply border colours; state 2 and all other states
            // ignore this instruction.
            switch (state.exec) {
                case 1:
                case 3:
                case 11: {
                        render.RenderState renderState = (render.RenderState)state;

                        // The value 300 means leave this side unchanged. p1 sets border index 0
                        // and p2 sets border index 2, so either side can be updated on its own.
                        if (p1 != 300) {
                            renderState.setBorderColor(0, p1);
                        }
                        if (p2 != 300) {
                            renderState.setBorderColor(2, p2);
                        }
                        break;
                    }

                case 2:
                default:
                    break;
            }
        }

    }

}
