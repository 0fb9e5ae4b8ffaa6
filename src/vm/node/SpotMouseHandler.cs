using System;
using System.Collections;
using com.prirevia.mobile.common;
using com.prirevia.mobile.vm.node;

namespace com.prirevia.mobile.vm.node
{
    /// <summary>Mouse handler of spot charts: a click selects the closest spot</summary>
    public class SpotMouseHandler : DefaultMouseHandler
    {
        /// <summary>The class which defines the logger</summary>
        /// 
        private static readonly System.Type CLASS;

        public SpotMouseHandler(VMScene scene)
            : base(scene)
        {
        }

        public override void sendMouse(int mouse, int x, int y)
        {
            // no tooltips on a spot chart - way too many tooltips

            if (mouse == MouseConstants.VM_MOUSE_UP && scene.Type != VMScene.TYPE_NULL)
            {
                isMouseDown = false;

                int dx = System.Math.Abs(mouseDownX - x);
                int dy = System.Math.Abs(mouseDownY - y);
                bool isClick = (dx <= CLICK_HYSTERESIS && dy <= CLICK_HYSTERESIS) ? true : false;

                // A left button UP event also means selecting what the mouse
                // currently is over, if it is not a scroll.

                if (isClick)
                {
                    x = scene.Viewport.physicalToLogicalX(x);
                    y = scene.Viewport.physicalToLogicalY(y);

                    // Picks the nearest node anywhere, so a click always selects a spot if one
                    // exists.
                    Node node = findClosestNode(scene.Selection.getSelectable(), x, y);
                    if (node != null)
                    {
                        scene.Selection.select(node);
                        scene.Tooltip = node.Label;
                        if (scene.Host != null)
                            scene.Host.onSceneInvalidateRect(scene, null);
                    }
                }
            }
            else
            {
                // process the event normally
                base.sendMouse(mouse, x, y);
            }
        }

        private static Node findClosestNode(System.Collections.ArrayList selectable, int x, int y)
        {
            CMPoint mousePT = new CMPoint(x, y);
            CMPoint testPt = new CMPoint();
            double distance = -1;
            Node closestNode = null;
            for (int i = 0; i < selectable.Count; i++)
            {
                Node node = (Node)selectable[i];
                if (node != null && node.Type != VMNodeType.ITERATOR)
                {
                    // get x and y from the node position
                    testPt.x = node.getAbsoluteRect().x;
                    testPt.y = node.getAbsoluteRect().y;
                    // do the comparision
                    double dist = CMMathHelper.distance(mousePT, testPt);
                    // A negative distance marks that no node has been measured yet; on a tie the
                    // first node found is kept.
                    if ((distance < 0) || ((distance >= 0) && (dist < distance)))
                    {
                        distance = dist;
                        closestNode = node;
                    }
                }
            }
            return closestNode;
        }

        static SpotMouseHandler()
        {
            {
                CLASS = typeof(SpotMouseHandler);
            }
        }
    }
}
