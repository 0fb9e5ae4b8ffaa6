/*
 * Interprets the render VM's bytecode. executeProgram fetches one code record per address through
 * state.reader and takes the opcode from its low byte. It either handles control flow itself
 * (CALL, RETURN, END) or dispatches to a shared instruction object from s_instructions, which the
 * static constructor fills once. The node helpers turn a node's address range into executeProgram
 * calls: the whole range for a leaf, or, for a node with children, only the code before the first
 * child on entry and the code after the last child on exit. One lock on the type serializes all
 * runs.
 */
using com.prirevia.mobile.common;
using com.prirevia.mobile.vm;
using com.prirevia.mobile.vm.instruction;
using System;
namespace com.prirevia.mobile.vm.render
{
    public class Executive
    {
        /// <summary>
        /// Size given to the CMIntStack that is created at a run's first CALL; that stack lives
        /// only for that run.
        /// </summary>
        const int MAX_CALL_STACK_DEPTH = 3;
        /// <summary>
        /// Opcode dispatch table indexed by the opcode byte, with INT_LAST + 1 slots. Each slot's
        /// instruction object is shared by every run, and slots left null are reported as invalid
        /// instructions.
        /// </summary>
        static INBase[] s_instructions = new INBase[VM.INT_LAST + 1];
        /// <summary>
        /// Source type passed to VM.wouldLog and VM.log for every message from this class.
        /// </summary>
        static Type CLASS = typeof(Executive);

        /**
        * executeProgram
        *
        * 		interpret instructions starting at startAddress, until halt instruction, or nested instruction after
        *   first one at startAddress during until endAddress is reached
        * @param state
        * @param startAddress
        * @param endAddress set to -1 for all
        * @param haltInstruction set to -1 to only end at endAddress
        */
        public static int executeProgram(State state, int startAddress, int endAddress, int haltInstruction)
        {
            // Serializes runs from all threads, which share the static instruction objects.
            lock (typeof(Executive))
            {
                // Declared outside the try so the catch block and the final return can report
                // where the run stopped.
                int address = -1;
                // Created only at the first CALL and local to this run, so a RETURN can pop only
                // calls made within the same executeProgram invocation.
                CMIntStack callStack = null;
                try
                {
                    address = startAddress;
                    int exception_count = 0;
                    // endAddress is exclusive and must be hit exactly. With -1 the loop ends only
                    // through the reader, a halt opcode, a premature RETURN or an exception.
                    while (address != endAddress)
                    {
                        INBase instruction = null;

                        // The state's record is handed to the reader to be filled for the current
                        // address.
                        CodeRecord toLoad = state.CurrentCodeRecord;
                        // A false result stops the run, and the method returns the address that
                        // could not be loaded.
                        if (!state.reader.onReaderLoadCode(address, toLoad))
                        {
                            break;
                        }
                        // The record is corrected to match the address actually being executed.
                        if (toLoad.address != address)
                        {
                            if (VM.wouldLog(CLASS, VM.SEVERITY_WARN))
                                VM.log(CLASS, VM.SEVERITY_WARN, "reader returned incorrect address");
                            toLoad.address = address;
                        }
                        // The opcode is the low byte of the opcode field, so it lies in 0–255; the
                        // two operands are read from the record's p1 and p2 fields.
                        int op = toLoad.opcode & 0xFF;
                        toLoad.opcode >>= VM.OP_SHIFT;
                        int param2 = toLoad.p2;
                        toLoad.opcode >>= VM.OP_SHIFT;
                        int param1 = toLoad.p1;

                        switch (op)
                        {
                            // Example: a CALL at 10 with param1 = 50 pushes 10 and jumps to 50; a
                            // later RETURN pops 10, and the increment below resumes at 11.
                            case VM.INT_CALL:
                                if (exception_count == 0 && VM.wouldLog(CLASS, VM.SEVERITY_DEBUG))
                                {
                                    VM.log(CLASS, VM.SEVERITY_DEBUG, "@ " + CMStringHelper.formatAddress(address) + " Call " + CMStringHelper.formatAddress(param1));
                                }
                                if (callStack == null)
                                    callStack = new CMIntStack(MAX_CALL_STACK_DEPTH);
                                callStack.push(address);
                                address = param1;
                                // continue skips both the halt check and the increment, so the
                                // target address itself runs next, and a haltInstruction equal to
                                // INT_CALL never stops the run.
                                continue;

                            case VM.INT_END:
                                if (exception_count == 0 && VM.wouldLog(CLASS, VM.SEVERITY_DEBUG))
                                {
                                    VM.log(CLASS, VM.SEVERITY_DEBUG, "@ " + CMStringHelper.formatAddress(address) + " End");
                                }
                                // END only leaves the switch: the run moves on to the next address
                                // unless haltInstruction is INT_END.
                                break;

                            case VM.INT_RETURN:
                                if (exception_count == 0 && VM.wouldLog(CLASS, VM.SEVERITY_DEBUG))
                                {
                                    VM.log(CLASS, VM.SEVERITY_DEBUG, "@ " + CMStringHelper.formatAddress(address) + " Return");
                                }
                                // An empty stack means a RETURN with no CALL earlier in this run;
                                // the run stops and reports the RETURN's own address.
                                if (callStack.Empty)
                                {
                                    if (VM.wouldLog(CLASS, VM.SEVERITY_ERROR))
                                        VM.log(CLASS, VM.SEVERITY_ERROR, "premature Return @" + CMStringHelper.formatAddress(address));
                                    return address;
                                }

                                // Going back to the CALL's own address is enough, because the
                                // shared increment below then advances it by one.
                                address = callStack.pop();
                                break;
                            default:
                                // After the mask op is never negative, but the table holds only
                                // INT_LAST + 1 entries, so higher bytes fall through to the
                                // invalid path.
                                if (op >= 0 && op < s_instructions.Length)
                                {
                                    instruction = s_instructions[op];
                                }
                                // An unknown opcode is logged and skipped; the run still advances
                                // to the next address.
                                if (instruction == null)
                                {
                                    if (VM.wouldLog(CLASS, VM.SEVERITY_WARN))
                                        VM.log(CLASS, VM.SEVERITY_WARN, CMStringHelper.formatAddress(address) + " invalid instruction - 0x" + System.Convert.ToString(op, 16));
                                }
                                else
                                {
                                    if (exception_count == 0 && VM.wouldLog(CLASS, VM.SEVERITY_DEBUG))
                                    {
                                        VM.log(CLASS, VM.SEVERITY_DEBUG, "@ " + CMStringHelper.formatAddress(address) + " " + instruction.Mnemonic + " " + param1 + "," + param2);
                                    }
                                    // The instruction receives the shared state and the operands
                                    // in p1, p2 order.
                                    instruction.execute(state, param1, param2);
                                }
                                break;
                        }
                        // Checked after the instruction has run and before the increment, so the
                        // returned address is that of the halting instruction itself.
                        if (op == haltInstruction)
                        {
                            break;
                        }
                        address++;
                    }
                }
                catch (Exception e)
                {
                    // Any exception from the reader or an instruction ends the run; it is logged
                    // with the address of the failing step, and that address is returned.
                    if (VM.wouldLog(CLASS, VM.SEVERITY_ERROR))
                        VM.log(CLASS, VM.SEVERITY_ERROR, CMStringHelper.formatAddress(address) + ": " + e.Message, e);
                }
                // The result is where the run stopped: endAddress when reached, or else the
                // address that failed to load, halted, threw or returned prematurely.
                return address;
            }
        }

