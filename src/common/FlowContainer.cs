/*
 * Lays out rectangles one after another inside a parent rectangle, keeping a cursor (objectX,
 * objectY) for the next placement and the extent covered so far. insertObject places an object at
 * the cursor, corrects it edge by edge until it fits inside the parent, or grows the parent where
 * that is allowed, and then updateState commits the growth, the extent and the new cursor. With
 * FLOW_LEFT the cursor moves to the object's right edge; with FLOW_RIGHT it stays at the object's
 * left edge. insertNextLine starts a new row below the extent, and textAlignObject places an
 * object left, right or centre within the parent width.
 */
using System;
using com.prirevia.mobile.vm;
using VMPoint = com.prirevia.mobile.vm.VMPoint;
using VMRect = com.prirevia.mobile.vm.VMRect;

namespace com.prirevia.mobile.common
{
	/*
	Implements simple flow containment. 
	Key methods: insertObject & textAlignObject
	*/
	public class FlowContainer
	{
		/// <summary>
		/// Width and height measured from the parent's origin to the furthest right and bottom
		/// edges placed so far.
		/// </summary>
		public virtual VMPoint Extent
		{
			get
			{
				return new VMPoint(this.extentCX, this.extentCY);
			}
			
		}
		
		//--------------------------
		// Specification:
		//--------------------------
		private int flow; // down and left || up and right
		
		/// <summary>
		/// When true, horizontal overflow widens the parent instead of moving the object, and the
		/// wider size is kept for later calls.
		/// </summary>
		private bool allowGrowX;
		private bool allowGrowY;
		
		private int parentX;
		private int parentY;
		private int parentCX;
		private int parentCY;
		
		/// <summary>
		/// Cursor where the next insertObject call places its object.
		/// </summary>
		private int objectX;
		private int objectY;
		
		//========scc stuff==============

		private const int OBJECT_TOO_HIGH = 1;
		/// <summary>
		/// Edge bits combined in insertObject to record on which sides the object sticks out.
		/// </summary>
		private const int OBJECT_TOO_LOW = 2;
		private const int OBJECT_TOO_LEFT = 4;
		private const int OBJECT_TOO_RIGHT = 8;

		/// <summary>
		/// updateState treats any flow value other than these two like FLOW_LEFT.
		/// </summary>
		private const int FLOW_LEFT = 0;
		private const int FLOW_RIGHT = 1;

		private const int TEXTALIGN_LEFT = 0;
		private const int TEXTALIGN_RIGHT = 1;
		private const int TEXTALIGN_CENTER = 2;

		private const int LOG_WARN = 3;
		
		private int extentCX;
		private int extentCY;

		/// <summary>
		/// Set in the static constructor and used as the logging category.
		/// </summary>
		private static Type CLASS;

		/// <summary>
		/// The cursor starts at the parent's top-left corner, and the extent starts at zero.
		/// </summary>
		public FlowContainer(int flow, bool allowGrowX, bool allowGrowY, int parentX, int parentY, int parentCX, int parentCY) 
	    {
			this.flow = flow;
			this.allowGrowX = allowGrowX;
			this.allowGrowY = allowGrowY;
			this.parentX = parentX;
			this.parentY = parentY;
			this.parentCX = parentCX;
			this.parentCY = parentCY;
			//=================================================
			objectX = parentX;
			objectY = parentY;
			//=================================================
			extentCX = 0;
			extentCY = 0;
		}
		
		/// <summary>
		/// Moves only when the cursor is away from the left edge, so repeated calls add no empty
		/// rows; for example, parentY 10 and extentCY 30 put the new row at y 40.
		/// </summary>
		public virtual VMPoint insertNextLine()
		{
			if (this.objectX != this.parentX)
			{
				if (this.allowGrowY)
				{
					this.parentCY = System.Math.Max(this.parentCY, this.extentCY);
				}
				this.objectX = this.parentX;
				this.objectY = this.parentY + this.extentCY;
			}
			return new VMPoint(this.objectX, this.objectY);
		}
		
