/*
 * Lays out a table node made of up to four parts (top-left, top, left and main) in two passes. The
 * first pass, layout, lays out every part at the origin, then records row heights and column
 * widths on the table from cells that span one row or column. It then places each cell and part
 * from those recorded sizes and sizes the table from the main part. The second pass, onLayoutEnd,
 * records only the row heights again and places everything again, this time copying layout rects
 * to render rects, and then sets up scrolling. Both passes need a main part, and cell placement
 * depends on the sizes already stored on the table.
 */
using System;
namespace com.prirevia.mobile.vm.layout
{
	public class TableLayout : ILayout
	{
		/// <summary>
		/// Used as the logging category for every debug message here.
		/// </summary>
		private static readonly Type CLASS = typeof(TableLayout);

		private static TableLayout singleton = null;
		/// <summary>
		/// Creates the shared instance on the first call and returns that same instance on later
		/// calls.
		/// </summary>
		public static TableLayout instance()
		{
			if (singleton == null)
			{
				singleton = new TableLayout();
			}
			return singleton;
		}
		public virtual void layout(com.prirevia.mobile.vm.Node node, com.prirevia.mobile.vm.render.RenderState state, int x, int y)
		{
			com.prirevia.mobile.vm.node.TableNode table = (com.prirevia.mobile.vm.node.TableNode) node;
			com.prirevia.mobile.vm.node.TablePartNode topLeftPart = table.TopLeftPart;
			com.prirevia.mobile.vm.node.TablePartNode topPart = table.TopPart;
			com.prirevia.mobile.vm.node.TablePartNode leftPart = table.LeftPart;
			com.prirevia.mobile.vm.node.TablePartNode mainPart = table.MainPart;

			//
			// layout each part the same way
			// then update row heights and column widths
			//
			if (mainPart == null)
			{
				// The main part is required because the table's final size is taken from its
				// layout rect.
				throw new com.prirevia.mobile.common.CMException(com.prirevia.mobile.common.CMErrors.VM_BAD_PROGRAM, "table has no main part");
			}
			// Each part is laid out at the origin; its real offset is set later by positionCells.
			if (topLeftPart != null)
			{
				topLeftPart.layout(state, 0, 0);
			}
			if (topPart != null)
			{
				topPart.layout(state, 0, 0);
			}
			if (leftPart != null)
			{
				leftPart.layout(state, 0, 0);
			}
			mainPart.layout(state, 0, 0);
			// Sizes are read only after all parts are laid out, because they come from each cell's
			// LayoutRect.
			if (topLeftPart != null)
			{
				updateHeightsAndWidths(table, topLeftPart, state);
			}
			if (topPart != null)
			{
				updateHeightsAndWidths(table, topPart, state);
			}
			if (leftPart != null)
			{
				updateHeightsAndWidths(table, leftPart, state);
			}
			updateHeightsAndWidths(table, mainPart, state);
	
			// Dumps the recorded row heights and column widths when debug logging is on.
			if (VM.wouldLog(CLASS, VM.DEBUG))
			{
				if (VM.wouldLog(CLASS, VM.DEBUG))
				{
					VM.log(CLASS, VM.DEBUG, "table geometries:");
				}
				for (int i = 0; i < table.RowCount; i++)
				{
					if (VM.wouldLog(CLASS, VM.DEBUG))
					{
						VM.log(CLASS, VM.DEBUG, "- row [" + i + "].height=" + table.getRowHeight(i));
					}
				}
				for (int i = 0; i < table.ColumnCount; i++)
				{
					if (VM.wouldLog(CLASS, VM.DEBUG))
					{
						VM.log(CLASS, VM.DEBUG, "- column [" + i + "].width=" + table.getColumnWidth(i));
					}
				}
			}
	
			//
			// now that row heights and column widths have been recorded, we can layout individual cells
			//
			if (topLeftPart != null)
			{
				positionCells(table, topLeftPart, state, 0, 0, false);
			}
			if (topPart != null)
			{
				positionCells(table, topPart, state, 0, 0, false);
			}
			if (leftPart != null)
			{
				positionCells(table, leftPart, state, 0, 0, false);
			}
			positionCells(table, mainPart, state, 0, 0, false);
			int margin = table.Margin;
			// The table's size is the main part's Right and Bottom. These already include the rows
			// and columns that come before the main part, because positionCells offsets each part
			// by its StartRow and StartColumn.
			table.setLayout(x + margin, y + margin, mainPart.LayoutRect.Right, mainPart.LayoutRect.Bottom, state);
		}

