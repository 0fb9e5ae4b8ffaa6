namespace com.prirevia.mobile.vm.instruction
{
	using VM = com.prirevia.mobile.vm.VM;
	using BuildState = com.prirevia.mobile.vm.render.BuildState;
	using Node = com.prirevia.mobile.vm.Node;
	using TableNode = com.prirevia.mobile.vm.node.TableNode;
	using State = com.prirevia.mobile.vm.render.State;
	using CMException = com.prirevia.mobile.common.CMException;

	/// <summary>
	/// A table row.
	/// </summary>
	public class INTableRow : INBase
	{

		public INTableRow() : base(VM.INT_TABLE_ROW, "TableRow")
		{
		}

		/// <summary>
		/// Only acts during a build pass; every other pass ignores the row.
		/// </summary>
		public override void execute(State state, int p1, int p2)
		{
			int exec = state.exec;
			if (exec != State.EXECUTE) //nothing to do if not executing
			{
				return;
			}
			BuildState bs = (BuildState) state;
			switch (bs.CurrentNode.Type)
			{
				case Node.NTYPE_TABLE:
					//got one
					TableNode table = (TableNode) bs.CurrentNode;
					table.onBuildBeginRow();
					break;

				// A row may arrive while a cell is still open; that cell is closed first, so the
				// row always begins on the table itself.
				case Node.NTYPE_CELL:
					//close the open cell and continue with its table
					bs.popCurrentNode(Node.NODE_LEVEL_BLOCK);
					goto case Node.NTYPE_TABLE;
				default:
					//bad instruction
					throw new CMException(CMException.ERROR_INTERNAL, "TableRow found in bad place");
			}
		}
	}

}
