/*
 * Keeps a VMScene's ordered list of selectable nodes, the index of the current one, the nodes
 * tagged by a find, and spot nodes stored by their own index. buildSelectableNodes walks the scene
 * tree to fill the list and then selects its first entry. Every public way of selecting (first,
 * next, by direction, by point, by node, next tagged) ends in the private select(int, int, int).
 * That method scrolls the node into view, can cap the scroll, updates current, notifies the host
 * and invalidates the changed rectangles. Directional moves probe points step by step outward from
 * the current node and map a hit back to a selectable ancestor.
 */
using System;
using System.Collections;

namespace com.prirevia.mobile.vm
{
	public class Selection
	{
		/// <summary>
		/// Pixels advanced per probe in findNode, so a search reaching maxSearchPixels makes
		/// maxSearchPixels / 2 probes.
		/// </summary>
		private const int SEARCH_INCREMENT = 2;

		public const int FLAG_INVALIDATE = 1;
		public const int FLAG_FORCE = 2;
		public const int FLAG_LIMIT_SCROLL = 4;
		public const int FLAG_SCROLL_UP = 8;
		public const int FLAG_SCROLL_DOWN = 16;
		public const int FLAG_SCROLL_LEFT = 32;
		public const int FLAG_SCROLL_RIGHT = 64;
		/// <summary>
		/// The switch in select matches only when exactly one of these four bits is set; with none
		/// or several set, no scroll limit is applied.
		/// </summary>
		public static readonly int FLAG_SCROLL_MASK = FLAG_SCROLL_UP | FLAG_SCROLL_DOWN | FLAG_SCROLL_LEFT | FLAG_SCROLL_RIGHT;

		/// <summary>
		/// selectDown searches a quarter of the viewport height, e.g. 480 px tall gives 120 px,
		/// which is 60 probes of 2 px.
		/// </summary>
		public const int PAGE_TO_LINE_DIVISOR = 4;

		public const int DIR_RIGHT = 1;

		// the flags of a selection made by a find, a click and a table key
		public const int FLAG_SCROLL = FLAG_INVALIDATE;
		public const int SELECTABLE_NODE = FLAG_INVALIDATE;
		public const int SEARCH_SAME_COLLAPSIBILITY = FLAG_INVALIDATE;

		public const int SPOTS_INIT_CAP = 20;

		private static readonly Type CLASS = typeof(Selection);
		
		/// <summary>
		/// Null whenever current is outside the list, including -1 before the first selection or
		/// after a rebuild shrank the list.
		/// </summary>
		public virtual Node SelectedNode
		{
			get 
			{
				if (current < 0 || current >= selectable.Count)
				{
					return null;
				}
				return (Node) selectable[current];
			}
		}

		public virtual int SelectableCount
		{
			get 
			{
				return selectable.Count;
			}
		}
		
		public virtual String TagString
		{
			get 
			{
				return tagString;
			}
			
		}
		
		public virtual int TaggedCount
		{
			get 
			{
				return tagged.Count;
			}
		}

		private VMScene scene;

		/// <summary>
		/// Navigation order; current indexes into it. Both this list and tagged are replaced by new
		/// instances on rebuild or retag, not cleared in place.
		/// </summary>
		private ArrayList selectable;
		/// <summary>
		/// Holds selectable nodes only, because tagNode lifts each given node to its nearest
		/// ancestor in selectable.
		/// </summary>
		private ArrayList tagged;
		/// <summary>
		/// Indexed by each spot node's own Index, not by list position.
		/// </summary>
		private ArrayList spots;
		private String tagString;
		/// <summary>
		/// -1 means nothing selected.
		/// </summary>
		private int current;

		public Selection(VMScene scene)
		{
			this.scene = scene;
			current = - 1;
			selectable = ArrayList.Synchronized(new ArrayList(10));
			tagged = ArrayList.Synchronized(new ArrayList(10));
			spots = ArrayList.Synchronized(new ArrayList(SPOTS_INIT_CAP));
		}

