using System;

namespace com.prirevia.mobile.vm
{

	
	/// <summary> Manage a viewport that views a logical canvas.
	/// 
	/// </summary>
	public class VMViewport
	{
		/// <summary>
		/// Scroll offsets are 0 or negative, measured from the canvas origin to the viewport's
		/// upper left. scrollTo keeps them between (viewport size - canvas size) and 0.
		/// </summary>
		virtual public int ScrollX
		{ 
			get
			{
				return x;
			}
			
		}
		virtual public int ScrollY
		{ 
			get
			{
				return y;
			}
			
		}
		virtual public int ViewportWidth
		{ 
			get
			{
				return cxViewport;
			}
			
		}
		virtual public int ViewportHeight
		{ 
			get
			{
				return cyViewport;
			}
			
		}
		/// <summary> Answer a rectangle representing the viewport in logical coords.
		/// 
		/// </summary>
		virtual public VMRect ViewportRect
		{ 
			get
			{
				// The origin is negated because x and y are non-positive offsets. For example, x =
				// -30 gives a rect that starts at logical x 30.
				return new VMRect(- x, - y, cxViewport, cyViewport);
			}
			
		}
		virtual public int CanvasWidth
		{ 
			get
			{
				return cxCanvas;
			}
			
		}
		virtual public int CanvasHeight
		{ 
			get
			{
				return cyCanvas;
			}
			
		}
		virtual public VMRect CanvasRect
		{ 
			get
			{
				return new VMRect(0, 0, cxCanvas, cyCanvas);
			}
			
		}
		virtual public bool Scrollable
		{ 
			get
			{
				if (cxCanvas > cxViewport || cyCanvas > cyViewport)
					return true;
				return false;
			}
			
		}
		virtual public bool ScrollableX
		{ 
			get
			{
				return (cxCanvas > cxViewport);
			}
			
		}
		virtual public bool ScrollableY
		{ 
			get
			{
				return (cyCanvas > cyViewport);
			}
			
		}

		private const int SNAP_WIDTH = 5;
		private const int SNAP_HEIGHT = 5;

		/// <summary>
		/// Writing x or y directly skips the clamping in scrollTo. Every other method assumes the
		/// values stay within the range scrollTo enforces.
		/// </summary>
		public int x; // window scroll position			(public for access from VMComponent)
		public int y; // window scroll position			(public for access from VMComponent)
		private int cxViewport; // viewport visible width
		private int cyViewport; // viewport visible height
		private int cxCanvas; // canvas logical width
		private int cyCanvas; // canvas logical height

		public VMViewport(int cxViewport, int cyViewport, int cxCanvas, int cyCanvas)
		{
			x = 0;
			y = 0;
			this.cxViewport = cxViewport;
			this.cyViewport = cyViewport;
			this.cxCanvas = cxCanvas;
			this.cyCanvas = cyCanvas;
		}

		public VMViewport(VMViewport other)
		{
			this.x = other.x;
			this.y = other.y;
			this.cxViewport = other.cxViewport;
			this.cyViewport = other.cyViewport;
			this.cxCanvas = other.cxCanvas;
			this.cyCanvas = other.cyCanvas;
		}

        /// <summary>	Set the viewport size. </summary>
        public virtual void setViewportSize(int cxViewport, int cyViewport)
        {
            // x and y are left as they are here. They are only re-clamped by the next scrollTo or
            // setCanvasSize.
            this.cxViewport = cxViewport;
            this.cyViewport = cyViewport;
        }

        /// <summary>	Set the document size. </summary>
        public virtual void setCanvasSize(int cxCanvas, int cyCanvas)
        {
            this.cxCanvas = cxCanvas;
            this.cyCanvas = cyCanvas;
            // Re-clamps the current position against the new canvas. For example, with a viewport
            // of 200, a canvas shrinking from 500 to 300 turns x = -250 into -100.
            scrollTo(x, y);
        }

