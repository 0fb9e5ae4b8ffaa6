namespace com.prirevia.mobile.common
{
	using System;

	public class CMMathHelper
	{
		/// <summary>
		/// The product cut to an int, like Java's cast: 100 * 0.755 gives 75.
		/// </summary>
		public static int multiplyIntByDouble(int i, double d)
		{
			return (int) (i * d);
		}

		public static double distance(CMPoint a, CMPoint b)
		{
			double dx = a.x - b.x;
			double dy = a.y - b.y;
			return Math.Sqrt(dx * dx + dy * dy);
		}
	}
}
