namespace com.prirevia.mobile.vm
{
	using RenderState = com.prirevia.mobile.vm.render.RenderState;

	/// <summary>
	/// Provides an approach to checking/enabling node visibility
	/// </summary>
	public interface INodeVisibility
	{
			/// <summary>
			/// returns the portions of the node that are visible, using the VISIBLE_* bitmask constants
			/// </summary>
			int getVisibleSides(Node node);

			/// <summary>
			/// returns true if any part of the given node is within the current view,
			/// and false if the element is completely outside the view.
			/// </summary>
			/// <param name="node"> check visibility on this node </param>
			/// <param name="state"> the state the node belongs to. </param>
			/// <returns> true if visible </returns>
			bool isVisible(Node node, com.prirevia.mobile.vm.render.RenderState state);

			/// <summary>
			/// returns true if the scrolling actions were performed to bring the node into view. Previously named scrollToNode.
			/// </summary>
			/// <param name="node"> the node to ensure visible </param>
			/// <param name="fullyVisible"> ensure that the entire node is visible </param>
			/// <param name="dir"> direction to move in to ensure that node is visible, may be used as a heuristic in some code,
			/// possibly ignored in other implementations (use 0 in those cases) </param>
			/// <param name="allowSnap"> if true, then the view might be changed to center the node </param>
			bool ensureNodeVisible(Node node, bool fullyVisible, int dir, bool allowSnap);

	}

	/// <summary>
	/// Side flags combine by OR; VISIBLE_FULL is 1|2|4|8 = 15, all four sides.
	/// </summary>
	public struct INodeVisibility_Fields
	{
			/// <summary>
			/// bit masks for INodeVisibility methods </summary>
			public const int VISIBLE_LEFT = 1;

			public const int VISIBLE_TOP = 2;
			public const int VISIBLE_RIGHT = 4;
			public const int VISIBLE_BOTTOM = 8;

			public const int VISIBLE_NONE = 0;
			public const int VISIBLE_FULL = 15;
	}

	/// <summary>
	/// The visible sides under the names the default visibility gives them.
	/// </summary>
	public struct ViewportVisible_Fields
	{
			public const int NONE = INodeVisibility_Fields.VISIBLE_NONE;
			public const int LEFT = INodeVisibility_Fields.VISIBLE_LEFT;
			public const int TOP = INodeVisibility_Fields.VISIBLE_TOP;
			public const int RIGHT = INodeVisibility_Fields.VISIBLE_RIGHT;
			public const int BOTTOM = INodeVisibility_Fields.VISIBLE_BOTTOM;
	}
}
