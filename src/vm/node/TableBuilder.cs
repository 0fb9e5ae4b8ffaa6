namespace com.prirevia.mobile.vm.node
{
	using System;
	using System.Collections;
	using VM = com.prirevia.mobile.vm.VM;
	using VMPoint = com.prirevia.mobile.vm.VMPoint;
	
	/// <summary>
	/// Provides a simple mechanism for building table nodes.
	///
    /// <para>It stores all the information you give it until you call
	/// <see cref="buildTable"/>, at which point it builds all the rows/columns/parts
	/// of the table and makes all the required connections for you.
    /// </para>
    /// </summary>
	public class TableBuilder
	{
		private class Row
		{
			internal ArrayList cells;
		}
		
		private static readonly System.Type CLASS = typeof(TableBuilder);
		
		/// <summary>
		/// The TableNode being built.
		/// </summary>
		private TableNode table;
		private TablePartNode topLeftPart;
		private TablePartNode topPart;
		private TablePartNode leftPart;
		private TablePartNode mainPart;
		private ArrayList rows;
		
		private VMPoint span;
		
		/// <summary>
		/// The topleft part of the table.
		/// </summary>
		public virtual TablePartNode TopLeftPart
		{
			get
			{
				return topLeftPart;
			}
			
		}
		/// <summary>
		/// The top part of the table.
		/// </summary>
		public virtual TablePartNode TopPart
		{
			get
			{
				return topPart;
			}
			
		}
		/// <summary>
		/// The left part of the table.
		/// </summary>
		public virtual TablePartNode LeftPart
		{
			get
			{
				return leftPart;
			}
			
		}
		/// <summary>
		/// The main part of the table.
		/// </summary>
		public virtual TablePartNode MainPart
		{
			get
			{
				return mainPart;
			}
			
		}
		/// <summary>
		/// The number of rows in the table.
		/// </summary>
		public virtual int RowCount
		{
			get
			{
				return span.y;
			}
			
		}
		/// <summary>
		/// The number of columns in the table.
		/// </summary>
		public virtual int ColumnCount
		{
			get
			{
				return span.x;
			}
			
		}
		/// <summary> Creates a TableBuilder to manage building a TableNode.</summary>
		/// <param name="table">The node to build.
		/// </param>
		
		public TableBuilder(TableNode table)
		{
			this.table = table;
			
			rows = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(10));
		}
		
		public virtual void  onBuildBeginRow()
		{
			TableBuilder.Row row = new Row();
			row.cells = System.Collections.ArrayList.Synchronized(new ArrayList(10));
			rows.Add(row);
		}
		
		public virtual CellNode onBuildBeginCell(CellNode cellNode)
		{
			//
			// If there's no rows, create one
			//
			if (rows.Count == 0)
			{
				if (VM.wouldLog(CLASS, VM.LOG_WARNING))
				{
					VM.log(CLASS, VM.LOG_WARNING, "missing TableRow");
				}
				onBuildBeginRow();
			}
			//
			// Add a cell to last-created row
			//
			TableBuilder.Row recentRow = (TableBuilder.Row) rows[rows.Count - 1];
			recentRow.cells.Add(cellNode);
			//
			// Return the added cell so it can be populated with nodes.
			//
			return cellNode;
		}
		
		public virtual void  buildTable()
		{
			//
			// An empty table gets a single cell.
			//
			if (rows.Count == 0 || ((TableBuilder.Row) rows[0]).cells.Count == 0)
			{
				if (VM.wouldLog(CLASS, VM.LOG_WARNING))
				{
					VM.log(CLASS, VM.LOG_WARNING, "empty table found");
				}
				// An empty table gets a single 1x1 cell, so the span grid and the main part are
				// never empty.
				onBuildBeginCell(new CellNode(1, 1));
			}
			//
			// Reduce the spans that span extra rows or columns if possible.
			//
			span = ensureSpansValid();
			//
			// Position each cell in the table, based on spans, then compute the
			// span again.
			//
			positionCells(false);
			span = countRowsAndColumns();
			//
			// Build frozen row / column parts.
			//
			buildTableParts();
		}
		
		private VMPoint countRowsAndColumns()
		{
			VMPoint span = new VMPoint();
			int rowsCount = rows.Count;
			for (int r = 0; r < rowsCount; r++)
			{
				TableBuilder.Row row = (TableBuilder.Row) rows[r];
				int cells = row.cells.Count;
				for (int c = 0; c < cells; c++)
				{
					CellNode cell = (CellNode) row.cells[c];
					int endOfRow = cell.Row + cell.Rowspan;
					int endOfCol = cell.Column + cell.Colspan;
					span.x = System.Math.Max(span.x, endOfCol);
					span.y = System.Math.Max(span.y, endOfRow);
				}
			}
			return span;
		}
		
		private VMPoint ensureSpansValid()
		{
			//
			// We can take a shortcut, and do much less work, if we know that
			// no cell in the table has a nontrivial span.
			//
			bool hasSpan = false;
			
			// maxRowSpan adds up the tallest cell of each row and maxColSpan takes the widest row,
			// giving an upper bound for the grid.
			int maxRowSpan = 0; // Cells do not expand; figure out how many rows a row actually takes.
			int maxColSpan = 0;
			int rowsCount = rows.Count;
			
			for (int r = 0; r < rowsCount; r++)
			{
				TableBuilder.Row row = (TableBuilder.Row) rows[r];
				int rowSpan = 0;
				int colSpan = 0;
				
				for (int i = 0, n = row.cells.Count; i < n; i++)
				{
					CellNode cell = (CellNode) row.cells[i];
					int rs = cell.Rowspan;
					int cs = cell.Colspan;
					if (rs > 1 || cs > 1)
					{
						hasSpan = true;
					}
					rowSpan = System.Math.Max(rowSpan, rs);
					colSpan += cs;
				}
				maxRowSpan += rowSpan;
				maxColSpan = System.Math.Max(maxColSpan, colSpan);
			}
			
			if (VM.wouldLog(CLASS, VM.LOG_TRACE))
			{
				VM.log(CLASS, VM.LOG_TRACE, "table appears to span at most " + maxColSpan + " column(s) and " + maxRowSpan + " row(s)");
			}
			
			if (maxRowSpan == 0 || maxColSpan == 0)
			{
				return new VMPoint();
			}
			
			if (!hasSpan)
			{
				if (VM.wouldLog(CLASS, VM.LOG_TRACE))
				{
					VM.log(CLASS, VM.LOG_TRACE, "table contains no spans, so no reduction required");
				}
				return new VMPoint(maxColSpan, maxRowSpan);
			}
			
			CellNode[][] spots = new CellNode[maxColSpan][];
			for (int c = 0; c < maxColSpan; c++)
			{
				spots[c] = new CellNode[maxRowSpan];
			}
			
			int curRow = 0;
			int curCol = 0;
			
			for (int r = 0; r < rowsCount; r++)
			{
				TableBuilder.Row row = (TableBuilder.Row) rows[r];
				
				int rowSpan = 1; // Implied
				int cellCount = row.cells.Count;
				
				for (int c = 0; c < cellCount; c++)
				{
					CellNode cellNode = (CellNode) row.cells[c];
					
					for (int i = 0; i < cellNode.Colspan; i++)
					{
						for (int j = 0; j < cellNode.Rowspan; j++)
						{
							//
							// Each row/column of table creates new column/span.
							//
							if (curCol + i >= maxColSpan)
							{
								if (VM.wouldLog(CLASS, VM.LOG_ERROR))
								{
									VM.log(CLASS, VM.LOG_ERROR, "impossible column index found: " + curCol + i);
								}
								continue;
							}
							//
							// resilience - the max span should account for all cells
							//
							if (curRow + j >= maxRowSpan)
							{
								if (VM.wouldLog(CLASS, VM.LOG_ERROR))
								{
									VM.log(CLASS, VM.LOG_ERROR, "impossible row index found: " + curRow + j);
								}
								continue;
							}
							spots[curCol + i][curRow + j] = cellNode;
						}
					}
					rowSpan = System.Math.Max(rowSpan, cellNode.Rowspan);
					//
					// Bump along the spot position the correct amount.
					//
					curCol += cellNode.Colspan;
				}
				
				if (r < rowsCount - 1)
				{
					//
					// The next row starts at the next sequential row index,
					// in the first column that is not yet occupied by a spanning cell.
					//
					curRow = curRow + 1;

					// Cells from earlier rows that span down can fill a whole row, so the search
					// moves down until it finds a free column.
					curCol = findFirstEmptyColumn(spots, curRow);

					while (curCol == -1 && curRow < maxRowSpan - 1)
					{
						curRow++;
						
						curCol = findFirstEmptyColumn(spots, curRow);
					}
					
					if (curCol == -1)
					{
						if (VM.wouldLog(CLASS, VM.LOG_ERROR))
						{
							VM.log(CLASS, VM.LOG_ERROR, "impossible: not enough rows");
						}
						break;
					}
				}
			}

			// reduce rows

			string lastRowSig = computeRowSignature(spots, 0);

			for (int r = 1; r < maxRowSpan; r++)
			{
				string rowSig = computeRowSignature(spots, r);
				// When a row holds the same cells in every column as the row above it, every cell
				// crossing that row spans one row fewer; columns are reduced the same way below.
				if (rowSig.Equals(lastRowSig))
				{
					if (VM.wouldLog(CLASS, VM.LOG_TRACE))
					{
						VM.log(CLASS, VM.LOG_TRACE, "reducing row " + r);
					}
					
					for (int c = 0; c < spots.Length; c++)
					{
						//
						// resilience - impose graduance of span, rather than adding dimension
						//
						if (spots[c][r] != null && (c == 0 || spots[c][r] != spots[c - 1][r]))
							spots[c][r].reduceRowSpan();
					}
				}
				lastRowSig = rowSig;
			}
			
			// reduce columns

			lastRowSig = computeColumnSignature(spots, 0);
			for (int c = 1; c < maxColSpan; c++)
			{
				string rowSig = computeColumnSignature(spots, c);
				if (rowSig.Equals(lastRowSig))
				{
					if (VM.wouldLog(CLASS, VM.LOG_TRACE))
					{
						VM.log(CLASS, VM.LOG_TRACE, "reducing column " + c);
					}
					
					for (int r = 0; r < spots[c].Length; r++)
					{
						//
						// resilience - impose graduance of span, rather than adding dimension
						//
						if (spots[c][r] != null && (r == 0 || spots[c][r] != spots[c][r - 1]))
							spots[c][r].reduceColumnSpan();
					}
				}
				lastRowSig = rowSig;
			}

			return new VMPoint(maxColSpan, maxRowSpan);
		}
		
		private int findFirstEmptyColumn(CellNode[][] spots, int row)
		{
			for (int i = 0; i < spots.Length; i++)
			{
				if (row >= spots[i].Length)
				{
					continue;
				}
				
				if (spots[i][row] == null)
				{
					return i;
				}
			}
			return - 1;
		}
		
		private string computeRowSignature(CellNode[][] spots, int row)
		{
            System.Text.StringBuilder buf = new System.Text.StringBuilder();
			for (int c = 0; c < spots.Length; c++)
			{
				if (c != 0)
				{
					buf.Append(':');
				}
				if (spots[c][row] != null)
				{
					// The signature uses each cell's hash code, so two different cells with equal
					// hashes would read as the same cell.
					buf.Append((spots[c][row]).GetHashCode());
				}
			}
			int len = buf.Length;
            char[] arr = new char[len];
			int i = 0;
			int j = 0;
			while (i < len)
			{
				arr[j] = (buf)[i];
				i++;
				j++;
			}
			return new string(arr);
		}
		
		private string computeColumnSignature(CellNode[][] spots, int col)
		{
            System.Text.StringBuilder buf = new System.Text.StringBuilder();
			for (int i = 0, n = spots[0].Length; i < n; i++)
			{
				if (i != 0)
				{
					buf.Append(':');
				}
				if (spots[col][i] != null)
				{
					buf.Append((spots[col][i]).GetHashCode());
				}
			}
			int len = buf.Length;
            char[] arr = new char[len];
			int i2 = 0;
			int j = 0;
			while (i2 < len)
			{
				arr[j] = (buf)[i2];
				i2++;
				j++;
			}
			return new string(arr);
		}
		
		private void  positionCells(bool isFocusTable)
		{
			int[] spanned = new int[ColumnCount];
			for (int r = 0; r < rows.Count; r++)
			{
				TableBuilder.Row row = (TableBuilder.Row) rows[r];
				int rowCells = row.cells.Count;
				int c, ci;
				c = 0;
				// Each row fills the free columns from left to right, skipping columns still held
				// by rowspans from rows above.
				for (ci = 0; ci < rowCells && c < ColumnCount; )
				{
					CellNode cell = (CellNode) row.cells[ci];
					//
					// Skip over spanned columns, decrementing their span
					//
					while (c < ColumnCount && spanned[c] > 0)
					{
						spanned[c]--;
						c++;
					}
					//
					// Determine the column/row position of the cell
					//
					if (c == ColumnCount)
					{
						if (VM.wouldLog(CLASS, VM.LOG_ERROR))
						{
							VM.log(CLASS, VM.LOG_ERROR, "extra cells in row " + r);
						}
						break;
					}
					cell.setColumnAndRow(c, r);
					for (int i = 0; i < cell.Colspan && c < ColumnCount; i++)
					{
						// The value is the number of later rows that still skip this column; for
						// example, rowspan 3 marks the column for the next 2 rows.
						spanned[c] = cell.Rowspan - 1;
						c++;
					}
					ci++;
				}
				// Columns after the last cell still count down their rowspans, so the counters
				// stay in step from row to row.
				for (; c < ColumnCount; c++)
				{
					if (spanned[c] > 0)
					{
						spanned[c]--;
					}
				}
			}
		}
		
		private void  buildTableParts()
		{
			//
			// Clear the current parts.
			//
			topLeftPart = null;
			topPart = null;
			leftPart = null;
			mainPart = null;
			//
			// Create the parts.
			//
			int rowCount = table.FreezeRowCount;
			int colCount = table.FreezeColumnCount;
			if (rowCount > 0 && colCount > 0)
			{
				topLeftPart = new TablePartNode(table, 0, 0);
			}
			if (rowCount > 0)
			{
				topPart = new TablePartNode(table, 0, colCount);
			}
			if (colCount > 0)
			{
				leftPart = new TablePartNode(table, rowCount, 0);
			}
			mainPart = new TablePartNode(table, rowCount, colCount);
			
			for (int r = 0; r < rows.Count; r++)
			{
				TableBuilder.Row row = (TableBuilder.Row) rows[r];
				for (int i = 0; i < row.cells.Count; i++)
				{
					CellNode cell = (CellNode) row.cells[i];
					//
					// Filter unpopulated cells
					//
					if (cell.Row == - 1 || cell.Column == - 1)
					{
						if (VM.wouldLog(CLASS, VM.LOG_WARNING))
						{
							VM.log(CLASS, VM.LOG_WARNING, "ignoring extra cell near row=" + r + ", cell=" + i);
						}
					}
					else if (cell.Column < colCount && cell.Row < rowCount)
					{
						topLeftPart.addCell(cell);
					}
					else if (cell.Row < rowCount)
					{
						topPart.addCell(cell);
					}
					else if (cell.Column < colCount)
					{
						leftPart.addCell(cell);
					}
					else
					{
						mainPart.addCell(cell);
					}
				}
			}
			//
			// If we aren't dealing with table layout marshalling, do the
			// quickie layout.
			//
			if (!table.checkStyle(Node.STYLE_TABLE_MARSHALLERS))
			{
				if (table.Focus == TableNode.FOCUS_NONE)
				{
					if (topPart != null)
					{
						for (int i = 0; i < topPart.ChildCount; i++)
						{
							topPart.getChild(i).setStyle(Node.TAGGED_COLLAPSE, false);
						}
					}
					if (leftPart != null)
					{
						for (int i = 0; i < leftPart.ChildCount; i++)
						{
							leftPart.getChild(i).setStyle(Node.TAGGED_EXPAND, false);
						}
					}
					if (mainPart != null)
					{
						for (int i = 0; i < mainPart.ChildCount; i++)
						{
							mainPart.getChild(i).setStyle(Node.TAGGED_EXPAND | Node.TAGGED_COLLAPSE, false);
						}
					}
				}
				if (table.Focus == TableNode.FOCUS_HORIZONTAL)
				{
					TableNode sourceTable = table.SourceTable;
					TablePartNode[] parts = new TablePartNode[]{topPart, mainPart};
					for (int k = 0; k < parts.Length; k++)
					{
						TablePartNode part = parts[k];
						if (part != null)
						{
							for (int i = 0; i < part.ChildCount; i++)
							{
								CellNode cell = (CellNode) (part.getChild(i));
								
								VMPoint absRowCol = table.focusToAbsolute(cell.Row, cell.Column);
								
								// Only cells at absolute column positions past the frozen columns,
								// or before the last column, get these styles.
								if (absRowCol.x > sourceTable.FreezeColumnCount)
								{
									cell.setStyle(1024, false);
								}
								if (absRowCol.x < sourceTable.ColumnCount - 1)
								{
									cell.setStyle(2048, false);
								}
							}
						}
					}
				}
				if (table.Focus == TableNode.FOCUS_VERTICAL)
				{
					TableNode sourceTable = table.SourceTable;
					TablePartNode[] parts = new TablePartNode[]{leftPart, mainPart};
					for (int k = 0; k < parts.Length; k++)
					{
						TablePartNode part = parts[k];
						if (part != null)
						{
							for (int i = 0; i < part.ChildCount; i++)
							{
								CellNode cell = (CellNode) (part.getChild(i));
								
								VMPoint absRowCol = table.focusToAbsolute(cell.Row, cell.Column);
								
								if (absRowCol.y > sourceTable.FreezeRowCount)
								{
									cell.setStyle(256, false);
								}
								if (absRowCol.y < sourceTable.RowCount - 1)
								{
									cell.setStyle(512, false);
								}
							}
						}
					}
				}
				{
					TablePartNode[] parts = new TablePartNode[]{topPart, leftPart, mainPart};
					for (int k = 0; k < parts.Length; k++)
					{
						TablePartNode part = parts[k];
						if (part != null)
						{
							for (int i = 0; i < part.ChildCount; i++)
							{
								CellNode cell = (CellNode) (part.getChild(i));
								cell.setStyle(Node.STYLE_TABLE_NO_LAYOUT, false);
							}
						}
					}
				}
			}
		}
	}
}
