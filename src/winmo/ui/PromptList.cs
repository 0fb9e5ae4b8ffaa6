/*
 * Shows prompt items as owner-drawn rows, each with a left and a right status icon and a title
 * shortened to fit the width. Tapping a row, or pressing Enter or Space, marks that item viewed
 * and opens its own form modally. Drawing and opening read the rows from DataSource, which must
 * hold a PromptItem array. Validation instead walks the enclosing PromptValuableFactory's Items
 * collection, so the two need to stay in the same order.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using com.prirevia.mobile.prompts;
using OpenNETCF.Windows.Forms;
using Image = System.Drawing.Image;
namespace com.prirevia.mobile.winmo.ui
{
	public class PromptList:OwnerDrawnList
	{
		private const int CX_MARGIN = 2;
		private const int CY_MARGIN = 2;
		private const int CX_ICON = 16;
		private const int CY_ICON = 16;
		private const int PADDING_X = 2;
		/// <summary>
		/// These indexes follow the order in which the constructor adds images to imageList, so
		/// adding or reordering images has to keep them in step.
		/// </summary>
		public static readonly int blankIcon = 0;
		public static readonly int okIcon = 1;
		public static readonly int requiredIcon = 2;
		public static readonly int optionalIcon = 3;
		public static readonly int attentionIcon = 4;
		public static readonly int warningIcon = 5;
		
		public System.Windows.Forms.ImageList ImageList
		{
			get
			{
				return imageList;
			}
			
			set
			{
				imageList = value;
			}
			
		}
		private System.Windows.Forms.ImageList imageList;
		private System.Drawing.Font regularFont;
		
		private PromptValuableFactory enclosingInstance;
		
		private void  InitBlock(PromptValuableFactory enclosingInstance)
		{
			this.enclosingInstance = enclosingInstance;
		}
		public PromptValuableFactory Enclosing_Instance
		{
			get
			{
				return enclosingInstance;
			}
			
		}
		private System.Drawing.Imaging.ImageAttributes imageAttr = new System.Drawing.Imaging.ImageAttributes();
		
		public PromptList(PromptValuableFactory enclosingInstance):base()
		{
			InitBlock(enclosingInstance);
			ShowScrollbar = true;
			BackColor = System.Drawing.SystemColors.AppWorkspace;
			ForeColor = System.Drawing.SystemColors.WindowText;
			
			// We use this as an "open" command instead of focus + double-click
			KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.PromptList_KeyPress);
			Click += new System.EventHandler(this.PromptList_Click);
			
			// Adjust rows heights to the biggest one
			Graphics tmpGrfx = CreateGraphics();
			// The row height is the larger of the measured height of "A" and the current height,
			// plus 4 pixels.
			ItemHeight = System.Math.Max((int) tmpGrfx.MeasureString("A", Font).Height, ItemHeight) + 4;
			
			// Preload the fonts used during painting
			regularFont = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 10.0f, System.Drawing.FontStyle.Regular);

			imageList = new System.Windows.Forms.ImageList();
			imageList.Images.Add(Properties.Resources.icon_blank_check);
			imageList.Images.Add(Properties.Resources.icon_good);
			imageList.Images.Add(Properties.Resources.icon_right_orange2);
			imageList.Images.Add(Properties.Resources.icon_right_blue2);
			imageList.Images.Add(Properties.Resources.icon_attention2);
			imageList.Images.Add(Properties.Resources.icon_warn);			

			tmpGrfx.Dispose();
		}
		
		private void  PromptList_Click(System.Object sender, System.EventArgs e)
		{
			showPage();
		}
		
		private void  PromptList_KeyPress(System.Object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			switch (e.KeyChar)
			{
				
				case '\r': 
				case ' ': 
					showPage();
					break;
				
			}
		}

		/// <summary>
		/// Shows the page of the selected prompt item.
		/// </summary>
		private void showPage()
		{
			try
			{
				if (this.SelectedIndex > -1)
				{
					PromptItem[] items = getItems();
					// SelectedIndex indexes the DataSource array directly. Any failure while
					// opening the item's form is ignored.
					PromptItem item = items[SelectedIndex];
					item.Control.setViewed();
					item.Form.ShowDialog();
				}
			}
			catch (System.Exception)
			{
			}
		}
		
		protected override System.Object BuildItemForRow(System.Object row)
		{
			return BaseItems.Add(row);
		}
		
		private void  drawImage(Graphics g, int x, int y, int imageIndex)
		{
			// An index of -1 means no icon is drawn for that side of the row.
			if (imageIndex == - 1)
				return ;

			System.Drawing.Image img = imageList.Images[imageIndex];
			if (img == null)
				return;

			// The image's top-left pixel is used as both ends of the color key, so pixels of
			// exactly that color are drawn transparent.
			imageAttr.SetColorKey(BackgroundImageColor(img), BackgroundImageColor(img));
			Rectangle rect = new Rectangle(x, y, img.Width, img.Height);
			g.DrawImage(img, rect, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, imageAttr);
		}
		
		protected override void  Dispose(bool disposing)
		{
			if (disposing)
			{
				regularFont.Dispose();
			}
			base.Dispose(disposing);
		}
		
		protected override void  OnDrawItem(System.Object sender, OpenNETCF.Windows.Forms.DrawItemEventArgs e)
		{
			Color backColor;
			Color foreColor;
			if ((e.State & OpenNETCF.Windows.Forms.DrawItemState.Selected) == OpenNETCF.Windows.Forms.DrawItemState.Selected)
			{
				backColor = System.Drawing.SystemColors.Highlight;
				foreColor = System.Drawing.SystemColors.HighlightText;
			}
			else
			{
				backColor = System.Drawing.SystemColors.Window;
				foreColor = System.Drawing.SystemColors.WindowText;
			}
			// First, paint the background
			using (System.Drawing.Brush solidBrush = new System.Drawing.SolidBrush(backColor))
			{
				// The fill starts one pixel lower and is one pixel shorter, which leaves the top
				// line of the row unpainted.
				e.Graphics.FillRectangle(solidBrush, e.Bounds.X, e.Bounds.Y+1, e.Bounds.Width, e.Bounds.Height-1);
			}
			
			PromptItem[] items = getItems();
			// The background is painted for every index, but content is drawn only when the index
			// is valid for both BaseItems and the DataSource array.
			if (e.Index >= 0 && e.Index < BaseItems.Count &&
				e.Index < items.Length)
			{
				PromptItem item = items[e.Index];
				Rectangle r;
				
				r = e.Bounds;
				r.X += CX_MARGIN;
				
				// Icons are centred vertically; a 24-pixel row gives (24 - 16) / 2 = 4 pixels of
				// offset. The right icon sits 2 pixels in from the control's right edge.
				drawImage(e.Graphics, r.X, r.Y + (r.Height-CY_ICON)/2, item.LeftIcon);
				
				drawImage(e.Graphics, this.Width - CX_MARGIN - CX_ICON, r.Y + (r.Height - CY_ICON)/2, item.RightIcon);
				
				System.String title = item.ToString();
				
				Font theFont;
				Brush titleBrush;
				
				theFont = regularFont;
				titleBrush = new System.Drawing.SolidBrush(foreColor);

				int rowDescriptorHeight = (int) e.Graphics.MeasureString("A", regularFont).Height;
				// The title starts after the margin and the left icon, at Bounds.X + 2 + 16 + 2.
				// It is centred on the measured height of "A", and dotdotdot is given the full
				// control width as its limit.
				e.Graphics.DrawString(
					dotdotdot(e.Graphics, false, regularFont, title, this.Width),
					theFont, 
					titleBrush,
					r.X + CX_ICON + CX_MARGIN, r.Y + (r.Height-rowDescriptorHeight)/2);
				
				System.Drawing.Pen darkPen = new System.Drawing.Pen(System.Drawing.SystemColors.ControlDark);
				// A ControlDark line along the bottom edge separates this row from the next.
				e.Graphics.DrawLine(darkPen, 0, e.Bounds.Bottom, e.Bounds.Width, e.Bounds.Bottom);
				
				titleBrush.Dispose();
				darkPen.Dispose();
				
				base.OnDrawItem(sender, e);
			}
		}
		
		/// <summary>
		/// Shortens the string in passes until its measured width fits, estimating characters per
		/// pixel from the latest measurement. For example, 20 characters measuring 200 pixels
		/// against 150 allowed give 20/200 = 0.1, ceil(0.1 × 50) = 5, and a count of 20 - 3 - 5 =
		/// 12 passed to trimRight, or to abbreviate when start is true. The subtracted reserve
		/// grows by one each pass. Once the count is zero or less, the current string is returned
		/// even if it is still too wide.
		/// </summary>
		public System.String dotdotdot(Graphics g, bool start, Font f, System.String subtitle, int width)
		{
			int actualWidth = System.Int32.MaxValue;
			int allocWidth = width;
			int shortenedalpha = 3; //length of short string, i.e. for enough dots to be shown
			while (actualWidth > allocWidth)
			{	//this computation breaks up at super low widthea
				actualWidth = (int) g.MeasureString(subtitle, f).Width;
				if (actualWidth > allocWidth)
				{
					int extraWidth = actualWidth - allocWidth;
					double charwidth = ((double) subtitle.Length) / ((double) actualWidth);
					int extraChars = subtitle.Length - (shortenedalpha++) - ((int) System.Math.Ceiling(System.Convert.ToDouble(charwidth * extraWidth)));
					if (extraChars <= 0)
						return subtitle;
					if (start)
						subtitle = com.prirevia.mobile.common.CMStringHelper.abbreviate(extraChars, subtitle);
					else
						subtitle = com.prirevia.mobile.common.CMStringHelper.trimRight(extraChars, subtitle);
				}
				else
				{
					return subtitle;
				}
			}
			return subtitle;
		}

		private System.Drawing.Color BackgroundImageColor( System.Drawing.Image image )
		{   
			// The image is copied into a Bitmap so GetPixel can read it, and the copy is disposed
			// right after.
			System.Drawing.Bitmap bmp = new Bitmap(image);

			System.Drawing.Color col = bmp.GetPixel( 0,0 );
			bmp.Dispose();
			return col;
		}
		
		private PromptItem[] getItems()
		{
			return (PromptItem[]) DataSource;
		}
		
		/// <summary>
		/// Evaluates every non-null item in the factory's Items, continues past any that fail, and
		/// discards the results.
		/// </summary>
		public void  validateAll(bool silently)
		{
			System.Collections.IEnumerator iter = Enclosing_Instance.Items.GetEnumerator();
			while (iter.MoveNext())
			{
				PromptItem item = (PromptItem) iter.Current;
				if (item != null)
				{
					item.evaluate(silently);
				}
			}
		}
		
		public bool validate(bool silently)
		{
			// Looks up SelectedIndex in the factory's Items; a null entry counts as valid.
			PromptItem item = (PromptItem) Enclosing_Instance.Items[SelectedIndex];
			if (item == null)
				return true;
			return item.evaluate(silently);
		}
	}
}
