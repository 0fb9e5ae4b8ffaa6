namespace com.prirevia.mobile.vm.instruction
{
    /// <summary>
    /// The copy recipient of a mailto link: p1 is a string id.
    /// </summary>
    public class INMailtoCC : INBase {

        public INMailtoCC() : base(VM.INT_MAILTO_CC, Grammar.MNEMONIC_MAILTO_CC) {
        }

        public override void execute(render.State state, int p1, int p2) {
            // Only the mailto pass acts; every other pass ignores this instruction.
            if (state.exec == VM.EXEC_MAILTO_CONTEXT) {
                render.MailtoContextState contextState = (render.MailtoContextState)state;
                contextState.CCto = state.reader.onReaderLoadString(p1);
            }
        }
    }
}
