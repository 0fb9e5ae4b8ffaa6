/*
 * An owner-drawn list that shows a VMInbox's items, one row per item with a state icon, a label or
 * render time, and a separator line. Rows come only from rebuildInbox, which copies inbox.Items
 * into DataSource. Selection flows both ways: rebuildInbox pushes the inbox's stored index into
 * the list, and OnSelectedIndexChanged writes the list's index back to the inbox. An empty data
 * source paints a centred message instead of rows, and the tooltip is painted over either.
 */
using System;

using VMInbox = com.prirevia.mobile.vm.VMInbox;
using InboxItem = com.prirevia.mobile.vm.InboxItem;
using ITimer = com.prirevia.mobile.common.ITimer;
using IResourceManager = com.prirevia.mobile.common.IResourceManager;
using ITooltipPainter = com.prirevia.mobile.common.ITooltipPainter;
using Tooltip = com.prirevia.mobile.common.Tooltip;
using TooltipPainter = com.prirevia.mobile.winmo.core.TooltipPainter;

namespace com.prirevia.mobile.winmo.ui
{

	public class InboxControl:OpenNETCF.Windows.Forms.OwnerDrawnList
	{
		/// <summary>
		/// These decide the row text in OnDrawItem: the item's label, or its render time in
		/// versions mode.
		/// </summary>
		public const int MODE_CURRENT = 0;
		public const int MODE_VERSIONS = 1;

		/// <summary>
		/// Pixel sizes for row layout. Text starts CX_MARGIN + CX_ICON + CX_REPORT_TO_SCHEDULE = 20
		/// pixels from the row's left edge.
		/// </summary>
		private const int CX_MARGIN = 2;
		private const int CY_MARGIN = 2;
		private const int CX_ICON = 16;
		private const int CY_ICON = 16;
		private const int CX_REPORT_TO_SCHEDULE = 2;
		private const int CX_SCHEDULE_TO_LABEL = 2;
		private const System.String TIME_FORMAT = "hh:mm";
		private const System.String DATE_FORMAT = "ddd, %d MMM, yyyy";
		private const int MILLIS_BEFORE_POP = 20000;

		private com.prirevia.mobile.vm.VMInbox inbox;
		private System.Windows.Forms.ImageList imageList;
		private System.Drawing.Font regularFont;
		private System.Drawing.Font boldFont;
		private int regularFontHeight;
		private int boldFontHeight;
		private com.prirevia.mobile.common.Tooltip tooltip;
		private System.String emptyString;
 		/// <summary>
 		/// One attribute object is reused for every icon, and drawImage resets its colour key
 		/// before each draw.
 		/// </summary>
 		private System.Drawing.Imaging.ImageAttributes imageAttr = new System.Drawing.Imaging.ImageAttributes();
		private int mode;
		
		public InboxControl(VMInbox inbox, ITimer timer, IResourceManager resourceManager)
		{
			this.inbox = inbox;
			this.emptyString = resourceManager.loadString("INBOX_NO_REPORTS");
			
			// An unset selection (-1) becomes the first row, so the index that rebuildInbox later
			// restores points at a real row.
			if (inbox.Selected == - 1)
				inbox.Selected = 0;
			
			ShowScrollbar = true;
			ShowBorder = false;
			
			BackColor = System.Drawing.SystemColors.AppWorkspace;
			ForeColor = System.Drawing.SystemColors.WindowText;
			
			regularFont = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 10, System.Drawing.FontStyle.Regular);
			boldFont = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 10, System.Drawing.FontStyle.Bold);
			
			imageList = new System.Windows.Forms.ImageList();
			// The add order fixes the image indices: getReportIcon returns 0 to 3 for the first
			// four images and never chooses index 4.
			imageList.Images.Add(Properties.Resources.inboxListUnopened);
			imageList.Images.Add(Properties.Resources.inboxListOpened);
			imageList.Images.Add(Properties.Resources.inboxListUnopenedFailed);
			imageList.Images.Add(Properties.Resources.inboxListOpenedFailed);
			imageList.Images.Add(Properties.Resources.inboxSchedule);
			
