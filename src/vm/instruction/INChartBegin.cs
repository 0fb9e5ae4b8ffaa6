/*
 * Build-phase instruction that pushes a new chart-type group node onto the build stack; in every
 * other execution phase it does nothing.
 */
using com.prirevia.mobile.vm.node;
using com.prirevia.mobile.vm.render;


namespace com.prirevia.mobile.vm.instruction
{
    public class INChartBegin : INBase
    {
        /// <summary>
        /// Registers the instruction code and the name "ChartBegin" with the base class.
        /// </summary>
        public INChartBegin()
            : base(IN_CHART_BEGIN, "ChartBegin")
        {

        }

        public override void execute(State state, int p1, int p2)
        {
            switch (state.exec)
            {
                case State.EXEC_BUILD:
                    {
                        BuildState buildState = (BuildState)state;
                        //Chart textNode
                        buildState.pushBuildNode(new GroupNode(GroupNode.GROUPTYPE_CHART), true);
                        break;
                    }
            }
        }
    }
}
