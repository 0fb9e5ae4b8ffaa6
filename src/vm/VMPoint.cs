/*
 * A mutable pair of integers for a point or size, compared and hashed by value so that points with
 * equal coordinates match as keys.
 */
namespace com.prirevia.mobile.vm
{
	/// <summary>
	/// A point or a size of the scene.
	/// </summary>
	public class VMPoint
	{
		public static readonly VMPoint ZERO = new VMPoint();

		public int x;
		public int y;

		public VMPoint()
		{
		}

		public VMPoint(VMPoint other)
		{
			copy(other);
		}

		public VMPoint(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public void copy(VMPoint other)
		{
			x = other.x;
			y = other.y;
		}

		public override bool Equals(object obj)
		{
			VMPoint other = obj as VMPoint;
			return other != null && other.x == x && other.y == y;
		}

		public override int GetHashCode()
		{
			// For (2, 3) this gives 2 * 31 + 3 = 65.
			return x * 31 + y;
		}

		public override string ToString()
		{
			return "(" + x + "," + y + ")";
		}
	}
}
