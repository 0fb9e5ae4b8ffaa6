using System;
using com.prirevia.mobile.common;
using com.prirevia.mobile.log;

namespace com.prirevia.mobile.vm.node
{
    /// <summary>Handles mouse dragging (scrolling) and clicking (selection) in a scene</summary>
    public class DefaultMouseHandler : IMouseHandler
    {
	
	/// <summary>The class which defines the logger</summary>
	///
	private static readonly System.Type CLASS;
	
	/// <summary>Max pixel difference allowed between mouse up and mouse down to still be a click </summary>
	///
	protected internal const int CLICK_HYSTERESIS = 3;
	
	/// <summary>true if the mouse is currently pressed down </summary>
	///
	protected internal bool isMouseDown;
	
	/// <summary>x coordinate of the location the mouse was originally pressed down
	///  at. This is used to compute distances as the mouse moves while the left
	///  mouse button is held down </summary>
	///
	protected internal int mouseDownX;
	
	/// <summary>y coordinate of the location the mouse was originally pressed down at.
	///  This is used to compute distances as the mouse moves while the
	///  left mouse button is held down </summary>
	///
	protected internal int mouseDownY;
	
	/// <summary>viewport x position when the left mouse button was originally pressed.
	///  This is used to compute distances the viewport needs to scroll
	///  as the mouse moves while the left mouse button is held down </summary>
	///
	protected internal int viewportDownX;
	
	/// <summary>viewport y position when the left mouse button was originally pressed.
	///  This is used to compute distances the viewport needs to scroll
	///  as the mouse moves while the left mouse button is held down </summary>
	///
	protected internal int viewportDownY;
	
	/// <summary>the associated scene </summary>
	///
	protected internal VMScene scene;
	
	public DefaultMouseHandler(VMScene scene)
	{
	    this.scene = scene;
	    // Move events are ignored until a down event has recorded the start positions.
	    this.isMouseDown = false;
	}

	public virtual void  sendMouse(int mouse, int x, int y)
	{
	    
	    switch (mouse)
	    {
		
	    case MouseConstants.VM_MOUSE_DOWN: 
		sendMouseDown(x, y); break;
	    
	    case MouseConstants.VM_MOUSE_MOVE: 
		sendMouseMove(x, y); break;
	    
	    case MouseConstants.VM_MOUSE_UP: 
		sendMouseUp(x, y); break;
	    
	    default: 
		if (VM.wouldLog(CLASS, Logger.ERROR))
		    VM.log(CLASS, Logger.ERROR, "invalid mouse constant: " + mouse);
		break;
	    
	    }
	}
	
	/// <summary>Execute when mouse button is pressed </summary>
	///
	private void  sendMouseDown(int x, int y)
	{
	    this.isMouseDown = true;
	    
	    this.mouseDownX = x;
	    this.mouseDownY = y;
	    this.viewportDownX = scene.Viewport.x;
	    this.viewportDownY = scene.Viewport.y;
	}
	
	/// <summary>Execute vs the mouse is moved</summary>
	///
	private void  sendMouseMove(int x, int y)
	{
	    if (!isMouseDown)
		return ;
	    
	    if (!scene.Viewport.Scrollable)
		return ;
	    
	    int cx = x - this.mouseDownX;
	    int cy = y - this.mouseDownY;
	    
	    // dragging the mouse left or right makes us scroll right or left respectively
	    int scrollingViewportX = viewportDownX + cx;
	    
	    // dragging the mouse up or down makes us scroll down or up respectively
	    int scrollingViewportY = viewportDownY + cy;
	    
	    // Only a real viewport change triggers a repaint.
	    if (scene.Viewport.scrollTo(scrollingViewportX, scrollingViewportY))
	    {
		if (scene.Host != null)
		    scene.Host.onSceneInvalidateRect(scene, null);
	    }
	}
	
	/// <summary>Execute after the mouse is up</summary>
	///
	private void  sendMouseUp(int x, int y)
	{
	    isMouseDown = false;
	    
	    int dx = System.Math.Abs(mouseDownX - x);
	    int dy = System.Math.Abs(mouseDownY - y);
	    // A release within 3 pixels of the press on both axes counts as a click; 4 pixels on
	    // either axis is a drag.
	    bool isClick = dx <= CLICK_HYSTERESIS && dy <= CLICK_HYSTERESIS?true:false;
	    
	    // A left button UP event also means selecting what the mouse
	    // currently is over, if it is not a scroll.
	    
	    if (isClick)
	    {
		// Screen coordinates are turned into scene coordinates before the hit test.
		x = scene.Viewport.physicalToLogicalX(x);
		y = scene.Viewport.physicalToLogicalY(y);
		
		scene.Selection.selectByPoint(x, y, Selection.SELECTABLE_NODE);
	    }
	}
	static DefaultMouseHandler()
	{
	    {
		CLASS = typeof(DefaultMouseHandler);
	    }
	}
    }
}
