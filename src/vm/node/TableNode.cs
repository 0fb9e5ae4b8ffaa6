using System;
using com;
using com.prirevia;
using com.prirevia.mobile;
namespace com.prirevia.mobile.vm.node
{
	
	/// <summary>
	/// A table node whose cells are split into up to four parts, top-left, top, left and main, by
	/// the frozen row and column counts. The rows and columns lists hold per-row heights and
	/// per-column widths that the parts fill in during layout.
	/// </summary>
	public class TableNode : Node
	{
		/// <summary>
		/// The focus of a table: none for a table of the report, vertical for a table of focused
		/// rows (moving from row to row), horizontal for a table of focused columns.
		/// </summary>
		public const int FOCUS_NONE = VM.FOCUS_NULL;
		public const int FOCUS_VERTICAL = VM.FOCUS_ROW;
		public const int FOCUS_HORIZONTAL = VM.FOCUS_COLUMN;

		public virtual int Focus
		{
			get
			{
				return focus;
			}
			
		}
		public virtual TableNode SourceTable
		{
			get
			{
				return sourceTable;
			}
			
		}
		/// <summary>
		/// Falls back to the base Visibility until initializeScrolling installs a
		/// TableNodeVisibility for a table that needs scrolling.
		/// </summary>
		public virtual INodeVisibility TableVisibility
		{
			get
			{
				if (visibility == null)
				{
					return Visibility;
				}
				return visibility;
			}
			
		}
		public virtual IKeyHandler TableKeyHandler
		{
			get
			{
				return keyHandler;
			}
			
		}
		public virtual TablePartNode TopLeftPart
		{
			get
			{
				return topLeftPart;
			}
			
		}
		public virtual TablePartNode TopPart
		{
			get
			{
				return topPart;
			}
			
		}
		public virtual TablePartNode LeftPart
		{
			get
			{
				return leftPart;
			}
			
		}
		public virtual TablePartNode MainPart
		{
			get
			{
				return mainPart;
			}
			
		}
		public virtual int RowCount
		{
			get
			{
				return rows.Count;
			}
			
		}
		public virtual int ColumnCount
		{
			get
			{
				return columns.Count;
			}
			
		}
		/// <summary>
		/// freeze.y is -1 when nothing is frozen, so it is clamped here and callers always get a
		/// count of 0 or more.
		/// </summary>
		public virtual int FreezeRowCount
		{
			get
			{
				if (freeze.y < 1)
					return 0;
				return freeze.y;
			}
			
		}
		public virtual int FreezeColumnCount
		{
			get
			{
				if (freeze.x < 1)
					return 0;
				return freeze.x;
			}
			
		}
		/// <summary> Returns <code>true</code> if the table is currently scrolling at least
		/// one of its rows or columns.
		/// </summary>
		public virtual bool Scrolling
		{
			get
			{
				return scroller != null && scroller.Scrolling;
			}
			
		}
		/// <summary>
		/// Layout tables only arrange content and cannot be selected; this also decides
		/// alwaysCheckCache.
		/// </summary>
		public override bool Selectable
		{
			get
			{
				return !checkStyle(STYLE_TABLE_LAYOUT);
			}
			
		}
		public override IMouseHandler MouseHandler
		{
			get
			{
				return mouseHandler;
			}
			
		}
		/// <summary>
		/// Layout tables get no margin so their content sits flush with the surrounding flow.
		/// </summary>
		public override int Margin
		{
			get
			{
				if (checkStyle(STYLE_TABLE_LAYOUT))
				{
					return 0;
				}
				else
				{
					return 2;
				}
			}
			
		}
		
		private static readonly System.Type CLASS = typeof(TableNode);
		
		private int focus;
		private TableNode sourceTable;
		//
		// State
		//
		private int[] focusRowCols;
		
		// TableNode caches its freeze rows and columns as "top" and "left"
		// variables for faster comparison during building.  A -1 value
		// indicates no freezing at all, and 0 indicates no rows or columns
		// frozen, except cell spanning.  A positive value indicates the
		// number freeze rows and columns, respectively, which are really
		// the index of the first not-frozen row or column index.
		private VMPoint freeze;
		private TablePartNode topLeftPart, topPart, leftPart, mainPart;
		
