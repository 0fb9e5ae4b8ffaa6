/*
 * Only in the mail-context exec mode is the state cast to the mailto context and told that the
 * mailto section has ended. Both operands are ignored, and every other exec mode skips the
 * instruction.
 */
namespace com.prirevia.mobile.vm.instruction {

    using com.prirevia.mobile.vm;
    using com.prirevia.mobile.vm.render;

    /// <summary> INMailtoEnd</summary>
    public class INMailtoEnd : INBase {

        /// <summary> INMailtoEnd</summary>
        public INMailtoEnd() : base(VM.INT_MAILTO_END, "MailToEnd") {
        }

        /// <summary> execute</summary>
        public override void execute(State state, int p1, int p2) {
            switch(state.exec) {
            case EXEC_CONTEXT_MAIL:

                MailtoContextState context = (MailtoContextState)state;
                context.mailtoEnd();
                break;
            }
        }
    }
}
