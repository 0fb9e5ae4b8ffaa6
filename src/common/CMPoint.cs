namespace com.prirevia.mobile.common
{
	/// <summary>
	/// A point in integer coordinates.
	/// </summary>
	public class CMPoint
	{
		public int x;
		public int y;

		public CMPoint()
		{
		}

		public CMPoint(int x, int y)
		{
			this.x = x;
			this.y = y;
		}
	}
}
