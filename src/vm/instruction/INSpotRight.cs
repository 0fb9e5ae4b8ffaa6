using com.prirevia.mobile.vm.node;
using com.prirevia.mobile.vm.render;

namespace com.prirevia.mobile.vm.instruction
{
    /// <summary> This class encapsulates the instruction SpotRight.
    /// 
    /// </summary>
    public class INSpotRight : INBase
    {

        /// <summary>Create the instruction </summary>
        /// 
        public INSpotRight()
            : base(VM.INT_SPOT_RIGHT, Grammar.MNEMONIC_SPOT_RIGHT)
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
                        ((SpotNode)buildState.CurrentNode).RightSpot = p1;
                    }
                    break;
            }
        }
    }
}
