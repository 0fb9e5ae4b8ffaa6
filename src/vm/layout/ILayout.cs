namespace com.prirevia.mobile.vm.layout
{
	using RenderState = com.prirevia.mobile.vm.render.RenderState;

	/// <summary>
	/// @date 2004-08-05 v1.3MR1 layout hints.  no longer requests the layout
	/// type, as layouts can now have multiple layout types which can be queried
	/// using the LayoutStateInfo.layoutKey field.  replaced the getLayoutKeys
	/// to accept a key.  This isn't going to win any beauty contests.
	/// </summary>
	public interface ILayout
	{

		/// <summary>
		/// Places the node at x, y for the given state; onLayoutEnd follows once layout of the node
		/// finishes.
		/// </summary>
		void layout(Node node, RenderState state, int x, int y);

		void onLayoutEnd(Node node, RenderState state, int x, int y);

		/// <summary>
		/// moved from the LayoutStateInfo.getLayoutKeys()
		/// </summary>
		int layoutType();

	}

    public struct ILayout_Fields
    {
        /// <summary>
        /// Values returned by ILayout.layoutType().
        /// </summary>
        public static readonly int LAYOUTTYPE_FLOW = 0;

        public static readonly int LAYOUTTYPE_STACK = 1;

        public static readonly int LAYOUTTYPE_TABLE = 2;
    }
}
