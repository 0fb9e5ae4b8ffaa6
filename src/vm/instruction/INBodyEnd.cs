/*
 * Instruction that, when state.exec is 0, closes the build's current node: a node whose Type isn't
 * 1 raises VM_BAD_PROGRAM, otherwise popCurrentNode(0) runs; other exec values do nothing.
 */
namespace com.prirevia.mobile.vm.instruction{
    using System;
    using com.prirevia.mobile.common;
    using com.prirevia.mobile.vm.node;
    using com.prirevia.mobile.vm.render;

	public class INBodyEnd : INBase{
		public INBodyEnd() : base(65,Grammar.MNEMONIC_BODY_END) { }
		
		public override void execute(State state, int p1, int p2){
		    switch (state.exec) {
		        case 0:
					BuildState buildState = (BuildState) state;
					Node currentNode = buildState.CurrentNode;
					if(1 != currentNode.Type){
						throw new CMException(CMErrors.VM_BAD_PROGRAM, "mismatched body end");
					}
					buildState.popCurrentNode(0);
		            break;
		        default:
		            return;
		    }
		}
	}
}
