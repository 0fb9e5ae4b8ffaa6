/*
 * At build time, creates an image node for the number in p1 and pushes it into the build tree. It
 * then updates the styles of the surrounding nodes and pops back again. Other exec modes leave the
 * instruction without effect.
 */
namespace com.prirevia.mobile.vm.instruction {
    using com.prirevia.mobile.vm;
    using com.prirevia.mobile.vm.render;
    using com.prirevia.mobile.vm.node;

    /// <summary> INImage</summary>
    public class INImage : INBase {

        /// <summary> constructor</summary>
        public INImage() : base(VM.INT_IMAGE, "Image") {
        }

        /// <summary> execute</summary>
        public override void execute(State state, int p1, int p2) {
            switch(state.exec) {
            case EXEC_BUILD:

                BuildState buildState = (BuildState)state;

                ImageNode imageNode = new ImageNode(p1);
                // After this push the image is the current node, so the two style calls below work
                // relative to the image.
                buildState.pushBuildNode(imageNode, false);
                // The ancestor call is made before the parent call, and both run before the pop
                // while the image is still current.
                Node.setStyle_AllAncestors(state.CurrentNode, Node_Fields.STYLE_MARKER, false);
                Node.setStyle_Parent(buildState.CurrentNode, Node_Fields.STYLE_IMAGE, false);
                buildState.popCurrentNode(0);

                break;
            }
        }
    }
}
