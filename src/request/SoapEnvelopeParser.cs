/*
 * Reads a SOAP envelope through XMLStateHandler's state machine and records whether it holds a
 * fault and, if it does, the faultcode and faultstring text. The constructor declares which
 * element moves the parser from one state to the next; the callbacks react only to the fault
 * states.
 */
namespace com.prirevia.mobile.request
{
	
	using System;
	using CMException = com.prirevia.mobile.common.CMException;
	using CMStringHelper = com.prirevia.mobile.common.CMStringHelper;
	using ICMXMLParserFactory = com.prirevia.mobile.common.ICMXMLParserFactory;
	using XMLStateHandler = com.prirevia.mobile.xml.XMLStateHandler;
	
	public class SoapEnvelopeParser:XMLStateHandler
	{
		internal virtual bool Fault
		{
			get
			{
				return isFault_Renamed_Field;
			}
		}
		internal virtual String FaultCode
		{
			get
			{
				return faultcode;
			}
		}
		internal virtual String FaultString
		{
			get
			{
				return faultstring;
			}
		}
		private const int STATE_ENVELOPE = 1;
		private const int STATE_HEADER = 2;
		private const int STATE_BODY = 3;
		private const int STATE_FAULT = 4;
		private const int STATE_FAULTCODE = 5;
		private const int STATE_FAULTSTRING = 6;
		
		private bool isFault_Renamed_Field;
		
		private String faultcode;
		private String faultstring;
		
		public SoapEnvelopeParser()
		{
			// State 0 is the starting state; faultcode and faultstring are followed only inside
			// Fault, and Fault only inside Body.
			addStateTransition("SOAP-ENV:Envelope", 0, STATE_ENVELOPE);
			addStateTransition("SOAP-ENV:Header", STATE_ENVELOPE, STATE_HEADER);
			addStateTransition("SOAP-ENV:Body", STATE_ENVELOPE, STATE_BODY);
			addStateTransition("SOAP-ENV:Fault", STATE_BODY, STATE_FAULT);
			addStateTransition("faultcode", STATE_FAULT, STATE_FAULTCODE);
			addStateTransition("faultstring", STATE_FAULT, STATE_FAULTSTRING);
		}
		
		public override void  onStateHandlerStartState(int state, SaxAttributesSupport attrs)
		{
			switch (state)
			{
				
				case STATE_FAULT: 
					// Set on entering Fault, so Fault reports true even when neither child element
					// appears.
					isFault_Renamed_Field = true;
					break;
				}
		}
		
		public override void  onStateHandlerEndState(int state, String characters)
		{
			switch (state)
			{
				
				case STATE_FAULTCODE:
					faultcode = characters;
					return ;
				
				
				case STATE_FAULTSTRING:
					faultstring = characters;
					return ;
				}
		}
		
		/// <summary>
		/// Elements with no declared transition are passed over without any action.
		/// </summary>
		protected internal override void  onStateHandlerInvalidElement(int state, String element)
		{
		}
	}
}
