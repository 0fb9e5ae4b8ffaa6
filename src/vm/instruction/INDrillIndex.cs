/*
 * In the drill-context pass only, stores the first operand as the state's drill index, so a later
 * instruction's operand overwrites an earlier one. The second operand is ignored, and other passes
 * do nothing.
 */
namespace com.prirevia.mobile.vm.instruction
{
	
	using BuildState = com.prirevia.mobile.vm.render.BuildState;
	using DrillContextState = com.prirevia.mobile.vm.render.DrillContextState;
	using State = com.prirevia.mobile.vm.render.State;
	
	public class INDrillIndex:INBase
	{		 
		
		public INDrillIndex() : base(INBase.INCODE_DRILL_INDEX, "DrillIndex")
		{
		}

		public override void  execute(State state, int p1, int p2)
		{
			{
				switch (state.exec)
				{
					
					case com.prirevia.mobile.vm.render.State_Fields.EXEC_DRILLCONTEXT: 
						
						DrillContextState dcs = (DrillContextState) state;
			        	dcs.DrillIndex = p1;
						return ;
					
					default: 
						 //do nothing
						break;
					
				}
			}
		}
	}
}