		/// <summary>
		/// Overrides the cursor, then places the object exactly as insertObject does.
		/// </summary>
		public virtual com.prirevia.mobile.vm.VMPoint insertObjectAtPosition(int objectX, int objectY, int objectCX, int objectCY)
		{
			this.objectX = objectX;
			this.objectY = objectY;
			return insertObject(objectCX, objectCY);
		}
		
		public virtual com.prirevia.mobile.vm.VMPoint insertObject(int objectCX, int objectCY)
		{
			// Working copy of the parent; its size reaches the fields only through updateState,
			// and only on axes that may grow.
			com.prirevia.mobile.vm.VMRect parent = new com.prirevia.mobile.vm.VMRect(this.parentX, this.parentY, this.parentCX, this.parentCY);
			com.prirevia.mobile.vm.VMRect object_Renamed = new com.prirevia.mobile.vm.VMRect(this.objectX, this.objectY, objectCX, objectCY);
			
			int tries = 0;
			// Neutralize the last adjustment so that object doesn't snap back.
			int handledEdges = 0;
			while (true)
			{
				// guards against looping when parent & child controls aren't mapped correctly 
				if (object_Renamed.cx <= 0 || object_Renamed.cy <= 0)
				{
					object_Renamed.cx = 0;
					object_Renamed.cy = 0;
					break;
				}
				
				tries++;
				if (tries > 20)
				{
					if (VM.wouldLog(CLASS, LOG_WARN))
					{
						VM.log(CLASS, LOG_WARN, "flowObject loop count exceeds 20!");
					}
					break;
				}
				
				// Check containment
				int flags = 0;
				if (object_Renamed.y < parent.y)
					flags |= OBJECT_TOO_HIGH;
				if (object_Renamed.Bottom > parent.Bottom)
					flags |= OBJECT_TOO_LOW;
				if (object_Renamed.x < parent.x)
					flags |= OBJECT_TOO_LEFT;
				if (object_Renamed.Right > parent.Right)
					flags |= OBJECT_TOO_RIGHT;
				// Masking out handled edges corrects each of the four edges at most once, so the
				// loop ends after at most four adjustments.
				flags &= ~ handledEdges;
				if (flags == 0)
					// Object placement is good.
					break;
				
				// Try to adjust to contain object
				if ((flags & OBJECT_TOO_LEFT) == OBJECT_TOO_LEFT)
				{
					// Only one edge is corrected per pass, in the order left, right, top, bottom.
					switch (this.flow)
					{
						case FLOW_LEFT :
						// FLOW_LEFT, or an unknown flow, moves the object right onto the parent's
						// left edge.
						default:  object_Renamed.x += parent.x - object_Renamed.x; break;
						
						// Grows the parent leftwards by the overshoot, or wraps the object to the
						// right end of a row at the parent's bottom; for example, parent x 0 and
						// cx 100 with object cx 30 give x 70.
						case FLOW_RIGHT:  if (this.allowGrowX)
                                             {
								                int growLeft = parent.x - object_Renamed.x;
								                parent.x -= growLeft;
								                parent.cx += growLeft;
                                             }
                                             else if (object_Renamed.x != parent.Right - object_Renamed.cx)
                                             {
								                object_Renamed.x = parent.Right - object_Renamed.cx;
								                object_Renamed.y = parent.Bottom;
                                             }
						
						    break;
					}
					handledEdges |= OBJECT_TOO_LEFT;
				}
				else if ((flags & OBJECT_TOO_RIGHT) == OBJECT_TOO_RIGHT)
				{
					switch (this.flow)
					{
						// Shifts the object left by the overshoot; for example, Right 120 against
						// a parent Right of 100 moves x back by 20.
						case FLOW_RIGHT :  object_Renamed.x -= object_Renamed.Right - parent.Right; break;
						
						// Widens the parent by the overshoot, or wraps the object to the left edge
						// of a row at the parent's bottom; for an unknown flow, only the edge is
						// marked as handled.
						case FLOW_LEFT:  if (this.allowGrowX)
                                            {
								                parent.cx += object_Renamed.Right - parent.Right;
                                            }
                                            else if (object_Renamed.x != parent.x)
                                            {
								                object_Renamed.x = parent.x;
								                object_Renamed.y = parent.Bottom;
                                            }
						    break;
					}
					handledEdges |= OBJECT_TOO_RIGHT;
				}
				else if ((flags & OBJECT_TOO_HIGH) == OBJECT_TOO_HIGH)
				{
					object_Renamed.y += parent.y - object_Renamed.y;
					handledEdges |= OBJECT_TOO_HIGH;
				}
				else if ((flags & OBJECT_TOO_LOW) == OBJECT_TOO_LOW)
				{
					// Grows the parent's height by the overshoot, or else clips the object's
					// height to end at the parent's bottom.
					if (this.allowGrowY)
						parent.cy += object_Renamed.Bottom - parent.Bottom;
					else
						object_Renamed.cy -= object_Renamed.Bottom - parent.Bottom;
					handledEdges |= OBJECT_TOO_LOW;
				}
			}
			VMPoint point = updateState(object_Renamed, parent);
			return point;
		}
		
