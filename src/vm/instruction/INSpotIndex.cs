/*
 * During the build pass, stores p1 as the index of the spot node being built. If the current node
 * is not a spot node, or the pass is not a build, the instruction has no effect. p2 is never read.
 */
using System;
using InstructionBase = com.prirevia.mobile.vm.InstructionBase;
using VM = com.prirevia.mobile.vm.VM;
using BuildState = com.prirevia.mobile.vm.render.BuildState;
using State = com.prirevia.mobile.vm.render.State;
using node = com.prirevia.mobile.vm.node;
namespace com.prirevia.mobile.vm.instruction
{
	
	public class INSpotIndex:INBase
	{
		private static System.Type CLASS = typeof(INSpotIndex);
		
		public INSpotIndex():base(InstructionBase.INSTRUCTION_SPOTINDEX, "SpotIndex")
		{
		}
		
		public override void  execute(State state, int p1, int p2)
		{
			switch (state.exec)
			{
				
				case State.EXEC_BUILD: 
					BuildState bstate = (BuildState) state;
					if (bstate.CurrentNode.Type == VMState.SPOT_NODE)
					{
						((node.SpotNode)bstate.CurrentNode).Index = p1;
					}
					break;
				
				default: 
					break;
				
			}
		}
	}
}
