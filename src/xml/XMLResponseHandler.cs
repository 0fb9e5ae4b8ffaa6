using System;
using System.Collections;
using com.prirevia.mobile.common;
using com.prirevia.mobile.vm;
using com.prirevia.mobile.log;

namespace com.prirevia.mobile.xml
{
    // A basic XML response handler
    public class XMLResponseHandler : XMLStateHandler
    {
	public virtual System.Collections.Hashtable Settings
	{
	    get
	    {
		return settings;
	    }
	}
	public virtual CMIntSet S2Inbox
	{
	    get
	    {
		return s2Inbox;
	    }
	}
	public virtual System.String S2User
	{
	    get
	    {
		return camID;
	    }
	}
	/// <summary>The class which defines the logger</summary>
	///
	private static System.Type CLASS;
	
	// state values used in the parser
	/// <summary>Defines the beginning/init state</summary>
	///
	protected internal const int STATE_RESPONSE = 1;
	/// <summary>Indicates the begin of the settings element</summary>
	///
	private const int STATE_SETTINGS = 2;
	/// <summary>Defines the state within the settings children element</summary>
	///
	private const int STATE_SETTING = 3;
	/// <summary>The states within the nextCall children element</summary>
	///
	private const int STATE_NEXTCALL = 4;
	/// <summary>Defines the within the S2 children element</summary>
	///
	private const int STATE_S2 = 5;
	/// <summary>Defines the within the Inbox children element</summary>
	///
	private const int STATE_INBOX = 6;
	/// <summary>Defines the within the Schedule children element</summary>
	///
	private const int STATE_SCHEDULE = 7;
	/// <summary>Defines the end of the state list</summary>
	///
	public const int STATE_LAST = 7;
	
	// state variables
	/// <summary>keeps track of the next call</summary>
	///
	private int nextCall = - 1;
	/// <summary>keeps track of the settings within the response</summary>
	///
	private System.Collections.Hashtable settings;
	/// <summary>keeps track of the S2 inbox items</summary>
	///
	private CMIntSet s2Inbox;
	/// <summary>keeps track of the camID of the person logged in</summary>
	///
	private System.String camID;
	/// <summary>keeps track of the current setting while parsing</summary>
	///
	private System.String currentSettingName;
	/// <summary>keeps track of the success of the response</summary>
	///
	private bool success_Renamed_Field;
	
	/// <summary>The default constructor - sets the state transitions</summary>
	///
	public XMLResponseHandler():base()
	{
	    // Valid paths: response, response/settings/setting, response/nextCall, response/s2/inbox.
	    addStateTransition("response", XMLStateHandler.STATE_START, STATE_RESPONSE);
	    addStateTransition("settings", STATE_RESPONSE, STATE_SETTINGS);
	    addStateTransition("setting", STATE_SETTINGS, STATE_SETTING);
	    addStateTransition("nextCall", STATE_RESPONSE, STATE_NEXTCALL);
	    addStateTransition("s2", STATE_RESPONSE, STATE_S2);
	    addStateTransition("inbox", STATE_S2, STATE_INBOX);
	}
	
	/// <summary>Returns the nextCall value in seconds</summary>
	///
	/// <returns> The nextCall in seconds</returns>
	///
	public virtual int nextCallInSeconds()
	{
	    return nextCall;
	}
	/// <summary>Returns whether the response was successful</summary>
	///
	/// <returns> true if the result was successful, false otherwise</returns>
	///
	public virtual bool success()
	{
	    return success_Renamed_Field;
	}
	/// <summary>The class which is notified when the start element is met</summary>
	///
	/// <summary>a integer represeting the start state of the parser</summary>
	///
	/// <summary>the sax attributes found</summary>
	///
	public override void  onStateHandlerStartState(int state, SaxAttributesSupport attrs)
	{
	    System.String tmpStr;
	    
	    for (; ; )
	    {
		switch (state)
		{
		    
		// Without a status attribute the success flag keeps its earlier value, false on a new
		// handler.
		case STATE_RESPONSE: 
		    tmpStr = attrs.GetValue("status");
		    if (tmpStr != null)
			if (tmpStr.Equals("success"))
			    success_Renamed_Field = true;
			else
		            success_Renamed_Field = false;
		    break;
		
		case STATE_SETTINGS: 
		    // Each settings element starts a new table, so only the last settings element in a
		    // response is kept.
		    settings = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());
		    break;
		
		case STATE_SETTING: 
		    // Null when the attribute is absent; the matching end state then skips the value.
		    currentSettingName = attrs.GetValue("name");
		    break;
		
		case STATE_NEXTCALL: 
		    try
		    {
			System.String s = attrs.GetValue("seconds");
			// A missing or non numeric seconds attribute is logged and leaves nextCall unchanged,
			// -1 if never set.
			nextCall = System.Int32.Parse(s);
		    }
		    catch (System.Exception e)
		    {
			if (VM.wouldLog(CLASS, Logger.ERROR))
			    VM.log(CLASS, Logger.ERROR, e);
		    }
		    break;
		
		case STATE_S2: 
		    camID = attrs.GetValue("user");
		    break;
		}
		// The outer loop always runs once; this break leaves it after the switch.
		break;
	    }
	}
	/// <summary>The class which is notified when the end element is met</summary>
	///
	/// <summary>a integer represeting the end state of the parser</summary>
	///
	/// <summary>the character data within the element</summary>
	///
	public override void  onStateHandlerEndState(int state, System.String characters)
	{
	    switch (state)
	    {
		
	    case STATE_SETTING: 
		if (currentSettingName != null)
		{
		    if (VM.wouldLog(CLASS, Logger.INFO))
		    {
			VM.log(CLASS, Logger.INFO, currentSettingName + " = " + characters);
		    }
		    // A repeated setting name overwrites the earlier value. Settings is only non null if a
		    // settings element was opened, which the transitions guarantee for a setting.
		    settings[currentSettingName] = characters;
		}
		break;
	    
	    case STATE_INBOX: 
		// Text inside inbox is parsed by CMIntSet.fromString; the last inbox element wins.
		s2Inbox = CMIntSet.fromString(characters);
		break;
	    }
	}
	/// <summary>The class which is notified when an invalid element is met</summary>
	///
	/// <summary>The state in which the element occurs</summary>
	///
	/// <summary>The invalid element</summary>
	///
	protected internal override void  onStateHandlerInvalidElement(int state, System.String element)
	{
	}
	static XMLResponseHandler()
	{
	    {
		CLASS = typeof(XMLResponseHandler);
	    }
	}
    }
}
