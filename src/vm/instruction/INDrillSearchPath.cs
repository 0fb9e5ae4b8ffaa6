/*
 * Instruction 107 runs only in exec mode 7. It loads a string from the state's reader using p1 and
 * adds it as a search path on the DrillTargetState.
 */
using System;

using com.prirevia.mobile.vm.node;
using com.prirevia.mobile.vm.render;

namespace com.prirevia.mobile.vm.instruction
{
	/// <summary>
	/// Summary description for INDrillSearchPath.
	/// </summary>
	public class INDrillSearchPath : INBase
	{
		public INDrillSearchPath() : base(107, "DrillSearchObject")
		{
		}

		public override void execute(State state, int p1, int p2)
		{
			DrillTargetState drillTargetState;
			String searchPath;

			if (state.exec != 7)
			{
				return;
			}

			drillTargetState = (DrillTargetState) state;
			// p2 is not read here, and a null string is passed on unchanged.
			searchPath = state.reader.onReaderLoadString(p1);
			drillTargetState.addDrillTargetSearchPath(searchPath);
		}
	}
}
