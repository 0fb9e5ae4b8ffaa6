using System;
using InstructionBase = com.prirevia.mobile.vm.InstructionBase;
using BuildState = com.prirevia.mobile.vm.render.BuildState;
using render = com.prirevia.mobile.vm.node;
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
					// Ending inside a part pops the part first, so the table's STYLE_IN_TABLE is
					// cleared and the table popped either way.
					switch ((bstate.CurrentNode).Type)
					{
						
						case render.Node.TABLEPART_NODE: 
							bstate.popCurrentNode(VMState.INTRO_NO_OP);
							render.Node.setStyle_Parent(bstate.CurrentNode, render.Node.STYLE_IN_TABLE, false);
							bstate.popCurrentNode(VMState.INTRO_UPDATE_FULL);
							break;
						
						case render.Node.TABLE_NODE: 
							render.Node.setStyle_Parent(bstate.CurrentNode, render.Node.STYLE_IN_TABLE, false);
							bstate.popCurrentNode(VMState.INTRO_UPDATE_FULL);
							break;
						
						default: 
							// Any other current node means table begin and end are unbalanced, and
							// the build stops.
							throw new com.prirevia.mobile.common.CMException(1200, "invalid table end");
						
					}
					break;
				
				default: 
					return ;
				
			}
		}
	}
}
