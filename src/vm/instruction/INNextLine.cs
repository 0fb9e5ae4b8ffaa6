namespace com.prirevia.mobile.vm.instruction
{

    /// <summary>
    /// This class represents VM instruction "NextLine".
    /// </summary>
    public class INNextLine : INBase {

        /// <summary>
        /// Creates a new <code>INNextLine</code>
        /// </summary>
        public INNextLine() : base(68, "NextLine") {
        }

        /// <summary>
        /// Executes VM instruction "NextLine" for a single parameter.
        /// </summary>
        public override void execute(render.State state, int p1, int p2) {

            // The cast assumes that only a BuildState runs with exec 0.
            if (state.exec == 0) {
                // Any other state type at this point would throw an InvalidCastException.
                render.BuildState buildState = (render.BuildState)state;
                buildState.onBuildNextLine();
            }
        }

    }

}
