using System;
using System.Collections;
using com.prirevia.mobile.vm;
using SupportClass = cogmobconv.SupportClass;

namespace com.prirevia.mobile.xml{

/*
    * Represents a loosely typed collection of XML elements that are identified
    * using their element names.  Once a stream has been defined you can auto-
    * magically receive callbacks for your XML elements by running the XML through
    * the stream.
    */
    public class XMLStream : XmlSaxDefaultHandler
	{
		/*
        * Reserved states.  -1 is reserved for error state.  0 is reserved
        * for the document start state.
        */
        public const int STATE_START = 0;
		/// <summary>
		/// Elements with no matching transition push this state so their end tag still pops one
		/// state.
		/// </summary>
		public const int STATE_ERROR = -1;

		private sealed class Stream
		{
			public IXMLStreamHost host;
			public System.Collections.ArrayList states;
			public System.Collections.ArrayList transitions;
		}

		private sealed class State
		{
			public int state = 0;

			// Characters accumulate in the state during SAX processing, as we never
			// known exactly how many char(...) callbacks there will be per element.
			public System.Text.StringBuilder characters;

			public State(int aState)
			{
				state = aState;
				characters = new System.Text.StringBuilder();
			}
		}

        // this is the state to which a transition will move us if we accept an element
        // at startElement time (transitions are element names).
		private sealed class Transition
		{
			public System.String element;
			public int startState = 0;
			public int endState = 0;
		}

		private System.Collections.ArrayList m_streams;

		private Stream CurrentStream
		{
			get
			{
                int size = m_streams.Count;
                
                if(size == 0)
                    return null;
                
                return (Stream) m_streams[size-1];
			}
		}
		private State getCurrentState(Stream stream)
		{
			int size = stream.states.Count;
			// Every stream starts with state 0, so the list is not empty while the stream is live.
			return (State) stream.states[size-1];
		}
        public XMLStream()
		{
			m_streams = new System.Collections.ArrayList();
		}

		/*
        * Push a new stream onto the stack.  XMLStreams are for parsing limited
        * state out of XML documents.
        */
		public void addStream(IXMLStreamHost host)
		{
			Stream stream = new Stream();
            stream.host = host;

            stream.states = new System.Collections.ArrayList();
			// Transitions are added to the newest stream only, so addStream must come first.
			stream.transitions = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(10));
			stream.states.Add(new State(0));
			m_streams.Add(stream);
		}

		/*
        * Associate an element name with a transition from one state to another.
        * This way the stream knows how to respond to an element name if it encounters
        * one.
        */
        public int addStateTransition(System.String element, int startState, int endState)
		{
			Stream aStream = CurrentStream;
			Transition sto = new Transition();
			sto.element = element;
			sto.startState = startState;
			sto.endState = endState;
			{
                // Returns a 1-based id of the transition.
                return aStream.transitions.Add(sto)+1;
			}
		}

		public override void  startElement(System.String namespaceURI, System.String sName, System.String qName, SupportClass.SaxAttributesSupport attrs)
		{
            Stream stream = CurrentStream;
			State currentState = getCurrentState(stream);
			int currentSt = currentState.state;
			int nextState;
			
            {
				int transCount = stream.transitions.Count;
				for (int i = 0; i < transCount; i++)
				{
                    Transition t = (Transition) stream.transitions[i];
					// The first matching transition wins; names match case-sensitively on qName.
					if (t.startState == currentSt && t.element.Equals(qName))
					{
                        nextState = t.endState;
						stream.states.Add(new State(nextState));
						stream.host.onStreamStartState(this, nextState, attrs);
						return ;
                    }
				}
			}
			stream.host.onStreamInvalidElement(this,currentSt, qName);
			// Invalid element still pushes a state, keeping start and end tags paired.
			stream.states.Add(new State(STATE_ERROR));
		}

		/*
        * SAX callback for character data.
        */
		public override void  characters(char[] buf, int offset, int len)
		{
			Stream aStream = CurrentStream;
			State aState = getCurrentState(aStream);
			aState.characters.Append(buf, offset, len);
		}

		/*
        * SAX callback for element end.
        */
		public override void  endElement(System.String namespaceURI, System.String sName, System.String qName)
		{
			Stream stream = CurrentStream;
			
			while (true)
			{
				// close all open states, effectively invoking #end on the stream host.
				State state = getCurrentState(stream);
				// Character data is trimmed before the host sees it.
				stream.host.onStreamEndState(this, state.state, state.characters.ToString().Trim());
				stream.states.RemoveAt(stream.states.Count - 1);

				// when we're out of states, see if the next stream in the stream-stack
				// is still starving for input
				if (stream.states.Count == 0)
				{
					if (m_streams.Count == 0)
						return ;
					
					m_streams.RemoveAt(m_streams.Count - 1);
					stream = CurrentStream;
				}
				else break;
			}
		}
    }
}
