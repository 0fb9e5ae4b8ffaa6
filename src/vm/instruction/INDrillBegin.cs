/*
 * Opens a drill target on a DrillTargetState when instruction 103 runs in exec mode 7; every other
 * mode returns without doing anything.
 */
using com.prirevia.mobile.vm.node;
using com.prirevia.mobile.vm.render;

namespace com.prirevia.mobile.vm.instruction
{
	/// <summary>
	/// Summary description for INDrillBegin.
	/// </summary>
	public class INDrillBegin : INBase
	{
		public INDrillBegin() : base(103, "DrillTargetInfoBegin")
		{
		}

		public override void execute(State state, int p1, int p2)
		{
			DrillTargetState drillTargetState;
			if (state.exec != 7)
			{
				return;
			}

			// The cast throws InvalidCastException if exec mode 7 arrives with another State type.
			drillTargetState = (DrillTargetState) state;
			drillTargetState.drillTargetBegin();
		}
	}
}