		/// <summary> Scroll the viewport to a point in the logical canvas.
		/// 
		/// The scroll position is forced to be valid:
		/// - we don't scroll beyond the bounds of the canvas
		/// 
		/// scroll( 0, 0 ) means that the canvas origin is at the viewport's upper left corner.
		/// scroll( -cxCanvas, -cyCanvas ) means that the lower right origin (after resizing) is at the viewport's upper left corner
		/// 
		/// Answer true if we have scrolled.
		/// </summary>
		public virtual bool scrollTo(int newX, int newY)
		{
			int minX;
			int minY;
			if (cxCanvas > cxViewport)
			{
				// minX is the most negative offset allowed. A viewport of 200 on a canvas of 500
				// allows x from -300 up to 0.
				minX = cxViewport - cxCanvas;
				if (newX > 0)
					newX = 0;
				else if (newX < minX)
					newX = minX;
			}
			else
				newX = 0;
			if (cyCanvas > cyViewport)
			{
				minY = cyViewport - cyCanvas;
				if (newY > 0)
					newY = 0;
				else if (newY < minY)
					newY = minY;
			}
			else
				newY = 0;

			// Returns true only if at least one axis actually changed.
			bool scrolled = false;
			if (x != newX)
			{
				scrolled = true;
				x = newX;
			}
			if (y != newY)
			{
				scrolled = true;
				y = newY;
			}
			return scrolled;
		}

		/// <summary> Scroll the viewport so the specified rectangle is visible.
		/// 
		/// 'dir' indicates how we are going to traverse the rectangle.  For example,
		///     if we are going from left to right, and the rectangle does not
		///     fit within the page, then we want to scroll the window so that
		///     the left edge of the rectangle is flush with the left window
		///     edge (provided there is text still to the left).
		///
		/// If we are going from right to left, then we want to scroll the window
		///     so that the right edge of the rectangle is flush with the right
		///     window edge (provided there is text still to the right).
		///
		/// 'dir' coding:
		///     &lt;0 = forwards (rect left side first, e.g. when you hilight with shift and arrows)
		///     &gt;0 = reverse (rect right side first)
		/// 
		/// If allowSnap is true then 'snapping' to the boundaries will occur, in that
		/// if after scrolling the left edge of the rectangle is close to the canvas origin,
		/// we round it down to zero.  Or a similar thing with the right edge of the rectangle
		/// and the right edge of the canvas.
		/// </summary>
		public virtual bool ensureRectVisible(VMRect rect, int dir, bool allowSnap)
		{
			int dirInc, iLoop, limit;
			int scrollX = x;
			int scrollY = y;

			// dir < 0 visits the left-edge check (1) and then the right-edge check (0); otherwise
			// the order is reversed. When the rect is wider than the viewport, whichever check
			// runs second decides the final position.
			if (dir < 0)
			{
				dir = - 1;
				iLoop = 1;
				limit = - 1;
			}
			else
			{
				dir = 1;
				iLoop = 0;
				limit = 2;
			}

			int px;
            int py;
            bool snapX;
            int iLoopV;
            bool snapY;
			
			if (cxCanvas > cxViewport)
			{
                snapX = false;
				// Case 0 handles the right edge and continues. Case 1 breaks out of the switch
				// into the left-edge code that follows it.
				for (iLoopV = iLoop; iLoopV != limit; iLoopV += dir)
				{
					switch (iLoopV)
					{
						case 0: 
							// rect.x + rect.cx is one past the right edge, so that edge is visible
							// while px < cxViewport.
							px = logicalToPhysicalX(rect.x + rect.cx);
							if (px < cxViewport) // continue if rect right edge is visible
								continue;

							// Scroll so rect right edge is just visible
							x = x + ( cxViewport - px);
							snapX = allowSnap; // once we scroll on this axis, snap on this axis when done
							continue;

                        case 1: 
							break;

						default: 
							continue;
					}
					px = logicalToPhysicalX(rect.x);
					if (px >= 0) // continue if rect left edge is visible
						continue;

					// Scroll so left edge of rect is just visible
					x = x - px;
					snapX = allowSnap; // once we scroll on this axis, snap on this axis when done
				}

				if (snapX)
				{
					px = rect.x + rect.cx - 1; // right edge of rect in canvas coords
					if (px + SNAP_WIDTH > cxCanvas) // snap right edge of rect?
					{
						// Scroll so canvas right edge is just visible
						x = (cxViewport - cxCanvas);
					}
					px = rect.x; // left edge of rect in canvas coords
					// The left snap is tested after the right snap, so when both apply the result
					// is x = 0.
					if (px < SNAP_WIDTH)
					{
						// Scroll so canvas left edge is just visible
						x = 0;
					}
				}
			}
			if (cyCanvas > cyViewport)
			{
                snapY = false;
				for (iLoopV = iLoop; iLoopV != limit; iLoopV += dir)
				{
					switch (iLoopV)
					{
						case 0: 
							py = logicalToPhysicalY(rect.y + rect.cy);
							if (py < cyViewport) // continue if rect bottom edge is visible
								continue;

							// Scroll so rect bottom edge is just visible
							y = y + (cyViewport - py);
							snapY = allowSnap; // once we scroll on this axis, snap on this axis when done
							continue;

						case 1: 
							break;

						default: 
							continue;
					}
					py = logicalToPhysicalY(rect.y);
					if (py >= 0) // continue if rect top edge is visible
						continue;

					// Scroll so top edge of rect is just visible
					y = y - py;
					snapY = allowSnap; // once we scroll on this axis, snap on this axis when done
				}
				if (snapY)
				{
					py = rect.y + rect.cy - 1; // bottom edge of rect in canvas coords
					if (py + SNAP_HEIGHT > cyCanvas) // snap bottom edge of rect?
					{
						// Scroll so canvas bottom edge is just visible
						y = cyViewport - cyCanvas;
					}
					py = rect.y; // top edge of rect in canvas coords
					if (py < SNAP_HEIGHT)
					{
						// Scroll so canvas top edge is just visible
						y = 0;
					}
				}
			}

			// Compares against the offsets saved on entry, so snapping back to the start position
			// reports no scroll.
			if (x != scrollX)
				return true;
			if (y != scrollY)
				return true;

			return false;
		}


