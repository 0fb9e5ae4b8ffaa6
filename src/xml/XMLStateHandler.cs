using System;
using System.Collections;
using com.prirevia.mobile.vm;
using com.prirevia.mobile.log;

namespace com.prirevia.mobile.xml
{
    /// <summary>A state driven handler for SAX parsing.
    /// Subclasses register element transitions between states and
    /// are notified when a state begins and ends.</summary>
    public abstract class XMLStateHandler
    {
	/// <summary>The initial state of the parser</summary>
	///
	public const int STATE_START = 0;
	/// <summary>The state reported for elements that were not recognized</summary>
	///
	public const int STATE_ERROR = -1;
	/// <summary>Default parsing options</summary>
	///
	public const int OPTIONS_DEFAULT = 0;
	/// <summary>Silently skip elements for which no transition exists</summary>
	///
	public const int OPTIONS_IGNORE_UNRECOGNIZED_TAGS = 1;

	/// <summary>The class which defines the logger</summary>
	///
	private static readonly System.Type CLASS;

	/// <summary>The parsing options</summary>
	///
	private int m_options;

	/// <summary>Whether the character data is passed on untrimmed</summary>
	///
	private bool whiteSpaceAllowed;

	/// <summary>The registered state transitions</summary>
	///
	private System.Collections.ArrayList m_transitions = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(10));

	/// <summary>Notified when a state begins</summary>
	///
	public abstract void onStateHandlerStartState(int state, SaxAttributesSupport attrs);

	/// <summary>Notified when a state ends</summary>
	///
	public abstract void onStateHandlerEndState(int state, System.String characters);

	/// <summary>Notified when an element without a transition is met</summary>
	///
	protected internal abstract void onStateHandlerInvalidElement(int state, System.String element);

	/// <summary>Creates a handler with the default options</summary>
	///
	public XMLStateHandler() : this(OPTIONS_DEFAULT)
	{
	}

	/// <summary>Creates a handler with the given options</summary>
	///
	public XMLStateHandler(int options)
	{
	    // The options are a bit mask; only OPTIONS_IGNORE_UNRECOGNIZED_TAGS is tested by the
	    // parser.
	    m_options = options;
	}

	/// <summary>Creates a handler which may keep the white space of character data</summary>
	///
	public XMLStateHandler(bool whiteSpaceAllowed) : this(OPTIONS_DEFAULT)
	{
	    // Without this flag every reported text is trimmed before onStateHandlerEndState sees it.
	    this.whiteSpaceAllowed = whiteSpaceAllowed;
	}

	/// <summary>Registers a transition from one state to another on an element</summary>
	///
	/// <returns> The number of registered transitions</returns>
	///
	protected internal int addStateTransition(System.String element, int startState, int endState)
	{
	    Transition transition = new Transition();
	    transition.element = element;
	    transition.startState = startState;
	    transition.endState = endState;
	    // Order matters: startElement takes the first matching transition, so an earlier
	    // registration for the same state and element wins over a later one.
	    m_transitions.Add(transition);
	    return m_transitions.Count;
	}

	/// <summary>Parses the stream with the given parser</summary>
	///
	public virtual void doParse(IXMLParser xmlParser, System.IO.Stream inputStream)
	{
	    try
	    {
		// A fresh SaxHandler per parse starts a new state stack at STATE_START, so one handler can
		// parse several streams in a row.
		xmlParser.parse(inputStream, new SaxHandler(this));
	    }
	    catch (System.Xml.XmlException e)
	    {
		// XML and IO errors pass through unchanged; any other failure is logged and rethrown as an
		// XmlException, so callers need only catch those two types.
		throw e;
	    }
	    catch (System.IO.IOException e)
	    {
		throw e;
	    }
	    catch (System.Exception e)
	    {
		if (VM.wouldLog(CLASS, Logger.ERROR))
		    VM.log(CLASS, Logger.ERROR, "parser failure", e);
		throw new System.Xml.XmlException(e.ToString());
	    }
	}

	static XMLStateHandler()
	{
	    CLASS = typeof(XMLStateHandler);
	}

	/// <summary>The SAX handler driving the state machine</summary>
	///
	private class SaxHandler : XmlSaxDefaultHandler
	{
	    private XMLStateHandler enclosingInstance;

	    public System.Collections.ArrayList m_stateStack = new System.Collections.ArrayList();

