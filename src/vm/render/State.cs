using System;
using System.Collections;
using com.prirevia.mobile.common;
using com.prirevia.mobile.log;

namespace com.prirevia.mobile.vm.render
{

    /// <summary>This class defines a render state (for the VM) </summary>
    ///
    public class State
    {
	
	// the exec modes (VM.EXEC_*) under the names the instructions give them
	public const int EXEC_BUILD = VM.EXEC_BUILD;
	public const int EXECUTE = VM.EXEC_BUILD;
	public const int EXEC_RENDER = VM.EXEC_SIZE;
	public const int EXEC_DEBUG = VM.EXEC_SIZE;
	public const int EXEC_PAINT = VM.EXEC_PAINT;
	public const int EXEC_ZOOM = VM.EXEC_ZOOM_PAINT;
	public const int EXECUTE_FOCUS = VM.EXEC_ZOOM_PAINT;
	public const int EXECUTE_LOAD_STRINGS = VM.EXEC_DRILL_CONTEXT;
	public const int STATE_DRILLCONTEXT = VM.EXEC_DRILL_CONTEXT;
	public const int TOKEN_TEXT = VM.EXEC_TEXT;

	// text alignments
	public const int ALIGN_LEFT = VM.TEXTALIGN_LEFT;
	public const int ALIGN_CENTER = VM.TEXTALIGN_CENTER;
	public const int ALIGN_RIGHT = VM.TEXTALIGN_RIGHT;

	/// <summary>The class which defines the logger</summary>
	///
	private static readonly System.Type CLASS;
	
	/// <summary>The reader for the RenderState </summary>
	///
	public IVMReader reader;
	
	/// <summary>The current opcode executing</summary>
	///
	public int exec;
	
	/// <summary>Whether we are tracking the states of the render variables while pushing and popping scenes</summary>
	///
	private static bool DEBUG_TRACK_PUSH_AND_POP = false;

	/// <summary>The node stack used within the VM execution</summary>
	///
	private System.Collections.ArrayList nodeStack;
	
	/// <summary>The current CodeRecord being executed </summary>
	///
	private CodeRecord codeRecord;
	
	/// <summary>Defines a state and the options</summary>
	///
	/// <summary>the mode in which to execute (build/exec)</summary>
	///
	/// <summary>the reader to use</summary>
	///
	public State(int exec, IVMReader reader)
	{
	    this.exec = exec;
	    this.reader = reader;
	    // Each state owns one code record for its lifetime; CurrentCodeRecord never returns null.
	    codeRecord = new CodeRecord();
	    nodeStack = new System.Collections.ArrayList();
	}
	
	/// <summary>Returns the current node</summary>
	///
	/// <returns> The current node</returns>
	///
	public virtual Node CurrentNode
	{
	    get
	    {
		if (this.nodeStack.Count == 0)
		{
		    return null;
		}
		return (Node) this.nodeStack[this.nodeStack.Count - 1];
	    }
	}
	
	/// <summary>Returns the current code record</summary>
	///
	/// <returns> The current code record</returns>
	///
	public virtual CodeRecord CurrentCodeRecord
	{
	    get
	    {
		return codeRecord;
	    }
	}
	
	/// <summary>Dispose this state</summary>
	///
	public virtual void dispose()
	{
	}
	
	/// <summary>Push node onto the node stack</summary>
	///
	/// <param name="node">The new current node</param>
	///
	public virtual void pushCurrentNode(Node node)
	{
        if (DEBUG_TRACK_PUSH_AND_POP)
        {
		    if (VM.wouldLog(CLASS, Logger.DEBUG))
		    {
		        VM.log(CLASS, Logger.DEBUG, "push: " + node.ToString());
		    }
        }
	    // Pushes must be matched by popCurrentNode calls in reverse order.
	    this.nodeStack.Add(node);
	}
	
	/// <summary>Pop node off the node stack</summary>
	///
	/// <param name="endAddressOffset">the ending address of the node being popped</param>
	///
	public virtual void popCurrentNode(int endAddressOffset)
	{
	    // More pops than pushes means the instruction stream is badly nested, so this throws
	    // instead of failing on an empty list.
	    if (this.nodeStack.Count == 0)
	    {
		throw new CMException(CMException.CM_RENDER_INTERNAL, "badly nested objects");
	    }
        // Node tracing is off unless DEBUG_TRACK_PUSH_AND_POP is changed in code.
        if (DEBUG_TRACK_PUSH_AND_POP)
        {
            Node currentNode = CurrentNode;
            if (VM.wouldLog(CLASS, Logger.DEBUG))
            {
                VM.log(CLASS, Logger.DEBUG, "pop: " + currentNode.ToString());
            }
        }
	    // The endAddressOffset argument is not used by this class.
	    SupportClass.StackSupport.Pop(this.nodeStack);
	}

        static State()
        {
            {
                CLASS = typeof(State);
            }
        }
    }

    public struct State_Fields
    {
	public const int EXEC_BUILD = VM.EXEC_BUILD;
	public const int EXEC_DRILLCONTEXT = VM.EXEC_DRILL_CONTEXT;
    }
}
