/*
 * Builds a reduced copy of a table for a selected cell that keeps only the frozen rows or columns
 * plus those in focus. findFocusColumnsOrRows marks the rows (focus 1) or columns (focus 2)
 * covered by the selected cell and by cells the table returns for a style flag, and lists the
 * marked ones past the frozen area. The public builders walk the grid over those lines and hand
 * each position to addCellToCurrentRow, which clones a cell on first sight, grows the clone's
 * spans on repeat visits and feeds new clones to the TableNode build calls. The row builder
 * transposes the grid.
 */
namespace com.prirevia.mobile.vm.node{
    using System;
    using System.Collections;

    
    public class RowColumnFocusBuilder{
        /// <summary>
        /// Logging key passed to VM.wouldLog and VM.log.
        /// </summary>
        private static readonly Type CLASS = typeof(RowColumnFocusBuilder);

        /// <summary>
        /// Returns null for no selected cell or no focused row beyond the frozen rows; otherwise a
        /// TableNode built by onBuildBegin, one onBuildBeginRow per original column, then
        /// onBuildEnd, reusing the source table's start and end addresses.
        /// </summary>
        public static TableNode buildRowFocusTable(Node parent, VMScene.Hints hints, CellNode selectedCell)            {
            if (selectedCell == null)
                return null;
            
            int[] rowsWithFocus = findFocusColumnsOrRows(selectedCell, 1);
            if (rowsWithFocus.Length == 0)
                return null;
            
            // Highest focused row index, later the drop limit; the list is ascending, so [2,3,4]
            // gives 4.
            int maxColumn = rowsWithFocus[0];
            for (int i = 1; i < rowsWithFocus.Length; i++){
                maxColumn = System.Math.Max(maxColumn, rowsWithFocus[i]);
            }
            
            TableNode table = selectedCell.Table;
            TableNode rowFocusTable = new TableNode(1, selectedCell.Table, rowsWithFocus, selectedCell.Table.ID);
            rowFocusTable.onBuildBegin(parent,table.StartAddress);
            rowFocusTable.setFreeze(table.FreezeRowCount,table.FreezeColumnCount);
            
            // Per-build maps keyed by the original cell: its clone and the row and column the
            // clone was first placed at, so a cell met again extends its clone instead of being
            // added twice.
            System.Collections.Hashtable cellsAdded = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());
            System.Collections.Hashtable cellRowIndexes = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());
            System.Collections.Hashtable cellColumnIndexes = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());
            // Each original column becomes one row of the focus table, filled from the frozen rows
            // first, then the focused rows; with FreezeRowCount 1 and focused rows [2,4], column 0
            // visits (0,0), (2,0), (4,0).
            for (int columnIndex = 0; columnIndex < table.ColumnCount; columnIndex ++) {
                rowFocusTable.onBuildBeginRow();
                
                for (int rowIndex = 0; rowIndex < table.FreezeRowCount; rowIndex ++) {
                    addCellToCurrentRow(cellsAdded, cellRowIndexes, cellColumnIndexes, rowFocusTable, 1, rowIndex, columnIndex, hints, selectedCell, maxColumn);
                }
                
                for (int i = 0; i < rowsWithFocus.Length; i++) {
                    int rowIndex = rowsWithFocus[i];
                    addCellToCurrentRow(cellsAdded, cellRowIndexes, cellColumnIndexes, rowFocusTable, 1, rowIndex, columnIndex, hints, selectedCell, maxColumn);
                }
            }
            
            rowFocusTable.onBuildEnd(table.EndAddress);
            return rowFocusTable;
        }
        
        /// <summary>
        /// Same contract as buildRowFocusTable without transposing: each row keeps its frozen
        /// columns then its focused columns, and -1 disables the column drop.
        /// </summary>
        public static TableNode buildColumnFocusTable(Node parent, VMScene.Hints hints, CellNode selectedCell)            {
            if (selectedCell == null)
                return null;
            
            int[] columnsWithFocus = findFocusColumnsOrRows(selectedCell, 2);
            if (columnsWithFocus.Length == 0)
                return null;
            
            TableNode table = selectedCell.Table;
            TableNode columnFocusTable = new TableNode(2, selectedCell.Table, columnsWithFocus, selectedCell.Table.ID);
            columnFocusTable.onBuildBegin(parent,table.StartAddress);
            columnFocusTable.setFreeze(table.FreezeColumnCount,table.FreezeRowCount);
            
            System.Collections.Hashtable cellsAdded = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());
            System.Collections.Hashtable cellRowIndexes = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());
            System.Collections.Hashtable cellColumnIndexes = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());
            for (int rowIndex = 0; rowIndex < table.RowCount; rowIndex ++) {
                columnFocusTable.onBuildBeginRow();
                
                for (int columnIndex = 0; columnIndex < table.FreezeColumnCount; columnIndex ++) {
                    addCellToCurrentRow(cellsAdded, cellRowIndexes, cellColumnIndexes, columnFocusTable, 2, rowIndex, columnIndex, hints, selectedCell, -1);
                }
                
                for (int i = 0; i < columnsWithFocus.Length; i++) {
                    int columnIndex = columnsWithFocus[i];
                    addCellToCurrentRow(cellsAdded, cellRowIndexes, cellColumnIndexes, columnFocusTable, 2, rowIndex, columnIndex, hints, selectedCell, -1);
                }
            }
            
            columnFocusTable.onBuildEnd(table.EndAddress);
            return columnFocusTable;        
        }
        
        /// <summary>
        /// Returns the ascending indexes of marked, non-frozen rows (focus 1) or columns (focus 2);
        /// any other focus leaves maxIndex 0 and yields an empty array.
        /// </summary>
        private static int[] findFocusColumnsOrRows(CellNode selectedCell, int focus)            {
            int startIndex = 0;
            int maxIndex = 0;
            switch (focus) {
                case 2:
                    startIndex = selectedCell.Table.FreezeColumnCount;
                    maxIndex = selectedCell.Table.ColumnCount;
                    break;
                case 1:
                    startIndex = selectedCell.Table.FreezeRowCount;
                    maxIndex = selectedCell.Table.RowCount;
                    break;
            }
            
            bool[] hasFocus = new bool[maxIndex];
            
            // direct focus
            addCellToMarked(selectedCell, focus, hasFocus);
            
            // indirect focus
		    System.Collections.ArrayList indirectFocusCells = selectedCell.Table.findDescendentsFromStyle(131072, false);
		    for (int index = 0; index < indirectFocusCells.Count; index ++) {
		        CellNode cell = (CellNode) indirectFocusCells[index];
                addCellToMarked(cell, focus, hasFocus);
		    }
            
            // Counts marks first to size the array exactly, then fills it in order. Example:
            // FreezeRowCount 1, selected cell at row 2 with Rowspan 2, one styled cell at row 4
            // gives [2,3,4].
            int length = 0;
            for (int index = startIndex; index < maxIndex; index ++) {
                if (hasFocus[index])
                    length ++;
            }
            
            int[] rowsOrColumnsWithFocus = new int[length];
            length = 0;
            for (int index = startIndex; index < maxIndex; index ++) {
                if (hasFocus[index]) {
                    rowsOrColumnsWithFocus[length] = index;
                    length ++;
                }
            }
            return rowsOrColumnsWithFocus;
        }
        
        /// <summary>
        /// Marks each index from the cell's Row (or Column) up to, not including, Row plus Rowspan;
        /// column 3 with Colspan 2 marks 3 and 4. Returns the array it was given.
        /// </summary>
        private static bool[] addCellToMarked(CellNode cell, int focus, bool[] marked)            {
            int startIndex = 0;
            int endMarker = 0;
            switch (focus) {
                case 2:
                    startIndex = cell.Column;
                    endMarker = startIndex + cell.Colspan;
                    break;
                case 1:
                    startIndex = cell.Row;
                    endMarker = startIndex + cell.Rowspan;
                    break;
                default:
                    return marked;
            }
            
            for (int index = startIndex; index < endMarker; index ++) {
                marked[index] = true;
            }
            return marked;
        }
            
        /// <summary>
        /// Places the original cell at (rowIndex, columnIndex) into the focus table's current row,
        /// swapping row and column for focus 1.
        /// </summary>
        private static void addCellToCurrentRow(Hashtable cellsAdded, Hashtable cellRowIndexes, Hashtable cellColumnIndexes, TableNode focusTable, int focus, int rowIndex, int columnIndex, VMScene.Hints hints, CellNode selectedCell, int maxColumnIndex)            {
            TableNode table = selectedCell.Table;
            // Positions without a cell are logged at WARN and skipped.
            CellNode foundCell = table.findTableCell(rowIndex, columnIndex);
            if (foundCell == null) {
                if (VM.wouldLog(CLASS, VM.WARN)) {
                    VM.log(CLASS, VM.WARN, "failed to find part for cell row=" + rowIndex + ", col=" + columnIndex);
                }
                return;
            }
            CellNode mungedCell;
            int rowIndexToCopy = (focus == 1) ? columnIndex : rowIndex; 
            int columnIndexToCopy = (focus == 1) ? rowIndex : columnIndex; 
            
            // A cell already cloned in this build is not added again: sharing the clone's recorded
            // row adds one to Colspan, sharing its recorded column adds one to Rowspan. With focus
            // 2, a cell at row 2 over focused columns 3 and 4 is cloned at (2,3), then widened to
            // Colspan 2 at (2,4).
            mungedCell = (CellNode) cellsAdded[foundCell];
            if (mungedCell != null) {
                int originalRowIndexToCopy = (int) cellRowIndexes[foundCell];
                if (originalRowIndexToCopy == rowIndexToCopy)
                    mungedCell.setSpans(mungedCell.Colspan + 1, mungedCell.Rowspan);
                int colIndex = (int)cellColumnIndexes[foundCell];
                if (colIndex == columnIndexToCopy)
                    mungedCell.setSpans(mungedCell.Colspan, mungedCell.Rowspan + 1);
                return;
           }  else {
                // The clone starts at 1 by 1 and grows only for visited positions, so spans over
                // unfocused lines are not carried over.
                mungedCell = (CellNode) foundCell.cloneTree();
                mungedCell.setSpans(1,1);
                // The maps come from Hashtable.Synchronized, whose wrapper is not a
                // CMLinkedHashtable, so from this file's builders the indexer branch runs.
                if (cellsAdded is com.prirevia.mobile.common.CMLinkedHashtable) {
                	((com.prirevia.mobile.common.CMLinkedHashtable)cellsAdded).put(foundCell, mungedCell);
                } else {
                	cellsAdded[foundCell] = mungedCell;
                }
                
                if (cellRowIndexes is com.prirevia.mobile.common.CMLinkedHashtable) {
                	((com.prirevia.mobile.common.CMLinkedHashtable)cellRowIndexes).put(foundCell, rowIndexToCopy);
                } else {
                	cellRowIndexes[foundCell] = rowIndexToCopy;
                }
                
                if (cellColumnIndexes is com.prirevia.mobile.common.CMLinkedHashtable) {
                	((com.prirevia.mobile.common.CMLinkedHashtable)cellColumnIndexes).put(foundCell, columnIndexToCopy);
                } else {
                	cellColumnIndexes[foundCell] = columnIndexToCopy;
                }
                
                mungedCell.setColumnAndRow(columnIndexToCopy, rowIndexToCopy);
                
                // Only the row builder passes a limit; the clone is already recorded in the maps
                // here, so later visits to this cell take the early return above.
                if (maxColumnIndex != -1 && mungedCell.Column > maxColumnIndex) {
					//this cell exceeds the maximum number of columns to render, it is dropped
					if (VM.wouldLog(CLASS, VM.DEBUG)) {
						VM.log(CLASS, VM.DEBUG, "cell in column " + mungedCell.Column + " needs to be dropped");
					}
					return;
                }
            }
            
            // Moves the selection hint onto the selected cell's clone, on its first undropped
            // visit only.
            if (foundCell == selectedCell)
                hints.selected = mungedCell;

			focusTable.onBuildBeginCell(mungedCell);
        }
        
        
        
        /// <summary>
        /// True only for a CellNode with at least one focused row past the frozen rows; columns are
        /// not checked.
        /// </summary>
        public static bool isAbleToSwitchFocus(Node selectedCell){
            if (selectedCell == null)
                return false;
            
            if (!(selectedCell is CellNode))
                return false;

            int[] rowsWithFocus = findFocusColumnsOrRows((CellNode) selectedCell, 1);
            if (rowsWithFocus.Length == 0)
                return false;
            
            return true;
        }
    }
}
