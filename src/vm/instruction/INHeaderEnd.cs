/*
 * Closes a cell header during the build pass. The node currently being built must be the header,
 * and it is then popped. In every other execution mode the instruction does nothing, and p1 and p2
 * are never used.
 */
using System;
using InstructionBase = com.prirevia.mobile.vm.InstructionBase;
using BuildState = com.prirevia.mobile.vm.render.BuildState;
using State = com.prirevia.mobile.vm.render.State;
namespace com.prirevia.mobile.vm.instruction
{
	
	public class INHeaderEnd:INBase
	{
		public INHeaderEnd():base(InstructionBase.INSTRUCTION_HEADEREND, "HeaderEnd")
		{
		}
		
		public override void  execute(State state, int p1, int p2)
		{
			switch (state.exec)
			{
				
				case State.EXEC_BUILD: 
					BuildState bstate = (BuildState) state;
					if (bstate.CurrentNode.Type != VMState.CELLHEADER_NODE)
					{
						throw new com.prirevia.mobile.common.CMException(com.prirevia.mobile.common.CMErrors.VM_BAD_PROGRAM, "mismatched header end");
					}
					bstate.popCurrentNode(0);
					break;
				
				default: 
					return ;
				
			}
		}
	}
}
