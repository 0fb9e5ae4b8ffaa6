/*
 * Handles the spot-start instruction in the build pass only: it converts the two fixed-point
 * operands to coordinates, clamps each into 0..1 with an info log when out of range, and pushes a
 * new SpotNode onto the build state.
 */
namespace com.prirevia.mobile.vm.instruction
{
	using System;

	using CMFixedHelper = com.prirevia.mobile.common.CMFixedHelper;
	using SpotNode = com.prirevia.mobile.vm.node.SpotNode;
	using BuildState = com.prirevia.mobile.vm.render.BuildState;
	using State = com.prirevia.mobile.vm.render.State;

	/// <summary>
	/// Start of a spot.
	/// Format: <0x62><URI idx><x> <y> <no parameters>
	/// </summary>
	public class INSpotBegin : INBase
	{
        private static System.Type CLASS = typeof(INSpotBegin);

		public INSpotBegin() : base(98, "SpotBegin")
		{
		}

		public override void execute(State state, int p1, int p2)
		{
			// Spots are created only in the build pass; every other pass ignores this
			// instruction.
			int exec = state.exec;
			if (exec != State.EXEC_BUILD)
			{
				return;
			}

            // p1 and p2 carry x and y as fixed-point values; the instruction's URI operand is not
            // read here.
            double x = CMFixedHelper.fixedToDouble(p1);
            double y = CMFixedHelper.fixedToDouble(p2);

            // Out-of-range values are clamped to the nearest bound, so -0.2 becomes 0 and 1.5
            // becomes 1. The message recomputes the original value from p1 because x has already
            // been overwritten.
            if (x < (double)0 || x > (double)1)
            {
				x = (x < (double)0 ? (double)0 : (double)1);
                String msg = "invalid spot x-coordinate: " + CMFixedHelper.fixedToDouble(p1) + " p1: " + p1 + " - setting to " + x;
                if (VM.wouldLog(CLASS, MessageType_Fields.INFO))
                {
                    VM.log(CLASS, MessageType_Fields.INFO, msg);
                }
            }

            if (y < (double)0 || y > (double)1)
            {
				y = (y < (double)0 ? (double)0 : (double)1);
                String msg = "invalid spot y-coordinate: " + CMFixedHelper.fixedToDouble(p2) + " p2: " + p2 + " - setting to " + y;
                if (VM.wouldLog(CLASS, MessageType_Fields.INFO))
                {
                    VM.log(CLASS, MessageType_Fields.INFO, msg);
                }
            }

			BuildState bldState = (BuildState) state;

			bldState.pushBuildNode(new SpotNode(x, y), true);
		}
	}
}
