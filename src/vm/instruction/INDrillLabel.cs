/*
 * An instruction, code 110, that only in exec phase 7 loads the string numbered by p1 through the
 * state's reader and stores it as the drill target label.
 */
using com.prirevia.mobile.vm.instruction;
using com.prirevia.mobile.vm.render;

namespace com.prirevia.mobile.vm.instruction
{
	public class INDrillLabel : INBase
	{
		private const int DRILL_LABEL = 110;
		private const int EXEC_CAPABILITY = 7;

		public INDrillLabel() : base(DRILL_LABEL, "DrillLabel")
		{
		}
		
		public override void execute (State state, int p1, int p2) {
			switch (state.exec) {
				case EXEC_CAPABILITY: {
					// The cast throws InvalidCastException unless the state given in this phase is
					// a DrillTargetState.
					DrillTargetState localState = (DrillTargetState) state;
					string loadedString = localState.reader.onReaderLoadString(p1);
					localState.DrillTargetLabel = loadedString;
					break;
				}
			}
		}
	}
}
