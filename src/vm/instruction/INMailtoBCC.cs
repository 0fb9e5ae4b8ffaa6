namespace com.prirevia.mobile.vm.instruction
{
    /// <summary>
    /// The blind copy recipient of a mailto link: p1 is a string id.
    /// </summary>
    public class INMailtoBCC : INBase {

        public INMailtoBCC() : base(VM.INT_MAILTO_BCC, Grammar.MNEMONIC_MAILTO_BCC) {
        }

        public override void execute(render.State state, int p1, int p2) {
            // Only the mailto pass acts; every other pass ignores this instruction.
            if (state.exec == VM.EXEC_MAILTO_CONTEXT) {
                render.MailtoContextState contextState = (render.MailtoContextState)state;
                contextState.Bccto = state.reader.onReaderLoadString(p1);
            }
        }
    }
}