		/// <summary>
		/// current is not reset here, so if it was already 0 the final selectFirst keeps the index
		/// and the host gets no change callback. selectFirst passes flags 0, so nothing is
		/// invalidated.
		/// </summary>
		public virtual void buildSelectableNodes()
		{

			// build new list
			selectable = ArrayList.Synchronized(new ArrayList(10));
			selectable = buildSelectableNodes(true, scene.RootNode, selectable);
			// A single top-level entry is replaced by a pass over that node's children as if it
			// were the root: the node itself is dropped and its selectable descendants take its
			// place.
			if (selectable.Count == 1)
			{
				// groups of length 1 are bogus
				Node node = (Node) selectable[0];
				selectable.Clear();
				selectable = buildSelectableNodes(true, node, selectable);
			}

			spots.TrimToSize();

			selectFirst(1, 0);
		}

		/// <summary>
		/// Orders the list by top y, then by x. current is not adjusted, so after sorting
		/// SelectedNode may be a different node at the same index.
		/// </summary>
		public virtual void sortSelectableNodes()
		{

			int size = selectable.Count;

			Node[] nodes = new Node[size];
			for (int i = 0; i < size; i++)
			{
				nodes[i] = (Node) selectable[i];
			}

			System.Array.Sort(nodes, new SelectionComparator(this, true));

			for (int i = 0; i < size; i++)
			{
				selectable[i] = nodes[i];
			}
		}

		public virtual bool isSelectable(Node node)
		{
			return selectable.Contains(node);
		}

		public virtual Boolean isTagged(Node node)
		{
			return tagged.Contains(node);
		}

		/// <summary>Return selectable node at the given index</summary>
		public virtual Node getSelectable(int index)
		{
			return ((Node) selectable[index]);
		}

		/// <summary>
		/// dir &gt; 0 picks index 0, otherwise the last entry. FLAG_FORCE makes select re-run the
		/// visibility check even when that entry is already current.
		/// </summary>
		public virtual Node selectFirst(int dir, int flags)
		{
			if (selectable.Count == 0)
			{
				return null;
			}

			int i = dir > 0 ? 0 : selectable.Count - 1;

			return select(i, dir, flags | FLAG_FORCE);
		}

		/// <summary>
		/// With 5 nodes and current 4, dir 1 gives i = 5, which wraps to 0 or returns null without
		/// wraparound. With current -1, dir 1 gives 0 and dir -1 gives -2, which wraps to the last
		/// entry.
		/// </summary>
		public virtual Node selectNext(int dir, int flags, bool allowWraparound)
		{
			if (selectable.Count == 0)
			{
				return null;
			}

			int i = current + (dir > 0 ? 1 : - 1);

			if (allowWraparound)
			{
				if (i < 0)
				{
					i = selectable.Count - 1;
				}
				if (i > selectable.Count - 1)
				{
					i = 0;
				}
			}
			else
			{
				if (i < 0 || i > selectable.Count - 1)
				{
					return null;
				}
			}

			return select(i, dir, flags | FLAG_FORCE);
		}

		/// <summary>
		/// The sign of dir alone picks down or up; selectDirectional treats ydir 0 the same as up.
		/// </summary>
		public virtual Node selectDown(int dir, int flags)
		{

			int maxSearchPixels = scene.Viewport.ViewportHeight / PAGE_TO_LINE_DIVISOR;

			return selectDirectional(maxSearchPixels, 0, dir, flags);
		}

		public virtual Node selectRight(int dir, int flags)
		{
			
			// Horizontal moves search half the viewport width, e.g. 240 px wide gives 120 px or 60
			// probes.
			int maxSearchPixels = scene.Viewport.ViewportWidth / 2;

			return selectDirectional(maxSearchPixels, dir, 0, flags);
		}

		/// <summary>
		/// Hit-tests the whole scene tree, then climbs to the nearest selectable ancestor. Flags
		/// are passed unchanged with no FLAG_FORCE, so clicking the current node does not re-scroll
		/// it.
		/// </summary>
		public virtual Node selectByPoint(int x, int y, int flags)
		{
			Node node = scene.RootNode.findNodeFromPoint(x, y);
			if (node == null)
			{
				return null;
			}
			int index = findSelectableNode(node);
			if (index == - 1)
			{
				return null;
			}
			return select(index, 1, flags);
		}

