namespace com.prirevia.mobile.vm.instruction
{
    /// <summary>
    /// The subject and body of a mailto link: p1 and p2 are string ids.
    /// </summary>
    public class INMailtoSubBody : INBase {

        public INMailtoSubBody() : base(VM.INT_MAILTO_SUBJECT_BODY, Grammar.MNEMONIC_MAILTO_SUB_BDY) {
        }

        public override void execute(render.State state, int p1, int p2) {
            // Only the mailto pass acts; every other pass ignores this instruction.
            if (state.exec == VM.EXEC_MAILTO_CONTEXT) {
                render.MailtoContextState contextState = (render.MailtoContextState)state;
                contextState.setSubjectBody(state.reader.onReaderLoadString(p1), state.reader.onReaderLoadString(p2));
            }
        }
    }
}
