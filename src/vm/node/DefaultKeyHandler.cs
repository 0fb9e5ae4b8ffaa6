/*
 * Turns key codes into selection moves and viewport scrolling for a VMScene. sendKey tags the key
 * with a scroll direction and may only scroll when the selected node's leading side is hidden.
 * Otherwise it asks the scene's Selection to move. When neither selection nor viewport changed, it
 * falls back to scrollPage, which shifts the viewport by a quarter page and notifies the scene
 * host.
 */
using System;

namespace com.prirevia.mobile.vm.node
{
	public class DefaultKeyHandler : IKeyHandler
	{
		private static readonly Type CLASS = typeof(DefaultKeyHandler);

		private const int KEY_LEFT = 1;
		private const int KEY_RIGHT = 2;
		private const int KEY_TAB = 3;
		private const int KEY_BACKTAB = 4;
		private const int KEY_HOME = 5;
		private const int KEY_END = 6;
		private const int KEY_UP = 7;
		private const int KEY_DOWN = 8;

		private const int NODE_RADIO_BUTTON = 5;

		/// <summary>
		/// Bit in sendKey's flags that enables the hidden-side check; the SCROLL_ bits below are
		/// OR'ed into the same flags value.
		/// </summary>
		private const int FLAG_BOUNDS_CHECKING_ON = 4;
		private const int SCROLL_NONE = 0;
		private const int SCROLL_UP = 8;
		private const int SCROLL_DOWN = 16;
		private const int SCROLL_LEFT = 32;
		private const int SCROLL_RIGHT = 64;

		private const int VISIBLE_LEFT = 1;
		private const int VISIBLE_TOP = 2;
		private const int VISIBLE_RIGHT = 4;
		private const int VISIBLE_BOTTOM = 8;

		private const int VERBOSE_VM = 1;
		
		protected internal VMScene scene;

		public DefaultKeyHandler(VMScene scene)
		{
			this.scene = scene;
		}

