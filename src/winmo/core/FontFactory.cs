/*
 * Builds System.Drawing fonts for FontCache. The tooltip flag gives a fixed 10-point sans-serif
 * font and ignores scale. Otherwise the configured font name is sized by FontSize times scale, and
 * bold, italic and underline flags are mapped onto FontStyle bits.
 */
namespace com.prirevia.mobile.winmo.core
{
	using System;
	using System.Drawing;
	using com.prirevia.mobile.common;
	using com.prirevia.mobile.vm;

	[CLSCompliant(false)]
	class FontFactory : FontCache.IFontFactory
	{
		public FontFactory(Options options)
		{
			this.options = options;
		}


		public object createFont(int flags, double scale)
		{
			Font f = null;
			if ((flags & Painter.FM_TOOLTIP) != 0)
			{
				f = new Font(FontFamily.GenericSansSerif, TOOLTIP_FONT_SIZE, FontStyle.Regular);
			}
			else
			{
				// Rounds half up with a floor of 1. For example, FontSize 9 at scale 1.5 gives
				// 13.5 + 0.5 = 14, and scale 0 gives 1.
				int pointHeight = Math.Max((int) ((options.FontSize * scale) + 0.5), 1); // point height
				
				uint style = 0;
				if ((flags & Painter.FT_BOLD) != 0)
				{
					style |= (uint) FontStyle.Bold;
				}
				if ((flags & Painter.FT_ITALIC) != 0)
				{
					style |= (uint) FontStyle.Italic;
				}
				if ((flags & Painter.FT_UNDERLINED) != 0)
				{
					style |= (uint) FontStyle.Underline;
				}
				
				FontStyle fs = (FontStyle) style;
				f = new Font(options.FontName, pointHeight, fs);
				
			}

			return f;
		}
		
		private Options options;
		private const int TOOLTIP_FONT_SIZE = 10;
	}
}
