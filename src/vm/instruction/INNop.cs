/*
 * Instruction whose execute ignores the state and both parameters.
 */
namespace com.prirevia.mobile.vm.instruction {
    public class INNop : INBase {
        public INNop() : base(1, "Nop") {}

        public override void execute(com.prirevia.mobile.vm.render.State state, int p1, int p2) {
        }
    }
}
