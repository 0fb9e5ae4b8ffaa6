namespace com.prirevia.mobile.vm
{
	using System;
	using System.Collections;
	
	using com.prirevia.mobile.vm.node;
	
	using DefaultNodeVisibility = com.prirevia.mobile.vm.node.DefaultNodeVisibility;
	
	using CMException = com.prirevia.mobile.common.CMException;
	using CMMathHelper = com.prirevia.mobile.common.CMMathHelper;
	using CMStringHelper = com.prirevia.mobile.common.CMStringHelper;
	using MobileServiceProxy = com.prirevia.mobile.common.MobileServiceProxy;
	
	using RenderState = com.prirevia.mobile.vm.render.RenderState;
	using FindState = com.prirevia.mobile.vm.render.FindState;
	using DrillUpDownState = com.prirevia.mobile.vm.render.DrillUpDownState;
	
	using FlowLayout = com.prirevia.mobile.vm.layout.FlowLayout;
	using ILayout = com.prirevia.mobile.vm.layout.ILayout;
	using ILayout_Fields = com.prirevia.mobile.vm.layout.ILayout_Fields;
	
	public class Node
	{
		// 0-99 reserved for nodes
		
		public const int TYPE_ROOT = 0;
		public const int TYPE_BODY = 1;
		public const int TYPE_TABLE = 2;
		public const int TYPE_TABLE_CELL = 3;
		public const int TYPE_GROUP = 4;
		public const int TYPE_SPOT = 5;
		public const int TYPE_TEXT = 6;
		public const int TYPE_TABLE_PART = 7;
		public const int TYPE_IMAGE = 8;
		public const int TYPE_BLOCK = 9;
		
		public const int DOWNLOAD_TILE_SIZE = 240;
		
		public const int STYLE_SELECT_PAGE = 0x8; // page, clips out everything else. needs to be nested.
		public const int STYLE_SELECT_OBJECT = 0x10;
		public const int STYLE_FOCUS_OBJECT = 0x20; // focus on a single node, root->body->this->selected child
		public const int STYLE_FOCUS_ROW = 0x40; // focus on a row, root->body->table->selected row
		public const int STYLE_FOCUS_COLUMN = 0x80; // focus on a column, root->body->table->each cell->part->
		public const int STYLE_TABLE_ROW_PREV = 0x100; // new row so we go down and over
		public const int STYLE_TABLE_ROW_NEXT = 0x200; // new row so we go over and down
		public const int STYLE_TABLE_COL_PREV = 0x400; // new col so we go down and over
		public const int STYLE_TABLE_COL_NEXT = 0x800; // new col so we go over and down
		public const int STYLE_TABLE_LAYOUT = 0x1000;
		public const int STYLE_ZOOM_IMAGE = 0x2000;
		public const int STYLE_HAS_TEXT = 0x4000;
		public const int STYLE_HAS_IMAGES = 0x8000;
		public const int STYLE_MARKABLE = 0x10000;
		public const int STYLE_MARKED = 0x20000;
		public const int STYLE_DRILL_THROUGH = 0x40000;
		
		// This flag will force nodes to be laid out as block even if by default
		// they would be laid out as inline or contained in a inline area for
		// overflow regions.
		public const int STYLE_LAYOUT_DISPLAY_BLOCK = 0x80000;
		public const int STYLE_LAYOUT_ABSOLUTE_POSITIONED = 0x100000; // for table layout
		public const int STYLE_LAYOUT_NEXT_LINE = 0x200000; // this object tells the post processor to push yourself and all siblings after back one line
		public const int STYLE_CONTAINS_SUBFOCUSABLE = 0x400000; // function: set for text nodes that contain urls, text nodes that appear as part of a larger url get their own text node
		public const int STYLE_MAILTO = 0x800000; // flag: set on mail ot drill through text nodes
		
		public const int STYLE_DRILL_UP = 0x1000000;
		public const int STYLE_DRILL_DOWN = 0x2000000;
		
		// node types under the names the node classes give them
		public const int TEXT = TYPE_TEXT;
		public const int IMAGE = TYPE_IMAGE;
		public const int NODETYPE_BODY = TYPE_BODY;
		public const int TABLE_NODE = TYPE_TABLE;
		public const int NTYPE_TABLE = TYPE_TABLE;
		public const int NTYPE_TABLE_PART = TYPE_TABLE_PART;
		public const int NODE_TABLEPART = TYPE_TABLE_PART;
		public const int NTYPE_CELL = TYPE_TABLE_CELL;
		public const int NODE_CELL = TYPE_TABLE_CELL;
		public const int NTYPE_SPOT = TYPE_SPOT;
		
		// styles under the names the node classes give them
		public const int STYLE_FOCUS = STYLE_FOCUS_OBJECT;
		public const int STYLE_URL = STYLE_FOCUS_OBJECT; // a focusable child of a node with STYLE_CONTAINS_SUBFOCUSABLE
		public const int STYLE_IN_TABLE = STYLE_CONTAINS_SUBFOCUSABLE; // set on the parent of a table
		public const int NODE_STYLES_BODY = STYLE_LAYOUT_DISPLAY_BLOCK;
		public const int BLOCK_ISLINE = STYLE_LAYOUT_DISPLAY_BLOCK;
		public const int STYLE_UNIVERSAL = STYLE_SELECT_OBJECT; // a cell
		public const int STYLE_ZOOMABLE = STYLE_FOCUS_OBJECT; // an image, with the two below
		public const int STYLE_PAINT_USER = STYLE_HAS_IMAGES;
		public const int STYLE_SCENE_CACHING = STYLE_SELECT_OBJECT;
		public const int STYLE_TABLE_MARSHALLERS = STYLE_TABLE_LAYOUT;
		public const int TAGGED_COLLAPSE = STYLE_FOCUS_COLUMN; // the cells of the frozen rows
		public const int TAGGED_EXPAND = STYLE_FOCUS_ROW; // the cells of the frozen columns
		public const int STYLE_TABLE_NO_LAYOUT = STYLE_MARKABLE; // the cells outside the top left part
		// the styles a table gives its cells
		public const int NODE_LEVEL_MASK = STYLE_FOCUS_ROW | STYLE_FOCUS_COLUMN | STYLE_TABLE_ROW_PREV | STYLE_TABLE_ROW_NEXT | STYLE_TABLE_COL_PREV | STYLE_TABLE_COL_NEXT;
		
		// scene styles
		public const int STYLE_STASHING = VMScene.STYLE_HIDE_IMAGES;
		public const int SCENE_IS_STYLE = VMScene.STYLE_ZOOMED;
		
		// alignments
		public const int HORIZONTALALIGN_LEFT = VMPage.HORIZONTAL_ALIGN_LEFT;
		public const int HORIZONTALALIGN_CENTER = VMPage.HORIZONTAL_ALIGN_CENTER;
		public const int HORIZONTALALIGN_RIGHT = VMPage.HORIZONTAL_ALIGN_RIGHT;
		public const int VERTICALALIGN_TOP = VMPage.VERTICAL_ALIGN_TOP;
		public const int VERTICALALIGN_CENTER = VM.TEXTVALIGN_MIDDLE;
		public const int VERTICALALIGN_BOTTOM = VM.TEXTVALIGN_BOTTOM;
		
		// end address offsets of a build node's pop: a block closed by the next instruction ends
		// before it, an inline node ends with its end instruction
		public const int NODE_LEVEL_BLOCK = - 1;
		public const int NODE_LEVEL_INLINE = 0;
		
		protected internal const bool DEBUG_DRAW_CLIENT_RECT = false;
		private const bool DEBUG_LOG_STYLES = false;
		protected internal const bool DEBUG_FORCE_BUILD_ZOOM_IMAGES = false;
		private const bool DEBUG_LOG_TREES = false;
		
		private static readonly Type CLASS = typeof(Node);
		
		private VMScene scene;
		private Node parent;
		private int type;
		
		protected internal int startAddress;
		protected internal int endAddress;
		
		protected internal System.Collections.ArrayList children = null;
		protected internal int numchildren = 0;
		
		private int style = 0;
		
		private System.String id = null;
		private System.String label = null;
		private int horizontalAlign = VMPage.HORIZONTAL_ALIGN_UNKNOWN;
		private int verticalAlign = VMPage.VERTICAL_ALIGN_UNKNOWN;
		
		private VMRect rect = null;
		private VMRect layoutRect = null;
		private VMRect unzoomedRect = null;
		
		protected internal IVMImage zoomImage = null; // used during layout for intrinsically zoomed nodes
		protected internal IVMImage paintZoomImage = null; // used during paint, frozen copy of zoomImage at layout end
		
		protected internal int tempLayoutCx = 0;
		
		private VMPoint maxSize = null;
		
		public virtual Node Parent
		{
			get
			{
				return parent;
			}
			
		}
		public virtual int Type
		{
			get
			{
				return this.type;
			}
			
		}
		public virtual int StartAddress
		{
			get
			{
				return startAddress;
			}
			
		}
		
		public virtual int EndAddress
		{
			get
			{
				return endAddress;
			}
			
		}
		
		public virtual int HorizontalAlign
		{
			get
			{
				Node node = this;
				
				do
				{
					if (node.horizontalAlign != VMPage.HORIZONTAL_ALIGN_UNKNOWN)
						return node.horizontalAlign;
					
					// Alignment is inherited from ancestors, but the search stops at a table,
					// table part or table cell, so alignment never passes out of a table; when
					// nothing is set, the default is left.
					if (node.Type != Node.TYPE_TABLE && node.Type != Node.TYPE_TABLE_PART && node.Type != Node.TYPE_TABLE_CELL)
						node = node.parent;
					else
						node = null;
				}
				while (node != null);
				
				return VMPage.HORIZONTAL_ALIGN_LEFT;
			}
			
			set
			{
				horizontalAlign = value;
			}
			
		}
		public virtual int VerticalAlign
		{
			get
			{
				
				Node node = this;
				
				do
				{
					if (node.verticalAlign != VMPage.VERTICAL_ALIGN_UNKNOWN)
						return node.verticalAlign;
					
					// The same rule as for horizontal alignment, with top as the default.
					if (node.Type != Node.TYPE_TABLE && node.Type != Node.TYPE_TABLE_PART && node.Type != Node.TYPE_TABLE_CELL)
						node = node.parent;
					else
						node = null;
				}
				while (node != null);
				
				return VMPage.VERTICAL_ALIGN_TOP;
			}
			
			set
			{
				verticalAlign = value;
			}
			
		}
		
		public virtual int ChildCount
		{
			get
			{
				return numchildren;
			}
			
		}
		
		public virtual VMRect Rect
		{
			get
			{
				return rect;
			}
			
		}
		
		public virtual System.String ID
		{
			get
			{
				return id;
			}
			
			set
			{
				this.id = value;
			}
			
		}
		
		public virtual System.String Label
		{
			get
			{
				return label;
			}
			
			set
			{
				this.label = value;
			}
			
		}
		
		public virtual bool Selectable
		{
			get
			{
				return false;
			}
			
		}
		
		public virtual bool Colorable
		{
			get
			{
				if (!checkStyle(STYLE_HAS_TEXT))
					return false;
				if (checkStyle(STYLE_HAS_IMAGES))
					return false;
				switch (Type)
				{
					
					case Node.TYPE_TABLE: 
					case Node.TYPE_GROUP: 
						return false;
					
					case Node.TYPE_TABLE_CELL: 
					case Node.TYPE_TABLE_PART: 
					default: 
						return true;
					
				}
			}
			
		}
		
		public virtual INodeVisibility Visibility
		{
			get
			{
				return DefaultNodeVisibility.instance();
			}
			
		}
		
		public virtual IKeyHandler KeyHandler
		{
			get
			{
				return null;
			}
			
		}
		
		public virtual IMouseHandler MouseHandler
		{
			get
			{
				return null;
			}
			
		}
		
		public virtual IVMImage ZoomImage
		{
			get
			{
				return zoomImage;
			}
			
		}
		
		public virtual VMRect UnzoomedRect
		{
			get
			{
				if (unzoomedRect == null)
					return Rect;
				else
					return unzoomedRect;
			}
			
			set
			{
				// The first value set is copied into a new rect, and later values are copied into
				// that one, so callers never share the object passed in.
				if (unzoomedRect == null)
					unzoomedRect = new VMRect(value);
				else
					unzoomedRect.copy(value);
			}
			
		}
		
		public virtual bool FullWidth
		{
			get
			{
				return false;
			}
			
		}
		
		public virtual int PreferredSizeX
		{
			get
			{
				if (checkStyle(STYLE_ZOOM_IMAGE) && zoomImage != null)
					return zoomImage.onImageGetSize().x;
				return layoutRect.cx;
			}
			
		}
		
		public virtual int PreferredSizeY
		{
			get
			{
				if (checkStyle(STYLE_ZOOM_IMAGE) && zoomImage != null)
					return zoomImage.onImageGetSize().y;
				return layoutRect.cy;
			}
			
		}
		
		public virtual int Margin
		{
			get
			{
				return 2;
			}
			
		}
		
		public virtual VMRect LayoutRect
		{
			get
			{
				return layoutRect;
			}
			
		}
		
		public virtual int TempLayoutCx
		{
			set
			{
				this.tempLayoutCx = value;
			}
			
		}
		
		public virtual string NodePath
		{
			get
			{
				// The path is the dotted chain of child indexes from the root, for example
				// "0.3.1"; the root itself gives "". A node missing from its parent's list gives
				// "e".
				if (parent == null || parent.children == null)
					return "";
				int childCount = parent.numchildren;
				int index = - 1;
				for (int i = 0; i < childCount; ++i)
				{
					if (this == ((Node) parent.children[i]))
					{
						index = i;
						break;
					}
				}
				
				if (index == - 1)
				{
					if (VM.wouldLog(CLASS, VM.LOGLEVEL_WARNING))
					{
						VM.log(CLASS, VM.LOGLEVEL_WARNING, "can't find sibling index");
					}
				    return "e";
				}
				string parentPath = parent.NodePath;
				if (parentPath.Length > 0)
					parentPath += ".";
				parentPath += System.Convert.ToString(index);
				return parentPath;
			}
			
		}
		public Node(int type, int style)
		{
			this.type = type;
			this.style = style;
			
			this.scene = null;
			this.parent = null;
			this.startAddress = - 1;
			this.endAddress = - 1;
			this.id = null;
			this.label = null;
			this.horizontalAlign = VMPage.HORIZONTAL_ALIGN_UNKNOWN;
			this.verticalAlign = VMPage.VERTICAL_ALIGN_UNKNOWN;

			this.rect = new VMRect();
			this.layoutRect = new VMRect();
			this.unzoomedRect = null;
			this.zoomImage = null;
			this.paintZoomImage = null;
		}
		
		public Node(Node other)
		{
			this.parent = null;
			
			this.scene = other.scene;
			this.type = other.type;
			this.style = other.style;
			
			this.startAddress = other.startAddress;
			this.endAddress = other.endAddress;
			
			this.id = other.id;
			this.label = other.label;
			this.horizontalAlign = other.horizontalAlign;
			this.verticalAlign = other.verticalAlign;
			
			// Rects are copied deeply, but images are shared with the source node; parent and
			// children are left empty.
			this.rect = other.rect == null?null:new VMRect(other.rect);
			this.layoutRect = other.layoutRect == null?null:new VMRect(other.layoutRect);
			this.unzoomedRect = other.unzoomedRect == null?null:new VMRect(other.unzoomedRect);
			this.zoomImage = other.zoomImage;
			this.paintZoomImage = other.paintZoomImage;
		}
		
		// SceneBuilder sets the scene on all nodes in the tree. Any additions to the node
		// tree should also call setScene().
		public virtual void  setScene(VMScene scene)
		{
			this.scene = scene;
		}
		
		// Clones a single node, no parent or children are set.
		public virtual Node cloneNode()
		{
			return new Node(this);
		}
		
		// Clones the entire tree. Useful for working on the tree without changing
		// the main rendering tree.
		public virtual Node cloneTree()
		{
			Node newroot = cloneNode();
			if (children != null)
			{
				for (int i = 0; i < numchildren; i++)
				{
					Node clonechild = (Node) children[i];
					clonechild = clonechild.cloneTree();
					newroot.addChild(clonechild);
				}
			}
			return newroot;
		}
		
		public VMScene getScene()
		{
			return scene;
		}

		
		// TEXT, IMAGE and other terminal nodes can check if a STYLE flag is set on their
		// group because they rely on that information.
		public virtual bool checkStyle(int styleMask)
		{
			// Text and image nodes look up the mail, drill-through and drill-up flags through
			// their parent, because a text run may sit under an intermediate node and not directly
			// under the flagged group. All other masks use this node's own flags.
			if (this is TextNode || this is ImageNode)
			{
				switch (styleMask)
				{
					case STYLE_DRILL_THROUGH: 
						// getParent().getStyle() does not guarantee that 'this' inherit from group that has styleMask set,
						// for example, a text <B>AA</B> in a drill group "this.parent" is a RUN and not the drill group.
						// In run.onSizeEnd, we inherit all style flags from group.
					case STYLE_MAILTO: 
					case STYLE_DRILL_UP: 
						return Parent.checkStyle(styleMask);
					
					default: 
						break;
					
				}
			}
			// Every bit in the mask must be set, so a mask that combines flags matches only when
			// all of them are present.
			return (getStyle() & styleMask) == styleMask;
		}
		
		public void  setStyle(int styleFlags, bool invalidate)
		{
			// Nothing happens, and nothing is invalidated, when all requested bits are already
			// set. Invalidation reads scene.Host, so the scene must be set when invalidate is
			// true.
			if ((style & styleFlags) != styleFlags)
			{
				style |= styleFlags;
				if (invalidate && scene.Host != null)
				{
					VMRect absoluteRect = getAbsoluteRect();
					scene.Host.onSceneInvalidateRect(scene, absoluteRect);
				}
			}
		}
		
		public static void  setStyle_AllAncestors(Node node, int styleFlags, bool invalidate)
		{
			while (node != null)
			{
				node.setStyle(styleFlags, invalidate);
				node = node.parent;
			}
		}
		
		public static void  setStyle_Parent(Node node, int styleFlags, bool invalidate)
		{
			if (node != null && node.parent != null)
			{
				node.parent.setStyle(styleFlags, invalidate);
			}
		}
		
		public void  clearStyle(int styleMask, bool invalidate)
		{
			// This runs when any bit of the mask is set, unlike setStyle, which requires every
			// bit.
			if ((style & styleMask) != 0)
			{
				style &= ~ styleMask;
				if (invalidate && scene.Host != null)
				{
					VMRect absoluteRect = getAbsoluteRect();
					scene.Host.onSceneInvalidateRect(scene, absoluteRect);
				}
			}
		}

		
		public virtual int getStyle()
		{
			return style;
		}
		
		public Node getChild(int i)
		{
			if (children != null)
				return (Node) children[i];
			return null;
		}
		
		public void  resetChildren()
		{
			if (children != null)
			{
				children.Clear();
				children = null;
				numchildren = 0;
			}
		}
		
		public void  addChild(Node node)
		{
			if (children == null)
			{
				// numchildren counts the nodes added, and the child takes this node's scene;
				// setting parent here does not remove the node from an earlier parent's list.
				children = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(10));
			}
			numchildren++;
			node.parent = this;
			node.scene = scene;
			children.Add(node);
		}
		
		// returns a rect in absolute co-ordinates for where this node is painted
		public VMRect getAbsoluteRect()
		{
			return getAbsoluteRect(null);
		}
		
		public VMRect getAbsoluteRect(RenderState state)
		{
			int x = getAbsoluteTopLeftX(state);
			int y = getAbsoluteTopLeftY(state);
			return new VMRect(x, y, getRenderRect(state).cx, getRenderRect(state).cy);
		}
		
		// returns a rect in terms of relative co-ordinates
		public virtual VMRect getRenderRect()
		{
			return getRenderRect(null);
		}
		
		public virtual VMRect getRenderRect(RenderState state)
		{
			if (state == null || state.Zoomed)
				return Rect;
			else
				return UnzoomedRect;
		}
		
		public void move(int newX, int newY)
		{
			rect.x = newX;
			rect.y = newY;
			// unzoomedRect must already exist here, meaning the UnzoomedRect setter has run at
			// least once.
			unzoomedRect.x = newX;
			unzoomedRect.y = newY;
		}
		
		// relRect is a rect that is relative to this node
		// This translates it to absolute and returns the rect
		public VMRect relativeToAbsolute(VMRect relRect, RenderState state)
		{
			int absX = getAbsoluteTopLeftX(state);
			int absY = getAbsoluteTopLeftY(state);
			
			VMRect output = new VMRect();
			output.x = absX + relRect.x;
			output.y = absY + relRect.y;
			output.cx = relRect.cx;
			output.cy = relRect.cy;
			return output;
		}
		
		// absRect is an absolute rect, translates it to be relative to this node
		public VMRect absoluteToRelative(VMRect absRect, RenderState state)
		{
			int absX = getAbsoluteTopLeftX(state);
			int absY = getAbsoluteTopLeftY(state);
			
			VMRect output = new VMRect();
			output.x = absRect.x - absX;
			output.y = absRect.y - absY;
			output.cx = absRect.cx;
			output.cy = absRect.cy;
			return output;
		}
		
		public virtual System.String getSearchContext(VMScene scene)
		{
			if (ChildCount > 0)
				return "";
			if (!checkStyle(STYLE_HAS_TEXT))
				return "";
			try
			{
				return scene.loadText(this);
			}
			catch (CMException e)
			{
				if (VM.wouldLog(CLASS, VM.LOGLEVEL_ERROR))
				{
					VM.log(CLASS, VM.LOGLEVEL_ERROR, "unable to build search context: " + e.ToString());
				}
				return "";
			}
		}
		
		public System.Collections.ArrayList getMailtoContext(VMScene scene)
		{
			// Text and image nodes defer to their parent for mail, drill and drill-up or
			// drill-down context; a load failure is logged and gives an empty list or null.
			if (this is TextNode || this is ImageNode)
				return Parent.getMailtoContext(scene);

			ArrayList mailtoContext = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(10));
			if (!checkStyle(STYLE_MAILTO))
				return mailtoContext;
			try
			{
				mailtoContext = scene.loadMailtoContext(this);
			}
			catch (CMException e)
			{
				if (VM.wouldLog(CLASS, VM.LOGLEVEL_ERROR))
				{
					VM.log(CLASS, VM.LOGLEVEL_ERROR, "unable to build drill context: " + e.ToString());
				}
			}
			return mailtoContext;
		}
		
		public DrillUpDownState getDrillUpDownContext(VMScene scene)
		{
			if (this is TextNode || this is ImageNode)
				return Parent.getDrillUpDownContext(scene);
			if (!checkStyle(STYLE_DRILL_UP) && !checkStyle(STYLE_DRILL_DOWN))
				return null;
			try
			{
				return scene.loadDrillUpDownContext(this);
			}
			catch (CMException e)
			{
				if (VM.wouldLog(CLASS, VM.LOGLEVEL_ERROR))
				{
					VM.log(CLASS, VM.LOGLEVEL_ERROR, "unable to build drillUpDown context: " + e.ToString());
				}
				return null;
			}
		}

		public ArrayList getDrillContext(VMScene scene)
		{
			if (this is TextNode || this is ImageNode)
				return Parent.getDrillContext(scene);
			ArrayList drillContext = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(10));
			if (!checkStyle(STYLE_DRILL_THROUGH))
				return drillContext;
			try
			{
				drillContext = scene.loadDrillContext(this);
			}
			catch (CMException e)
			{
				if (VM.wouldLog(CLASS, VM.LOGLEVEL_ERROR))
				{
					VM.log(CLASS, VM.LOGLEVEL_ERROR, "unable to build drill context: " + e.ToString());
				}
			}
			return drillContext;
		}
		
		public virtual Node findNodeFromAddress(int address)
		{
			if (address < startAddress)
				return null;
			// Addresses are half-open ranges from the start address up to, not including, the end
			// address; when no child claims the address, a node that does have children returns
			// itself.
			if (address >= endAddress)
				return null;
			if (numchildren == 0)
				return this;
			for (int i = 0; i < numchildren; i++)
			{
				Node child = (Node) children[i];
				child = child.findNodeFromAddress(address);
				if (child != null)
					return child;
			}
			return this;
		}
		
		public virtual Node findNodeFromPoint(int x, int y)
		{
			int margin = Margin;
			
			// check for points outside us completely
			if (x < (rect.x - margin))
				return null;
			if (x >= (rect.Right + margin))
				return null;
			if (y < (rect.y - margin))
				return null;
			if (y >= (rect.Bottom + margin))
				return null;
			
			// if we are leaf or zoomed then return ourselves
			if (numchildren == 0 || checkStyle(STYLE_ZOOM_IMAGE))
				return this;
			
			// make x,y relative to us and ask our children
			x -= rect.x;
			y -= rect.y;
			for (int i = 0; i < numchildren; i++)
			{
				Node child = (Node) children[i];
				child = child.findNodeFromPoint(x, y);
				if (child != null)
					return child;
			}
			
			// children could not match, return us
			return this;
		}
		
		public virtual Node findNodeFromID(System.String targetID)
		{
			if (targetID == null)
				return null;
			if (id != null && targetID.Equals(this.id))
				return this;
			for (int i = 0; i < numchildren; i++)
			{
				Node child = (Node) children[i];
				child = child.findNodeFromID(targetID);
				if (child != null)
					return child;
			}
			return null;
		}
		
		public virtual Node createFocusTree(Node parent, int focus, VMScene.Hints hints)
		{
			return null;
		}
		
		// Find this node from a particular node path
		// Given "." returns this node
		// Given "x" returns child#x
		// Given "x.y" returns child#x.child#y
		// etc.
		public virtual Node findNodeFromNodePath(string nodePath, int startIndex)
		{
			if (nodePath == null)
				return null;
			if (startIndex < 0)
				return null;
			if (startIndex >= nodePath.Length)
				return this;
					
			int value = 0;
			Node child;
			// Digits build the index until a '.' or the end; other characters are logged and
			// skipped. For "2.10", this node takes child 2, which then resolves "10" from the
			// index after the dot.
			for (bool done = false; !done && startIndex < nodePath.Length; ++startIndex)
			{
				char ch = nodePath[startIndex];
				switch (ch)
				{
					case '.':
						done = true;
						break;
					
					default: 
						if (VM.wouldLog(CLASS, VM.LOGLEVEL_ERROR))
						{
							VM.log(CLASS, VM.LOGLEVEL_ERROR, "invalid char in node path: " + ch);
						}
					    break;
					
					case '0':
					case '1':
					case '2':
					case '3':
					case '4':
					case '5':
					case '6':
					case '7':
					case '8':
					case '9':
						value *= 10;
						value += ch - '0';
						break;
					
				}
			}
		
			// An index outside the children, or an empty segment that reads as 0 when there are no
			// children, logs and returns null.
			if (value < 0 || value >= numchildren)
			{
				if (VM.wouldLog(CLASS, VM.LOGLEVEL_WARNING))
				{
					VM.log(CLASS, VM.LOGLEVEL_WARNING, "invalid child index in node path: " + value);
				}
				return null;
			}
			child = getChild(value);
			return child.findNodeFromNodePath(nodePath, startIndex);
		}
		
		public virtual ArrayList findDescendentsFromStyle(int styleMask, bool descendMatches)
		{
			ArrayList descendents = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(10));
			
			bool descendmore = true;
			// A matching node is included before its descendants; when descendMatches is false,
			// its subtree is not searched.
			if (checkStyle(styleMask))
			{
				descendents.Add(this);
				if (!descendMatches)
					descendmore = false;
			}
			if (descendmore)
			{
				for (int i = 0; i < numchildren; ++i)
				{
					Node child = getChild(i);
					ArrayList childdescendents = child.findDescendentsFromStyle(styleMask, descendMatches);
					
					int count = childdescendents.Count;
					for (int j = 0; j < count; ++j)
						descendents.Add(childdescendents[j]);
				}
			}
			
			return descendents;
		}

		protected internal virtual bool isVisible(RenderState state)
		{
			INodeVisibility visibility = Visibility;
			return visibility.isVisible(this, state);
		}
		
		public virtual VMRect measureSelection(VMRect suggestedRect)
		{
			// allow a border around selected elements - this avoids the selected
			// element blocking out borders on columnexpression boxes and other
			// small maxx and maxy values
			suggestedRect.inflateRect(1, 1);
			return suggestedRect;
		}
		
		public virtual void  paintSelection(RenderState state)
		{
			// we are zoomed, and this is selectable, draw a border to show user that
			// they can ZoomOut/ZoomTo the object.
			
			// draw inner selected box
			int cx = getRenderRect(state).cx;
			int cy = getRenderRect(state).cy;
			state.Painter.Color = VMColor.SELECTION_FILL_COLOR;
			state.Painter.drawRect(0, 0, cx, cy);
			state.Painter.drawRect(1, 1, cx - 2, cy - 2);
			state.Painter.Color = VMColor.DEFAULT_BACK_COLOR;
			state.Painter.drawRect(2, 2, cx - 4, cy - 4);
		}
		
		// Zoom At Location A
		public IVMImage buildZoomImageIfNecessary(IVMPainter painter, int pageWidth)
		{
			int unzoomedRootWidth = getScene().RootNode.UnzoomedRect.cx;
			// Zoom level is the scale as a rounded percentage: a page width of 240 over an
			// unzoomed root width of 480 gives a scale of 0.5 and a level of 50. A root width of 0
			// divides a double by zero and yields infinity rather than an exception.
			double zoomScale = ((double) pageWidth) / unzoomedRootWidth;
			int zoomLevel = (int) (zoomScale * 100.0 + 0.5);
			return buildZoomImageIfNecessary(painter, zoomLevel, zoomScale, pageWidth);
		}
		
		public int getPageWidth(int pageHeight)
		{
			// Scales the root's unzoomed width by the ratio of the given height to the root's
			// unzoomed height; a page height of 320 over a root of 640 by 480 gives 240.
			int unzoomedRootHeight = getScene().RootNode.UnzoomedRect.cy;
			double zoomScale = ((double) pageHeight) / unzoomedRootHeight;
			return (int) (zoomScale * getScene().RootNode.UnzoomedRect.cx);
		}
		
		public IVMImage buildZoomImageIfNecessary(IVMPainter painter, int zoomLevel, double zoomScale, int pageWidth)
		{
			IVMReader reader = getScene().Render.reader;
			// The state built here is disposed in the finally block even when image loading
			// throws, and the loaded image is also kept in zoomImage for the next layout.
			RenderState state = new RenderState(VM.IMAGEBUILDER_OPERATION, reader, painter, null, pageWidth, pageWidth, zoomLevel, zoomScale, null, DOWNLOAD_TILE_SIZE, false, getScene().UnzoomedSampleTextSize);
			try
			{
				zoomImage = loadZoomImage(state);
				return zoomImage;
			}
			finally
			{
				state.dispose();
			}
		}
		
		public virtual bool isZoomable(RenderState state)
		{
			for (int i = 0; i < ChildCount; ++i)
			{
				Node node = getChild(i);
				if (!node.isZoomable(state))
					return false;
			}
			return true;
		}
		
		protected internal virtual IVMImage loadZoomImage(RenderState state)
		{
			return loadZoomImage(state, false);
		}
		
		protected internal virtual IVMImage loadZoomImage(RenderState state, bool cacheChecked)
		{
			IVMImage output = null;
			System.String nodePath = NodePath;
			if (!cacheChecked)
			{
				// The cache is keyed by node path and page width, so moving a node within its
				// parent or changing the page width misses the cache.
				output = scene.ImageCache.loadZoomImageFromCache(nodePath, state.PageWidth);
			}
			if (output == null)
			{
				output = generateZoomImage(state, cacheChecked);
			}
			return output;
		}
		
		protected internal virtual IVMImage generateZoomImage(RenderState state, bool cacheChecked)
		{
			// ZoomScale for table cells is calculated against cd.load.
			// This is wrong as the zoom will then use the table's page ratio instead of the cell's.
			// If the page is wider than the table, this will cause all images to be zoomed 
			// in proportion to the table's ratio but not the page's, causing them to render too small.
			// +-----------------------+
			// |+---------------------+|
			// ||                     ||
			// ||   Table             ||
			// ||+-------------------+||
			// ||| cell              |||
			// |||+-----------------+|||
			// |||| Unzoomed Image   ||||
			// |||+-----------------+|||
			// ||+-------------------+||
			// ||                     ||
			// |+---------------------+|
			// +-----------------------+
			// The correct scale for the image is the page ratio, so it will render its width accross the whole page.
			IVMImage output = null;
			
			double zoomScale;
			
			// A table cell with a known width in this state is scaled by the state's width
			// conversion instead of the page zoom scale, so its image spans the page rather than
			// following the table's ratio.
			if (this.Type == Node.TYPE_TABLE_CELL && state.getWidth(this) > 0)
			{
				zoomScale = state.WidthConversion;
			}
			else
			{
				zoomScale = state.ZoomScale;
			}
			
			// Width and height share one scale, so the image keeps the unzoomed aspect ratio apart
			// from the multiple-of-4 rounding.
			int targetWidth = this.calculateZoomedTargetSize(this.UnzoomedRect.cx, zoomScale);
			int targetHeight = this.calculateZoomedTargetSize(this.UnzoomedRect.cy, zoomScale);
			output = ZoomImageBuilder.buildNodeZoomImage(this, state, targetWidth, targetHeight);
			return output;
		}
		
		protected internal virtual int calculateZoomedTargetSize(int unzoomedSize, double zoomScale)
		{
			// A zero or negative unzoomed size is raised to 1 first, so a scale of 0.5 on a size
			// of 0 still asks for 1 * 0.5; a result of zero or less is logged and returned as 0.
			int clampedSize = System.Math.Max(1, unzoomedSize);
			int output = CMMathHelper.multiplyIntByDouble(clampedSize, zoomScale);
			if (output <= 0)
			{
				if (VM.wouldLog(CLASS, VM.LOGLEVEL_ERROR))
				{
					VM.log(CLASS, VM.LOGLEVEL_ERROR, "empty target size");
				}
				return 0;
			}

            // larger sizes are rounded down to a multiple of 4
            if (output > STYLE_SELECT_OBJECT)
            {
                output = (output / 4) * (4);
            }
			return output;
		}
		
		// During the layout step we Layout and Size the tree, and determine the y-cordinate
		// of every node. However, the cell x-cordinates are not known since the table was sized
		// in a different pass (although y-cordinates are known - a table-row is always of the
		// same height). We need to do a test of the tables, columns and rows and calculate
		// whether they fit our page or not. If they don't then we have to find subsets of
		// columns that do fit our page, and make new tables of those columns.
		
		// We do this as a post process step, after Layout and Size is finished. We should
		// only be manipulating the tree in post process, not in size or layout.
		
		// Some nodes do some processing in onLayoutEnd - this is used to save the results
		// of their sizing and layout process, such as widths/heights for table cells to
		// be used in post processing. Other nodes move their children around for table
		// column calculations, so onLayoutEnd is the point at which other nodes need to
		// adjust themselves to those size changes - such as nodes with horizontal alignment
		// and absolute positioned content.
		public virtual void transferToRenderRect(bool isZoomed)
		{
			// this is normal for text nodes (children are not laid out for efficiency)
			// not normal for groups, tables, tablecells
			rect.copy(layoutRect);
			if (!isZoomed)
				UnzoomedRect = layoutRect;
		}
		
		public void logTree(System.String indent)
		{
			logTree(indent, VM.LOGTREEFORMAT_REGULAR, null, false, null);
		}
		
		public void logTree(System.String indent, RenderState state)
		{
			logTree(indent, VM.LOGTREEFORMAT_REGULAR, null, false, state);
		}
		
		public void logTree(System.String indent, int format, VMRect clipRect, bool trimmed, RenderState state)
		{
		}
		
		public virtual string getLogLine(int format, VMRect clipRect, bool trimmed, RenderState state)
		{
			System.Text.StringBuilder output = new System.Text.StringBuilder();
			if (format == VM.LOGTREEFORMAT_CSV)
			{
				if (trimmed && getRenderRect(state).x > 0 && getRenderRect(state).y > 0)
				{
					output.Append(",");
					output.Append("\"" + NodePath +
					              "\"");
					output.Append(",");
					output.Append(getRenderRect(state).x);
					output.Append(",");
					output.Append(getRenderRect(state).y);
					output.Append(",");
					output.Append(getRenderRect(state).cx);
					output.Append(",");
					output.Append(getRenderRect(state).cy);
					output.Append(",");
					output.Append(getAbsoluteTopLeftX(state));
					output.Append(",");
					output.Append(getAbsoluteTopLeftY(state));
					
					VMRect absoluteRect = getAbsoluteRect(state);
					VMRect relativeRect = getRenderRect(state);
					
					if (clipRect == null)
					{
						clipRect = new VMRect(0, 0, relativeRect.cx, relativeRect.cy);
					}
					else
					{
						clipRect = getAbsoluteRect(state);
						// The result is intersected with itself, so the caller's clip rect is
						// replaced by this node's own rect.
						clipRect.intersectRect(clipRect);
						clipRect = absoluteToRelative(clipRect, state);
					}
					
					if (clipRect != null && clipRect.intersects(absoluteRect))
					{
						output.Append(",\"YES\"");
					}
					else
					{
						output.Append(",\"NO\"");
					}
				}
			}
			else
			{
				output.Append("*" + NodePath + "* ");
				output.Append(CMStringHelper.formatAddress(startAddress));
				output.Append("-");
				output.Append(CMStringHelper.formatAddress(endAddress));
				output.Append(" rect.x:");
				output.Append(Rect.x);
				output.Append(" rect.y:");
				output.Append(Rect.y);
				output.Append(" rect.cx:");
				output.Append(Rect.cx);
				output.Append(" rect.cy:");
				output.Append(Rect.cy);
				
				output.Append(" urect.x:");
				output.Append(UnzoomedRect.x);
				output.Append(" urect.y:");
				output.Append(UnzoomedRect.y);
				output.Append(" urect.cx:");
				output.Append(UnzoomedRect.cx);
				output.Append(" urect.cy:");
				output.Append(UnzoomedRect.cy);
				
				output.Append(" lrect.x:");
				output.Append(LayoutRect.x);
				output.Append(" lrect.y:");
				output.Append(LayoutRect.y);
				output.Append(" lrect.cx:");
				output.Append(LayoutRect.cx);
				output.Append(" lrect.cy:");
				output.Append(LayoutRect.cy);
				
				VMRect absoluteRect = getAbsoluteRect(state);
				output.Append(" arect.x:");
				output.Append(absoluteRect.x);
				output.Append(" arect.y:");
				output.Append(absoluteRect.y);
				output.Append(" arect.cx:");
				output.Append(absoluteRect.cx);
				output.Append(" arect.cy:");
				output.Append(absoluteRect.cy);
				
				output.Append(" rel: ");
				output.Append(CMStringHelper.formatPoint(getRenderRect(state).x, getRenderRect(state).y));
				output.Append("-");
				output.Append(CMStringHelper.formatPoint(getRenderRect(state).Right, getRenderRect(state).Bottom));
				int absX = getAbsoluteTopLeftX(state);
				int absY = getAbsoluteTopLeftY(state);
				output.Append(" abs: ");
				output.Append(CMStringHelper.formatPoint(absX, absY));
				output.Append("-");
				output.Append(CMStringHelper.formatPoint(absX + getRenderRect(state).cx, absY + getRenderRect(state).cy));
				if (scene.Selection.isSelectable(this))
				{
					output.Append(" selectable");
				}
				switch (HorizontalAlign)
				{
					
					case VMPage.HORIZONTAL_ALIGN_CENTER: 
						output.Append(" center");
						break;

					case VMPage.HORIZONTAL_ALIGN_LEFT: 
						output.Append(" left");
						break;

					case VMPage.HORIZONTAL_ALIGN_RIGHT: 
						output.Append(" right");
						break;
					
					default: 
						break;
					
				}
			}
			return output.ToString();
		}
		
		public void  onBuildBegin(Node parent, int startAddress)
		{
			this.parent = parent;
			this.startAddress = startAddress;
			// Building a node under a parent adds it to the parent's children in build order, and
			// that order sets node paths.
			if (this.parent != null)
			{
				this.parent.addChild(this);
			}
		}
		
		public virtual void  onBuildEnd(int endAddress)
		{
			this.endAddress = endAddress;
		}
		
		public virtual void  size(RenderState state)
		{
			state.pushCurrentNode(this);
			
			// Reset zoom flag
			clearStyle(Node.STYLE_ZOOM_IMAGE, false);
			
			bool cacheChecked = false;
			if (alwaysCheckCache())
			{
				zoomImage = scene.ImageCache.loadZoomImageFromCache(NodePath, state.PageWidth);
				cacheChecked = true;
			}

            // if we are not zoomable than we're going to have to zoom rendered as an image
            if (zoomImage == null && state.Zoomed && scene.Selection.isSelectable(this) && !isZoomable(state))
            {
				zoomImage = loadZoomImage(state, cacheChecked);
			}
			
			// A node with an image takes the image's size and does not size its children, so the
			// children keep their earlier layout values.
			if (zoomImage != null)
			{
				setStyle(STYLE_ZOOM_IMAGE, false);
				int cx = zoomImage.onImageGetSize().x;
				int cy = zoomImage.onImageGetSize().y;
				setPreferredSize(cx, cy, state);
				// Whatever image was used, it is written back to the cache under this node's path
				// and page width, so the next size pass can find it.
				scene.ImageCache.saveZoomImageToCache(zoomImage, NodePath, state.PageWidth, false);
			}
			else
			{
				// we are not zoomed, size our children
				if (children != null)
				{
					for (int i = 0; i < numchildren; i++)
					{
						Node child = (Node) children[i];
						child.size(state);
					}
				}
			}
			
			state.popCurrentNode(0);
		}
		
		public virtual void  setPreferredSize(int cx, int cy, RenderState state)
		{
			layoutRect.ensureMinimumSize(cx, cy);
		}
		
		public virtual void  onSizeEnd(int cx, int cy, RenderState state)
		{
			setPreferredSize(cx, cy, state);
		}
		
		public virtual VMPoint getPreferredSize(RenderState state)
		{
			int x = PreferredSizeX;
			int y = PreferredSizeY;
			return new VMPoint(x, y);
		}
		
		public virtual VMPoint getMaxSize(RenderState state)
		{
			if (maxSize == null)
				return VMPoint.ZERO;
			return maxSize;
		}
		
		public virtual void  setMaxSize(VMPoint maxSize)
		{
			this.maxSize = maxSize;
		}
		
		public virtual void  resetLayout()
		{
			layoutRect.setRect(0, 0, 0, 0);
			zoomImage = null;
			clearStyle(STYLE_ZOOM_IMAGE, false);
			int count = ChildCount;
			for (int i = 0; i < count; ++i)
				getChild(i).resetLayout();
		}
		
		public virtual void  layout(RenderState state, int x, int y)
		{
			state.pushCurrentNode(this);
			
			if (checkStyle(STYLE_ZOOM_IMAGE) && zoomImage != null)
			{
				int cx = zoomImage.onImageGetSize().x;
				int cy = zoomImage.onImageGetSize().y;
				setLayout(x, y, cx, cy, state);
			}
			else
			{
				ILayout layout = getLayout();
				layout.layout(this, state, x, y);
			}
			
			state.popCurrentNode(0);
		}

		public virtual ILayout getLayout()
		{
			return FlowLayout.instance();
		}
		
		public virtual int getPadding()
		{
			return 0;
		}
		
		public virtual void  setLayout(int x, int y, int cx, int cy, RenderState state)
		{
			layoutRect.setRect(x, y, cx, cy);
		}
		
		// final argument - zoom state for zoom reflow by vm client. if we were migrating to real
		// object orientation i would pass a vmClient here so we could ask it for what we needed
		// rather than passing in a variable for what we need right away.
		public virtual void  onLayoutEnd(RenderState renderState)
		{
			renderState.pushCurrentNode(this);
			
			int childCount = ChildCount;
			
			// special case for horizontal alignment fixup
			if (!checkStyle(STYLE_ZOOM_IMAGE))
			{
				ILayout layout = getLayout();
				if (layout.layoutType() == ILayout_Fields.LAYOUTTYPE_FLOW && type != TYPE_TABLE_PART && tempLayoutCx != 0)
				{
					// The children were placed against tempLayoutCx; once the final width is
					// known, centred children move by half the extra width and right-aligned ones
					// by all of it. With a final width of 200 and a temporary width of 160, a
					// centred child moves 20 and a right-aligned one 40.
					int diffCx = layoutRect.cx - tempLayoutCx;
					for (int i = 0; i < childCount; ++i)
					{
						Node child = getChild(i);
						if (child.HorizontalAlign == VMPage.HORIZONTAL_ALIGN_CENTER || child.HorizontalAlign == VMPage.HORIZONTAL_ALIGN_RIGHT)
						{
							int newX = child.LayoutRect.x;
							newX += child.HorizontalAlign == VMPage.HORIZONTAL_ALIGN_CENTER ? diffCx / 2 : diffCx;
							// A child that started at a positive x and would be pushed to a
							// negative x stops the fixup, so this child and every later sibling
							// keep their positions.
							if (newX < 0 && child.LayoutRect.x > 0)
							{
								break;
							}
							child.LayoutRect.x = newX;
						}
					}
				}
			}
			
			// The rect is copied twice: once so children see this node's size in their own
			// onLayoutEnd, and again after the children and table layout have run, because they
			// may change layoutRect.
			transferToRenderRect(renderState.Zoomed);
			
			if (!checkStyle(STYLE_ZOOM_IMAGE))
			{
				// not zoomed, notify our children and layout the table
				for (int i = 0; i < childCount; ++i)
				{
					Node child = getChild(i);
					child.onLayoutEnd(renderState);
				}
				// needed by several people. this way they don't have to check if
				// their parent was a table when their onLayoutEnd was called,
				// they just handle the table node here
				if (type == TYPE_TABLE)
				{
					ILayout layout = getLayout();
					layout.onLayoutEnd(this, renderState, layoutRect.x, layoutRect.y);
				}
				transferToRenderRect(renderState.Zoomed);
				
				// Outside zoom the unzoomed rect is refreshed from the final rect, so unzoomed
				// painting and hit tests use the post-processed positions.
				if (!renderState.Zoomed)
					UnzoomedRect = rect;
				
				paintZoomImage = null;
			}
			else if (zoomImage != null)
			{
				// zoomed, and we are an intrinsic zoom image node. manage zoom images.
				paintZoomImage = zoomImage;
				zoomImage = null;
			}
			
			// maxSize only lasts for one layout pass; after this, getMaxSize returns VMPoint.ZERO
			// until it is set again.
			maxSize = null;
			
			renderState.popCurrentNode(0);
		}

		public virtual void  paint(RenderState state)
		{
			if (VM.wouldLog(CLASS, VM.LOGLEVEL_PAINT))
			{
				VM.log(CLASS, VM.LOGLEVEL_PAINT, this + " paint begin");
			}
			
			// If we are in a segmented cd.load we need to check if we're actually going to
			// be visible (not 100% accurate) and paint if so. This avoids painting the same 
			// part of the document multiple times.
			if (state.ClipRect != null)
			{
				// A node whose absolute rect misses the clip rect skips painting and returns
				// before pushCurrentNode, so there is no matching pop.
				VMRect clipPaintRect = getAbsoluteRect(state);
				if (!state.ClipRect.intersects(clipPaintRect))
				{
					if (VM.wouldLog(CLASS, VM.LOGLEVEL_PAINT))
					{
						VM.log(CLASS, VM.LOGLEVEL_PAINT, this + " paint end (clipped out)");
					}
					return ;
				}
			}

			state.pushCurrentNode(this);
			VMRect renderRect = new VMRect(getRenderRect(state));
			
			// A frozen zoom image is drawn in place of the children except when state.Exec is
			// VM.EXEC_ASYNC; the background is filled first only when the image is smaller than
			// the render rect in either direction.
			if (paintZoomImage != null && state.Exec != VM.EXEC_ASYNC)
			{
				if (paintZoomImage.onImageGetSize().x < renderRect.cx || paintZoomImage.onImageGetSize().y < renderRect.cy)
				{
					paintBackground(state, renderRect, true);
				}
				state.Painter.drawImage(0, 0, paintZoomImage);
				// If we've been selected / focused and we are zoomed,
				// then we should paint a border so it looks like we're a normal selectable node
				if (state.Selected)
				{
					paintSelection(state);
				}
				state.popCurrentNode(0);
				if (VM.wouldLog(CLASS, VM.LOGLEVEL_PAINT))
				{
					VM.log(CLASS, VM.LOGLEVEL_PAINT, this + " paint end (zoom image)");
				}
				return ;
			}
			
			bool needSelection = paintBackground(state, renderRect, false);
			
			if (numchildren > 0)
			{
				// paint children
				for (int i = 0; i < numchildren; i++)
				{
					Node child = (Node) children[i];
					child.paint(state);
				}
			}
			
			if (state.Selected)
			{
				if (needSelection)
					paintSelection(state);
			}
			state.popCurrentNode(0);
		}
		
		public virtual bool paintBackground(RenderState state, VMRect clientRect, bool forceDrawSelection)
		{
			bool needSelection = true;
			// A colorable node shows selection through fill and text colors, so no border is
			// needed; forceDrawSelection keeps the border for zoom images, whose drawn pixels
			// would cover the fill.
			if (state.Selected && Colorable && !forceDrawSelection)
			{
				state.BackColor = VMColor.SELECTION_FILL_COLOR;
				state.TextColor = VMColor.SELECTION_TEXT_COLOR;
				needSelection = false;
			}
			
			// normalize backcolor
			int c = state.BackColor;
			if (c != IVMColor_Fields.NODE_CLEAR_COLOR)
			{
				state.Painter.Color = c;
				// The fill is one pixel wider and taller than the client rect.
				state.Painter.fillRect(0, 0, clientRect.cx + 1, clientRect.cy + 1);
			}
			
			return needSelection;
		}
		
		/// Called after node has been painted. Useful for table cells to record their
		/// bounds, and some calculations have been done which are useful later.
		public virtual void  onPaintEnd(RenderState state)
		{
		}

		public virtual void  find(FindState state)
		{
			state.pushCurrentNode(this);
			for (int i = 0; i < ChildCount; i++)
			{
				Node node = getChild(i);
				node.find(state);
			}
			state.popCurrentNode(0);
		}
		
		public virtual bool alwaysCheckCache()
		{
			return false;
		}
		
		////////////////////////////////////////
		// Utility

		public override bool Equals(System.Object o)
		{
			if (o is Node)
			{
				Node n = (Node) o;
				// Equality uses only addresses and type, so a clone counts as equal to its source;
				// GetHashCode keeps identity hashing and does not follow this rule.
				return StartAddress == n.StartAddress && EndAddress == n.EndAddress && Type == n.Type;
			}
			return false;
		}
		
		private int getAbsoluteTopLeftX(RenderState state)
		{
			if (parent == null)
				return 0;
			// Absolute positions add up each ancestor's render rect offset; the root contributes
			// 0.
			return parent.getAbsoluteTopLeftX(state) +
			       getRenderRect(state).x;
		}
		
		private int getAbsoluteTopLeftY(RenderState state)
		{
			if (parent == null)
				return 0;
			return parent.getAbsoluteTopLeftY(state) +
			       getRenderRect(state).y;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
