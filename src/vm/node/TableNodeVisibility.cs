using System;
using com.prirevia.mobile.vm.render;

namespace com.prirevia.mobile.vm.node
{
    /// <summary>
    /// Visibility rules for cells and table parts, which are delegated to the TableScroller.
    /// </summary>
    public class TableNodeVisibility : INodeVisibility
    {
        private static readonly Type CLASS = typeof(TableNodeVisibility);

        private TableNode table;
        private TableScroller scroller;

        public TableNodeVisibility(TableNode table, TableScroller scroller)
        {
            this.table = table;
            this.scroller = scroller;
        }

        /*
         * Table visibility rules are (or should be):
         * 1- when scrolling, don't change the scroll direction unless user
         * explicitely change it, or a clear page scroll is needed
         * 2- when scrolling up, snap to top side so that partially visible bottom
         * parts are hidden, then go up to the top.
         * 3- same for other directions
         * 4- when a page change occurs, scroll to top or bottom, retaining horiz pos
         * 5- FP2- snap to closest node bound around scroll thresholds and minimum scroll distances
         */

        public virtual int getVisibleSides(Node node)
        {
            switch (node.Type)
            {
            case Node.NODE_CELL:
                return scroller.getCellVisibleSides((CellNode)node);

            case Node.NODE_TABLEPART:
                return scroller.getPartVisibleSides((TablePartNode)node);

            default:
                // Unexpected node types report no visible sides, so isVisible treats them as
                // hidden.
                if (VM.wouldLog(CLASS, VM.ERROR))
                {
                    VM.log(CLASS, VM.ERROR, "unexpected node type: " + node);
                }
                return 0;
            }
        }

        public virtual bool ensureNodeVisible(Node node, bool fullyVisible, int dir, bool allowSnap)
        {
            bool somethingScrolled = false; //returned : is there something to display (by a scroll?)
            // The table itself is brought into view first, only partly, before the cell or part
            // scrolls inside it; the viewport is adjusted last using the node's absolute rect.
            if (table.Visibility.ensureNodeVisible(table, false, dir, allowSnap))
            {
                somethingScrolled = true;
            }
            switch (node.Type)
            {
                case Node.NODE_CELL:
                    {
                        if (scroller.ensureCellVisible((CellNode)node, fullyVisible, dir, allowSnap))
                        {
                            somethingScrolled = true;
                        }
                        break;
                    }

                case Node.NODE_TABLEPART:
                    {
                        if (scroller.ensurePartVisible((TablePartNode)node, fullyVisible, dir, allowSnap))
                        {
                            somethingScrolled = true;
                        }
                        break;
                    }

                default:
                    if (VM.wouldLog(CLASS, VM.ERROR))
                    {
                        VM.log(CLASS, VM.ERROR, "unexpected node type: " + node);
                    }
                    break;
            }
            VMRect nodeAbsolute = node.getAbsoluteRect();
            if (node.getScene().Viewport.ensureRectVisible(nodeAbsolute, dir, allowSnap))
            {
                somethingScrolled = true;
            }
            // True if any of the three steps scrolled something.
            return somethingScrolled;
        }

        public virtual bool isVisible(Node node, RenderState state)
        {
            int visibleSides = getVisibleSides(node);
            // Bits 1, 2, 4 and 8 stand for the four sides. A node counts as visible if any one
            // side is visible, so this is the same as (visibleSides & 15) != 0.
            if ((visibleSides & 1) == 0 && (visibleSides & 2) == 0 && (visibleSides & 4) == 0 && (visibleSides & 8) == 0)
            {
                return false;
            }
            return true;
        }
    }
}
