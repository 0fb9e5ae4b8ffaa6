using com.prirevia.mobile.vm.node;
using com.prirevia.mobile.vm.render;

namespace com.prirevia.mobile.vm.instruction
{
    /// <summary> This class encapsulates the instruction SpotLeft.
    /// 
    /// </summary>
    public class INSpotLeft : INBase
    {

        /// <summary>Create the instruction </summary>
        /// 
        public INSpotLeft()
            : base(VM.INT_SPOT_LEFT, Grammar.MNEMONIC_SPOT_LEFT)
        {
        }

        /// <summary>Executes the instruction: p1 is the index of the neighbouring spot</summary>
        /// 
        public override void execute(State state, int p1, int p2)
        {
            switch (state.exec)
            {

                case State.EXEC_BUILD:
                    BuildState buildState = (BuildState)state;

                    // only allow a neighbour if the current object node is a spot object
                    if (buildState.CurrentNode.Type == Node.TYPE_SPOT)
                    {
                        ((SpotNode)buildState.CurrentNode).LeftSpot = p1;
                    }
                    break;
            }
        }
    }
}
