using System;
using System.Collections;

namespace com.prirevia.mobile.xml
{
    /// <summary>A response handler which reads the error details of a failed response</summary>
    ///
    public class XMLFailureResponseHandler : XMLResponseHandler
    {
	/// <summary>Within the error element</summary>
	///
	private const int STATE_ERROR_ELT = 8;
	/// <summary>Within the error code element</summary>
	///
	private const int STATE_ERROR_CODE = 9;
	/// <summary>Within the error message element</summary>
	///
	private const int STATE_ERROR_MESSAGE = 10;
	/// <summary>Within the error details element</summary>
	///
	private const int STATE_ERROR_DETAILS = 11;
	/// <summary>Within an error parameter element</summary>
	///
	private const int STATE_ERROR_PARAM = 12;

	private int m_errorCode;
	private System.Collections.ArrayList m_errorParams;
	private System.String m_errorMessage;
	private System.String m_errorDetails;

	/// <summary>The error code, -1 if none or not a number</summary>
	///
	public virtual int ErrorCode
	{
	    get
	    {
		return m_errorCode;
	    }
	}

	/// <summary>The error message</summary>
	///
	public virtual System.String ErrorMessage
	{
	    get
	    {
		return m_errorMessage;
	    }
	}

	/// <summary>The error parameters, never null</summary>
	///
	public virtual System.String[] ErrorParams
	{
	    get
	    {
		if (m_errorParams == null)
		{
		    return new System.String[0];
		}
		System.String[] result = new System.String[m_errorParams.Count];
		for (int i = 0; i < m_errorParams.Count; i++)
		{
		    result[i] = (System.String) m_errorParams[i];
		}
		return result;
	    }
	}

	/// <summary>The error details</summary>
	///
	public virtual System.String ErrorDetails
	{
	    get
	    {
		return m_errorDetails;
	    }
	}

	/// <summary>The default constructor - sets the error state transitions</summary>
	///
	public XMLFailureResponseHandler() : base()
	{
	    // These are added after the base transitions, so all response transitions still apply, but
	    // the base start and end callbacks are replaced below and no longer fill settings,
	    // nextCall or inbox.
	    addStateTransition("error", STATE_RESPONSE, STATE_ERROR_ELT);
	    addStateTransition("code", STATE_ERROR_ELT, STATE_ERROR_CODE);
	    addStateTransition("param", STATE_ERROR_ELT, STATE_ERROR_PARAM);
	    addStateTransition("message", STATE_ERROR_ELT, STATE_ERROR_MESSAGE);
	    addStateTransition("details", STATE_ERROR_ELT, STATE_ERROR_DETAILS);
	    // -1 means no code element was read or its text was not a number.
	    m_errorCode = -1;
	}

	/// <summary>
	/// Overrides the base so the status attribute and other start data are not read by this
	/// handler.
	/// </summary>
	public override void onStateHandlerStartState(int state, SaxAttributesSupport attrs)
	{
	}

	public override void onStateHandlerEndState(int state, System.String characters)
	{
	    switch (state)
	    {
	    case STATE_ERROR_CODE:
		try
		{
		    m_errorCode = System.Int32.Parse(characters);
		}
		catch (System.FormatException)
		{
		    // Only FormatException is caught; a number too large for int throws OverflowException
		    // out of the parse.
		    m_errorCode = -1;
		}
		break;

	    case STATE_ERROR_MESSAGE:
		m_errorMessage = characters;
		break;

	    case STATE_ERROR_DETAILS:
		m_errorDetails = characters;
		break;

	    case STATE_ERROR_PARAM:
		if (m_errorParams == null)
		{
		    // Created lazily; ErrorParams returns an empty array while it is null.
		    m_errorParams = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(10));
		}
		// Parameters are kept in document order, duplicates included.
		m_errorParams.Add(characters);
		break;
	    }
	}

	protected internal override void onStateHandlerInvalidElement(int state, System.String element)
	{
	}
    }
}
