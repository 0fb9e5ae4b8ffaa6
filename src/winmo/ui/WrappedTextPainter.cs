/*
 * Measures and draws word-wrapped text by having a WordWrapper split it into lines, while this
 * class also serves as the wrapper's text sizer. The font from the latest measureText or paintText
 * call is kept in a field so the sizer callbacks measure with it, which means those calls must
 * store the font before wrapping.
 */
using System;
using System.Drawing;

using com.prirevia.mobile.common;
using com.prirevia.mobile.vm;

namespace com.prirevia.mobile.winmo.ui
{
	class WrappedTextPainter : ITextSizer
	{
		private WordWrapper wordWrapper;
		private Font font;

		public WrappedTextPainter()
		{
			wordWrapper = new WordWrapper(this);
		}

		public SizeF measureText(Graphics g, Font font, string text, int maxWidth, int maxHeight)
		{
			this.font = font;
			string[] lines = wordWrapper.wrapText(g, text, maxWidth, maxHeight);
			SizeF desiredSize = new SizeF();
			for (int i = 0; i < lines.Length; i++)
			{
				SizeF stringSize = g.MeasureString(lines[i], font);
				desiredSize.Width = Math.Max(desiredSize.Width, stringSize.Width);
				desiredSize.Height += stringSize.Height;
			}
			return desiredSize;
		}

		public void paintText(Graphics g, Font font, Brush brush, string text, float x, float y, int maxWidth, int maxHeight)
		{
			this.font = font;
			string[] lines = wordWrapper.wrapText(g, text, maxWidth, maxHeight);
			if (lines.Length == 0)
			{
				return;
			}
			// Every line is advanced by the height of the first line.
			SizeF lineHeight = g.MeasureString(lines[0], font);
			for (int i = 0; i < lines.Length; i++)
			{
				g.DrawString(lines[i], font, brush, x, y);
				y += lineHeight.Height;
			}
		}

		public VMPoint measureText(System.Object context, string line)
		{
			VMPoint p;

			Graphics dc = (Graphics)context;
			SizeF size = dc.MeasureString(line, font);
			// Fractional sizes are truncated toward zero when converted to integers.
			p = new VMPoint((int)size.Width, (int)size.Height);

			return p;
		}

		public int getHeight(System.Object context, string line)
		{
			Graphics dc = (Graphics)context;
			return (int)dc.MeasureString(line, font).Height;
		}

		public int getWidth(System.Object context, string line)
		{
			Graphics dc = (Graphics)context;
			return (int)dc.MeasureString(line, font).Width;
		}
	}
}
