/*
 * Moves the selection between the cells of a table in response to navigation keys. sendKey checks
 * that a table cell is selected, remaps the tab keys when the table is not right-to-left, derives
 * a target row and column from the key, and passes them to moveSelection. moveSelection
 * bounds-checks the target, finds the cell covering it and selects that cell. lastRow and
 * lastColumn persist between calls, so crossing a spanning cell keeps the row or column being
 * travelled along.
 */
using System;
using com.prirevia.mobile.common;
using com.prirevia.mobile.log;

namespace com.prirevia.mobile.vm.node
{
	
    /// <summary>Handles the key navigation between the cells of a table</summary>
    public class TableKeyHandler : IKeyHandler
    {
	
	/// <summary>The class which defines the logger</summary>
	///
	private System.Type CLASS;
	
	private TableNode table;
	
	/// <summary>
	/// Remembered navigation position, -1 until the first key is handled.
	/// </summary>
	private int lastRow;
	private int lastColumn;
	
	private void  InitBlock()
	{
	    CLASS = typeof(TableKeyHandler);
	}
	public TableKeyHandler(TableNode table)
	{
	    InitBlock();
	    this.table = table;
	    lastRow = - 1;
	    lastColumn = - 1;
	}
	
	public virtual bool sendKey(int key, int flags)
	{
	    bool doItAny;
	    CellNode tr, tl;
	    
	    Selection selection = table.getScene().Selection;
	    if (selection.SelectedNode == null || selection.SelectedNode.Type != VMNodeType.TABLE_CELL)
	    {
		if (VM.wouldLog(CLASS, Logger.ERROR))
		    VM.log(CLASS, Logger.ERROR, "not selected table cell");
		return false;
	    }
	    
	    CellNode selectedCell = (CellNode) selection.SelectedNode;
	    
	    // special case: selection of a span
	    // if we're in another row or column as the span
	    // make it our last row or column
	    if (lastRow == - 1 || lastRow < selectedCell.Row || lastRow >= selectedCell.Row + selectedCell.Rowspan)
	    {
		// lastRow is kept only while it falls inside the selected cell's span; a cell at row 2
		// with rowspan 3 keeps lastRow 4, but lastRow 5 resets it to 2.
		lastRow = selectedCell.Row;
	    }

	    if (lastColumn == - 1 || lastColumn < selectedCell.Column || lastColumn >= selectedCell.Column + selectedCell.Colspan)
	    {
		lastColumn = selectedCell.Column;
	    }
	    
	    // In tables that are not right-to-left the tab keys become vertical moves, so the tab
	    // cases below are reached only for right-to-left tables.
	    if (!table.checkStyle(MLBStyles.TABLEDIR_RIGHTTOLEFT))
	    {
		switch (key)
		{
		    
		    case KeyConstants.VM_KEY_TAB_PREV: 
			key = KeyConstants.VM_KEY_DOWNARROW; break;

		    case KeyConstants.VM_KEY_TAB_NEXT: 
			key = KeyConstants.VM_KEY_UPARROW; break;

            default:
			break;
		}
	    }
	    
	    switch (key)
	    {
		
	    case KeyConstants.VM_KEY_DOWNARROW: 
		// Targets the row after the cell's span, so a cell at row 2 with rowspan 2 targets row 4.
		// Arrow moves pass true, so the key is consumed even when no move is possible at an edge.
		doItAny = moveSelection(selection, true, selectedCell.Row + selectedCell.Rowspan, lastColumn, 1);
		break;
	    
	    case KeyConstants.VM_KEY_UPARROW: 
		doItAny = moveSelection(selection, true, selectedCell.Row - 1, lastColumn,  - 1);
		break;
	    
	    case KeyConstants.VM_KEY_LEFTARROW: 
		doItAny = moveSelection(selection, true, lastRow, selectedCell.Column - 1, 1);
		break;
	    
	    case KeyConstants.VM_KEY_RIGHTARROW: 
		doItAny = moveSelection(selection, true, lastRow, selectedCell.Column + selectedCell.Colspan,  - 1);
		break;
	    
	    case KeyConstants.VM_KEY_TAB_NEXT: 
            // special case:  on the first column go to the previous row
		if (lastColumn == 0)
		{
		    doItAny = moveSelection(selection, false, lastRow - 1, 0, - 1);
		}
		else
		{
		    doItAny = moveSelection(selection, false, lastRow, lastColumn - 1,  - 1);
		}
		break;
	    
	    case KeyConstants.VM_KEY_TAB_PREV: 
            // special case:  if we've reached the last column, go to the next row
		if (lastColumn + selectedCell.Colspan >= table.ColumnCount)
		{
		    // With 4 columns, lastColumn 3 and colspan 1, 3 + 1 >= 4, so the target wraps to
		    // column 0 of the next row.
		    doItAny = moveSelection(selection, false, lastRow + 1, 0, 1);
		}
		else
		{
		    doItAny = moveSelection(selection, false, lastRow, lastColumn + selectedCell.Colspan, 1);
		}
		break;
	    
	    case KeyConstants.VM_KEY_HOME: 
		// Home and End take the first and last child of the main part as the corner cells. They
		// pass false, so an unchanged selection leaves the key unhandled.
		tl = (CellNode) table.MainPart.getChild(0);
		doItAny = moveSelection(selection, false, tl.Row, tl.Column,  - 1);
		break;
	    
	    case KeyConstants.VM_KEY_END: 
		tr = (CellNode) table.MainPart.getChild(table.MainPart.ChildCount - 1);
		doItAny = moveSelection(selection, false, tr.Row, tr.Column, 1);
		break;
	    
	    default: 
		doItAny = false; break;
	    
	    }
	    
	    return doItAny;
	}
	
	/// <summary>
	/// Returns eatKeypress whenever no move happens: the target lies outside the table, no cell
	/// covers it, or the covering cell is already selected, as when a spanning cell covers the
	/// target.
	/// </summary>
	private bool moveSelection(Selection selection, bool eatKeypress, int newRow, int newColumn, int dir)
	{
	    if (newRow < 0 || newRow >= table.RowCount)
	    {
		return eatKeypress;
	    }
	    if (newColumn < 0 || newColumn >= table.ColumnCount)
	    {
		return eatKeypress;
	    }
	    if (VM.wouldLog(CLASS, Logger.DEBUG))
		VM.log(CLASS, Logger.DEBUG, "target selected cell: row=" + newRow + ", col=" + newColumn);

	    CellNode newSelection = table.findTableCell(newRow, newColumn);
	    if (newSelection == null)
	    {
		return eatKeypress;
	    }
	    if (newSelection == selection.SelectedNode)
	    {
		return eatKeypress;
	    }
	    // Only an actual change of selection returns true, whatever eatKeypress is.
	    selection.select(newSelection, dir, Selection.SEARCH_SAME_COLLAPSIBILITY);
	    return true;
	}
    }
}