			using(System.Drawing.Graphics g = CreateGraphics())
			{
				regularFontHeight = (int) g.MeasureString("A", regularFont).Height;
				boldFontHeight = (int) g.MeasureString("A", boldFont).Height;
				
				// Row height becomes the largest of the current ItemHeight and both font heights,
				// plus 2 × CY_MARGIN. With ItemHeight 16 and fonts 13 and 14 high, h is 20.
				// Because h starts from ItemHeight, the height always grows by at least 4.
				int h = ItemHeight;
				
				h = System.Math.Max(h, regularFontHeight);
				h = System.Math.Max(h, boldFontHeight);
				h += 2 * CY_MARGIN;
				
				ItemHeight = System.Math.Max(ItemHeight, h);
			}

			tooltip = new Tooltip(new TooltipPainter(this), CX_MARGIN, timer);
		}
		
		public void  setCurrentMode()
		{
			mode = MODE_CURRENT;
		}
		
		public void  setVersionsMode()
		{
			mode = MODE_VERSIONS;
		}

		/// <summary>
		/// Selected is read before DataSource is assigned. If the rebuild changes the list
		/// selection, OnSelectedIndexChanged copies it back to the inbox, and reading first keeps
		/// the inbox's value for the restore. A list with nothing selected, as after the first
		/// sync, gets its first item selected.
		/// </summary>
		public void  rebuildInbox()
		{
			InboxItem[] items = inbox.Items;
			if (inbox.Selected == - 1)
				inbox.Selected = 0;
			int selected = inbox.Selected;
			
			DataSource = items;
			SelectedIndex = selected;
			
			Invalidate();
		}
		
		public void showTooltip(System.String message)
		{
			using (System.Drawing.Graphics g = CreateGraphics())
			{
				tooltip.setBounds(0, 0, Width, Height);
				tooltip.showMessage(g, message, 5000);
			}
		}
		
		protected override void  Dispose(bool disposing)
		{
			if (disposing)
			{
				regularFont.Dispose();
				boldFont.Dispose();
				// Cleared after disposal so that OnPaint's null check stops painting it.
				if(tooltip != null)
				{
					tooltip.dispose();
					tooltip = null;
				}
			}
			
			base.Dispose(disposing);
		}
		
		protected override System.Object BuildItemForRow(System.Object row)
		{
			// Each data row is added to BaseItems as it is, and the value Add returns becomes the
			// list item.
			return BaseItems.Add(row);
		}
		
		protected override void  OnPaint(System.Windows.Forms.PaintEventArgs ev)
		{
			// With no items, the rows are replaced by a window-coloured fill and the no-reports
			// string, centred horizontally at the top edge.
			if (getItems().Length == 0)
			{
				using (System.Drawing.Brush words = new System.Drawing.SolidBrush(System.Drawing.SystemColors.Window))
				{
					ev.Graphics.FillRectangle(words, ClientRectangle);
				}
				
				using (System.Drawing.Brush window = new System.Drawing.SolidBrush(System.Drawing.SystemColors.WindowText))
				{
					System.Drawing.SizeF size = ev.Graphics.MeasureString(emptyString, regularFont);
					float x = (ClientRectangle.Width - size.Width) / 2f;
					ev.Graphics.DrawString(emptyString, regularFont, window, x, ClientRectangle.Top);
				}
			}
			else
				base.OnPaint(ev);
			
			// Painted last so the tooltip sits on top of the rows or the empty message.
			if (tooltip != null)
				tooltip.paint(ev.Graphics);
		}
		
		protected override void  OnDrawItem(System.Object sender, OpenNETCF.Windows.Forms.DrawItemEventArgs e)
		{
			System.Drawing.Color backColor, textColor;
			if ((e.State & OpenNETCF.Windows.Forms.DrawItemState.Selected) == OpenNETCF.Windows.Forms.DrawItemState.Selected)
			{
				backColor = System.Drawing.SystemColors.Highlight;
				textColor = System.Drawing.SystemColors.HighlightText;
			}
			else
			{
				backColor = System.Drawing.SystemColors.Window;
				textColor = System.Drawing.SystemColors.WindowText;
			}

			using (System.Drawing.Brush back = new System.Drawing.SolidBrush(backColor))
			{
				// The fill starts one pixel down and is one pixel shorter, the same vertical inset
				// as DrawItemEventArgs.DrawBackground.
				e.Graphics.FillRectangle(back, e.Bounds.X, e.Bounds.Y + 1, e.Bounds.Width, e.Bounds.Height - 1);
			}
			
			InboxItem[] items = getItems();
			
			// The background is already painted, so an index outside the list or the data array
			// still leaves a blank row.
			if (e.Index < 0 || e.Index >= this.BaseItems.Count || e.Index >= items.Length)
				return ;
			
			InboxItem item = items[e.Index];
			
			System.Drawing.Rectangle r = e.Bounds;
			r.X += CX_MARGIN;
			
			int icon = getReportIcon(item.getFlags());
			
			// The icon is centred vertically: a 20-pixel row puts the 16-pixel icon 2 pixels down.
			drawImage(e.Graphics, r.X, r.Y + (r.Height - CY_ICON) / 2, icon);
			r.X += CX_ICON;
			r.X += CX_REPORT_TO_SCHEDULE;
			
			System.String label = "";
			switch (mode)
			{
				
				case MODE_CURRENT:  label = item.Label; break;

				case MODE_VERSIONS:  label = item.Metadata.renderTime.ToString(TIME_FORMAT) + " " + item.Metadata.renderTime.ToString(DATE_FORMAT); break;
				
			}

			
			// Falls back to the metadata label when the mode yields null or empty text, or when
			// mode matches neither constant.
			if (label == null || label.Length == 0)
				label = item.Metadata.label;

			System.Drawing.Font font;
			int fontHeight;
			// Items with flag bit 2 set are drawn in the regular font, and all others in bold.
			if ((item.getFlags() & 2) != 0)
			{
				font = regularFont;
				fontHeight = regularFontHeight;
			}
			else
			{
				font = boldFont;
				fontHeight = boldFontHeight;
			}

			using (System.Drawing.Brush text = new System.Drawing.SolidBrush(textColor))
			{
				e.Graphics.DrawString(label, font, text, r.X, r.Y + (r.Height - fontHeight) / 2);
			}

			using (System.Drawing.Pen line = new System.Drawing.Pen(System.Drawing.SystemColors.ControlDark))
			{
				e.Graphics.DrawLine(line, 0, e.Bounds.Bottom, e.Bounds.Width, e.Bounds.Bottom);
			}
			
			base.OnDrawItem(sender, e);
		}

		protected override void  OnSelectedIndexChanged(System.EventArgs e)
		{
			// Runs the base handler first, then copies the new index into the inbox. This is
			// skipped while inbox is null.
			base.OnSelectedIndexChanged(e);
			
			if (this.inbox != null)
			{
				int cursor = SelectedIndex;
				this.inbox.Selected = cursor;
			}
		}

		private InboxItem[] getItems()
		{
			// Casts DataSource, so it returns the array last assigned by rebuildInbox.
			return (InboxItem[]) DataSource;
		}

		private int getReportIcon(int flags)
		{
			int icon;
			// Masks the two flags and maps each of the four combinations to an image index. -1
			// makes drawImage draw nothing.
			switch (flags & (InboxItem.FLAG_ALREADY_OPENED | InboxItem.FLAG_IS_HOME_RENDER))
			{
				case 0:
					icon = 0;
					break;
				case InboxItem.FLAG_ALREADY_OPENED:
					icon = 1;
					break;
				case InboxItem.FLAG_IS_HOME_RENDER:
					icon = 2;
					break;
				case InboxItem.FLAG_ALREADY_OPENED | InboxItem.FLAG_IS_HOME_RENDER:
					icon = 3;
					break;
				default:
					icon = -1;
					break;
			}
			return icon;
		}

		private void  drawImage(System.Drawing.Graphics g, int x, int y, int imageIndex)
		{
			if (imageIndex == - 1)
				return ;
			
			if (imageList.Images[imageIndex] == null)
				return ;
			
			System.Drawing.Image image = imageList.Images[imageIndex];
			
			// The colour of the image's top-left pixel is made transparent, used as both the low
			// and high key.
			imageAttr.SetColorKey(BackgroundImageColor(image), BackgroundImageColor(image));
			
			System.Drawing.Rectangle r = new System.Drawing.Rectangle(x, y, image.Width, image.Height);
			
			g.DrawImage(image, r, 0, 0, image.Width, image.Height, System.Drawing.GraphicsUnit.Pixel, imageAttr);
		}
		
		private System.Drawing.Color BackgroundImageColor(System.Drawing.Image Image)
		{
			
			// Reads pixel (0, 0) from a temporary Bitmap copy, which is disposed before the colour
			// is returned.
			using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(Image))
			{
				System.Drawing.Color backcolor = bmp.GetPixel(0, 0);
				
				return backcolor;
			}
		}
	}
	
}