		/// <summary>
		/// Requires a current selection and a parent for it, because both rectangles are read
		/// before any search. An xdir that is not zero wins over ydir. Left moves pass -1 as the
		/// select direction, while down and up both pass 1.
		/// </summary>
		private Node selectDirectional(int maxSearchPixels, int xdir, int ydir, int flags)
		{

			if (selectable.Count == 0)
			{
				return null;
			}

			int[] covered;
			int startCoord = 0;

			int selectionDir = 0;
			VMRect selectionRect = SelectedNode.getAbsoluteRect();
			VMRect parentRect = SelectedNode.Parent.getAbsoluteRect();
			if (xdir > 0)
			{
				selectionDir = 1;
				xdir = 1;
				ydir = 0;
				// right
				covered = new int[]
					          {
						          selectionRect.Right
					          };

				startCoord = selectionRect.y + 2;
			}
			else if (xdir < 0)
			{
				selectionDir = -1;
				xdir = - 1;
				ydir = 0;
				// left
				covered = new int[]
					          {
						          selectionRect.x
					          };
				startCoord = selectionRect.y + 2;
			}
			else if (ydir > 0)
			{
				selectionDir = 1;
				xdir = 0;
				ydir = 1;
				// down
				covered = new int[]
					          {
						          selectionRect.x, parentRect.x, parentRect.x + parentRect.cx / 2, parentRect.x + parentRect.cx
					          };
				startCoord = selectionRect.Bottom + 2;
			}
			else
			{
				selectionDir = 1;
				xdir = 0;
				ydir = - 1;
				// up
				covered = new int[]
					          {
						          selectionRect.x, parentRect.x, parentRect.x + parentRect.cx / 2, parentRect.x + parentRect.cx
					          };
				startCoord = selectionRect.y - 2;
			}

			if (selectionDir == 0)
			{
				return null;
			}

			int newCurrent = - 1;
			// isFound rejects the current index, so a probe line that only crosses the current
			// node moves on to the next column.
			for (int i = 0; i < covered.Length; i++)
			{
				newCurrent = findNode(maxSearchPixels, covered[i], startCoord, xdir, ydir);
				if (isFound(newCurrent))
				{
					break;
				}
			}

			if (!isFound(newCurrent))
			{
				if (VM.wouldLog(CLASS, VM.WARN))
				{
					VM.log(CLASS, VM.WARN, "no node found in direction specified @@@@REPLACE@@@@");
				}
				return null;
			}

			return select(newCurrent, selectionDir, flags | FLAG_FORCE);
		}

		/// <summary>
		/// Steps before probing, so the start point itself is never tested. Stops at the first
		/// probe that maps to a selectable index other than current. For example, maxSearchPixels
		/// 120 allows 60 probes reaching up to 120 px from the start.
		/// </summary>
		private int findNode(int maxSearchPixels, int curX, int curY, int xdir, int ydir)
		{
			int newCurrent = - 1;
			for (int i = 0; i < maxSearchPixels / SEARCH_INCREMENT && !isFound(newCurrent); i++)
			{
				curX += SEARCH_INCREMENT * xdir;
				curY += SEARCH_INCREMENT * ydir;

				Node node = findSelectableNodeFromPoint(curX, curY);
				if (node != null)
				{
					newCurrent = findSelectableNode(node);
				}
			}

			return newCurrent;
		}

		/// <summary>
		/// Both -1 (no hit) and the current index count as not found.
		/// </summary>
		private Boolean isFound(int newCurrent)
		{
			if (newCurrent == - 1 || newCurrent == current)
			{
				return false;
			}
			return true;
		}


		/// <summary>
		/// Re-runs the visibility check for the current node with dir 1. No FLAG_INVALIDATE is
		/// passed, so the host gets no invalidation.
		/// </summary>
		public virtual void reselect()
		{
			if (current >= 0 && current < selectable.Count)
			{
				select(current, 1, FLAG_FORCE);
			}
		}

		public virtual Node select(Node newSelectedNode)
		{
			return select(newSelectedNode, 1, FLAG_FORCE);
		}

		public virtual Node select(Node newSelectedNode, int dir, int flags)
		{
			// A node not in the list returns null and leaves the selection untouched.
			int index = selectable.IndexOf(newSelectedNode);
			if (index == - 1)
			{
				return null;
			}
			return select(index, dir, flags);
		}

