/*
 * Instruction 115 starts a mail-to context on a MailtoContextState, but only when the state's exec
 * mode is 8; every other mode returns at once.
 */
using com.prirevia.mobile.vm.node;
using com.prirevia.mobile.vm.render;

namespace com.prirevia.mobile.vm.instruction
{
	/// <summary>
	/// Summary description for INMailtoBegin.
	/// </summary>
	public class INMailtoBegin : INBase
	{
		public INMailtoBegin() : base(115, "MailToBegin")
		{
		}

		public override void execute(State state, int p1, int p2)
		{
			MailtoContextState mailtoContextState;
			if (state.exec != 8) 
			{
				return;
			}

			mailtoContextState = (MailtoContextState) state;
			mailtoContextState.mailtoBegin();
		}
	}
}
