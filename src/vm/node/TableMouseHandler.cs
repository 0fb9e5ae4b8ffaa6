using System;

namespace com.prirevia.mobile.vm.node
{
    /// <summary>Mouse handler of scrolling tables: dragging scrolls the table, a click selects</summary>
    public class TableMouseHandler : DefaultMouseHandler
    {
	private TableNode table;

	private TableScroller scroller;

	/// <summary>The table's scroll position when the mouse was pressed</summary>
	///
	private int tableDownX;

	private int tableDownY;

	public TableMouseHandler(TableNode table, TableScroller scroller)
	    : base(table.getScene())
	{
	    this.table = table;
	    this.scroller = scroller;
	}

	public override void  sendMouse(int mouse, int x, int y)
	{
	    switch (mouse)
	    {

	    case MouseConstants.VM_MOUSE_DOWN:
		tableDownX = scroller.Viewport.x;
		tableDownY = scroller.Viewport.y;
		base.sendMouse(mouse, x, y);
		break;

	    case MouseConstants.VM_MOUSE_MOVE:
		// dragging moves the table's cells with the mouse, the frozen parts stay
		if (isMouseDown && scroller.scrollTo(tableDownX + x - mouseDownX, tableDownY + y - mouseDownY))
		{
		    if (scene.Host != null)
			scene.Host.onSceneInvalidateRect(scene, table.getAbsoluteRect());
		}
		break;

	    default:
		base.sendMouse(mouse, x, y);
		break;
	    }
	}
    }
}
