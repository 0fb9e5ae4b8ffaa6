/*
 * Lays out a node's children in a single row or column. A container first lays out every child at
 * the origin to learn its size, then sizes itself from those sizes. It then places each child in
 * turn along the stacking axis and aligns it on the other axis. The orientation flag is the only
 * state, so one shared instance per orientation can serve every node.
 */
using System;
using com.prirevia.mobile.vm.node;
using com.prirevia.mobile.vm.render;

namespace com.prirevia.mobile.vm.layout
{
   public class StackLayout : ILayout
   {
      /// <summary>
      /// Shared instances handed out by horizontalInstance and verticalInstance, each created on
      /// first request.
      /// </summary>
      private static StackLayout horizontalSingleton;
      private static StackLayout verticalSingleton;

      private bool isVertical;

      public static StackLayout horizontalInstance()
      {
         if (horizontalSingleton == null) horizontalSingleton = new StackLayout(false);
         return horizontalSingleton;
      }

      public static StackLayout verticalInstance()
      {
         if (verticalSingleton == null) verticalSingleton = new StackLayout(true);
         return verticalSingleton;
      }

      public StackLayout(bool isVertical)
      {
         this.isVertical = isVertical;
      }

      public virtual void layout(Node node, RenderState state, int x, int y)
      {
         int nChildren = node.ChildCount;
         int margin = node.Margin;

         // A leaf takes its preferred size and is offset by its margin. Unlike a container, its
         // size is not padded by twice the margin.
         if (nChildren == 0)
         {
            int width = node.getPreferredSize(state).x;
            int height = node.getPreferredSize(state).y;
            node.setLayout(margin + x, margin + y, width, height, state);
         }
         else
         {
            int width = 0;
            int height = 0;

            // layout and size the children
            for (int i = 0; i < nChildren; i++)
            {
               Node child = node.getChild(i);
               // Laying out at (0,0) only fills in each child's LayoutRect size. The final
               // positions are set by setLayout in the placement loop below.
               child.layout(state, 0, 0);
            }

            // size this node
            for (int i = 0; i < nChildren; i++)
            {
               Node child = node.getChild(i);
               if (isVertical)
               {
                  width = System.Math.Max(width, child.LayoutRect.cx);
                  height += child.LayoutRect.cy;
                  // Each child's own margin is the gap before it, so the first child's margin is
                  // not counted. Example, vertical: children 40x10 and 60x20 with margins 3 and 5
                  // give width 60 and height 10 + 20 + 5 = 35. A node margin of 2 then makes the
                  // node 64x39.
                  if (i != 0)
                  {
                     height += child.Margin;
                  }
               }
               else
               {
                  width += child.LayoutRect.cx;
                  height = System.Math.Max(height, child.LayoutRect.cy);
                  if (i != 0)
                  {
                     width += child.Margin;
                  }
               }

            }

            // set this node's layout
            node.setLayout(margin + x, margin + y, width + 2 * margin, height + 2 * margin, state);

            // adjust children to be within this node before positioning them
            x += margin;
            // Shifting x and y by the node's margin places the first child inside the padding.
            y += margin;


            // move children
            for (int i = 0; i < nChildren; i++)
            {
               Node child = node.getChild(i);
               if (i != 0)
               {
                  if (isVertical)
                     y += child.Margin;
                  else
                     x += child.Margin;
               }

               int childrenX = 0;
               int childrenY = 0;
               int childrenW = child.LayoutRect.cx;
               int childrenH = child.LayoutRect.cy;

               // Alignment applies only across the stacking axis, and an alignment value not
               // matched by the cases leaves the offset at 0. In the example above, a centered
               // 40-wide child gets (60 - 40) / 2 = 10.
               if (isVertical)
               {
                  switch (child.HorizontalAlign)
                  {
                     case Node.HORIZONTALALIGN_LEFT:
                        childrenX = 0;
                        break;
                     case Node.HORIZONTALALIGN_CENTER:
                        childrenX = (width - childrenW) / 2;
                        break;
                     case Node.HORIZONTALALIGN_RIGHT:
                        childrenX = width - childrenW;
                        break;

                  }
               }
               else
               {
                  switch (child.VerticalAlign)
                  {
                     case Node.VERTICALALIGN_TOP:
                        childrenY = 0;
                        break;
                     case Node.VERTICALALIGN_CENTER:
                        childrenY = (height - childrenH) / 2;
                        break;
                     case Node.VERTICALALIGN_BOTTOM:
                        childrenY = height - childrenH;
                        break;
                  }
               }

               child.setLayout(x + childrenX, y + childrenY, childrenW, childrenH, state);

               // Advancing by the child's size here, plus the next child's margin at the top of
               // the loop, reproduces the spacing summed while sizing the node.
               if (isVertical)
               {
                  y += childrenH;
               }
               else
               {
                  x += childrenW;
               }
            }
         }
      }

      public virtual void onLayoutEnd(Node node, RenderState state, int x, int y)
      {
      }

      public virtual int layoutType()
      {
         return ILayout_Fields.LAYOUTTYPE_STACK;
      }
   }
}
