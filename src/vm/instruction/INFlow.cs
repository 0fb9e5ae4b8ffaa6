/*
 * Instruction that, when state.exec is 3 or 11, casts state to RenderState and sets Flow from p1;
 * only 0 and 1 are stored, other values are logged at ERROR and leave Flow unchanged.
 */
namespace com.prirevia.mobile.vm.instruction{
	using System;
	
	using com.prirevia.mobile.vm.render;

	using VM = com.prirevia.mobile.vm.VM;

	public class INFlow : INBase{
        private static Type CLASS = typeof(INFlow);
		
		public INFlow() : base(95, Grammar.MNEMONIC_FLOW) { }

		public override void execute(State state, int p1, int p2) {
			switch (state.exec) {
				case 3:
				case 11:
					RenderState renderState = (RenderState) state;
					switch (p1) {
						case 0:
						case 1:
							renderState.Flow = p1;
							break;
						default:
							if (VM.wouldLog(CLASS, VM.ERROR)) {
								VM.log(CLASS, VM.ERROR, "invalid flow: " + p1);
							}
							break;
					}
					break;
			}
		}
	}
}
