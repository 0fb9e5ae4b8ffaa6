using System;
namespace com.prirevia.mobile.vm.layout
{
	
	/// <summary>
	/// Places a node's children in rows that wrap at the node's maximum width. Absolutely
	/// positioned children are kept out of the flow and only widen or heighten the extent.
	/// </summary>
	public class FlowLayout : ILayout
	{
		// ///////////////////////////////////////////////////////////////
		//
		// INIT METHODS
		//
		// ///////////////////////////////////////////////////////////////
		private static FlowLayout singleton;
		
		/// <summary>
		/// One shared instance; each layout call keeps its state in locals and NodeRow objects.
		/// </summary>
		public static FlowLayout instance()
		{
			if (singleton == null)
			{
				singleton = new FlowLayout();
			}
			return singleton;
		}
		
		// Position each of the children of this node by exhaustive comparison.  We should
		// probably use some alternative technique that maintains a dynamically constructed
		// index set of free and non-free space, but that technique would certainly be
		// more complex here.
		public virtual void  layout(Node node, com.prirevia.mobile.vm.render.RenderState state, int x, int y)
		{
			int margin = node.Margin;
			
			// Leaf case
			if (node.ChildCount == 0)
			{
				VMPoint nodesize = node.getPreferredSize(state);
				node.setLayout(margin + x, margin + y, nodesize.x, nodesize.y, state);
			}
			
			else
			{
				// keep track of the max width and height of the children
				VMPoint maxsize = new VMPoint(node.getPreferredSize(state).x, node.getPreferredSize(state).y);
				
				// build up a collection of rows to wrap the nodes into
				System.Collections.ArrayList nodeRows = buildRows(node, state);
				
				// reset node rows so that they measure from the 0,0 origin
				VMPoint maxRowSize = new VMPoint();
				flowRows(node, nodeRows, maxRowSize, state);
				
				// now flow the absolute positioned nodes
				// and calculate the max size of those nodes
				flowAbsolutePositionedNodes(node, state, x, y, (NodeRow) nodeRows[0], maxRowSize);
				
				// With a known width, or when laying out to the viewport, content can only enlarge
				// the preferred size; otherwise the size follows the content exactly.
				if (state.LayoutToViewport || state.getWidth(node) > 0)
				{
					if (maxRowSize.x > node.getPreferredSize(state).x)
					{
						// The row size, which is computed during the flowing of the
						// nodes into a free-form box, is smaller in width than the preferred
						// width, meaning that that nodes will be left-justified within
						// the container.
						maxsize.x = maxRowSize.x;
					}
					if (maxRowSize.y > node.getPreferredSize(state).y)
					{
						// Ditto for height.
						maxsize.y = maxRowSize.y;
					}
				}
				else
				{
					// If this is an intrinsically sized container, don't let the font paragraph
					// shrink within it.
					maxsize.x = maxRowSize.x;
					maxsize.y = maxRowSize.y;
				}
				
				// Center or right justify rows if they have been marked as center or right aligned
				horizontallyAlignRows(node, nodeRows, maxsize.x, maxsize.y, state);
				
				// Set the layout of this node, and not its children, because they
				// are laid out individually.  The horizontal size is set to the
				// original preferred width, but the vertical size is set to the
				// max vertical size of the children.
				node.setLayout(margin + x, margin + y, maxsize.x, maxRowSize.y, state);
				
				node.TempLayoutCx = maxsize.x;
			}
		}
		
		
		// Takes the children of the node passed in and 
		// builds NodeRow objects for and adds them to a
		// collection owned by the node.
		// NodeRow objects will be based on the span flags
		// that those children have set and are expected 
		// to be in node order 
		private System.Collections.ArrayList buildRows(Node node, com.prirevia.mobile.vm.render.RenderState renderState)
		{
			System.Collections.ArrayList nodeRows = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(10));
			
			// first column for absolute positioned objects
			// later the objects will actually be moved to align with this column
			// ans so that it doesn't become part of the rest of the flow
			NodeRow currentRow = new NodeRow(this);
			nodeRows.Add(currentRow);
			
			// reinitalize current row for flow objects
			currentRow = new NodeRow(this);
			
