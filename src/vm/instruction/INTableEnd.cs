/*
 * Closes a table during the build pass. It pops the table node off the build stack and marks the
 * table's parent with STYLE_IN_TABLE. Other passes ignore the instruction.
 */
using System;
using InstructionBase = com.prirevia.mobile.vm.InstructionBase;
using BuildState = com.prirevia.mobile.vm.render.BuildState;
using State = com.prirevia.mobile.vm.render.State;
namespace com.prirevia.mobile.vm.instruction
{
	
	public class INTableEnd:INBase
	{
		public INTableEnd():base(InstructionBase.INSTRUCTION_TABLEEND, "TableEnd")
		{
		}
		
		public override void  execute(State state, int p1, int p2)
		{
			switch (state.exec)
			{
				
				case State.EXEC_BUILD: 
					BuildState bstate = (BuildState) state;
					// Ending inside the last cell pops the cell first, so the table's parent gets
					// STYLE_IN_TABLE and the table is popped either way.
					switch ((bstate.CurrentNode).Type)
					{
						
						case Node.TYPE_TABLE_CELL: 
							bstate.popCurrentNode(VMState.INTRO_NO_OP);
							Node.setStyle_Parent(bstate.CurrentNode, Node.STYLE_IN_TABLE, false);
							bstate.popCurrentNode(VMState.INTRO_UPDATE_FULL);
							break;
						
						case Node.TABLE_NODE: 
							Node.setStyle_Parent(bstate.CurrentNode, Node.STYLE_IN_TABLE, false);
							bstate.popCurrentNode(VMState.INTRO_UPDATE_FULL);
							break;
						
						// Any other current node means there is no open table or cell to close.
						// The build therefore stops with VM_BAD_PARAMETER rather than popping an
						// unrelated node.
						default: 
							throw new com.prirevia.mobile.common.CMException(com.prirevia.mobile.common.CMErrors.VM_BAD_PARAMETER, "invalid table end");
						
					}
					break;
				
				default: 
					return ;
				
			}
		}
	}
}
