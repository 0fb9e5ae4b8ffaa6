/*
 * Caches fonts made by an injected factory, keyed by the bold, italic and underlined bits, plus
 * one fixed tooltip font made at construction at scale 0.7. getPainterFont fills the cache on
 * demand and clears it whenever a different scale is asked for, so cached fonts always match the
 * last scale requested.
 */
namespace com.prirevia.mobile.vm
{
	using com.prirevia.mobile.common;
	using Painter = com.prirevia.mobile.winmo.core.Painter;
	
	public sealed class FontCache
	{
		static FontCache()
		{
			FONT_MASK = Painter.FT_BOLD | Painter.FT_ITALIC | Painter.FT_UNDERLINED;
		}
		
		private static readonly int FONT_MASK;
		private object[] painterFonts;
		private double painterFontsScale;
		private object tooltipFont;
		private FontCache.IFontFactory ff;
		
		public interface IFontFactory
		{
			object createFont(int flags, double scale);
		}
		
		public FontCache.IFontFactory FontFactory
		{
			get
			{
				return ff;
			}
			
		}
		public FontCache(FontCache.IFontFactory ff)
		{
			this.ff = ff;
			// A masked flag value never exceeds FONT_MASK, so FONT_MASK + 1 slots hold every bold,
			// italic and underline combination.
			painterFonts = new object[FONT_MASK + 1];
			painterFontsScale = 1;
			tooltipFont = ff.createFont(Painter.FM_TOOLTIP, 0.7);
		}
		
		public object getPainterFont(int flags, double scale)
		{
			object font = null;
			if ((flags & Painter.FM_TOOLTIP) != 0)
			{
				font = tooltipFont;
			}
			else
			{
				if (scale != painterFontsScale)
				{
					cleanFontCache();
					painterFontsScale = scale;
				}
				// Other flag bits are dropped, so requests that differ only in those bits share
				// one slot.
				flags &= FONT_MASK;
				if (painterFonts[flags] != null)
				{
					font = painterFonts[flags];
				}
				else
				{
					font = ff.createFont(flags, scale);
					painterFonts[flags] = font;
				}
			}

			return font;
		}
		
		public void cleanFontCache()
		{
			for (int i = 0; i < painterFonts.Length; i++)
			{
				painterFonts[i] = null;
			}
		}
	}
}
