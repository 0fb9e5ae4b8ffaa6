using System;
using com.prirevia.mobile.vm.node;
using com.prirevia.mobile.vm.render;
using com.prirevia.mobile.common;

namespace com.prirevia.mobile.vm.instruction
{
    /// <summary>This class encapsulates the instruction GroupEnd </summary>
    public class INGroupEnd : INBase
    {
        /// <summary>Create the instruction </summary>
        /// 
        public INGroupEnd()
            : base(VM.INT_GROUP_END, "GroupEnd")
        {
        }

        /// <summary>Executes the instruction</summary>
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
                    // The cast requires that build mode always runs with a BuildState.
                    buildState = (BuildState)state;
                    // check to make sure end of the correct object type
                    if (buildState.CurrentNode.Type != VMNodeType.GROUP)
                        throw new CMException(CMException.CM_RENDER_INTERNAL, "mismatched group end");
                    // Pops only after confirming the top node is a group, so a misplaced end
                    // throws instead of closing another node.
                    buildState.popCurrentNode(0);
                    break;
            }
        }
    }
}
