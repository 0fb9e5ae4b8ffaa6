namespace com.prirevia.mobile.vm.node {
    using com.prirevia.mobile.vm;
    using com.prirevia.mobile.vm.render;

    /// <summary> DefaultNodeVisibility</summary>
    public class DefaultNodeVisibility : INodeVisibility {
        
        // singleton instance
        private static INodeVisibility instance_Renamed_Field = null;

        // ---------------------------------------------------------------------
        // Factory
        // ---------------------------------------------------------------------
        
        /// <summary> instance</summary>
        public static INodeVisibility instance() {
            if(instance_Renamed_Field == null) {
                instance_Renamed_Field = new DefaultNodeVisibility();
            }
            return instance_Renamed_Field;
        }
        
        // ---------------------------------------------------------------------
        // INodeVisibility implementation
        // ---------------------------------------------------------------------

        /// <summary> getVisibleSides</summary>
        public virtual int getVisibleSides(Node node) {
            
            // get the viewport and node rects
            VMRect vpRect = node.getScene().Viewport.ViewportRect;
            VMRect nRect = node.getAbsoluteRect();
            
            // build a mask
            int mask = 0;
            // Each side is tested by projecting onto the viewport's other axis: e.g. TOP means the
            // node's left x lies within the viewport's horizontal span, compared at the viewport's
            // own y.
            if(vpRect.pointInRect(nRect.x, vpRect.y)) 
                mask |= (int)ViewportVisible_Fields.TOP;
            if(vpRect.pointInRect(vpRect.x, nRect.y)) 
                mask |= (int)ViewportVisible_Fields.LEFT;
            // Right and bottom use the last inside pixel, x + cx - 1, so a node ending exactly at
            // the viewport edge still counts.
            if(vpRect.pointInRect(nRect.x + nRect.cx - 1, vpRect.y)) 
                mask |= (int)ViewportVisible_Fields.RIGHT;
            if(vpRect.pointInRect(vpRect.x, nRect.y + nRect.cy - 1)) 
                mask |= (int)ViewportVisible_Fields.BOTTOM;
            return mask;
        }
        
        /// <summary> ensureNodeVisible</summary>
        public virtual bool ensureNodeVisible(Node node, bool fullyVisible, int dir, bool allowSnap) {
            bool changed = false;
            
            // get the visible sides
            int mask = getVisibleSides(node);

            // need to able to see it (semi or all)?
            bool forceVisible;
            // Only the exact all-four mask counts as fully visible; any other nonzero mask is
            // partial.
            switch(mask)
            {
            case (int)ViewportVisible_Fields.NONE:
                
                // nothing is visible
                forceVisible = true;
                break;
            
            case ((int)ViewportVisible_Fields.TOP |
                  (int)ViewportVisible_Fields.BOTTOM |
                  (int)ViewportVisible_Fields.LEFT |
                  (int)ViewportVisible_Fields.RIGHT):

                // it's all visible
                forceVisible = false;
                break;

            default:

                // partly visible, force only if it must be fully visible
                forceVisible = fullyVisible;
                break;
            }

            // force visible?
            if(forceVisible) {

                // ensure the parent is visible, but don't snap
                if(node.Parent != null) {
                    // Ancestors are scrolled in first, and only as far as being partly visible,
                    // before the node's own rect is brought in.
                    if(ensureNodeVisible(node.Parent, false, dir, allowSnap)) {
                        changed = true;
                    }
                }
                
                // get the absolute rect
                VMRect nRect = node.getAbsoluteRect();

                // ensure the rect is visible with the appropriate snap
                if(node.getScene().Viewport.ensureRectVisible(nRect, dir, allowSnap)) {
                    changed = true;
                }
            }
            
            return changed;
        }

        /// <summary> isVisible</summary>
        public virtual bool isVisible(Node node, RenderState state) {

            // get the viewport and node rects
            VMRect vpRect = node.getScene().Viewport.ViewportRect;
            VMRect nRect = node.getAbsoluteRect(state);
            
            // containment ok?
            if(nRect.x > (vpRect.x + vpRect.cx)) {
                return false;
            }
            if(nRect.y > (vpRect.y + vpRect.cy)) {
                return false;
            }
            if((nRect.x + nRect.cx) < vpRect.x) {
                return false;
            }
            if((nRect.y + nRect.cy) < vpRect.y) {
                return false;
            }
            return true;
        }
    }
}
