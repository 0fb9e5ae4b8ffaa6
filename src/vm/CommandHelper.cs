/*
 * Turns the state of a scene and its selected node into a long bit mask of enabled commands, maps
 * a node to a menu text key, and picks a default command from a mask. getEnabledCommands copies
 * node and scene style flags into the mask, often at the same bit values, and getDefaultCommand
 * reads back bits 1, 2 and 4.
 */
using com.prirevia.mobile.vm.node;
using System;
namespace com.prirevia.mobile.vm
{
	public class CommandHelper
	{
		public static long getEnabledCommands(VMScene scene)
		{
			// A null scene gives 0; any other scene gets a type bit and 8192, so its mask is never
			// 0.
			long val = 0L;
			if (scene == null)
			{
				return val;
			}
			if (scene.Type == 1)
			{
				val |= 8388608L;
			}
			else
			{
				val |= 16777216L;
			}
			Node selectedNode = scene.Selection.SelectedNode;
			if (selectedNode != null)
			{
				// Style 32 takes precedence over 4194304, so a node with both gets only bit 1.
				if (selectedNode.checkStyle(32))
				{
					val |= 1L;
				}
				else if (selectedNode.checkStyle(4194304))
				{
					val |= 134217728L;
				}
				if (selectedNode.checkStyle(64))
				{
					val |= 2L;
				}
				if (selectedNode.checkStyle(128))
				{
					val |= 4L;
				}
				// With 65536 set, 131072 chooses the higher bit; 131072 without 65536 adds
				// nothing.
				if (selectedNode.checkStyle(65536))
				{
					if (selectedNode.checkStyle(131072))
					{
						val |= 131072L;
					}
					else
					{
						val |= 65536L;
					}
				}
				if (scene.checkStyle(4))
				{
					if (RowColumnFocusBuilder.isAbleToSwitchFocus(selectedNode))
					{
						val |= 2097152L;
					}
					if (selectedNode.checkStyle(256))
					{
						val |= 16L;
					}
					if (selectedNode.checkStyle(512))
					{
						val |= 32L;
					}
				}
				if (scene.checkStyle(8))
				{
					if (RowColumnFocusBuilder.isAbleToSwitchFocus(selectedNode))
					{
						val |= 4194304L;
					}
					if (selectedNode.checkStyle(1024))
					{
						val |= 64L;
					}
					if (selectedNode.checkStyle(2048))
					{
						val |= 128L;
					}
				}
				if (selectedNode.checkStyle(262144))
				{
					val |= 262144L;
				}
				if (selectedNode.checkStyle(8388608))
				{
					val |= 268435456L;
				}
				if (selectedNode.checkStyle(16777216))
				{
					val |= 536870912L;
				}
				if (selectedNode.checkStyle(33554432))
				{
					val |= 1073741824L;
				}
				if (selectedNode.Type == 6 || (selectedNode.ChildCount == 1 && selectedNode.getChild(0).Type == 6))
				{
					val |= 33554432L;
					val |= 67108864L;
				}
			}
			if (scene.RootNode != null && scene.RootNode.checkStyle(16384))
			{
				val |= 16384L;
				if (scene.FindNextActive)
				{
					val |= 32768L;
				}
			}
			if (scene.RootNode != null && scene.RootNode.checkStyle(16384))
			{
				val |= 1048576L;
				val |= 524288L;
			}
			// Zoom bits overlap: 2048 below 300 and 4096 above 10, so 11 to 299 sets both, 300
			// only 4096, and 10 only 2048.
			int zoomLevel = scene.ZoomLevel;
			if (zoomLevel < 300)
			{
				val |= 2048L;
			}
			if (zoomLevel > 10)
			{
				val |= 4096L;
			}
			val |= 8192L;

            VMRender render = scene.Render;
            if (render != null)
            {
                int pageCount = render.PageCount;
                int pageIndex = scene.PageIndex;
                // Page bits need a render with more than one page: with 3 pages, index 0 adds 256
                // and 512, index 2 adds 256 and 1024, and index 1 adds all three.
                if (pageCount > 1)
                {
                    val |= 256L;
                    if (pageIndex > 0)
                    {
                        val |= 1024L;
                    }
                    if (pageIndex < pageCount - 1)
                    {
                        val |= 512L;
                    }
                }
            }
			return val;
		}
		public static string getFocusObjectText(VMScene scene)
		{
			return CommandHelper.getFocusObjectText(scene.Selection.SelectedNode);
		}
		/// <summary>
		/// Falls back to MENU_FOCUS_OBJECT for a null node or any unlisted type; type 4 is cast to
		/// GroupNode and decided by its GroupType.
		/// </summary>
		public static string getFocusObjectText(Node selectedNode)
		{
			string result = "MENU_FOCUS_OBJECT";
			if (selectedNode != null)
			{
				int type = selectedNode.Type;
				switch (type)
				{
				case 4:
				{
					GroupNode groupNode = (GroupNode)selectedNode;
					int groupType = groupNode.GroupType;
					switch (groupType)
					{
					case 3:
						result = "MENU_FOCUS_FOOTER";
						break;
					case 2:
						result = "MENU_FOCUS_HEADER";
						break;
					case 5:
						result = "MENU_FOCUS_CHART";
						break;
					case 4:
						result = "MENU_FOCUS_IMAGE";
						break;
					default:
						// Exactly one of styles 16384 and 32768 picks text or image; both or
						// neither keep the default key.
						if (selectedNode.checkStyle(16384) && !selectedNode.checkStyle(32768))
						{
							result = "MENU_FOCUS_TEXT";
						}
						else if (!selectedNode.checkStyle(16384) && selectedNode.checkStyle(32768))
						{
							result = "MENU_FOCUS_IMAGE";
						}
						break;
					}
					break;
				}
				case 2:
				case 3:
					result = "MENU_FOCUS_TABLE";
					break;
				case 6:
					result = "MENU_FOCUS_TEXT";
					break;
				case 8:
					result = "MENU_FOCUS_IMAGE";
					break;
				}
			}
			return result;
		}
		/// <summary>
		/// Returns one bit, checked in the order 2, 4, 1: state 7 gives 2, state 5 gives 4, and a
		/// state with none of them gives 0.
		/// </summary>
		public virtual long getDefaultCommand(long state)
		{
			if ((state & 2L) != 0L)
			{
				return 2L;
			}
			if ((state & 4L) != 0L)
			{
				return 4L;
			}
			if ((state & 1L) != 0L)
			{
				return 1L;
			}
			return 0L;
		}
	}
}
