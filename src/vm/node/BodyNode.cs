/*
 * Body node built with the body node type and body style set. It always reports itself as full
 * width. When the render state requests layout to the viewport, it stretches its layout width to
 * the viewport's right edge and reports the viewport width as its preferred width. Cloning goes
 * through the copy constructor. Its log line is the base log line prefixed with the word body and
 * a separator.
 */
namespace com.prirevia.mobile.vm.node {

    using System;
    using System.Text;

    using com.prirevia.mobile.vm;
    using com.prirevia.mobile.vm.render;

    /// <summary> BodyNode</summary>
    public class BodyNode : Node {

        /// <summary> constructor</summary>
        public BodyNode() : base(NODETYPE_BODY, NODE_STYLES_BODY) {
        }
        
        /// <summary> copy constructor</summary>
        public BodyNode(BodyNode other) : base(other) {
        }

        /// <summary> cloneNode</summary>
        public override Node cloneNode() {
            return new BodyNode(this);
        }
        
        /// <summary> getLogLine</summary>
        public override String getLogLine(int format, VMRect clipRect, bool trimmed, RenderState state) {
            StringBuilder builder = new StringBuilder();

            builder.Append("body");
            if(format == VM.LOGTREEFORMAT_CSV) {
                // In CSV format the tag is followed by a double-quote character instead of the
                // space used by every other format.
                builder.Append(@"""");
            }
            else {
                builder.Append(" ");
            }
            builder.Append(base.getLogLine(format, clipRect, trimmed, state));
            return builder.ToString();
        }
        
        /// <summary> setLayout</summary>
        public override void setLayout(int x, int y, int cx, int cy, RenderState state) {
            
            // stretch to fill the viewport if relative layout
            if(state != null && state.LayoutToViewport) {
                // Only widens, never shrinks. Example: viewport width 320, x 20, cx 100 gives
                // max(300, 100) = 300, so the body reaches the right edge; a cx of 400 would be
                // kept.
                cx = Math.Max(getScene().Viewport.ViewportWidth - x, cx);
            }
            
            base.setLayout(x, y, cx, cy, state);
        }
        
        /// <summary> FullWidth</summary>
        public override bool FullWidth {
            get { return true; }
        }

        /// <summary> getPreferredSize</summary>
        public override VMPoint getPreferredSize(RenderState state) {
            
            // if full width body, use the viewport width as the preferred width
            int cx;
            // State must not be null here, because it is read without the check that setLayout
            // makes. The preferred height always comes from PreferredSizeY.
            if(state.LayoutToViewport) {
                cx = getScene().Viewport.ViewportWidth;
            }
            else {
                cx = PreferredSizeX;
            }
            int cy = PreferredSizeY;
            return new VMPoint(cx, cy);
        }
    }
}