		/// <summary>
		/// Unzoomed width cap. It is multiplied by ZoomScale and applied only when the cell has no
		/// width in the render state and the table lacks style 4096.
		/// </summary>
		private const double MAX_CELL_WIDTH = 560;

		private void updateHeightsAndWidths(com.prirevia.mobile.vm.node.TableNode table, com.prirevia.mobile.vm.node.TablePartNode part, com.prirevia.mobile.vm.render.RenderState state)
		{
			for (int i = 0; i < part.ChildCount; i++)
			{
				com.prirevia.mobile.vm.node.CellNode cell = (com.prirevia.mobile.vm.node.CellNode) part.getChild(i);

				updateHeights(table, cell);
				updateWidths(table, cell, state);
			}
		}

		/// <summary>
		/// Heights-only overload used by onLayoutEnd, so the column widths from the first pass are
		/// left unchanged.
		/// </summary>
		private void updateHeights(com.prirevia.mobile.vm.node.TableNode table, com.prirevia.mobile.vm.node.TablePartNode part)
		{
			for (int i = 0; i < part.ChildCount; i++)
			{
				com.prirevia.mobile.vm.node.CellNode cell = (com.prirevia.mobile.vm.node.CellNode) part.getChild(i);

				updateHeights(table, cell);
			}
		}

		private void updateHeights(com.prirevia.mobile.vm.node.TableNode table, com.prirevia.mobile.vm.node.CellNode cell)
		{
			int rowspan = System.Math.Max(cell.Rowspan, 1);
			// Empty cells count as 0 high. A spanning cell's share is computed but dropped: cy 90
			// with rowspan 3 gives 30, but only rowspan 1 is recorded.
			int h = cell.ChildCount > 0 ? cell.LayoutRect.cy / rowspan : 0;
			if (rowspan == 1)
			{
				table.updateRowHeight(cell.Row, h);
			}
		}

		private void updateWidths(com.prirevia.mobile.vm.node.TableNode table, com.prirevia.mobile.vm.node.CellNode cell, com.prirevia.mobile.vm.render.RenderState state)
		{
			int colspan = System.Math.Max(cell.Colspan, 1);
			int w;
			if (state.getWidth(cell) > 0 || table.checkStyle(4096))
			{
				w = cell.LayoutRect.cx / colspan;
			}
			else
			{
				// For example, ZoomScale 1.5 gives a cap of 840, so a 1000-wide cell with colspan
				// 1 records 840.
				w = System.Math.Min((int)(MAX_CELL_WIDTH * state.ZoomScale), cell.LayoutRect.cx / colspan);
			}
			if (colspan == 1)
			{
				table.updateColumnWidth(cell.Column, w);
			}
		}