		//
		// Logic
		//
		private TableBuilder builder;
		private TableKeyHandler keyHandler;
		private TableMouseHandler mouseHandler;
		private TableScroller scroller;
		private TableNodeVisibility visibility;
		
		// rows is the row geometry template for the table, which is computed
		// during the build, and used during layout, event handling, and
		// painting.  It contains one Row object for each row in the table.
		private System.Collections.ArrayList rows;
		
		// columns is the column geometry template for the table, which is
		// computed during the build, and used during layout, event handling,
		// and painting.  It contains one Column object for each column in the
		// table.
		private System.Collections.ArrayList columns;
		
		// ///////////////////////////////////////////////////////////////
		//
		// EXTERNAL MUTATOR METHODS
		//
		// ///////////////////////////////////////////////////////////////
		/// <summary> Constructs a synchronized new table node for an original table,
		/// or a derived table.
		/// 
		/// </summary>
		/// <param name="">focus Indicates focus is row or column, a constant from
		/// CMTable.FOCUS_*.
		/// </param>
		/// <param name="">sourceTable The original table node, which must be in a
		/// prior TableList, or <code>this</code> if this is the
		/// original table.
		/// @param focusRowCols
		/// </param>
		/// <param name="">tableID the drill through ID
		/// 
		/// </param>
		public TableNode(int focus, TableNode sourceTable, int[] focusRowCols, string tableID):base(2, 524328)
		{
			this.focus = focus;
			this.sourceTable = sourceTable;
			this.focusRowCols = focusRowCols;
			// -1 in both coordinates means no freezing until setFreeze is called, so findTableCell
			// sends every cell to the main part.
			freeze = new VMPoint(- 1, - 1);
			
			// Initialize this tables handlers -- they are tied to the prototype
			// of this table (not the eventual super table if there is one) and
			// the eventual mouse handler is tied to this table, so we don't
			// bother cloning the key handler in the clone method.
			keyHandler = new TableKeyHandler(this);
			// Stays null, and so does MouseHandler, unless initializeScrolling finds that the
			// table must scroll.
			mouseHandler = null;
			
			visibility = null;
			ID = tableID;

			return ;
		}
		/// <summary> Clone constructor, which is called by the cloneNode method.
		/// 
		/// </summary>
		/// <param name="">other The node to clone.
		/// 
		/// </param>
		public TableNode(TableNode other) : base(other)
		{
			
			focus = other.focus;
			sourceTable = other.sourceTable;
			focusRowCols = com.prirevia.mobile.common.CMVectorHelper.cloneIntVector(other.focusRowCols);
			// setFreeze changes freeze in place, so the clone gets its own point instead of
			// sharing the other node's reference.
			freeze = new VMPoint(other.freeze);
			
			// See above comment in public constructor
			keyHandler = new TableKeyHandler(this);
			mouseHandler = null;
			
			visibility = null;
			
			// Initialize this cloned node's children.
			topLeftPart = null;
			topPart = null;
			leftPart = null;
			mainPart = null;
			
			return ;
		}
		
		// ///////////////////////////////////////////////////////////////
		//
		// PAINTING METHODS
		//
		// ///////////////////////////////////////////////////////////////
		/// <summary> Returns a part's complete visible rectangle, regardless of clipping rects
		/// upstream in the current node path.
		/// 
		/// </summary>
		/// <param name="">part The table part whose rectangle is to be returned.
		/// </param>
		public virtual VMRect getPartVisibleRect(TablePartNode part)
		{
			return getPartVisibleRect(part, null);
		}
		/// <summary> Returns a part's complete visible rectangle, regardless of clipping rects
		/// upstream in the current node path.
		/// 
		/// </summary>
		/// <param name="">part The table part whose rectangle is to be returned.
		/// </param>
		/// <param name="">state The current state</param>
		public virtual VMRect getPartVisibleRect(TablePartNode part, com.prirevia.mobile.vm.render.RenderState state)
		{
			// Without a scroller nothing is offset, so the part's absolute rectangle is also its
			// visible one.
			if (scroller == null)
			{
				// if there are no scrollers than it must not be printing the
				// whole worksheet
				return part.getAbsoluteRect(state);
			}
			
			// bug fix 249882 part rectangles must consider scrolling position
			return scroller.getPartVisibleRect(part, state);

		}
		
