namespace com.prirevia.mobile.vm.instruction
{
	using System;

	using DrillContextState = com.prirevia.mobile.vm.render.DrillContextState;
	using State = com.prirevia.mobile.vm.render.State;

	/// <summary>
	/// Drill parameter: <0x66><URI idx> <name idx> <value idx> <no parameters>.
	///
	/// These declare parameters for a drill-destination link.
	/// They are created by DrillDestIndex.
	/// Parameter names and values are strings overloaded with metadata to drive the server.
	/// These names and values should not appear within the layout.
	/// </summary>
	public class INDrillParameters : INBase
	{
		public INDrillParameters() : base(102, "DrillParameter")
		{
		}

		public override void execute(State state, int p1, int p2)
		{
			int exec = state.exec;
			// Only the drill-context parse pass reads parameters; render passes skip them so these
			// strings never reach the layout.
			if (exec != BucketTypes_Fields.PARSE_DRILL_CONTEXT)
			{
				return;
			}

			DrillContextState ctx = (DrillContextState) state;

			// p1 and p2 are string-table indices, resolved through the reader.
			String name = ctx.reader.onReaderLoadString(p1);
			String value = ctx.reader.onReaderLoadString(p2);

			ctx.setDrillParameter(name, value);
		}
	}
}
