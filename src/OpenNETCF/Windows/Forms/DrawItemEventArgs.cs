/*
 * Carries what an owner-drawn list needs to paint one item: the target Graphics, font, bounds,
 * item index, draw state and two colours. It also offers helpers that paint the item's background
 * or focus outline inside those bounds. The fields are set only in the constructors, and every
 * drawing call goes through the stored Graphics.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace OpenNETCF.Windows.Forms
{
	#region class DrawItemEventArgs
	public class DrawItemEventArgs : EventArgs 
	{
		Color backColor;
		Color foreColor;
		Font font;
		int index;
		Graphics graphics;
		Rectangle rect;
		DrawItemState state;

		public DrawItemEventArgs(
			Graphics graphics, Font font, Rectangle rect, int index, DrawItemState state, Color foreColor, Color backColor)
		{
			this.graphics = graphics;
			this.font = font;
			this.rect = rect;
			this.index = index;
			this.state = state;
			this.foreColor = foreColor;
			this.backColor = backColor;
		}

		/// <summary>
		/// For callers with no colours of their own: ForeColor and BackColor then report the system
		/// control-text and window colours.
		/// </summary>
		public DrawItemEventArgs(
			Graphics graphics, Font font, Rectangle rect, int index, DrawItemState state)
		{
			this.graphics = graphics;
			this.font = font;
			this.rect = rect;
			this.index = index;
			this.state = state;
			this.foreColor = SystemColors.ControlText;
			this.backColor = SystemColors.Window;
	    }

		public Rectangle Bounds
		{
			get { return rect; }
		}

		public virtual void DrawBackground()
		{
			Brush backBrush;

			// Any state that includes Selected gets the highlight colour.
			if ((state & DrawItemState.Selected) == DrawItemState.Selected)
				backBrush = new SolidBrush(SystemColors.Highlight);
			else
				backBrush = new SolidBrush(backColor);

			// The fill is inset one pixel from the left and top and is one pixel shorter. Bounds
			// (10, 20, 100, 30) fill (11, 21, 100, 29).
			Rectangle r = new Rectangle(rect.X + 1, rect.Y, rect.Width, rect.Height - 1);
			r.Y += 1;
			graphics.FillRectangle(backBrush, r);
			backBrush.Dispose();
		}

		public virtual void DrawBackground(Color color)
		{
			Brush backBrush = new SolidBrush(color);
			Rectangle r = new Rectangle(rect.X + 1, rect.Y, rect.Width, rect.Height - 1);
			r.Y += 1;
			graphics.FillRectangle(backBrush, r);
			backBrush.Dispose();
		}

		public virtual void DrawFocusRectangle()
		{
			Rectangle r = rect;
			r.Width -=1 ;
			// Width shrinks by one, then Inflate(-1, 0) moves the left edge in by one and cuts two
			// more from the width. Bounds (0, 0, 100, 20) give an outline at (1, 0, 97, 20).
			r.Inflate(-1, 0);
		   graphics.DrawRectangle(new Pen(SystemColors.Highlight), r);
		}

		public DrawItemState State
		{
			get { return state; }
		}
		public Graphics Graphics
		{
			get { return graphics; }
		}
		public int Index
		{
			get { return index; }
		}

		public Font Font
		{
			get { return font; }
		}

		public Color BackColor
		{
			get { return backColor; }
		}

		public Color ForeColor
		{
			get { return foreColor; }
		}
	}
	#endregion
}
