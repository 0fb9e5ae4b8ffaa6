/*
 * Exposes one shared constant, GET_RENDER_TOTAL_STEPS, set to 3.
 */
namespace com.prirevia.mobile.inbox {
	public struct IInboxSource_Fields {
		public static readonly int GET_RENDER_TOTAL_STEPS = 3;
	}
}
