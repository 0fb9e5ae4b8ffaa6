namespace com.prirevia.mobile.vm.node
{

	using VM = com.prirevia.mobile.vm.VM;
	using RenderState = com.prirevia.mobile.vm.render.RenderState;

	/// <summary>
	/// A table scroller allows you to scroll a table in one or two dimensions
	/// A scroller is free to change the size and layout of the table's parts 
	/// Semantics:
	///  - scrolling starts when you freeze a columns and/or rows
	/// </summary>
	public class TableScroller
	{
		private static readonly System.Type CLASS = typeof(TableScroller);
	  
		public virtual bool Scrolling
		{
			get
			{
				// True only after initializeScrolling has succeeded.
				return !(mainViewport == null);
			}
		}

		public virtual VMViewport Viewport
		{
			get
			{
				return mainViewport;
			}
		}

	  public TableScroller(TableNode table)
	  {

			this.table = table;
	  }
	  
	  public virtual bool initializeScrolling()
	  {
			// Reset first so that any early return leaves Scrolling false.
			topLeftSize = null;
			mainViewport = null;
			// don't try and scroll something that doesn't have parts/rows/columns to scroll through
			if (table.TopPart == null && table.LeftPart == null)
			{
				return false;
			}

			// don't try and scroll something that isn't selectable(no row/column headers)
			bool selectable = false;
			if (table.MainPart.ChildCount > 0 && table.getScene().Selection.isSelectable(table.MainPart.getChild(0))) // the child of the main is either a row or column
			{
				selectable = true;
			}
			if (!selectable)
			{
				return false;
			}

			// compute the new table layout, and estimate the new viewport
			// a limit of 50% viewport for the panes is arbitrary

			topLeftSize = new VMPoint();
			// One pixel is reserved on each axis, following the border note in the original
			// comment.
			int mainViewportWidth = table.getScene().Viewport.ViewportWidth - 1 /* some css sets the borders on the main view */; 
			int mainViewportHeight = table.getScene().Viewport.ViewportHeight - 1;
			
			if (table.LeftPart != null)
			{
				topLeftSize.x = table.LeftPart.LayoutRect.cx;
				mainViewportWidth -= topLeftSize.x;
			}
			if (table.TopPart != null)
			{
				topLeftSize.y = table.TopPart.LayoutRect.cy;
				mainViewportHeight -= topLeftSize.y;
			}

			// For example, a 320x240 viewport with a 40-pixel top part gives 239-40=199 rows for
			// the main pane. That is at least the 120-row half, so the top freezes if the main
			// part is taller than 199.
			int eventuallyIGotMyOwnPaneSlot = table.getScene().Viewport.ViewportHeight/2;   // top part cannot take more than half the viewport, by design
			int eventuallyIGotMyOwnPaneSlot2 = table.getScene().Viewport.ViewportWidth / 2; // left part cannot take more than half the viewport, by design

			bool topFreeze = false;
			int topMainHeight = table.MainPart.LayoutRect.cy;
	  
			if (table.TopPart != null)
			{
				if (mainViewportHeight < eventuallyIGotMyOwnPaneSlot)
				{
					if (VM.wouldLog(CLASS, VM.LOG_WARN))
					{
						VM.log(CLASS, VM.LOG_WARN, "insufficient room to freeze top part");
					}
					// When the top cannot freeze, the main pane takes the full content height, so
					// there is no vertical scrolling.
					mainViewportHeight = topMainHeight;
				}
				else if (topMainHeight < mainViewportHeight)
				{
					if (VM.wouldLog(CLASS, VM.LOG_DEBUG))
					{
						VM.log(CLASS, VM.LOG_DEBUG, "no vertical scrolling required");
					}
					mainViewportHeight = topMainHeight;
				}
				else
				{
					if (VM.wouldLog(CLASS, VM.LOG_DEBUG))
					{
						VM.log(CLASS, VM.LOG_DEBUG, "top part frozen");
					}
					topFreeze = true;
				}
			}

			bool leftFreeze = false;
			int leftMainWidth = table.MainPart.LayoutRect.cx;

			if (table.LeftPart != null)
			{
				if (mainViewportWidth < eventuallyIGotMyOwnPaneSlot2)
				{
					if (VM.wouldLog(CLASS, VM.LOG_WARN))
					{
						VM.log(CLASS, VM.LOG_WARN, "insufficient room to freeze left part");
					}
					mainViewportWidth = leftMainWidth;
				}
				else if (leftMainWidth < mainViewportWidth)
				{
					if (VM.wouldLog(CLASS, VM.LOG_DEBUG))
					{
						VM.log(CLASS, VM.LOG_DEBUG, "no horizontal scrolling required");
					}
					mainViewportWidth = leftMainWidth;
				}
				else
				{
					if (VM.wouldLog(CLASS, VM.LOG_DEBUG))
					{
						VM.log(CLASS, VM.LOG_DEBUG, "left part frozen");
					}
					leftFreeze = true;
				}
			}

			if (!leftFreeze && !topFreeze)
			{
				// Without any frozen part, mainViewport stays null and Scrolling stays false.
				return false; // don't synthesize a scroller with no freezes in it
			}

			// Visible pane size first, then full content size of the main part.
			mainViewport = new VMViewport(mainViewportWidth, mainViewportHeight, leftMainWidth, topMainHeight);

			// finally, resize the table to contain the new parts
			int newTableWidth = (leftFreeze ? topLeftSize.x + mainViewportWidth : table.LayoutRect.cx);
			int newTableHeight = (topFreeze ? topLeftSize.y + mainViewportHeight : table.LayoutRect.cy);
			
			int tableX = table.LayoutRect.x;
			int tableY = table.LayoutRect.y;
			table.setLayout(tableX, tableY, newTableWidth, newTableHeight, null);

			if (VM.wouldLog(CLASS, VM.LOG_DEBUG))
			{
				VM.log(CLASS, VM.LOG_DEBUG, "table resized to " + newTableWidth + "x" + newTableHeight);
			}

			return true;
	  }

	  public virtual bool scrollTo(int newX, int newY)
	  {
			if (!Scrolling)
			{
				return false;
			}

			if (!mainViewport.scrollTo(newX, newY))
			{
				return false;
			}

			syncWithViewport();
			return true;
	  }

	  public virtual VMRect getPartVisibleRect(TablePartNode tablePart)
	  {
			return getPartVisibleRect(tablePart, null);
	  }

	  public virtual VMRect getPartVisibleRect(TablePartNode tablePart, RenderState state)
	  {
			VMRect rect = new VMRect();

			// compute absolute coordinates:
			VMRect tableRect = table.getAbsoluteRect(state);

			if (tablePart == table.TopLeftPart)
			{
				rect.x = tableRect.x;
				rect.y = tableRect.y;
				rect.cx = topLeftSize.x;
				rect.cy = topLeftSize.y;
			}
			else if (tablePart == table.TopPart)
			{
				rect.x = tableRect.x + topLeftSize.x;
				rect.y = tableRect.y;
				rect.cx = tableRect.cx - topLeftSize.x;
				rect.cy = topLeftSize.y;
			}
			else if (tablePart == table.LeftPart)
			{
				rect.x = tableRect.x;
				rect.y = tableRect.y + topLeftSize.y;
				rect.cx = topLeftSize.x;
				rect.cy = tableRect.cy - topLeftSize.y;
			}
			else if (tablePart == table.MainPart)
			{
				// Unlike the other parts, the main part's rectangle is relative to the table, not
				// absolute.
				rect.x = topLeftSize.x;
				rect.y = topLeftSize.y;
				rect.cx = tableRect.cx - topLeftSize.x;
				rect.cy = tableRect.cy - topLeftSize.y;
			}
			else
			{
				if (VM.wouldLog(CLASS, VM.LOG_ERROR))
				{
					VM.log(CLASS, VM.LOG_ERROR, "invalid table part: " + tablePart.ToString());
				}
			}

			return rect;
	  }

	  public virtual int getCellVisibleSides(CellNode cell)
	  {
			TablePartNode tablePart = cell.TablePart;
			if (tablePart == null)
			{
				if (VM.wouldLog(CLASS, VM.LOG_ERROR))
				{
					VM.log(CLASS, VM.LOG_ERROR, "cell doesn't have a table part");
				}
				return 0;
			}

			int flags = 15;

			// Requires Scrolling to be true, because mainViewport is null otherwise.
			VMRect vport = this.mainViewport.ViewportRect;
			VMRect rect = cell.Rect; //relative coordinates

			if (tablePart == table.LeftPart || tablePart == table.MainPart)
			{
				if (!vport.pointInRect(vport.x, rect.y))
				{
					flags &= ~2;
				}
				if (!vport.pointInRect(vport.x, rect.Bottom))
				{
					flags &= ~8;
				}
			}

			if (tablePart == table.TopPart || tablePart == table.MainPart)
			{
				if (!vport.pointInRect(rect.x, vport.y))
				{
					flags &= ~1;
				}
				if (!vport.pointInRect(rect.Right, vport.y))
				{
					flags &= ~4;
				}
			}

			return flags;
	  }

	  public virtual int getPartVisibleSides(TablePartNode part)
	  {
			return 0;
	  }

	  public virtual bool ensurePartVisible(TablePartNode part, bool fullyVisible, int dir, bool allowSnap)
	  {
			return false;
	  }


	  public virtual bool ensureCellVisible(CellNode cell, bool fullyVisible, int dir, bool allowSnap)
	  {
			TablePartNode tablePart = cell.TablePart;
			if (tablePart == null)
			{
				if (VM.wouldLog(CLASS, VM.LOG_ERROR))
				{
					VM.log(CLASS, VM.LOG_ERROR, "cell doesn't have a table part");
				}
				return false;
			}

			// clip off the the frozen parts of the cell:
			VMRect clippedRect = new VMRect(cell.Rect); 
			// The coordinate on the frozen axis is zeroed so the viewport only scrolls along the
			// axis that can move.
			if (tablePart != table.MainPart)
			{
				if (tablePart == table.LeftPart)
				{
					clippedRect.x = 0;
				}
				else if (tablePart == table.TopPart)
				{
					clippedRect.y = 0;
				}
			}

			bool changed = false;
			if (mainViewport.ensureRectVisible(clippedRect, dir, allowSnap))
			{
				changed = true;
				syncWithViewport();
			}


			return changed;
	  }

	  private void syncWithViewport()
	  {
			if (table.LeftPart != null)
			{
				int layoutX = table.LeftPart.Rect.x;
				// Frozen parts follow the viewport only on the axis they share with the main pane.
				table.LeftPart.move(layoutX, topLeftSize.y + mainViewport.y);
			}
			if (table.TopPart != null)
			{
				int layoutY = table.TopPart.Rect.y;
				table.TopPart.move(topLeftSize.x + mainViewport.x, layoutY);
			}
			// The main part is offset past the frozen sizes plus the current viewport offset.
			table.MainPart.move(topLeftSize.x + mainViewport.x, topLeftSize.y + mainViewport.y);
	  }

	  private TableNode table;

	  private VMPoint topLeftSize;
	  private VMViewport mainViewport;
	}
}