		/// <summary>
		/// Invalidates the old tagged rectangles before replacing the list and the new ones after
		/// it, so both old and new highlights are redrawn. Nodes without a selectable ancestor are
		/// dropped, and repeats are kept once.
		/// </summary>
		public virtual void tag(ArrayList nodes, String findString, Boolean invalidate)
		{
			if (invalidate && scene.Host != null)
			{
				invalidateTaggedNodes();
			}

			tagged = ArrayList.Synchronized(new ArrayList(nodes.Count));
			for (int i = 0; i < nodes.Count; i++)
			{
				Node node = (Node)nodes[i];
				tagNode(node);
			}
			tagString = findString;

			if (invalidate && scene.Host != null)
			{
				invalidateTaggedNodes();
			}
		}

		/// <summary>
		/// dir chooses the first or last entry in tagging order, which may differ from the
		/// navigation order of selectable.
		/// </summary>
		public virtual Node selectFirstTagged(int dir, int flags)
		{
			if (tagged.Count == 0)
			{
				return null;
			}

			int i = dir > 0 ? 0 : tagged.Count - 1;
			Node refNode = (Node)tagged[i];

			return select(refNode, dir, flags | FLAG_FORCE);
		}

		/// <summary>
		/// Walks the selectable list from current with wraparound until it reaches a tagged node.
		/// It returns null on coming back to current, e.g. when the current node is the only tagged
		/// one.
		/// </summary>
		public virtual Node selectNextTagged(int dir, int flags)
		{
			if (tagged.Count == 0)
			{
				return null;
			}

			int selection = current;

			int change = dir > 0 ? 1 : - 1;
			Node refNode;
			do
			{
				selection += change;
				if (selection < 0)
				{
					selection = selectable.Count - 1;
				}
				if (selection > selectable.Count - 1)
				{
					selection = 0;
				}
				if (selection == current)
				{
					return null;
				}

				refNode = (Node)selectable[selection];
			}
			while (!tagged.Contains(refNode));

			return select(refNode, dir, flags | FLAG_FORCE);
		}

		/// <summary>
		/// A non-root selectable node is added as a whole and its children are not visited. For the
		/// root or a container, direct selectable children are added, except a members element
		/// directly under a rows group whose group type is single measure. The GroupNode cast is
		/// reached only once node's type is ELEM_ROWS. Children that are not selectable are
		/// descended into only if they have style 16384 or 32768 or are wrapper or group elements.
		/// </summary>
		private ArrayList buildSelectableNodes(bool isSceneRoot, Node node, ArrayList selectable)
		{
			if (!isSceneRoot && node.Selectable)
			{
				addSelectableElement(selectable, node);
			}
			else
			{
				for (int i = 0; i < node.ChildCount; i++)
				{
					Node child = node.getChild(i);
					if (child.Selectable)
					{
						if (child.Type != VMOpcodeHelper.ELEM_MEMBERS || node.Type != VMOpcodeHelper.ELEM_ROWS || ((com.prirevia.mobile.vm.node.GroupNode)node).GroupType !=
						    VMOpcodeHelper.GROUP_SINGLE_MEASURE)
						{
							addSelectableElement(selectable, child);
						}
					}
					else
					{
						if (child.checkStyle(16384) || child.checkStyle(32768) || child.Type == VMOpcodeHelper.ELEM_WRAPPER ||
						    child.Type == VMOpcodeHelper.ELEM_GROUP)
						{
							selectable = buildSelectableNodes(false, child, selectable);
						}
					}
				}
			}
			return selectable;
		}

		/// <summary>
		/// Every node goes into the navigation list. Spot nodes with an Index other than -1 are
		/// also stored in spots at that Index; when spots has fewer than Index + 1 entries, the
		/// SupportClass helpers are first called with Index + 1.
		/// </summary>
		private void addSelectableElement(ArrayList selectable, Node node)
		{
			selectable.Add(node);
			if (node.Type == VMOpcodeHelper.ELEM_SPOT)
			{
				int index = ((com.prirevia.mobile.vm.node.SpotNode)node).Index;
				if (index != - 1)
				{
					if (spots.Count < index + 1)
					{
						SupportClass.IListSupport.EnsureCapacity(spots, index + 1);
						SupportClass.SetCapacity(spots, index + 1);
					}
					try
					{
						spots[index] = node;
					}
					catch (System.IndexOutOfRangeException)
					{
						//ignore
					}
				}
			}
		}