		/// <summary>
		/// No containment correction is made here; the object is placed at the aligned x on the
		/// cursor's current row, after a call to insertNextLine when newline is false.
		/// </summary>
		public virtual VMPoint textAlignObject(int textAlign, int objectCX, int objectCY)
		{
			bool newline = false;
			switch (this.flow)
			{
				
				case FLOW_LEFT: 
					newline = (objectX <= parentX); 
					break;
				
				case FLOW_RIGHT: 
					newline = objectX + objectCX >= parentX + parentCX; 
					break;
				}
			if (!newline)
				this.insertNextLine();
			int alignedX;

			// For parent x 0 and cx 100 with an object of width 30: left gives 0, right gives 70,
			// centre gives 35.
			switch (textAlign)
			{
				case TEXTALIGN_LEFT: 
					alignedX = this.parentX; 
					break;
				
				case TEXTALIGN_RIGHT: 
					alignedX = this.parentX + this.parentCX - objectCX; 
					break;
				
				case TEXTALIGN_CENTER: 
					alignedX = this.parentX + ((this.parentCX - objectCX) / 2); 
					this.objectX = alignedX;
					break;
				
				default: 
					alignedX = parentX; 
					break;
				
			}
			
			VMRect object_Renamed = new VMRect(alignedX, this.objectY, objectCX, objectCY);
			// With vertical growth, the height is extended to reach the object's bottom, for
			// example objectY 40 plus cy 20 over parentY 0 raises 50 to 60.
			int rparentCY = (this.allowGrowY)?System.Math.Max(this.parentCY, (objectY + objectCY) - this.parentY): this.parentCY;
			VMRect parent = new VMRect(this.parentX, this.parentY, this.parentCX, rparentCY);
			
			return updateState(object_Renamed, parent);
		}
		
		/// <summary>
		/// The extent only ever grows, because of Math.Max, and grown sizes are committed only on
		/// axes that are allowed to grow.
		/// </summary>
		private VMPoint updateState(VMRect object_Renamed, VMRect parent)
		{
			if (this.allowGrowX == true)
				this.parentCX = parent.cx;
			if (this.allowGrowY == true)
				this.parentCY = parent.cy;
			this.extentCX = System.Math.Max(this.extentCX, object_Renamed.Right - this.parentX);
			this.extentCY = System.Math.Max(this.extentCY, object_Renamed.Bottom - this.parentY);

			switch (this.flow)
			{
				
				case FLOW_RIGHT: 
					this.objectX = object_Renamed.x; 
					this.objectY = object_Renamed.y; 
					break;
				
				case FLOW_LEFT: 
				default:
					// The next object goes to the right of this one, on the same row.
					this.objectX = object_Renamed.x + object_Renamed.cx; this.objectY = object_Renamed.y; 
					break;
				}
			VMPoint point = new VMPoint(object_Renamed.x, object_Renamed.y);
			return point;
		}
		
		static FlowContainer()
		{
			CLASS = typeof(FlowContainer);
		}
	}
}
