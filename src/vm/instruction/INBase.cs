using com.prirevia.mobile.vm.render;

namespace com.prirevia.mobile.vm.instruction
{
    /// <summary>The base class of the VM instructions</summary>
    /// 
    public abstract class INBase
    {
        // opcodes under the names the instructions give them
        public const int INCODE_COMMENT = VM.INT_NOP;
        public const int INCODE_CHART_END = VM.INT_CHART_END;
        public const int INCODE_DRILL_INDEX = VM.INT_DRILL_INDEX;
        public const int IN_CHART_BEGIN = VM.INT_CHART_BEGIN;

        // exec modes under the names the instructions give them
        public const int EXEC_BUILD = VM.EXEC_BUILD;
        public const int EXEC_CONTEXT_DRILL = VM.EXEC_DRILL_CONTEXT;
        public const int EXEC_TARGET_DRILLUP = VM.EXEC_DRILL_TARGET_INFO;
        public const int EXEC_CONTEXT_MAIL = VM.EXEC_MAILTO_CONTEXT;
        public const int EXEC_BUILD_DRILLUPDOWN = VM.EXEC_DRILL_UPDOWN_CONTEXT;

        /// <summary>The opcode of the instruction</summary>
        /// 
        private int instruction;

        /// <summary>The mnemonic of the instruction</summary>
        /// 
        private string mnemonic;

        /// <summary>Create the instruction</summary>
        /// 
        /// <param name="instruction">The opcode</param>
        /// <param name="mnemonic">The mnemonic</param>
        /// 
        public INBase(int instruction, string mnemonic)
        {
            // The opcode and mnemonic are fixed at construction and read only after.
            this.instruction = instruction;
            this.mnemonic = mnemonic;
        }

        /// <summary>The opcode of the instruction</summary>
        /// 
        public virtual int Instruction
        {
            get
            {
                return this.instruction;
            }
        }

        /// <summary>The mnemonic of the instruction</summary>
        /// 
        public virtual string Mnemonic
        {
            get
            {
                return mnemonic;
            }
        }

        /// <summary>Executes the instruction</summary>
        /// 
        /// <param name="state">The current vm state</param>
        /// <param name="p1">currParam</param>
        /// <param name="p2">nextParam</param>
        /// 
        public abstract void execute(State state, int p1, int p2);
    }
}