		// selectable list index
		private Node select(int newCurrent, int dir, int flags)
		{

			// An index outside the list is logged and returns null with current unchanged.
			if (newCurrent < 0 || newCurrent >= selectable.Count)
			{
				if (VM.wouldLog(CLASS, VM.INFO))
				{
					VM.log(CLASS, VM.INFO, "invalid selection index: " + newCurrent);
				}
				return null;
			}

			Node oldSelectedNode = SelectedNode;
			Node newSelectedNode = (Node) selectable[newCurrent];

			// The viewport origin is saved so the scroll made by ensureNodeVisible can be measured
			// afterwards.
			int oldX = scene.viewport.x;
			int oldY = scene.viewport.y;

			bool selectionChanged = false;

			// The visibility check runs only when the index changes or FLAG_FORCE is set. The
			// later steps treat a true result as a viewport scroll.
			if (newCurrent != current || (flags & FLAG_FORCE) != 0)
			{
				selectionChanged = newSelectedNode.Visibility.ensureNodeVisible(newSelectedNode, true, dir, false);
			}
			// Caps the scroll to a quarter of the viewport along the single flagged direction, and
			// only when the other axis did not move. Example: width 240 gives hLimit 60; with
			// FLAG_SCROLL_LEFT and viewport.x moved by +100, x is set back to oldX + 60.
			if (selectionChanged && ((flags & FLAG_LIMIT_SCROLL) != 0))
			{
				int hLimit = scene.viewport.ViewportWidth / 4;
				int vLimit = scene.viewport.ViewportHeight / 4;
				int dx = scene.viewport.x - oldX;
				int dy = scene.viewport.y - oldY;
				bool snapBack = false;

				switch (flags & FLAG_SCROLL_MASK)
				{

					case FLAG_SCROLL_LEFT : 
						if (dx > hLimit && scene.viewport.y == oldY)
						{
							scene.viewport.x = oldX + hLimit;
							snapBack = true;
						}
						break;

					case FLAG_SCROLL_RIGHT : 
						if (dx < - hLimit && scene.viewport.y == oldY)
						{
							scene.viewport.x = oldX - hLimit;
							snapBack = true;
						}
						break;

					case FLAG_SCROLL_UP : 
						if (dy > vLimit && scene.viewport.x == oldX)
						{
							scene.viewport.y = oldY + vLimit;
							snapBack = true;
						}
						break;

					case FLAG_SCROLL_DOWN : 
						if (dy < - vLimit && scene.viewport.x == oldX)
						{
							scene.viewport.y = oldY - vLimit;
							snapBack = true;
						}
						break;
				}

				// we don't want the viewport changed,
				// note that we must invalidate the whole rect
				// if we do this since the rect must contain both
				// the old selection and the new one
				if (snapBack)
				{
					// Only this local reverts; current is still set to newCurrent below. Because
					// selectionChanged is true here, the whole scene is invalidated anyway.
					newSelectedNode = oldSelectedNode;
				}
			}

			// The host hears of the change only when the index really changes, and only after the
			// viewport has been adjusted.
			if (newCurrent != current)
			{
				current = newCurrent;
				if (scene.Host != null)
				{
					scene.Host.onSceneSelectionChanged(scene, SelectedNode);
				}
			}

			// if requested, generate an invalidate, after we do the callback so the application can
			// scroll the viewport if required first, to avoid multiple callbacks
			if ((flags & FLAG_INVALIDATE) != 0 && scene.Host != null)
			{
				// A scroll invalidates the whole scene with a null rectangle. Otherwise, when the
				// node changed, the old and new rectangles are invalidated after each is widened
				// by measureSelection.
				if (selectionChanged)
				{
					scene.Host.onSceneInvalidateRect(scene, null);
				}
				else if (newSelectedNode != oldSelectedNode)
				{
					if (newSelectedNode != null)
					{
						VMRect rect = newSelectedNode.getAbsoluteRect();
						rect = newSelectedNode.measureSelection(rect);
						scene.Host.onSceneInvalidateRect(scene, rect);
					}
					if (oldSelectedNode != null)
					{
						VMRect rect = oldSelectedNode.getAbsoluteRect();
						rect = oldSelectedNode.measureSelection(rect);
						scene.Host.onSceneInvalidateRect(scene, rect);
					}
				}
			}

			// Read from the updated current, so after a snap-back this is still the new node.
			return SelectedNode;
		}

