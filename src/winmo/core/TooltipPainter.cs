namespace com.prirevia.mobile.winmo.core
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	using ITooltipPainter = com.prirevia.mobile.common.ITooltipPainter;
	using VMColor = com.prirevia.mobile.vm.VMColor;
	using VMPoint = com.prirevia.mobile.vm.VMPoint;
	using VMRect = com.prirevia.mobile.vm.VMRect;

	/// <summary>
	/// Paints tooltips over a control in the control's font; the context passed in is the
	/// Graphics to draw on.
	/// </summary>
	public class TooltipPainter : ITooltipPainter
	{
		private Control control;

		public TooltipPainter(Control control)
		{
			this.control = control;
		}

		public VMPoint measureText(object context, string line)
		{
			SizeF size = ((Graphics) context).MeasureString(line, control.Font);
			return new VMPoint((int) Math.Ceiling(size.Width), (int) Math.Ceiling(size.Height));
		}

		public int getWidth(object context, string line)
		{
			return measureText(context, line).x;
		}

		public int getHeight(object context, string line)
		{
			return measureText(context, line).y;
		}

		/// <summary>
		/// Fills the box, frames it and centres the lines inside it, one under another.
		/// </summary>
		public void paintTooltip(object context, VMRect rect, string[] lines)
		{
			Graphics g = (Graphics) context;
			using (Brush back = new SolidBrush(Painter.toColor(VMColor.TOOLTIP_BACKGROUND)))
			{
				g.FillRectangle(back, rect.x, rect.y, rect.cx, rect.cy);
			}
			using (Pen border = new Pen(Painter.toColor(VMColor.TOOLTIP_BORDER)))
			{
				g.DrawRectangle(border, rect.x, rect.y, rect.cx - 1, rect.cy - 1);
			}
			int height = 0;
			for (int i = 0; i < lines.Length; i++)
				height += getHeight(context, lines[i]);
			int y = rect.y + (rect.cy - height) / 2;
			using (Brush text = new SolidBrush(Painter.toColor(VMColor.TOOLTIP_FOREGROUND)))
			{
				for (int i = 0; i < lines.Length; i++)
				{
					VMPoint size = measureText(context, lines[i]);
					g.DrawString(lines[i], control.Font, text, rect.x + (rect.cx - size.x) / 2, y);
					y += size.y;
				}
			}
		}

		/// <summary>
		/// The control paints the area again.
		/// </summary>
		public void eraseTooltip(object context, VMRect rect)
		{
			control.Invalidate(new Rectangle(rect.x, rect.y, rect.cx, rect.cy));
		}
	}
}
