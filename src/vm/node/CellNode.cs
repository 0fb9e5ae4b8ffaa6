/*
 * Represents a table cell in the node tree. It finds its table through its parent table part and
 * takes its visibility, key handling, selectability and layout style from that table. Column and
 * row stay -1 until the table sets them through setColumnAndRow. Sizing caps cell width unless the
 * table uses table layout. Painting draws the cell border and, when the cell is marked, a small
 * triangle in its top-right corner.
 */
namespace com.prirevia.mobile.vm.node
{
	using System.Text;
	using VM = com.prirevia.mobile.vm.VM;
	using CMException = com.prirevia.mobile.common.CMException;

	using RenderState = com.prirevia.mobile.vm.render.RenderState;
	using State = com.prirevia.mobile.vm.render.State;
	using BuildState = com.prirevia.mobile.vm.render.BuildState;

	/// <summary>
	/// A cell.
	/// </summary>
	public class CellNode : Node
	{
		//the max table cell width in pixels
		public const int MAX_DATATABLE_CELL_WIDTH = 560;

		/// <summary>
		/// Size in pixels of the corner mark drawn by onPaintEnd.
		/// </summary>
		private const int CX_MARK = 8;

		public virtual TableNode Table
		{
			get
			{
				// Walks up two levels, cell to table part to table, and returns null if either
				// link is missing or has the wrong node type.
				if (Parent == null || Parent.Type != NTYPE_TABLE_PART)
				{
					return null;
				}
				TablePartNode part = (TablePartNode) Parent;
				if (part.Parent == null || part.Parent.Type != NTYPE_TABLE)
				{
					return null;
				}
				TableNode table = (TableNode) part.Parent;
				return table;
			}
		}

		public virtual TablePartNode TablePart
		{
			get
			{
				if (Parent == null || Parent.Type != NTYPE_TABLE_PART)
				{
					return null;
				}
				TablePartNode part = (TablePartNode) Parent;
				return part;
			}
		}

		public virtual int Column
		{
			get
			{
				return column;
			}
		}

		public virtual int Row
		{
			get
			{
				return row;
			}
		}

		public virtual int Colspan
		{
			get
			{
				return colspan;
			}
		}

		public virtual int Rowspan
		{
			get
			{
				return rowspan;
			}
		}

		public override int Margin
		{
			get
			{
				return 0;
			}
		}

		public override bool Selectable
		{
			get
			{
				TableNode table = Table;
				if (table == null)
				{
					return false;
				}
				if (table.checkStyle(STYLE_TABLE_LAYOUT))
				{
					return false;
				}
				return true;
			}
		}

		public override INodeVisibility Visibility
		{
			get
			{
				TableNode table = Table;
				if (table == null)
				{
					return base.Visibility;
				}
				return table.TableVisibility;
			}
		}

		public override IKeyHandler KeyHandler
		{
			get
			{
				TableNode t = Table;
				if (t == null)
				{
					return base.KeyHandler;
				}
				return t.TableKeyHandler;
			}
		}

		private static readonly System.Type CLASS = typeof(CellNode);

		private int column;
		private int row;
		private int colspan;
		private int rowspan;

		public CellNode(int colspan, int rowspan) : base(NTYPE_CELL, STYLE_UNIVERSAL)
		{
			// -1 means no position has been assigned yet, which getLogLine shows as "cell -1,-1".
			column = -1;
			row = -1;

			this.colspan = colspan;
			this.rowspan = rowspan;
		}

		public CellNode(CellNode other) : base(other)
		{
			column = other.column;
			row = other.row;
			colspan = other.colspan;
			rowspan = other.rowspan;
			clearStyle(NODE_LEVEL_MASK, false);
			//since the new table pushes down styles the ones listed in the NODE_LEVEL_MASK will already be applied to its parent
		}

		/// <summary>
		/// Sets the colspan and rowspan for this cell.
		/// </summary>
		/// <param name="colspan"> the number of columns that this cell covers </param>
		/// <param name="rowspan"> the number of rows that this cell covers </param>
		virtual public void setSpans(int colspan, int rowspan)
		{
			this.colspan = colspan;
			this.rowspan = rowspan;
		}

		virtual public void setColumnAndRow(int column, int row)
		{
			this.column = column;
			this.row = row;
		}

		virtual public void reduceRowSpan()
		{
			// The span never drops below 1, so extra calls on a one-row cell have no effect.
			if (rowspan > 1)
			{
				rowspan--;
			}
		}

		virtual public void reduceColumnSpan()
		{
			if (colspan > 1)
			{
				colspan--;
			}
		}

		public override bool checkStyle(int styleMask)
		{
			// Table-layout style is decided by the table, not the cell, so a cell reports it
			// whenever its table has it.
			if (styleMask == STYLE_TABLE_LAYOUT && Table != null)
			{
				return Table.checkStyle(styleMask);
			}
			return base.checkStyle(styleMask);
		}