		/// <summary>
		/// Climbs parents until one is in selectable. If none is, nothing is tagged, and a node
		/// already tagged is not added twice.
		/// </summary>
		private void tagNode(Node node)
		{
			while (node != null)
			{
				bool found = selectable.Contains(node);
				if (found)
				{
					break;
				}
				else
				{
					node = node.Parent;
					continue;
				}
			}
			if (node != null && !tagged.Contains(node))
			{
				tagged.Add(node);
			}
		}

		/// <summary>
		/// Linear scan in list order, so the first match wins where rectangles overlap. Half of
		/// each node's Margin widens every side, e.g. margin 6 adds 3 px; the bottom and right
		/// bounds are exclusive.
		/// </summary>
		private Node findSelectableNodeFromPoint(int x, int y)
		{
			for (int i = 0; i < selectable.Count; i++)
			{
				Node node = (Node) selectable[i];
				int margin = node.Margin / 2;
				if (y >= node.getAbsoluteRect().y - margin && y < node.getAbsoluteRect().Bottom + margin && x >= node.getAbsoluteRect().x - margin &&
				    x < node.getAbsoluteRect().Right + margin)
				{
					return node;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns -1 once the climb passes the root, since IndexOf(null) finds nothing in a list
		/// of nodes.
		/// </summary>
		private int findSelectableNode(Node hitNode)
		{
			int found = selectable.IndexOf(hitNode);
			while (hitNode != null && found == - 1)
			{
				hitNode = hitNode.Parent;
				found = selectable.IndexOf(hitNode);
			}
			return found;
		}

		/// <summary>
		/// Uses the plain absolute rectangle without measureSelection. Callers check that Host is
		/// not null before calling.
		/// </summary>
		private void invalidateTaggedNodes()
		{
			for (int i = 0; i < tagged.Count; i++)
			{
				Node node = (Node) tagged[i];
				scene.Host.onSceneInvalidateRect(scene, node.getAbsoluteRect());
			}
		}

		/// <summary>
		/// Returns the live list. A rebuild replaces it, so a caller keeping this reference keeps
		/// the old list.
		/// </summary>
		public virtual ArrayList getSelectable()
		{
			return selectable;
		}

		/// <summary>
		/// Any failure, such as a negative index or one past the end, yields null.
		/// </summary>
		public virtual Node getSpot(int index)
		{
			try
			{
				return (Node) spots[index];
			}
			catch (System.Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// With sortByY the primary key is top y and ties fall back to x; otherwise x comes first.
		/// Nodes at the same position compare equal.
		/// </summary>
		private class SelectionComparator : IComparer
		{
			private Selection enclosingInstance;
			
			private void  InitBlock(Selection enclosingInstance)
			{
				this.enclosingInstance = enclosingInstance;
			}

			public Selection Enclosing_Instance
			{
				get 
				{
					return enclosingInstance;
				}
			}
			
			private bool sortByY;

			public SelectionComparator(Selection enclosingInstance, bool sortByY)
			{
				InitBlock(enclosingInstance);

				this.sortByY = sortByY;
			}

			public virtual int Compare(Object o1, Object o2)
			{

				Node n1 = (Node) o1;
				Node n2 = (Node) o2;

				int x1 = sortByY ? n1.getAbsoluteRect().y : n1.getAbsoluteRect().x;
				int x2 = sortByY ? n2.getAbsoluteRect().y : n2.getAbsoluteRect().x;
				if (x1 < x2)
				{
					return - 1;
				}
				if (x1 > x2)
				{
					return 1;
				}

				x1 = sortByY ? n1.getAbsoluteRect().x : n1.getAbsoluteRect().y;
				x2 = sortByY ? n2.getAbsoluteRect().x : n2.getAbsoluteRect().y;
				if (x1 < x2)
				{
					return - 1;
				}
				if (x1 > x2)
				{
					return 1;
				}

				return 0;
			}

			public override bool Equals(Object obj)
			{
				return false;
			}

			public override int GetHashCode()
			{
				return base.GetHashCode();
			}
		}
	}
}
