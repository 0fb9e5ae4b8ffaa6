using com.prirevia.mobile.vm.node;
using com.prirevia.mobile.vm.render;
using com.prirevia.mobile.common;

namespace com.prirevia.mobile.vm.instruction
{
    /// <summary>This class encapsulates the instruction GroupBegin </summary>
    /// 
    public class INGroupBegin : INBase
    {

        /// <summary>Create the instruction </summary>
        /// 
        public INGroupBegin()
            : base(VM.INT_GROUP_BEGIN, "GroupBegin")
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

                    // The new invisible group becomes the current node until the matching GroupEnd
                    // pops it.
                    buildState = (BuildState)state;

                    // Create new GROUP Node
                    buildState.pushBuildNode(new GroupNode(GroupNode.INVISIBLE), true);
                    break;
            }
        }
    }
}