			bool breakFlow = false;
			for (int i = 0; i < node.ChildCount; i++)
			{
				Node childNode = node.getChild(i);
				
				// layout the child nodes first so we can get at their sizes later
				// this is important for tables and flashing
				// don't layout graphs, they can now handle it on their own
				// layout from 0,0 (relative to parent)
				childNode.layout(renderState, 0, 0);
				
				if (childNode.checkStyle(1048576))
				{
					// for absolute positioned objects use the node rows
					// list
					NodeRow absoluteRow = (NodeRow) nodeRows[0];
					absoluteRow.addNode(childNode);
				}
				else
				{
					// start a new row by creating a new NodeRow object if
					// the flow has been broken by style flags and the
					// current rows has enough data in it to form a node.
					bool startNewRow = false;
					// No row is started while the current one is empty. For children A, B
					// (524288), C the rows are [A], [B], [C]: B starts a row, and its flag forces
					// C onto the next.
					if ((currentRow.nodes != null))
					{
						if ((breakFlow || childNode.checkStyle(524288)))
						{
							startNewRow = true;
						}
						if (childNode.checkStyle(2097152))
						{
							startNewRow = true;
						}
					}
					if (startNewRow)
					{
						nodeRows.Add(currentRow);
						// The second argument is not used.
						currentRow = new NodeRow(this, 0);
					}
					
					// add child to the node row as part of the current flow
					currentRow.addNode(childNode);
					breakFlow = childNode.checkStyle(524288);
				}
			}
			// The last row is added only if it has children, so a node with only absolute children
			// has just slot 0.
			if (currentRow.size() > 0)
			{
				nodeRows.Add(currentRow);
			}
			
			// save some memory by disposing of the over-sized array list
			nodeRows.TrimToSize();
			
			return nodeRows;
		}
		
		// Flow the collection of NodeRow objects
		private void  flowRows(Node node, System.Collections.ArrayList nodeRows, VMPoint size, com.prirevia.mobile.vm.render.RenderState state)
		{
			// container that knows how to flow nodes within a free-form area
			bool wide;
			int width;
			// A maximum width of 0 means no limit, so each row stays on one line.
			if (node.getMaxSize(state).x == 0)
			{
				wide = true; // this node's width is not constrained, so fit all content in one line
				width = 0;
			}
			else
			{
				wide = false; // this node's width constrained, so wrap lines when at max width
				width = node.getMaxSize(state).x;
			}
			com.prirevia.mobile.common.FlowContainer container = new com.prirevia.mobile.common.FlowContainer(0, wide, true, 0, 0, width, 0);
			
			// row loop, skip first element because it is for the absolute positioned
			for (int i = 1; i < nodeRows.Count; i++)
			{
				NodeRow row = (NodeRow) nodeRows[i];
				for (int index = 0; index < row.size(); index++)
				{
					Node child = row.getNode(index);
					if (child != null)
					{
						// Get the child's preferred width
						int margin = state.getWidth(node) > 0 ? 0 : child.Margin / 2;
						
						// Get the child's preferred width
						int childWidth  = child.LayoutRect.cx + 2 * margin;
						int childHeight = child.LayoutRect.cy + 2 * margin;
						
						VMPoint nodePosition = container.insertObject(childWidth, childHeight);
						child.setLayout(nodePosition.x + margin, nodePosition.y + margin, childWidth - 2*margin, childHeight - 2*margin, state);
					}
				}
				// Every NodeRow ends with a forced line break, so rows never share a line.
				container.insertNextLine();
			}
			
			// take the row's size from the container's maximum size
			VMPoint extent = container.Extent;
			// The size only grows, so results from earlier passes are kept.
			size.x = System.Math.Max(size.x, extent.x);
			size.y = System.Math.Max(size.y, extent.y);
		}
		
		// Flow the collection of NodeRow objects
		private void  flowAbsolutePositionedNodes(Node node, com.prirevia.mobile.vm.render.RenderState renderState, int x, int y, NodeRow row, VMPoint size)
		{
			// when the column index list is null it is not set, position aboslute
			// open container to flow the absolute positioned nodes that accumulate in 
			// the children list
			com.prirevia.mobile.common.FlowContainer container = new com.prirevia.mobile.common.FlowContainer(0, true, true, 0, 0, size.x, size.y);
			
			for (int index = 0; index < row.size(); index++)
			{
				Node child = row.getNode(index);
				
				if (child != null)
				{
					// place the child node where it was specified to be absoltute positioned
					container.insertObjectAtPosition(child.LayoutRect.x, child.LayoutRect.y, child.LayoutRect.cx, child.LayoutRect.cy);
				}
			}
			
			VMPoint extent = container.Extent;
			size.x = System.Math.Max(size.x, extent.x);
			size.y = System.Math.Max(size.y, extent.y);
		}
		
