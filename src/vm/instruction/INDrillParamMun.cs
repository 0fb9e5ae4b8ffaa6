namespace com.prirevia.mobile.vm.instruction
{
	using VM = com.prirevia.mobile.vm.VM;
	using State = com.prirevia.mobile.vm.render.State;
	using DrillContextState = com.prirevia.mobile.vm.render.DrillContextState;

	/// <summary>
	/// A MUN drill parameter.
	/// </summary>
	public class INDrillParamMun : INBase
	{

		public INDrillParamMun() : base(VM.INT_DRILL_PARAMETER_MUN, "DrillParameterMun")
		{
		}

		/// <summary>
		/// Only acts in the string-loading pass; p1 is the index of the string to load.
		/// </summary>
		public override void execute(State state, int p1, int p2)
		{
			int exec = state.exec;
			if (exec != State.EXECUTE_LOAD_STRINGS) //nothing to do if we are not loading strings
			{
				return;
			}

			DrillContextState d = (DrillContextState) state;
			string value = d.reader.onReaderLoadString(p1);

			d.DrillParameterMun = value;
		}
	}

}
