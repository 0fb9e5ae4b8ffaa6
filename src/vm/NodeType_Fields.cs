namespace com.prirevia.mobile.vm
{
	/// <summary>
	/// Node types (Node.TYPE_*) under the names the scene code gives them.
	/// </summary>
	public struct NodeType_Fields
	{
		public const int TABLE = Node.TYPE_TABLE;
		public const int CELL = Node.TYPE_TABLE_CELL;
		public const int GROUP = Node.TYPE_GROUP;
		public const int TEXT = Node.TYPE_TEXT;
		public const int IMAGE = Node.TYPE_IMAGE;
	}

	public class VMNodeType
	{
		public const int GROUP = Node.TYPE_GROUP;
		public const int TABLE_CELL = Node.TYPE_TABLE_CELL;
		public const int SPOT = Node.TYPE_SPOT;
		/// <summary>The groups around the spots of a chart</summary>
		public const int ITERATOR = Node.TYPE_GROUP;
	}

	/// <summary>
	/// The node types and the pop offsets of the build.
	/// </summary>
	public class VMState
	{
		public const int CELLHEADER_NODE = Node.TYPE_GROUP;
		public const int SPOT_NODE = Node.TYPE_SPOT;
		public const int INTRO_NO_OP = Node.NODE_LEVEL_BLOCK;
		public const int INTRO_UPDATE_FULL = Node.NODE_LEVEL_INLINE;
	}

	public struct Node_Fields
	{
		public const int GROUP = Node.TYPE_GROUP;
		/// <summary>The group that holds the plot of a chart</summary>
		public const int PLOT = Node.TYPE_GROUP;
		/// <summary>Set on a node and its ancestors when it holds an image</summary>
		public const int STYLE_MARKER = Node.STYLE_HAS_IMAGES;
		public const int STYLE_IMAGE = Node.STYLE_HAS_IMAGES;
		/// <summary>Set on the parent of a chart</summary>
		public const int NODE_IN_CHART = Node.STYLE_CONTAINS_SUBFOCUSABLE;
	}

	/// <summary>
	/// Node styles under the names the scene code gives them.
	/// </summary>
	public class NodeStyle
	{
		public const int STYLE_SELECTABLE_CELL = Node.STYLE_MARKABLE;
		public const int STYLE_CELL_MARKED = Node.STYLE_MARKED;
	}

	public struct NodeStyle_Fields
	{
		public const int TEXT = Node.STYLE_HAS_TEXT;
		public const int IMAGE = Node.STYLE_HAS_IMAGES;
		public const int ALTERNATIVE = Node.STYLE_LAYOUT_DISPLAY_BLOCK;
	}

	public struct GroupType_Fields
	{
		public const int HEADER = com.prirevia.mobile.vm.node.GroupNode.GROUPTYPE_HEADER;
		public const int FOOTER = com.prirevia.mobile.vm.node.GroupNode.GROUPTYPE_FOOTER;
		public const int IMAGEMAP = com.prirevia.mobile.vm.node.GroupNode.GROUPTYPE_IMAGE;
		public const int GRAPH = com.prirevia.mobile.vm.node.GroupNode.GROUPTYPE_CHART;
	}

	/// <summary>
	/// The focus of a table built from the focused rows: its columns stand for the rows.
	/// </summary>
	public class CMTable
	{
		public const int FOCUS_COLUMN = com.prirevia.mobile.vm.node.TableNode.FOCUS_VERTICAL;
	}

	public class MLBStyles
	{
		/// <summary>A table that reads from right to left; no instruction sets it</summary>
		public const int TABLEDIR_RIGHTTOLEFT = 0x4000000;
	}
}
