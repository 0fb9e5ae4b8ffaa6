/*
 * Builds one Render object from a render element and its child elements. The constructor maps the
 * render element from state 1 to STATE_RENDER, and each child element name to its own state under
 * STATE_RENDER. Starting a render element creates a fresh Render. Ending each child element stores
 * its text, or a parsed number or date, on that object. Ending the render element discards the
 * object when its ID is not positive, so the Render property then returns null.
 */
using System;
using com.prirevia.mobile.common;
using com.prirevia.mobile.model.data;
using com.prirevia.mobile.vm;

namespace com.prirevia.mobile.xml{
/// <summary> A response handler designed to handle xml that represents a single
/// saved report.
/// </summary>
public class XMLRunReportHandler:XMLResponseHandler
{
	private const int STATE_RENDER = 8;
	private const int STATE_RENDERID = 9;
	private const int STATE_LABEL = 10;
	private const int STATE_RENDERTIME = 11;
	private const int STATE_SIZE = 12;
	private const int STATE_CMPATH = 13;
	private const int STATE_SOURCEPATH = 14;
	private const int STATE_SOURCECODE = 15;
	private const int STATE_DESCRIPTION = 16;
	
	private static System.Type CLASS;
	private com.prirevia.mobile.model.data.Render m_render;
	/// <summary>
	/// Null until a render element starts; a later render element replaces the earlier object.
	/// </summary>
	public virtual com.prirevia.mobile.model.data.Render Render
	{
		get
		{
			return m_render;
		}
		
	}
	public XMLRunReportHandler()
	{
		addStateTransition("render", 1, STATE_RENDER);
		addStateTransition("renderID", STATE_RENDER, STATE_RENDERID);
		addStateTransition("label", STATE_RENDER, STATE_LABEL);
		addStateTransition("renderTime", STATE_RENDER, STATE_RENDERTIME);
		addStateTransition("size", STATE_RENDER, STATE_SIZE);
		addStateTransition("cmPath", STATE_RENDER, STATE_CMPATH);
		addStateTransition("sourcePath", STATE_RENDER, STATE_SOURCEPATH);
		addStateTransition("sourceCode", STATE_RENDER, STATE_SOURCECODE);
		addStateTransition("description", STATE_RENDER, STATE_DESCRIPTION);
	}
	
	public override void  onStateHandlerStartState(int state, cogmobconv.SupportClass.SaxAttributesSupport attrs)
	{
		// The base handler sees each state before the Render object is created.
		base.onStateHandlerStartState(state, attrs);

        if (state == STATE_RENDER)
        {
            m_render = new Render();
        }
    }

    /// <summary> Handle the end of an XML response state.</summary>
    public override void  onStateHandlerEndState(int state, System.String characters)
    {
        base.onStateHandlerEndState(state, characters);

        switch (state)
        {

            case STATE_RENDER:
                // Child elements end before their parent, so renderID is already parsed when this
                // check runs; an ID of 0 or below is logged and the object is dropped.
                if (m_render.renderID <= 0)
                {
                    if (VM.wouldLog(CLASS, LogLevel.WARN))
                    {
                        VM.log(CLASS, LogLevel.WARN, "invalid render ID: " + m_render.renderID);
                    }

                    m_render = null;
                    return;
                }

                break;

            case STATE_RENDERID:
                // The ID is parsed from the element text with -1 passed as the second argument;
                // the check at the end of the render element then decides whether the object is
                // kept.
                m_render.renderID = CMStringHelper.parseInteger(characters, -1);
                break;

            case STATE_LABEL:
                m_render.label = characters;
                break;

            case STATE_CMPATH:
                m_render.cmPath = characters;
                break;

            case STATE_SOURCEPATH:
                m_render.sourcePath = characters;
                break;

            case STATE_RENDERTIME:
                m_render.renderTime = CMStringHelper.parseDateTime(characters);
                break;

            case STATE_SIZE:
                // The same text fills both size and pageCount.
                m_render.size = CMStringHelper.parseInteger(characters, -1);
                m_render.pageCount = CMStringHelper.parseInteger(characters, -1);
                break;

            case STATE_SOURCECODE:
                if (m_render != null)
                {
                    m_render.sourceCode = CMStringHelper.parseInteger(characters, - 1);
                }
                break;

            case STATE_DESCRIPTION:
                m_render.description = characters;
                break;
        }
    }
    static XMLRunReportHandler()
    {
        // CLASS is the type that is passed to the VM logging calls.
        CLASS = typeof(XMLRunReportHandler);
    }
}
}