		// Justify rows - set to the width of the parent
		private void  horizontallyAlignRows(Node node, System.Collections.ArrayList nodeRows, int parentCX, int parentCY, com.prirevia.mobile.vm.render.RenderState state)
		{
			// Row 0 holds the absolute children, which are never realigned.
			for (int rowIndex = 1; rowIndex < nodeRows.Count; rowIndex++)
			{
				NodeRow nodeRow = (NodeRow) nodeRows[rowIndex];
				
				int start = 0;
				int limit = nodeRow.size();
				
				// move the node from start until limit horizontally to align them to their HORIZONTAL_ALIGN
				// setting
				horizontallyAlignRow(node, parentCX, nodeRow, start, limit, state);
			}
		}
		
		// Move a subset of a set nodes to align horizontally
		private void  horizontallyAlignRow(Node node, int parentCX, NodeRow children, int start, int limit, com.prirevia.mobile.vm.render.RenderState state)
		{
			int sum = 0;
			int alignment = 0;
			// The width sum includes each child's margin, and the last nonzero HorizontalAlign in
			// the row wins.
			for (int i = start; i < limit; i ++)
			{
				sum += children.getNode(i).LayoutRect.cx + children.getNode(i).Margin;
				if (children.getNode(i).HorizontalAlign != 0)
				{
					alignment = children.getNode(i).HorizontalAlign;
				}
			}
			
			// bug fix #200164
			// make sure that the sum is greater than 0 preventing
			// the system from making the following calculation 
			// if the sum is 0 because all of the nodes inside the block
			// are 0 width.
			if (sum <= 0)
			{
				return ;
			}
			
			int offset = 0;
			switch (alignment)
			{
				
				// 2 shifts by half the free space and 1 by all of it. For example, parentCX 100
				// and sum 60 give 20 and 40.
				case 2: 
					offset = (parentCX - sum) / 2;
					break;
				
				
				case 1: 
					offset = (parentCX - sum);
					break;
				}
			
			if (offset == 0)
			{
				return ;
			}
			
			// if offset is non zero, then move all the children 
			// from start to limit offset amount to the single side
			for (int i = start; i < limit; i ++)
			{
				VMRect childRect = children.getNode(i).LayoutRect;
				int newX = childRect.x + offset;
				// Stops at the first child that would move left of 0; children already moved keep
				// their new positions.
				if (newX < 0)
				{
					return ;
				}
				children.getNode(i).setLayout(newX, childRect.y, childRect.cx, childRect.cy, state);
			}
		}
		
		
		public virtual void  onLayoutEnd(Node node, com.prirevia.mobile.vm.render.RenderState state, int x, int y)
		{
		}
		
		public virtual int layoutType()
		{
			return ILayout_Fields.LAYOUTTYPE_FLOW;
		}
		
		public FlowLayout()
		{
		}
		private class NodeRow
		{
			private void  InitBlock(FlowLayout enclosingInstance)
			{
				this.enclosingInstance = enclosingInstance;
			}
			private FlowLayout enclosingInstance;
			public FlowLayout Enclosing_Instance
			{
				get
				{
					return enclosingInstance;
				}
				
			}
			
			public System.Collections.ArrayList nodes;
			public VMPoint rowSize;
			
			public NodeRow(FlowLayout enclosingInstance)
			{
				InitBlock(enclosingInstance);
				rowSize = new VMPoint(0, 0);
			}
			public NodeRow(FlowLayout enclosingInstance, int ny)
			{
				InitBlock(enclosingInstance);

				rowSize = new VMPoint(0, 0);
			}

			// number of nodes in this row
			public virtual void  addNode(Node node)
			{
				// nodes is null until the first child is added, so size() returns 0 and buildRows
				// reads null as an empty row.
				if (nodes == null)
				{
					nodes = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(10));
				}
				nodes.Add(node);
				VMRect rect = node.LayoutRect;
				// Width adds up across the row and height keeps the tallest child.
				rowSize.x = rowSize.x + rect.cx;
				rowSize.y = System.Math.Max(rowSize.y, rect.cy);
			}
			public virtual Node getNode(int nodePos)
			{
				// An out-of-range position returns null instead of throwing, which is why callers
				// check for null.
				try
				{
					return (Node) nodes[nodePos];
				}
				catch (System.Exception)
				{
					return null;
				}
			}
			public virtual int size()
			{
				if (nodes != null)
				{
					return nodes.Count;
				}
				return 0;
			}
		}
	}
}
