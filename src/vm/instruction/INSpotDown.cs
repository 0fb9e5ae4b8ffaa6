using System;
using com.prirevia.mobile.vm.node;
using com.prirevia.mobile.vm.render;

namespace com.prirevia.mobile.vm.instruction
{
    /// <summary> This class encapsulates the instruction SpotDown.
    /// 
    /// </summary>
    public class INSpotDown : INBase
    {

        /// <summary>The class which defines the logger</summary>
        /// 
        private static System.Type CLASS;

        /// <summary>Create the instruction </summary>
        /// 
        public INSpotDown()
            : base(VM.INT_SPOT_DOWN, "SpotDown")
        {
        }

        /// <summary>Executes the instruction </summary>
        /// 
        /// <param name="state">The current vm state</param>
        /// <param name="p1">currParam</param>
        /// <param name="p2">nextParam</param>
        /// 
        public override void execute(State state, int p1, int p2)
        {
            BuildState buildState;
            switch (state.exec)
            {

                case DataSource.XML_BUILD:
                    // Only the build mode acts; any other exec mode leaves this a no-op. In build
                    // mode the state must be a BuildState.
                    buildState = (BuildState)state;

                    // only allow a down spot if the current object node is a spot object
                    if (buildState.CurrentNode.Type == VMNodeType.SPOT)
                    {
                        ((SpotNode)buildState.CurrentNode).DownSpot = p1;
                    }
                    break;
            }
        }

        static INSpotDown()
        {
            {
                // Assigned once when the type is first used.
                CLASS = typeof(INSpotDown);
            }
        }
    }
}