	    public SaxHandler(XMLStateHandler enclosingInstance)
	    {
		this.enclosingInstance = enclosingInstance;
		// The root entry is never popped by a well formed document, so the stack is never empty
		// while elements are open.
		m_stateStack.Add(new State(State.TYPE_NORMAL, STATE_START));
	    }

	    public override void startElement(System.String namespaceURI, System.String sName, System.String qName, SaxAttributesSupport attrs)
	    {
		int currentState;
		State top = (State) m_stateStack[m_stateStack.Count - 1];
		if (top == null)
		    currentState = STATE_START;
		else
		    currentState = top.state;

		// Without the ignore option, children of an unrecognized element match only transitions
		// from STATE_ERROR, so a bad subtree is not mistaken for a valid one.
		if ((enclosingInstance.m_options & OPTIONS_IGNORE_UNRECOGNIZED_TAGS) == 0 && top != null && top.type == State.TYPE_UNRECOGNIZED_TAG)
		    currentState = STATE_ERROR;

		int count = enclosingInstance.m_transitions.Count;
		for (int i = 0; i < count; i++)
		{
		    Transition transition = (Transition) enclosingInstance.m_transitions[i];
		    if (transition.startState == currentState && transition.element.Equals(qName))
		    {
			int newState = transition.endState;
			// The push comes before the callback, so the stack already holds the new state while
			// the subclass handles the start.
			m_stateStack.Add(new State(State.TYPE_NORMAL, newState));
			enclosingInstance.onStateHandlerStartState(newState, attrs);
			return;
		    }
		}

		if ((enclosingInstance.m_options & OPTIONS_IGNORE_UNRECOGNIZED_TAGS) == 0)
		    enclosingInstance.onStateHandlerInvalidElement(currentState, qName);

		// An unrecognized element is still pushed, keeping the stack depth equal to the element
		// depth; endElement pops one entry per end tag.
		m_stateStack.Add(new State(State.TYPE_UNRECOGNIZED_TAG, currentState));
	    }

	    public override void characters(char[] buf, int offset, int len)
	    {
		// Text goes only to the innermost open element; text inside a child is not added to its
		// parent.
		State top = (State) m_stateStack[m_stateStack.Count - 1];
		if (top != null)
		    top.characters.Append(buf, offset, len);
	    }

	    public override void endElement(System.String namespaceURI, System.String sName, System.String qName)
	    {
		State top = (State) m_stateStack[m_stateStack.Count - 1];
		if (top == null)
		    return;

		// The entry is popped before the callback, so the callback sees the state of the element
		// being closed.
		SupportClass.StackSupport.Pop(m_stateStack);

		if (top.type == State.TYPE_UNRECOGNIZED_TAG)
		{
		    // With the ignore option, the end of an unrecognized element raises no callback at
		    // all.
		    if ((enclosingInstance.m_options & OPTIONS_IGNORE_UNRECOGNIZED_TAGS) == 0)
		    {
			if (enclosingInstance.whiteSpaceAllowed)
			    enclosingInstance.onStateHandlerEndState(STATE_ERROR, top.characters.ToString());
			else
			    enclosingInstance.onStateHandlerEndState(STATE_ERROR, top.characters.ToString().Trim());
		    }
		}
		else
		{
		    if (enclosingInstance.whiteSpaceAllowed)
			enclosingInstance.onStateHandlerEndState(top.state, top.characters.ToString());
		    else
			enclosingInstance.onStateHandlerEndState(top.state, top.characters.ToString().Trim());
		}
	    }
	}

	/// <summary>An entry of the parser state stack</summary>
	///
	private sealed class State
	{
	    /// <summary>
	    /// TYPE_UNRECOGNIZED_TAG entries keep the enclosing state number but are reported as
	    /// STATE_ERROR.
	    /// </summary>
	    public const int TYPE_NORMAL = 0;
	    public const int TYPE_UNRECOGNIZED_TAG = 1;

	    public int type;
	    public int state;
	    public System.Text.StringBuilder characters;

	    public State(int type, int aState)
	    {
		this.type = type;
		state = aState;
		characters = new System.Text.StringBuilder();
	    }
	}

	/// <summary>A transition between two states on an element</summary>
	///
	private sealed class Transition
	{
	    public System.String element;
	    public int startState;
	    public int endState;
	}
    }
}
