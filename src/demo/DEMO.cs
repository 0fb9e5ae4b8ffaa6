/*
 * Exposes a shared array holding two target widths, 240 and 320.
 */
namespace com.prirevia.mobile.demo {
	public class DEMO {

		public static readonly int[] TARGET_WIDTHS = { 240, 320 };

	}
}
