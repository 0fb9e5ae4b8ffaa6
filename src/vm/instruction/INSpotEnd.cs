/*
 * Closes an inline spot node during execution and does nothing in other execution modes. It throws
 * an internal error when the current node is not a spot, which keeps node pushes and pops paired.
 */
namespace com.prirevia.mobile.vm.instruction
{
	using VM = com.prirevia.mobile.vm.VM;
	using State = com.prirevia.mobile.vm.render.State;
	using Node = com.prirevia.mobile.vm.Node;
	using CMException = com.prirevia.mobile.common.CMException;

	/// <summary>
	/// A spot end
	/// </summary>
	public class INSpotEnd : INBase
	{

		public INSpotEnd() : base(VM.INT_SPOT_END, "SpotEnd")
		{
		}

		public override void execute(State state, int p1, int p2)
		{
			int exec = state.exec;
			if (exec != State.EXECUTE) //nothing to do if not executing
			{
				return;
			}
			if (state.CurrentNode.Type != Node.NTYPE_SPOT)
			{
				throw new CMException(CMException.ERROR_INTERNAL, "mismatched spot end");
			}
			state.popCurrentNode(Node.NODE_LEVEL_INLINE);
		}
	}

}