		private bool LastColumn
		{
			get
			{
				TableNode t = Table;
				// Reads Table without a null check, so the cell must be inside a table; onPaintEnd
				// calls this only after checking that.
				if (Column == t.ColumnCount - 1)
				{
					return true;
				}
				return false;
			}
		}

		private bool LastRow
		{
			get
			{
				TableNode t = Table;
				if (Row == t.RowCount - 1)
				{
					return true;
				}
				return false;
			}
		}

		public override VMPoint getMaxSize(RenderState state)
		{
			TableNode t = Table;
			bool tableLayout = t != null && t.checkStyle(STYLE_TABLE_LAYOUT);
			//Respect the width of the cell if there is one already (through styles)
			VMPoint p = new VMPoint((int)(state.getWidth(this) > 0 ? state.getWidth(this): (!tableLayout ? MAX_DATATABLE_CELL_WIDTH * state.ZoomScale : 0)), 0);
			if (!tableLayout)
			{
				// Outside table layout the width is at least 10 pixels, which covers a tiny styled
				// width or a small zoom.
				p.x = System.Math.Max(10, p.x);
			}
			return p;
		}

		public override void setPreferredSize(int cx, int cy, RenderState state)
		{
			// A styled width replaces the proposed width; the height is passed on unchanged as a
			// minimum.
			if (state.getWidth(this) > 0)
			{
				cx = state.getWidth(this);
			}
			LayoutRect.ensureMinimumSize(cx, cy);
		}

		public override void onPaintEnd(RenderState state)
		{
			VMRect r = getRenderRect(state);
			int x = 0;
			int y = 0;
			int cx = r.cx;
			int cy = r.cy;

			TableNode table = Table;
			if (table != null && !table.checkStyle(STYLE_TABLE_LAYOUT))
			{
				// Outside table layout, every cell except those in the last column or row is drawn
				// one pixel wider or taller, so its border reaches onto the edge of the next cell.
				if (!LastColumn)
				{
					cx = cx + 1;
				}
				if (!LastRow)
				{
					cy = cy + 1;
				}
			}

			int[] borderColors = state.BorderColors;
			state.painter.drawRect(state.getBorderDisplay(), borderColors, x, y, cx, cy);

			if (checkStyle(STYLE_MARKED))
			{
				state.painter.Color = VMColor.MARK_COLOR;
				int rx = r.cx;
				// Each row i draws from rx - (8 - i) to rx, so row 1 is 7 pixels long and row 7 is
				// 1 pixel long, which forms a triangle against the right edge.
				for (int i = 1; i < CX_MARK; i++)
				{
					int x1 = rx - (CX_MARK - i);
					state.painter.drawLine(x1, i, rx, i);
				}
			}
		}

		public override Node createFocusTree(Node parent, int focus, VMScene.Hints hints)
		{
			TableNode focusTable = null;

			// Builds a focus table for the cell's row or column; any other focus mode returns
			// null.
			switch (focus)
			{
				case VM.FOCUS_ROW:
					focusTable = RowColumnFocusBuilder.buildRowFocusTable(parent, hints, this);
					break;

				case VM.FOCUS_COLUMN:
					focusTable = RowColumnFocusBuilder.buildColumnFocusTable(parent, hints, this);
					break;

				default:
					if (VM.wouldLog(CLASS, VM.LEVEL_SCREENREADER))
					{
						VM.log(CLASS, VM.LEVEL_SCREENREADER, "unsupported table cell focus");
					}
					break;
			}

			return focusTable;
		}

		public override Node cloneNode()
		{
			return new CellNode(this);
		}

		public override string getLogLine(int format, VMRect clipRect, bool trimmed, RenderState state)
		{
			StringBuilder sb = new StringBuilder();

			if (format == VM.LOGTREEFORMAT_CSV)
			{
				// The CSV format writes only a marker, without position or span.
				sb.Append("cell\"");
			}
			else
			{
				sb.Append("cell " + column + "," + row + " ");
				if (colspan != 1 || rowspan != 1)
				{
					sb.Append("span=" + com.prirevia.mobile.common.CMStringHelper.formatPoint(colspan, rowspan) + " ");
				}
			}

			sb.Append(base.getLogLine(format, clipRect, trimmed, state));

			return sb.ToString();
		}

		public override void paint(RenderState state)
		{
			TableNode t = Table;
			// Cells are checked for visibility and skipped if hidden only when they are in a table
			// that is not scrolling and the pass is not a focus pass; in every other case they are
			// always painted.
			if (t != null && !t.Scrolling && state.Exec != State.EXECUTE_FOCUS)
			{
				if (isVisible(state))
				{
					base.paint(state);
				}
			}
			else
			{
				base.paint(state);
			}
		}
	}
}