		// ///////////////////////////////////////////////////////////////
		//
		// EXTERNAL ACCESSOR METHODS
		//
		// ///////////////////////////////////////////////////////////////
		/// <summary> Returns the height of the indexed row.
		/// 
		/// </summary>
		/// <param name="">index The row whose height is to be returned.
		/// </param>
		public virtual int getRowHeight(int index)
		{
			Row row = (Row) rows[index];
			return row.height;
		}
		
		/// <summary> Returns the width of the indexed column.
		/// 
		/// </summary>
		/// <param name="">index The column whose height is to be returned.
		/// </param>
		public virtual int getColumnWidth(int index)
		{
			Column col = (Column) columns[index];
			return col.width;
		}
		
		/// <summary> Find a cell in the given row and column in the table.
		/// </summary>
		/// <param name="targetRow">The row in which to find the cell.
		/// </param>
		/// <param name="targetColumn">The column in which to find the cell.
		/// </param>
		public virtual CellNode findTableCell(int targetRow, int targetColumn)
		{
			TablePartNode part = null;
			// Cells are routed by comparing them with the freeze counts. For example, with freeze
			// (x=2, y=1), cell (0,1) is in topLeftPart, (0,3) in topPart, (4,1) in leftPart and
			// (4,3) in mainPart. A part that was never built gives null.
			if (targetRow < freeze.y && targetColumn < freeze.x)
			{
				part = topLeftPart;
			}
			else if (targetRow < freeze.y)
			{
				part = topPart;
			}
			else if (targetColumn < freeze.x)
			{
				part = leftPart;
			}
			else
			{
				part = mainPart;
			}
			if (part != null)
			{
				return part.findTableCell(targetRow, targetColumn);
			}
			else
			{
				return null;
			}
		}
		
		/// <summary> Get a row and column index in the coordinate space of the focus
		/// TableNode.
		/// 
		/// 
		/// </summary>
		/// <param name="">row The focus row index.
		/// </param>
		/// <param name="">column The focus column index.
		/// </param>
		/// <returns> A VMPoint containing the absolute coordianates.
		/// 
		/// </returns>
		public virtual VMPoint focusToAbsolute(int row, int column)
		{
			// Only the column argument is remapped, through focusRowCols. Out-of-range columns are
			// clamped to the last entry, so focusRowCols must not be empty here.
			switch (focus)
			{
				
				case CMTable.FOCUS_COLUMN: 
				case 2:  {
					
					// add back the column count of frozen columns
					if (freeze.x <= 0)
					{
						if (column >= this.focusRowCols.Length)
						{
							// async rendering can't hold the lock and freeze
							// columns can change the column count
							if (VM.wouldLog(CLASS, VM.LOGLEVEL_SEVERE))
							{
								VM.log(CLASS, VM.LOGLEVEL_SEVERE, "invalid column index: " + column);
							}
							column = this.focusRowCols.Length - 1;
						}
						column = this.focusRowCols[column];
					}
					// if freeze columns is set then the focus table is the second
					// table and the column indicies of the frozen columns need to
					// be offset to the second tables focus columns.
					else if (column >= freeze.x)
					{
						if (column >= this.focusRowCols.Length + freeze.x)
						{
							// async rendering can't hold the lock and freeze
							// columns can change the column count
							if (VM.wouldLog(CLASS, VM.LOGLEVEL_SEVERE))
							{
								VM.log(CLASS, VM.LOGLEVEL_SEVERE, "invalid column index: " + column);
							}
							column = this.focusRowCols.Length + freeze.x - 1;
						}
						column = this.focusRowCols[column - freeze.x];
					}
					break;
					
				}
				
			}

			VMPoint point;
			// Only FOCUS_COLUMN keeps (row, column) order; every other focus value returns the
			// pair swapped.
			if (focus == CMTable.FOCUS_COLUMN)
			{
				point = new VMPoint(row, column);
			}
			else
			{
				point = new VMPoint(column, row);
			}
			
			return point;
		}
		