		public virtual bool sendKey(int key, int flags)
		{
			Node oldSel = scene.Selection.SelectedNode;
			// On a radio button, up and down become tab moves, so they follow tab order instead of
			// geometry.
			if (oldSel != null && oldSel.Type == NODE_RADIO_BUTTON)
			{
				switch(key)
				{
					case KEY_UP: key = KEY_BACKTAB; break;
					case KEY_DOWN: key = KEY_TAB; break;
				}
			}
			// selDir is a direction on the other axis, used only by the fallback scroll when the
			// key changed nothing; HOME and END leave it 0.
			int selDir = 0;
			switch (key)
			{
				case KEY_LEFT:
					flags |= SCROLL_LEFT;
					selDir = SCROLL_UP;
					break;
				case KEY_BACKTAB:
				case KEY_UP:
					flags |= SCROLL_UP;
					selDir = SCROLL_LEFT;
					break;
				case KEY_RIGHT:
					flags |= SCROLL_RIGHT;
					selDir = SCROLL_DOWN;
					break;
				case KEY_TAB:
				case KEY_DOWN:
					flags |= SCROLL_DOWN;
					selDir = SCROLL_RIGHT;
					break;
			}

			// If the old node's side facing the movement is off screen, the key scrolls toward it
			// and keeps the selection.
			if (oldSel != null && (flags & FLAG_BOUNDS_CHECKING_ON) != 0)
			{
				int visSides = oldSel.Visibility.getVisibleSides(oldSel);
				bool doScrollOnly = false;
				switch(flags & Selection.FLAG_SCROLL_MASK)
				{
					case SCROLL_LEFT:
						if ((visSides & VISIBLE_LEFT) == 0)
							doScrollOnly = true;
						break;
					case SCROLL_UP:
						if ((visSides & VISIBLE_TOP) == 0)
							doScrollOnly = true;
						break;
					case SCROLL_RIGHT:
						if ((visSides & VISIBLE_RIGHT) == 0)
							doScrollOnly = true;
						break;
					case SCROLL_DOWN:
						if ((visSides & VISIBLE_BOTTOM) == 0)
							doScrollOnly = true;
						break;
				}
				if (doScrollOnly)
				{
					scrollPage(flags, SCROLL_NONE);
					return true;
				}
			}

			int oldX = scene.viewport.x;
			int oldY = scene.viewport.y;
			Node newSel = null;

			switch (key)
			{
				case KEY_HOME: newSel = scene.Selection.selectFirst(1, flags); break;
				case KEY_END: newSel = scene.Selection.selectFirst(-1, flags); break;
				case KEY_BACKTAB: newSel = scene.Selection.selectNext(-1, flags, false); break;
				case KEY_LEFT: newSel = scene.Selection.selectRight(-1, flags); break;
				// With no node found vertically, tab order is tried instead.
				case KEY_UP: newSel = scene.Selection.selectDown(-1, flags);
					if (newSel == null)
						newSel = scene.Selection.selectNext(-1, flags, false);
					break;
				case KEY_TAB: newSel = scene.Selection.selectNext(1, flags, false); break;
				case KEY_RIGHT: newSel = scene.Selection.selectRight(1, flags); break;
				case KEY_DOWN: newSel = scene.Selection.selectDown(1, flags);
					if (newSel == null)
						newSel = scene.Selection.selectNext(1, flags, false);
					break;
			}

			if (newSel != null)
				VM.log(CLASS, VERBOSE_VM, "new selection: " + newSel.ToString());
			else
				VM.log(CLASS, VERBOSE_VM, "new selection: NULL");

			// Same node (null to null included) and an unmoved viewport means the key had no
			// effect, so the page scrolls, trying the key's direction before selDir.
			if (oldSel == newSel && oldX == scene.viewport.x && oldY == scene.viewport.y)
			{
				scrollPage(flags, selDir);
			}
			else if (newSel != null)
			{
				scene.Tooltip = newSel.Label;
				// A labelled node whose bottom edge plus 20 passes ViewportHeight minus ScrollY
				// triggers a quarter-page scroll down.
				int margin = 20;
				int bottom = scene.viewport.ViewportHeight - scene.viewport.ScrollY;
				if (newSel.Label != null && newSel.Label.Length > 0 &&
					(newSel.Rect.y + newSel.Rect.cy + margin) > bottom)
					scrollPage(SCROLL_DOWN, SCROLL_NONE);
			}
			return true;
		}

		public virtual bool scrollPage(int preferredFlags, int optionalFlags)
		{
			// Pass 0 tries preferredFlags, pass 1 optionalFlags; the first direction that moves
			// the viewport ends the loop.
			for (int pass = 0;pass < 2;++pass)
			{
				int dir = SCROLL_NONE;
				switch(pass)
				{
					case 0: dir = preferredFlags; break;
					case 1: dir = optionalFlags; break;
				}
				if (dir != SCROLL_NONE)
				{
					int incX = 0;
					int incY = 0;
					switch (dir & Selection.FLAG_SCROLL_MASK)
					{
						case SCROLL_LEFT:
							// Left and up add to the offset, right and down subtract: with a width
							// of 240, left gives +60 and right -60.
							incX = scene.viewport.ViewportWidth / 4; break;
						case SCROLL_UP:
							incY = scene.viewport.ViewportHeight / 4; break;
						case SCROLL_RIGHT:
							incX = -1 * scene.viewport.ViewportWidth / 4; break;
						case SCROLL_DOWN:
							incY = -1 * scene.viewport.ViewportHeight / 4; break;
					}
					int newX = scene.viewport.x + incX;
					int newY = scene.viewport.y + incY;
					bool changed = scene.viewport.scrollTo(newX, newY);
					if (changed)
					{
						if (scene.Host != null)
							scene.Host.onSceneInvalidateRect(scene, null);
						return true;
					}
				}
			}
			// Reached when neither direction moved the viewport, including when both are
			// SCROLL_NONE.
			return false;
		}
	}
}
