/*
 * Opens a table cell during the build pass, with p1 and p2 as column span and row span. The cell
 * goes into the current table through onBuildBeginCell and is pushed as the new build node. If a
 * cell is still open, it is popped first so that cells in a table never nest.
 */
namespace com.prirevia.mobile.vm.instruction
{
	using VM = com.prirevia.mobile.vm.VM;
	using BuildState = com.prirevia.mobile.vm.render.BuildState;
	using Node = com.prirevia.mobile.vm.Node;
	using TableNode = com.prirevia.mobile.vm.node.TableNode;
	using CellNode = com.prirevia.mobile.vm.node.CellNode;
	using State = com.prirevia.mobile.vm.render.State;
	using CMException = com.prirevia.mobile.common.CMException;

	/// <summary>
	/// A table cell.
	/// </summary>
	public class INTableCell : INBase
	{

		public INTableCell() : base(VM.INT_TABLE_CELL, "TableCell")
		{
		}

		public override void execute(State state, int p1, int p2)
		{
			int exec = state.exec;
			if (exec != State.EXECUTE) //nothing to do if not executing
			{
				return;
			}
			BuildState bs = (BuildState) state;

			int colspan = p1;
			int rowspan = p2;
			// Spans below 1 become 1, so a missing or zero argument gives a plain one-by-one cell.
			if (colspan < 1)
			{
				colspan = 1;
			}
			if (rowspan < 1)
			{
				rowspan = 1;
			}

			switch (bs.CurrentNode.Type)
			{
				case Node.NTYPE_TABLE:
					//got one
					TableNode table = (TableNode) bs.CurrentNode;
					CellNode cell = new CellNode(colspan, rowspan);
					// The table may hand back a different cell object, so its result is the one
					// that is pushed.
					cell = table.onBuildBeginCell(cell);
					bs.pushBuildNode(cell, true);
					break;

				case Node.NTYPE_CELL:
					//close the previous cell and continue with its table
					bs.popCurrentNode(Node.NODE_LEVEL_BLOCK);
					// After the pop, the current node is expected to be the table again, and the
					// table branch then adds the new cell.
					goto case Node.NTYPE_TABLE;
				default:
					//bad instruction
					throw new CMException(CMException.ERROR_INTERNAL, "bad cell place");
			}
		}
	}

}