		// ///////////////////////////////////////////////////////////////
		//
		// NODE OVERRIDE METHODS
		//
		// ///////////////////////////////////////////////////////////////
		/// <summary> Clones this node.
		/// 
		/// 
		/// </summary>
		/// <returns> A copy of this node.
		/// 
		/// </returns>
		public override Node cloneNode()
		{
			return new TableNode(this);
		}
		
		/// <summary> Clones the entire tree below this node.
		/// 
		/// </summary>
		/// <returns> A copy of the tree.
		/// </returns>
		public override Node cloneTree()
		{
			// The parts and templates are rebuilt below, because cloneNode leaves them empty.
			TableNode tree = (TableNode) cloneNode();
			
			// Initialize properties for each row
			tree.rows = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(10));
			// The new templates start at zero size and are refilled when the clone is laid out, so
			// only the counts are carried over.
			for (int i = 0; i < RowCount; i++)
			{
				tree.rows.Add(new Row());
			}
			
			// Initialize properties for each column
			tree.columns = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(10));
			for (int i = 0; i < ColumnCount; i++)
			{
				tree.columns.Add(new Column());
			}
			
			// Clone each of the table parts, and attach them to the tree.
			if (topLeftPart != null)
			{
				// Initialize properties of the table part (dimensions, coordinates)
				tree.topLeftPart = (TablePartNode) topLeftPart.cloneTree();
				// Parts are attached in the same order as in onBuildEnd: top-left, top, left,
				// main.
				tree.addChild(tree.topLeftPart);
			}
			if (topPart != null)
			{
				// Initialize properties of the table part (dimensions, coordinates)
				tree.topPart = (TablePartNode) topPart.cloneTree();
				tree.addChild(tree.topPart);
			}
			if (leftPart != null)
			{
				// Initialize properties of the table part (dimensions, coordinates)
				tree.leftPart = (TablePartNode) leftPart.cloneTree();
				tree.addChild(tree.leftPart);
			}
			if (mainPart != null)
			{
				// Initialize properties of the table part (dimensions, coordinates)
				tree.mainPart = (TablePartNode) mainPart.cloneTree();
				tree.addChild(tree.mainPart);
			}
			
