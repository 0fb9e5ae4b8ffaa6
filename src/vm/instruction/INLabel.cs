/*
 * At build time, loads the string whose index is in p1 through the state's reader and sets it as
 * the label of the current node. Other exec modes ignore the instruction, and p2 is never used.
 */
namespace com.prirevia.mobile.vm.instruction {

    using System;

    using com.prirevia.mobile.vm;
    using com.prirevia.mobile.vm.render;

    /// <summary> INLabel</summary>
    public class INLabel : INBase {

        /// <summary> constructor</summary>
        public INLabel() : base(VM.INT_LABEL, "Label") {
        }

        /// <summary> execute</summary>
        public override void execute(State state, int p1, int p2) {
            switch(state.exec) {
            case EXEC_BUILD:
                
                String label = state.reader.onReaderLoadString(p1);
                state.CurrentNode.Label = label;
                break;
            }
        }
    }
}
