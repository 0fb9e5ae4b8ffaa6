/*
 * Holds one part of a table that begins at a given row and column. addCell attaches each cell as a
 * child and also files it in a per-row list relative to startRow. findTableCell and paint read
 * those row lists, and Table reaches back to the parent table node for the visible area. Clones
 * share the row storage of the node they copy.
 */
using System;
using System.Text;
using System.Collections;
using VM = com.prirevia.mobile.vm.VM;

namespace com.prirevia.mobile.vm.node
{
	public class TablePartNode:Node
	{
		public virtual int StartRow
		{
			get
			{
				return startRow;
			}
			
		}
		public virtual TableNode Table
		{
			get
			{
				if (Parent == null || Parent.Type != Node.TABLE_NODE)
					return null;

                TableNode tn = (TableNode)Parent;
                return tn;
			}
		}
		public virtual int StartColumn
		{
			get
			{
				return startColumn;
			}
			
		}
		public virtual int RowCount
		{
			get
			{
				return rows.Count;
			}
			
		}
		/// <summary>
		/// Read from the last cell of the last row: a cell at column 4 with colspan 2 gives 6.
		/// Cells in earlier rows that reach further right are not counted.
		/// </summary>
		public virtual int ApproxColumnCount
		{
			get
			{
				if (rows.Count == 0)
					return 0;
				Row row = (Row) rows[rows.Count - 1];
				CellNode node = (CellNode) row.cells[row.cells.Count - 1];
				int endColumn = node.Column + node.Colspan;
				return endColumn;
			}
			
		}
		private static readonly System.Type CLASS = typeof(TablePartNode);
		private int startRow;
		private int startColumn;
        private System.Collections.ArrayList rows;

        public class Row 
		{
			public System.Collections.ArrayList cells;
			
			public Row()
			{
                cells = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(10));
            }
		}
		
		public class Column 
		{
			public int width;
		}
		
		public TablePartNode(TableNode parentTable, int startRow, int startColumn):base(7, 0)
		{
			this.startRow = startRow;
			this.startColumn = startColumn;
            rows = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(10));
            setScene(parentTable.getScene());
		}
		
		public TablePartNode(TablePartNode other):base(other)
		{
			this.startRow = other.startRow;
			this.startColumn = other.startColumn;
			// The row list is assigned, not copied, so cells added through either node appear in
			// both.
			this.rows = other.rows;
		}
		
		public virtual Row getRow(int index)
		{
			return (Row) this.rows[index];
		}
		
		public virtual CellNode findTableCell(int targetRow, int targetColumn)
		{
			if (targetRow < 0)
				return null;
			if (targetColumn < 0)
				return null;
			// Walks from the target's row up to the part's first row, and in each row from
			// position targetColumn down to 0. A cell spanning into the target starts at or above
			// it and to its left. The first cell whose row and column spans cover the target is
			// returned, otherwise null. Example: target (5, 3) with startRow 4 checks rows 1 then
			// 0, and a cell at row 4, column 2 with rowspan 2 and colspan 2 matches.
			for (int i = targetRow - startRow; i >= 0; i--)
			{
				if (i < this.rows.Count)
				{
					Row row = (Row) this.rows[i];
					for (int j = targetColumn; j >= 0; j--)
					{
						if (j < row.cells.Count)
						{
							CellNode cell = (CellNode) row.cells[j];
							if (targetRow >= cell.Row && targetRow < cell.Row + cell.Rowspan && targetColumn >= cell.Column && targetColumn < cell.Column + cell.Colspan)
							{
								return cell;
							}
						}
					}
				}
			}
            return null;
		}
		
		public virtual void  addCell(CellNode cell)
		{
			addChild(cell);
			// -1 marks an unset address. The part's address range grows to cover every cell added.
			if (startAddress == -1 || startAddress > cell.StartAddress)
			{
				startAddress = cell.StartAddress;
			}
			if (endAddress == -1 || endAddress < cell.EndAddress)
			{
				endAddress = cell.EndAddress;
			}
			if (cell.checkStyle(STYLE_HAS_TEXT))
			{
				setStyle(STYLE_HAS_TEXT, false);
			}
			if (cell.checkStyle(STYLE_HAS_IMAGES))
			{
				setStyle(STYLE_HAS_IMAGES, false);
			}
			int relativeRow = cell.Row - startRow;
			// A cell above the part's first row is logged and not filed in any row, although it
			// has already been added as a child.
			if (relativeRow < 0)
			{
				if (VM.wouldLog(CLASS, VM.ERROR))
				{
					VM.log(CLASS, VM.ERROR, "attempted to add invalid cell");
				}
				return ;
			}
			// Missing rows are created empty. With startRow 10 and two rows present, a cell in row
			// 13 adds rows 2 and 3 and goes into row 3.
			while (relativeRow >= this.rows.Count)
				this.rows.Add(new Row());
			Row row_Renamed = (Row) this.rows[relativeRow];
			row_Renamed.cells.Add(cell);
		}
		
		public override void paint(com.prirevia.mobile.vm.render.RenderState state)
		{
			if (VM.wouldLog(CLASS, VM.LOGLEVEL_TRACE))
			{
				VM.log(CLASS, VM.LOGLEVEL_TRACE, ToString() + " paint begin");
			}

			TableNode table = Table;
			VMRect visibleRect = absoluteToRelative(table.getPartVisibleRect(this, state), state);
			try
			{
				state.pushCurrentNode(this, visibleRect);
				int rowCellCount;
				Row row;
				CellNode cell;
				bool cellIsBelowWindow = false;
				for (int i = 0; i < RowCount; ++i)
				{
					row = (Row) rows[i];
					rowCellCount = row.cells.Count;
					if (rowCellCount > 0)
					{
						for (int j = 0; j < rowCellCount; ++j)
						{
							cell = (CellNode) row.cells[j];
							// Both breaks assume rows run top to bottom and cells run left to
							// right. A cell starting below the visible area ends the whole paint,
							// and one starting right of it ends the current row.
							if (cell.getRenderRect().y > visibleRect.y + visibleRect.cy)
							{
								cellIsBelowWindow = true;
								break;
							}
							if (cell.getRenderRect().x > visibleRect.x + visibleRect.cx)
								break;
                            if (cell.getRenderRect(state).intersects(visibleRect))
							{
								cell.paint(state);
							}
						}
					}
					if (cellIsBelowWindow) break;
				}
			}
			finally
			{
				// Popping in finally keeps the pushCurrentNode above balanced even if a cell's
				// paint throws.
				state.popCurrentNode(VMState.INTRO_UPDATE_FULL);
			}
		}

		public override Node cloneNode()
		{
			return new TablePartNode(this);
		}
		
		public override String getLogLine(int format, VMRect clipRect, bool trimmed, com.prirevia.mobile.vm.render.RenderState state)
		{
            StringBuilder sb = new StringBuilder();
			if (format == VM.LOGTREEFORMAT_CSV)
			{
				sb.Append("part \"");
			}
			else
			{
				sb.Append("part (").Append(RowCount).Append(" rows) ");
			}
			sb.Append(base.getLogLine(format, clipRect, trimmed, state));
			return sb.ToString();
		}
	}
}