		private void positionCells(com.prirevia.mobile.vm.node.TableNode table, com.prirevia.mobile.vm.node.TablePartNode part, com.prirevia.mobile.vm.render.RenderState state, int x, int y, bool layoutEnd)
		{
			// Moves the part's origin past every row and column that comes before it in the table.
			for (int i = 0; i < part.StartRow; i++)
			{
				y += table.getRowHeight(i);
			}
			for (int i = 0; i < part.StartColumn; i++)
			{
				x += table.getColumnWidth(i);
			}
			if (VM.wouldLog(CLASS, VM.DEBUG))
			{
				VM.log(CLASS, VM.DEBUG, "part starts at " + com.prirevia.mobile.common.CMStringHelper.formatPoint(x, y));
			}
			// The rect keeps the part's origin and grows to the farthest cell right and bottom,
			// measured from that origin.
			VMRect rect = new VMRect(x, y, 1, 1);
			for (int i = 0; i < part.ChildCount; i++)
			{
				com.prirevia.mobile.vm.node.CellNode cell = (com.prirevia.mobile.vm.node.CellNode) part.getChild(i);

				VMRect recti = new VMRect();
				recti.x = x;
				recti.y = y;
				// Offset of the cell from the part's start, built from the recorded column widths
				// and row heights.
				for (int j = part.StartColumn; j < cell.Column; j++)
				{
					recti.x += table.getColumnWidth(j);
				}
				for (int j = part.StartRow; j < cell.Row; j++)
				{
					recti.y += table.getRowHeight(j);
				}

				// Clamps the span to the table's edge: with ColumnCount 5, Column 3 and Colspan 4,
				// min(4, 5-3) gives 2 columns.
				int colspan = System.Math.Min(System.Math.Max(cell.Colspan, 1), table.ColumnCount - cell.Column);
				for (int j = 0; j < colspan; j++)
				{
					recti.cx += table.getColumnWidth(cell.Column + j);
				}
				int rowspan = System.Math.Min(System.Math.Max(cell.Rowspan, 1), table.RowCount - cell.Row);
				for (int j = 0; j < rowspan; j++)
				{
					recti.cy += table.getRowHeight(cell.Row + j);
				}
				// Cell coordinates are relative to the part, while the part itself is placed in
				// table coordinates.
				cell.setLayout(recti.x - rect.x, recti.y - rect.y, recti.cx, recti.cy, state);
				// Only the final pass copies the layout rect to the render rect, using the state's
				// zoom.
				if (layoutEnd)
				{
					cell.transferToRenderRect(state.Zoomed);
				}
				// The cell's far edges relative to the part origin, used to grow the part's
				// extent.
				var r = recti.Right - rect.x;
				var b = recti.Bottom - rect.y;
				rect.cx = System.Math.Max(rect.cx, r);
				rect.cy = System.Math.Max(rect.cy, b);
			}
			part.setLayout(rect.x, rect.y, rect.cx, rect.cy, state);
			if (layoutEnd)
			{
				part.transferToRenderRect(state.Zoomed);
			}
		}

		public virtual void onLayoutEnd(com.prirevia.mobile.vm.Node node, com.prirevia.mobile.vm.render.RenderState state, int x, int y)
		{
			com.prirevia.mobile.vm.node.TableNode table = (com.prirevia.mobile.vm.node.TableNode) node;
			com.prirevia.mobile.vm.node.TablePartNode topLeftPart = table.TopLeftPart;
			com.prirevia.mobile.vm.node.TablePartNode topPart = table.TopPart;
			com.prirevia.mobile.vm.node.TablePartNode leftPart = table.LeftPart;
			com.prirevia.mobile.vm.node.TablePartNode mainPart = table.MainPart;

			//
			// set heights (again) according to the part that they belong to
			//
			if (topLeftPart != null)
			{
				updateHeights(table, topLeftPart);
			}
			if (topPart != null)
			{
				updateHeights(table, topPart);
			}
			if (leftPart != null)
			{
				updateHeights(table, leftPart);
			}
			updateHeights(table, mainPart);

			//
			// position cells (again) with updated rect, and transfer everything to render-rects
			//
			if (topLeftPart != null)
			{
				positionCells(table, topLeftPart, state, 0, 0, true);
			}
			if (topPart != null)
			{
				positionCells(table, topPart, state, 0, 0, true);
			}
			if (leftPart != null)
			{
				positionCells(table, leftPart, state, 0, 0, true);
			}
			positionCells(table, mainPart, state, 0, 0, true);
			// Unlike layout, this pass places the table at x and y without adding the margin.
			table.setLayout(x, y, mainPart.LayoutRect.Right, mainPart.LayoutRect.Bottom, state);
			// Scrolling is set up only after the final geometry has been set.
			table.initializeScrolling();
		}

		public virtual int layoutType()
		{
			return ILayout_Fields.LAYOUTTYPE_TABLE;
		}
	}
}
