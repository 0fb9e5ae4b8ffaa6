namespace com.prirevia.mobile.vm.instruction
{
    /// <summary>
    /// The recipient of a mailto link: p1 is a string id.
    /// </summary>
    public class INMailtoTo : INBase {

        public INMailtoTo() : base(VM.INT_MAILTO_TO, Grammar.MNEMONIC_MAILTO_TO) {
        }

        public override void execute(render.State state, int p1, int p2) {
            // Only the mailto pass acts; every other pass ignores this instruction.
            if (state.exec == VM.EXEC_MAILTO_CONTEXT) {
                render.MailtoContextState contextState = (render.MailtoContextState)state;
                contextState.Mailto = state.reader.onReaderLoadString(p1);
            }
        }
    }
}
