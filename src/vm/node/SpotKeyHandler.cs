/*
 * Handles a key by turning it into a navigation flag and scroll direction, then moving the scene's
 * selection. The next and previous keys step through the selection order, while the four arrow
 * keys jump to the neighbouring spot named by the current SpotNode. The neighbours of each newly
 * selected node are cached in four fields for later arrow presses. If neither the selection nor
 * the viewport changed, the page scrolls instead; after a move the tooltip follows the new node.
 */
using System;
using com.prirevia.mobile.vm.instruction;
using com.prirevia.mobile.vm.render;

namespace com.prirevia.mobile.vm.node
{
	/// <summary>
	/// The SpotKeyHandler class extends the default key handling of the
	/// scene to support the navigate spots concept.  This concept allows
	/// users to navigate the content based on spatial locations instead
	/// of a tree type structure which confuses our mobile users.
	/// </summary>
	public class SpotKeyHandler : DefaultKeyHandler
	{
		private static readonly System.Type CLASS = typeof(SpotKeyHandler);

		private const int KEY_LEFT = 1;
		private const int KEY_RIGHT = 2;
		private const int KEY_NEXT = 3;
		private const int KEY_PREVIOUS = 4;
		private const int KEY_NAV_NEXT = 5;
		private const int KEY_NAV_PREV = 6;
		private const int KEY_UP = 7;
		private const int KEY_DOWN = 8;

		/// <summary>
		/// These flags are ORed into the caller's flags and passed to the selection calls; they
		/// share values with the SCROLL_ constants but not directions, so 8 means up here and left
		/// for scrolling.
		/// </summary>
		private const int NAV_FLAG_UP = 8;
		private const int NAV_FLAG_DOWN = 16;
		private const int NAV_FLAG_LEFT = 32;
		private const int NAV_FLAG_RIGHT = 64;

		private const int SCROLL_LEFT = 8;
		private const int SCROLL_RIGHT = 16;
		private const int SCROLL_UP = 32;
		private const int SCROLL_DOWN = 64;

		private const int SELECT_FORWARD = 1;
		private const int SELECT_BACKWARD = -1;

		private const int LOG_INFO = 1;

		/// <summary>
		/// A null neighbour field means it is not resolved yet, so the arrow case looks it up from
		/// the selected node.
		/// </summary>
		private Node leftNode;
		private Node upNode;
		private Node rightNode;
		private Node downNode;
		
		public SpotKeyHandler(VMScene scene) : base(scene)
		{
		}
		
		/// <summary>
		/// Key handling for our new key handling system.
		/// </summary>
		public override bool sendKey(int key, int flags)
		{
			Node node = scene.Selection.SelectedNode;
			int scrollDirection = 0;
			// The viewport position is saved so that a selection call that only scrolls the view
			// counts as movement, not as a failed move.
			int orig_x = scene.viewport.x;
			int orig_y = scene.viewport.y;

			switch (key)
			{
				case KEY_LEFT:
					flags |= NAV_FLAG_LEFT;
					scrollDirection = SCROLL_LEFT;
					break;
				// KEY_PREVIOUS and KEY_NEXT share the up and down flags with the arrow keys, but
				// the second switch steps them through selection order instead of spots.
				case KEY_PREVIOUS:
				case KEY_UP:
					flags |= NAV_FLAG_UP;
					scrollDirection = SCROLL_UP;
					break;
				case KEY_RIGHT:
					flags |= NAV_FLAG_RIGHT;
					scrollDirection = SCROLL_RIGHT;
					break;
				case KEY_NEXT:
				case KEY_DOWN:
					flags |= NAV_FLAG_DOWN;
					scrollDirection = SCROLL_DOWN;
					break;
			}

			// move selection...
			Node res = null;

			// KEY_NAV_NEXT and KEY_NAV_PREV get no flag or scroll direction above; any key not
			// listed here leaves res null.
			switch (key)
			{
				case KEY_NAV_NEXT:
					res = scene.Selection.selectFirst(SELECT_FORWARD, flags);
					break;
				case KEY_NAV_PREV:
					res = scene.Selection.selectFirst(SELECT_BACKWARD, flags);
					break;
				case KEY_PREVIOUS:
					res = scene.Selection.selectNext(SELECT_BACKWARD, flags, false);
					break;
				case KEY_LEFT:
					if (leftNode == null)
					{
						// Requires the selected node to be a SpotNode: the cast throws for another
						// type, and a null selection throws when LeftSpot is read.
						leftNode = scene.Selection.getSpot(((SpotNode)node).LeftSpot);
					}
					if (leftNode != null)
					{
						res = leftNode;
						scene.Selection.select(res, SELECT_FORWARD, flags);
					}
					break;
				case KEY_UP:
					if (upNode == null)
					{
						upNode = scene.Selection.getSpot(((SpotNode)node).UpSpot);
					}
					if (upNode != null)
					{
						res = upNode;
						scene.Selection.select(res, SELECT_FORWARD, flags);
					}
					break;
				case KEY_NEXT:
					res = scene.Selection.selectNext(SELECT_FORWARD, flags, false);
					break;
				case KEY_RIGHT:
					if (rightNode == null)
					{
						rightNode = scene.Selection.getSpot(((SpotNode)node).RightSpot);
					}
					if (rightNode != null)
					{
						res = rightNode;
						scene.Selection.select(res, SELECT_FORWARD, flags);
					}
					break;
				case KEY_DOWN:
					if (downNode == null)
					{
						downNode = scene.Selection.getSpot(((SpotNode)node).DownSpot);
					}
					if (downNode != null)
					{
						res = downNode;
						scene.Selection.select(res, SELECT_FORWARD, flags);
					}
					break;
			}
			
			
			if (res != null)
				VM.log(CLASS, LOG_INFO, "new selection: " + res.ToString());
			else
				VM.log(CLASS, LOG_INFO, "new selection: NULL");
			
			// if selection failed to move...
			if (node == res && orig_x == scene.viewport.x && orig_y == scene.viewport.y)
			{
				// scroll the page
				scrollPage(flags, scrollDirection);
			}
			else
			{
				// A node was reached, so the tooltip shows its label and all four neighbour fields
				// are refilled from it.
				if (res != null)
				{
					// update tooltip...
					scene.Tooltip = res.Label;
					
					// if jumping up hid the tooltip, scroll page down...
					const int tooltip_height = 20;
					// For example, with ViewportHeight 320 and ScrollY -100, ybound is 420; a
					// labelled node at y 390 with cy 15 plus the tooltip height of 20 reaches 425,
					// so the page scrolls down.
					int ybound = scene.viewport.ViewportHeight - scene.viewport.ScrollY;
					if (res.Label != null && res.Label.Length > 0 && (res.Rect.y + res.Rect.cy + tooltip_height > ybound))
					{
						scrollPage(NAV_FLAG_DOWN, 0);
					}
					
					// cache spatial navigation...
					leftNode = scene.Selection.getSpot(((SpotNode)res).LeftSpot);
					upNode = scene.Selection.getSpot(((SpotNode)res).UpSpot);
					rightNode = scene.Selection.getSpot(((SpotNode)res).RightSpot);
					downNode = scene.Selection.getSpot(((SpotNode)res).DownSpot);
				}
				else
				{
					// Reached when no node was selected while a node was selected before, such as
					// a missing neighbour spot; the page scrolls by flags with a scroll direction
					// of 0.
					scrollPage(flags, 0);
				}
			}
			
			// Every path that finishes reports the key as handled, whether or not anything moved.
			return true;
		}
	}
}
