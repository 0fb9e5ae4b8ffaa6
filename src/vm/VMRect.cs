namespace com.prirevia.mobile.vm
{
	/// <summary>
	/// A rectangle of the scene: top left corner (x, y) and size (cx, cy).
	/// </summary>
	public class VMRect
	{
		public const int ALIGN_LEFT = VM.TEXTALIGN_LEFT;
		public const int ALIGN_RIGHT = VM.TEXTALIGN_RIGHT;
		public const int ALIGN_CENTER = VM.TEXTALIGN_CENTER;

		public int x;
		public int y;
		public int cx;
		public int cy;

		public VMRect()
		{
		}

		public VMRect(VMRect other)
		{
			copy(other);
		}

		public VMRect(int x, int y, int cx, int cy)
		{
			setRect(x, y, cx, cy);
		}

		/// <summary>The first x to the right of the rectangle.</summary>
		public int Right
		{
			get { return x + cx; }
		}

		/// <summary>The first y below the rectangle.</summary>
		public int Bottom
		{
			get { return y + cy; }
		}

		public void copy(VMRect other)
		{
			setRect(other.x, other.y, other.cx, other.cy);
		}

		public void setRect(int x, int y, int cx, int cy)
		{
			this.x = x;
			this.y = y;
			this.cx = cx;
			this.cy = cy;
		}

		/// <summary>Grows the size to at least cx by cy.</summary>
		public void ensureMinimumSize(int cx, int cy)
		{
			if (this.cx < cx)
				this.cx = cx;
			if (this.cy < cy)
				this.cy = cy;
		}

		/// <summary>Moves each edge outwards by dx and dy (inwards when negative).</summary>
		public void inflateRect(int dx, int dy)
		{
			x -= dx;
			y -= dy;
			cx += 2 * dx;
			cy += 2 * dy;
		}

		/// <summary>Makes this rectangle its intersection with other (empty when they don't meet).</summary>
		public void intersectRect(VMRect other)
		{
			int left = System.Math.Max(x, other.x);
			int top = System.Math.Max(y, other.y);
			int right = System.Math.Min(Right, other.Right);
			int bottom = System.Math.Min(Bottom, other.Bottom);
			if (right <= left || bottom <= top)
				setRect(left, top, 0, 0);
			else
				setRect(left, top, right - left, bottom - top);
		}

		public bool intersects(VMRect other)
		{
			return other != null && x < other.Right && other.x < Right && y < other.Bottom && other.y < Bottom;
		}

		public bool pointInRect(int px, int py)
		{
			return px >= x && px < Right && py >= y && py < Bottom;
		}

		public override bool Equals(object obj)
		{
			VMRect other = obj as VMRect;
			return other != null && other.x == x && other.y == y && other.cx == cx && other.cy == cy;
		}

		public override int GetHashCode()
		{
			return ((x * 31 + y) * 31 + cx) * 31 + cy;
		}

		public override string ToString()
		{
			return "(" + x + "," + y + "," + cx + "," + cy + ")";
		}
	}
}
