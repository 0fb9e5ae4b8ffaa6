using com.prirevia.mobile.vm.node;

namespace com.prirevia.mobile.vm
{
	/// <summary>
	/// Finds nodes of a scene by path and table cells by position.
	/// </summary>
	public class NodeFinder
	{
		/// <summary>
		/// Returns the node at the dotted node path in the scene ("" is the root), or null.
		/// </summary>
		public static Node findNodeByNodePath(VMScene scene, string nodePath)
		{
			return scene.RootNode.findNodeFromNodePath(nodePath, 0);
		}

		/// <summary>
		/// Returns the cell of the table scene drow rows and dcol columns away from the cell
		/// selected in the focus scene (or, failing that, in the table scene), or null when that
		/// lies outside the table. Zero offsets give the cell itself.
		/// </summary>
		public static Node findOtherTableCell(VMScene focusScene, VMScene tableScene, int drow, int dcol)
		{
			Node selected = tableScene.Selection.SelectedNode;
			// The focus scene holds copies of the table's cells, found again by their address.
			Node focusSelected = focusScene.Selection.SelectedNode;
			if (focusSelected != null)
			{
				Node same = tableScene.RootNode.findNodeFromAddress(focusSelected.StartAddress);
				if (same is CellNode)
				{
					selected = same;
				}
			}
			if (!(selected is CellNode) || ((CellNode) selected).Table == null)
			{
				return null;
			}
			CellNode cell = (CellNode) selected;
			TableNode table = cell.Table;
			// Moving forward starts from the last row or column that a spanning cell covers.
			int row = cell.Row + drow + (drow > 0 ? cell.Rowspan - 1 : 0);
			int column = cell.Column + dcol + (dcol > 0 ? cell.Colspan - 1 : 0);
			if (row < 0 || row >= table.RowCount || column < 0 || column >= table.ColumnCount)
			{
				return null;
			}
			return table.findTableCell(row, column);
		}
	}
}
