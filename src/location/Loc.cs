/*
 * Holds a latitude, longitude and accuracy as plain public fields.
 */
namespace com.prirevia.mobile.location
{
	public class Loc
	{
		public double latitude;
		public double longitude;
		public double accuracy;
	}
}