        /**
        * execute the code of a node.
        *
        * @state
        */
        public static void executeNode(Node node, State state)
        {
            int start = node.StartAddress;
            int end = node.EndAddress;
            // A StartAddress or EndAddress of -1 means the node has no code, and nothing runs.
            if (start != -1 && end != -1)
                executeProgram(state, start, end, -1);
        }

        /**
        * execute the code of a node.
        * 1) if node is at entry stage
        * 2) if we are going to dig into the node
        *
        * @state
        */
        public static void executeNodeEnter(Node node, State state)
        {
            int start = node.StartAddress;
            int end = node.EndAddress;
            if (start != -1 && end != -1)
            {
                // With children, only the node's own leading code runs, from its start up to but
                // not including the first child's start. Example: a node at 100–140 with children
                // at 105–120 and 120–135 runs 100–104 here.
                if (node.ChildCount > 0)
                {
                    Node childNode = node.getChild(0);
                    int childStart = childNode.StartAddress;
                    executeProgram(state, start, childStart, -1);
                }
                else
                {
                    // A leaf runs its whole range here, which is why executeNodeExit does nothing
                    // for a node without children.
                    executeProgram(state, start, end, -1);
                }
            }
        }

        /**
        * execute the code of a node.
        * 1) after we have finished the node and we are leaving it
        *
        * @state
        */
        public static void executeNodeExit(Node node, State state)
        {
            int start = node.StartAddress;
            int end = node.EndAddress;
            if (start != -1 && end != -1)
            {
                if (node.ChildCount > 0)
                {
                    // Runs the trailing code after the last child; in the example above that is
                    // 135 up to 140, so 135–139. Together with executeNodeEnter, this leaves the
                    // children's addresses to separate calls.
                    Node childNode = node.getChild(node.ChildCount - 1);
                    int childEnd = childNode.EndAddress;
                    executeProgram(state, childEnd, end, -1);
                }
            }
        }