			return tree;
		}
		
		/// <summary> Returns a line of log info for this node.
		/// 
		/// 
		/// </summary>
		/// <param name="">format One of the VM.LOGTREEFORMAT_* constants,
		/// determining the log line format.
		/// </param>
		public override System.String getLogLine(int format, VMRect clipRect, bool trimmed, com.prirevia.mobile.vm.render.RenderState state)
		{
			System.String nodeName;
			if (checkStyle(STYLE_TABLE_LAYOUT))
			{
				nodeName = "layout table";
			}
			else
			{
				nodeName = "table";
			}
			System.Text.StringBuilder line = new System.Text.StringBuilder();
			if (format == VM.LOGTREEFORMAT_CSV)
			{
				// The CSV form leaves out the column-by-row dimensions.
				line.Append(nodeName + "\"");
			}
			else
			{
				line.Append(nodeName + " ");
				line.Append(ColumnCount);
				line.Append("x");
				line.Append(RowCount);
				line.Append(" ");
			}
			line.Append(base.getLogLine(format, clipRect, trimmed, state));
			return line.ToString();
		}
		/// <summary> Returns the maximum size constraint for this node during layout.
		/// 
		/// 
		/// </summary>
		/// <returns> Either a VMPoint with positive coordinates, indicating the
		/// maximum size of the node, or one with coordinates (0,0),
		/// indicating there is no constraint.
		/// </returns>
		public override VMPoint getMaxSize(com.prirevia.mobile.vm.render.RenderState state)
		{
			// Zero means no width limit, so a table is never wrapped by its container's flow.
			return VMPoint.ZERO;
		}
		
		// ///////////////////////////////////////////////////////////////
		//
		// EVENT HANDLING METHODS
		//
		// ///////////////////////////////////////////////////////////////
		/// <summary> Sets the freeze properties that relate this table to its focus table.  These
		/// values must be set before build because they cached on the TableNode and are
		/// used extensively during the build.  If the built does not complete for whatever
		/// reason then this method should be called again with 0, 0
		/// 
		/// </summary>
		/// <param name="cols">The number of cols to freeze</param>
		/// <param name="rows">The number of rows to freeze</param>
		public virtual void setFreeze(int cols, int rows)
		{
			// Zero or a negative count is stored as -1, meaning no freezing. This has to be done
			// before the build, because the builder reads the cached values.
			freeze.x = cols > 0?cols:- 1;
			freeze.y = rows > 0?rows:- 1;
		}

		public virtual void onBuildBeginRow()
		{
			// One builder is created on first use and shared by onBuildBeginRow, onBuildBeginCell
			// and onBuildEnd for the whole build.
			if (builder == null)
			{
				builder = new TableBuilder(this);
			}
			
			builder.onBuildBeginRow();
		}

		public virtual CellNode onBuildBeginCell(CellNode cellNode)
		{
			if (builder == null)
			{
				builder = new TableBuilder(this);
			}
			
			return builder.onBuildBeginCell(cellNode);
		}
		
		/// <summary> Processes the last token of the node: builds the table structure,
		/// sets up the row and column templates and attaches the table parts.
		/// </summary>
		public override void onBuildEnd(int endAddress)
		{
			
			// The base build end runs first, and only then is the table structure built from the
			// collected rows and cells.
			base.onBuildEnd(endAddress);
			
			if (builder == null)
			{
				builder = new TableBuilder(this);
			}
			builder.buildTable();

			// retrieve table structure and set the row and column templates.
			// this method must be called before the resetChildren method !!!
			topLeftPart = builder.TopLeftPart;
			topPart = builder.TopPart;
			leftPart = builder.LeftPart;
			mainPart = builder.MainPart;
			
			int nRows = builder.RowCount;
			// One template is made per built row, with height 0 until updateRowHeight raises it
			// during layout.
			rows = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(nRows));
			int i;
			for (i = 0; i < nRows; i++)
			{
				rows.Add(new Row());
			}
			
			int nCols = builder.ColumnCount;
			columns = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(nCols));
			for (i = 0; i < nCols; i++)
			{
				columns.Add(new Column());
			}
			
			// ////////////////////////////////////////////////////////////////////
			// Reset and rebuild the tables part structure
			// ////////////////////////////////////////////////////////////////////
			resetChildren();
			if (topLeftPart != null)
			{
				addChild(topLeftPart);
			}
			if (topPart != null)
			{
				addChild(topPart);
			}
			if (leftPart != null)
			{
				addChild(leftPart);
			}
			if (mainPart != null)
			{
				addChild(mainPart);
			}
			// The builder is released, so the next build starts from a fresh TableBuilder.
			builder = null;
		}
		
		/// <summary> The properties of the row and column geometry templates
		/// are all cleared because for repeated builds, they must be recalculated.
		/// 
		/// </summary>
		/// <param name="">cx The preferred width of the node.
		/// </param>
		/// <param name="">cy The preferred height of the node.
		/// </param>
		public override void onSizeEnd(int cx, int cy, com.prirevia.mobile.vm.render.RenderState state)
		{
			int i;
			
			// Reset row and column geometeries.  The actual geometries are computed
			// during layout, when the layout of table parts occurs.  The table is
			// not really responsible for computing its children's coordinates wrt to
			// itself.  Rather, the table parts compute their own coordinates, cache
			// them for easier querying by the table (and its event handlers), and set
			// the coordinates in the geometry templates.
			for (i = 0; i < rows.Count; i++)
			{
				Row row = (Row) rows[i];
				row.height = 0;
			}
			
			for (i = 0; i < columns.Count; i++)
			{
				Column column = (Column) columns[i];
				column.width = 0;
			}
			
			// There was a bug here where the layout was being performed again even when
			// the parts did not change.  This led to a lot of extra work being done during
			// interaction with tables, however. I take the view now that the first layout
			// that is done correctly does not have to be done again.
			base.onSizeEnd(cx, cy, state);

		}
		
		/// <summary> Set the maximum height of the indexed row, based on the
		/// specified parameter, if it is greater than the
		/// previous value indexed row.
		/// 
		/// </summary>
		/// <param name="">index The row to check.
		/// </param>
		/// <param name="">height The new height.
		/// </param>
		public virtual void updateRowHeight(int index, int height)
		{
			Row row = (Row) rows[index];
			// Keeps the tallest cell seen for this row across all parts, so cells in the same row
			// line up.
			row.height = System.Math.Max(row.height, height);
		}
		
		/// <summary> Set the maximum width of the indexed column, based on the
		/// specified parameter, if it is greater than the
		/// previous value indexed row.
		/// 
		/// </summary>
		/// <param name="">index The column to check.
		/// </param>
		/// <param name="">width The new width.
		/// </param>
		public virtual void updateColumnWidth(int index, int width)
		{
			Column col = (Column) columns[index];
			col.width = System.Math.Max(col.width, width);
		}
		
		/// <summary> Returns the layout of this node.  For tables, the only layout
		/// is the table layout.
		/// 
		/// 
		/// </summary>
		/// <returns> The layout.
		/// </returns>
		public override com.prirevia.mobile.vm.layout.ILayout getLayout()
		{
			return com.prirevia.mobile.vm.layout.TableLayout.instance();
		}
		
		/// <summary> Determines if the table should be scrolled to accomodate all its cells
		/// and creates cloned child tables if the table does not fit.
		/// 
		/// </summary>
		public virtual void initializeScrolling()
		{
			// determine if this table has to be scrolled for the given device.
			TableScroller tableScroller = new TableScroller(this);
			// Only when scrolling is needed are the scroller, the visibility and the mouse handler
			// installed.
			if (tableScroller.initializeScrolling())
			{
				if (VM.wouldLog(CLASS, VM.LOGLEVEL_INFO))
				{
					VM.log(CLASS, VM.LOGLEVEL_INFO, "scrolling enabled for " + ToString());
				}
				scroller = tableScroller;
				visibility = new TableNodeVisibility(this, tableScroller);
				mouseHandler = new TableMouseHandler(this, tableScroller);
			}
			else
			{
				scroller = null;
				visibility = null;
				mouseHandler = null;
			}
		}
		/// <summary> Draws the table, and recurses to draw the entire subtree.
		/// 
		/// </summary>
		/// <param name="state">The current render state.
		/// </param>
		public override void paint(com.prirevia.mobile.vm.render.RenderState state)
		{
			// table is already clipped to only render the viewport.
			// here we must let the image handle clipping itself, otherwise
			// the table offset is taking into the image offset
			if (checkStyle(STYLE_ZOOM_IMAGE))
			{
				base.paint(state);
				return ;
			}

			if (VM.wouldLog(CLASS, VM.DEBUG))
			{
				VM.log(CLASS, VM.DEBUG, ToString() + " paint begin");
			}
			try
			{
				// Set up the table's clip rect and colors, which are used in the overridden
				// pushCurrentNode and to inform the table parts of the table's render state.
				// Unfortunately, the attribute string block must be in memory (in the node
				// tree) to clip (because it does not have tag blocks so that line wrapping can
				// occur more naturally), and the painting of the attribute string itself
				// can only be regulated by its own clip rect.  So it would be too much
				// overhead to regulate the blocks visibility externally.
				
				VMRect clipRect = new VMRect(0, 0, getRenderRect(state).cx, getRenderRect(state).cy);
				
				state.pushCurrentNode(this, clipRect);
				
				// only set color inside a table,  let children
				//         take control over the layout table.
				
				if (!checkStyle(STYLE_TABLE_LAYOUT))
				{
					state.TextColor = VMColor.DEFAULT_TEXT_COLOR;
					state.BackColor = VMColor.DEFAULT_BACK_COLOR;
				}
				
				// Paint each (of potentially four) table parts -- main part, top part,
				// left part, and (finally) the top left part.
				if (mainPart != null)
				{
					mainPart.paint(state);
				}
				if (topPart != null)
				{
					topPart.paint(state);
				}
				if (leftPart != null)
				{
					leftPart.paint(state);
				}
				if (topLeftPart != null)
				{
					topLeftPart.paint(state);
				}
				
				// The selection is drawn after all the parts so that they cannot paint over it.
				if (shouldPaintSelection(state))
				{
					paintSelection(state);
				}
			}
			finally
			{
				// Popped in finally so the render state's node stack stays balanced even if a part
				// throws.
				state.popCurrentNode(0);
			}
			
			if (VM.wouldLog(CLASS, VM.DEBUG))
			{
				VM.log(CLASS, VM.DEBUG, ToString() + " paint end");
			}
		}

		/// <summary>
		/// Paint the border around the table using the provided render state's border color
		/// </summary>
		/// <param name="state">The render state to determine border color</param>
		public override void onPaintEnd(com.prirevia.mobile.vm.render.RenderState state)
		{
			int[] borderColors = state.BorderColors;
			int width = getRenderRect(state).cx;
			int height = getRenderRect(state).cy;

			state.painter.drawRect(state.getBorderDisplay(), borderColors, 0, 0, width, height);
		}
		/// <summary> Returns true if the selection marquees should be drawn.</summary>
		private bool shouldPaintSelection(com.prirevia.mobile.vm.render.RenderState state)
		{
			// Here's the skinny.  When the report is rendering async, it is possible that
			// a client will send a SELECT_PAGE request, or a different drill-through
			// selection might come in.  (These both mark nodes, e.g. tables, to be
			// selected, and even though the selection repaints only a certain focus marquee,
			// subsequently drawn nodes may have unreachable selects because of the freeze
			// between the two calls into the VMModel.)  When the table and its children are
			// painted, if they are the last such object marked, they and their focus (in the
			// case of the children) will draw a broken marquee, because the render state
			// does not know they are selected [until the traversal reaches the focus].  To
			// prevent such broken-ness, the system checks to see if we are drawing the node
			// that was last marked as selected, and if so, the focus is drawn.  There is one
			// special case, which is the TableNodeFocus class -- in that case, the
			// AncestorSelected test for the common-case marquee also applies, because the
			// table focus is really the second-level child being drawn, and the grandparent
			// was previously marked as selected (and probably came late in the rending process).

			bool forceFocusDrawing = false;
			// Under a selected ancestor, a parent that holds subfocusable content but is not a
			// focus node itself counts as this table's focus.
			if (state.AncestorSelected && !Parent.checkStyle(Node.STYLE_FOCUS) && Parent.checkStyle(Node.STYLE_CONTAINS_SUBFOCUSABLE))
			{
				forceFocusDrawing = true; // we are painting the focus therefore the focus should draw differently 
			}
			// Drawn when the render state marks this node selected, or when it is forced and the
			// parent is the scene's current selection.
			return (state.Selected || (forceFocusDrawing && Parent == getScene().Selection.SelectedNode));
		}
		public override bool alwaysCheckCache()
		{
			if (Selectable)
			{ //if table is not layout table
				return true;
			}
			return false;
		}
		
		// ///////////////////////////////////////////////////////////////
		//
		// TABLE CLASSES
		//
		// ///////////////////////////////////////////////////////////////
		/// <summary> Geometry template class for a row of table cells.</summary>
		private class Row
		{
			public Row()
			{
			}
			internal int height;
		}
		
		/// <summary> Same as above, but for a table column.</summary>
		public class Column
		{
			public Column()
			{
			}
			internal int width;
		}
	}
}