		/// <summary> Convert a logical x-delta to a physical viewport x-delta.
		/// 
		/// </summary>
		public virtual int logicalToPhysicalX(int otherX)
		{
			// For example, logical 250 with x = -200 is physical 50.
			return otherX + x;
		}

		/// <summary> Convert a physical x-delta to a logical viewport x-delta.
		/// 
		/// </summary>
		public virtual int physicalToLogicalX(int otherX)
		{
			return otherX - x;
		}

		/// <summary> Convert a logical y-delta to a physical viewport y-delta.
		/// 
		/// </summary>
		public virtual int logicalToPhysicalY(int otherY)
		{
			return otherY + y;
		}

		/// <summary> Convert a physical y-delta to a logical viewport y-delta.
		/// 
		/// </summary>
		public virtual int physicalToLogicalY(int otherY)
		{
			return otherY - y;
		}

		/// <summary> Convert a logical point in canvas-relative coordinates to a
		/// physical point in viewport-relative coordinates.
		/// 
		/// </summary>
		public virtual VMPoint logicalToPhysical(VMPoint pt)
		{
			VMPoint newPt = new VMPoint(pt.x + x, pt.y + y);
			return newPt;
		}

		/// <summary> Convert a logical rect in canvas-relative coordinates to a
		/// physical rect in viewport-relative coordinates.
		/// 
		/// </summary>
		public virtual VMRect logicalToPhysical(VMRect rect)
		{
			VMRect newRect = new VMRect(rect.x + x, rect.y + y, rect.cx, rect.cy);
			return newRect;
		}
	}
}