        /// <summary>
        /// Fills the opcode table once per type. Several opcodes share INNop, so they are accepted
        /// but do nothing: the page markers, which every pass steps over, among them.
        /// </summary>
        static Executive()
        {
            // CALL, END and RETURN are handled by the switch in executeProgram before the table is
            // consulted, so they need no slot here; any opcode not assigned below stays null.
            s_instructions[VM.INT_BACK_COLOR] = new INBackColor();
            s_instructions[VM.INT_BLOCK_BEGIN] = new INBlockBegin();
            s_instructions[VM.INT_BLOCK_END] = new INBlockEnd();
            s_instructions[VM.INT_BODY_BEGIN] = new INBodyBegin();
            s_instructions[VM.INT_BODY_END] = new INBodyEnd();
            s_instructions[VM.INT_BORDER_COLOR] = new INBorderColor();
            s_instructions[VM.INT_CHART_BEGIN] = new INChartBegin();
            s_instructions[VM.INT_CHART_END] = new INChartEnd();
            s_instructions[VM.INT_CLEAR_STYLE] = new INClearStyle();
            s_instructions[VM.INT_FONT] = new INFont();
            s_instructions[VM.INT_FLOW] = new INFlow();
            s_instructions[VM.INT_FOOTER_BEGIN] = new INFooterBegin();
            s_instructions[VM.INT_FOOTER_END] = new INFooterEnd();
            s_instructions[VM.INT_GROUP_BEGIN] = new INGroupBegin();
            s_instructions[VM.INT_GROUP_END] = new INGroupEnd();
            s_instructions[VM.INT_HEADER_BEGIN] = new INHeaderBegin();
            s_instructions[VM.INT_HEADER_END] = new INHeaderEnd();            
            s_instructions[VM.INT_IMAGE] = new INImage();
            s_instructions[VM.INT_LABEL] = new INLabel();
            s_instructions[VM.INT_NEXT_LINE] = new INNextLine();
            s_instructions[VM.INT_NOP] = new INNop();
            s_instructions[VM.INT_PAGE_END] = new INNop();
            s_instructions[VM.INT_PAGE_BEGIN] = new INNop();
            s_instructions[VM.INT_TABLE_BEGIN] = new INTableBegin();
            s_instructions[VM.INT_TABLE_CELL] = new INTableCell();
            s_instructions[VM.INT_TABLE_END] = new INTableEnd();
            s_instructions[VM.INT_TABLE_FREEZE] = new INTableFreeze();
            s_instructions[VM.INT_TABLE_ROW] = new INTableRow();
            s_instructions[VM.INT_TEXT] = new INText();
            s_instructions[VM.INT_TEXT_ALIGN] = new INTextAlign();
            s_instructions[VM.INT_TEXT_COLOR] = new INTextColor();
            s_instructions[VM.INT_SET_STYLE] = new INSetStyle();
            s_instructions[VM.INT_SPOT_BEGIN] = new INSpotBegin();
            s_instructions[VM.INT_SPOT_INDEX] = new INSpotIndex();
            s_instructions[VM.INT_SPOT_LEFT] = new INSpotLeft();
            s_instructions[VM.INT_SPOT_UP] = new INSpotUp();
            s_instructions[VM.INT_SPOT_RIGHT] = new INSpotRight();
            s_instructions[VM.INT_SPOT_DOWN] = new INSpotDown();
            s_instructions[VM.INT_SPOT_END] = new INSpotEnd();
            s_instructions[VM.INT_DRILL_INDEX] = new INDrillIndex();
            s_instructions[VM.INT_DRILL_PARAMETER] = new INDrillParameters();
            s_instructions[VM.INT_DRILL_BEGIN] = new INDrillBegin();
            s_instructions[VM.INT_DRILL_END] = new INDrillEnd();
            s_instructions[VM.INT_DRILL_CMPATH] = new INDrillCMPath();
            s_instructions[VM.INT_DRILL_LABEL] = new INDrillLabel();
            s_instructions[VM.INT_DRILL_NAMETYPE] = new INDrillNameType();
            s_instructions[VM.INT_DRILL_SEARCHPATH] = new INDrillSearchPath();
            s_instructions[VM.INT_DRILL_CONTEXT_BEGIN] = new INDrillContextBegin();
            s_instructions[VM.INT_DRILL_CONTEXT_END] = new INDrillContextEnd();
            s_instructions[VM.INT_DRILL_PARAMETER_MUN] = new INDrillParamMun();
            s_instructions[VM.INT_BORDER_DISPLAY] = new INBorderDisplay();
            s_instructions[VM.INT_MAILTO_BEGIN] = new INMailtoBegin();
            s_instructions[VM.INT_MAILTO_END] = new INMailtoEnd();
            s_instructions[VM.INT_MAILTO_TO] = new INMailtoTo();
            s_instructions[VM.INT_MAILTO_CC] = new INMailtoCC();
            s_instructions[VM.INT_MAILTO_BCC] = new INMailtoBCC();
            s_instructions[VM.INT_MAILTO_SUBJECT_BODY] = new INMailtoSubBody();
            s_instructions[VM.INT_DRILL_UPDOWN_CONTEXT] = new INDrillUpDownContext();
            s_instructions[VM.INT_DRILL_WIDGET] = new INDrillUpDownWidget();
            s_instructions[VM.INT_BORDER_HORIZONTAL_COLOR] = new INBorderHorizontalColor();
            s_instructions[VM.INT_BORDER_VERTICAL_COLOR] = new INBorderVerticalColor();
            s_instructions[VM.INT_SIZE] = new INSize();
        }
    }
}
