/*
 * Ends a chart during the build pass. The node being built must be a group, or an internal error
 * is thrown. The in-chart style is then cleared through setStyle_Parent, and the group is popped
 * with end offset 0. Every other execution mode ignores this instruction.
 */
namespace com.prirevia.mobile.vm.instruction
{
	
	using Node = com.prirevia.mobile.vm.Node;
	using CMException = com.prirevia.mobile.common.CMException;
	using BuildState = com.prirevia.mobile.vm.render.BuildState;
	using State = com.prirevia.mobile.vm.render.State;
	
	public class INChartEnd:INBase
	{
		
		public INChartEnd():base(INBase.INCODE_CHART_END, "ChartEnd")
		{}
		
		public override void  execute(State state, int p1, int p2)
		{
			bool shouldDescend;
			switch (state.exec)
			{
				
				case com.prirevia.mobile.vm.render.State_Fields.EXEC_BUILD: 
					BuildState bs = (BuildState) state;
					if (bs.CurrentNode.Type != Node.TYPE_GROUP)
					{
						throw new com.prirevia.mobile.common.CMException(CMException.INTERNAL_ERROR, "mismatched chart end");
					}
					Node.setStyle_Parent(bs.CurrentNode, Node_Fields.NODE_IN_CHART, false);
					bs.popCurrentNode(0);
					
					return ;
				
				default: 
					 //do nothing
					break;
				
			}
		}
	}
}
