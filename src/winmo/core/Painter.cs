namespace com.prirevia.mobile.winmo.core
{
	using System;
	using System.Drawing;
	using System.IO;

	using VM = com.prirevia.mobile.vm.VM;
	using VMPoint = com.prirevia.mobile.vm.VMPoint;
	using IVMImage = com.prirevia.mobile.vm.IVMImage;
	using IVMPainter = com.prirevia.mobile.vm.IVMPainter;
	using FontCache = com.prirevia.mobile.vm.FontCache;
	using DColor = System.Drawing.Color;

	/// <summary>
	/// Paints a scene onto a Graphics, either one the caller owns or one made over a bitmap that
	/// the painter owns until releaseImage hands it over. Colours are 0xRRGGBB; a top byte of 0x0f
	/// is the transparent colour.
	/// </summary>
	public class Painter : IVMPainter
	{
		public const int FT_BOLD = VM.FONT_BOLD;
		public const int FT_ITALIC = VM.FONT_ITALIC;
		public const int FT_UNDERLINED = VM.FONT_UNDERLINE;
		public const int FM_TOOLTIP = VM.FONT_TOOLTIP;

		private static readonly Type CLASS = typeof(Painter);

		/// <summary>
		/// Measuring and drawing share one format, so a measured line is as wide as the drawn one.
		/// </summary>
		private static readonly StringFormat FORMAT;

		static Painter()
		{
			FORMAT = (StringFormat) StringFormat.GenericTypographic.Clone();
			FORMAT.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
		}

		private Graphics g;
		private Bitmap bitmap;
		private RenderImage image;
		private FontCache fontCache;
		private Font font;
		private DColor color = DColor.Black;
		private DColor backgroundColor = DColor.White;
		private int dx;
		private int dy;

		public Painter(Bitmap bitmap, FontCache fontCache) : this(Graphics.FromImage(bitmap), fontCache)
		{
			this.bitmap = bitmap;
		}

		public Painter(Graphics g, FontCache fontCache)
		{
			this.g = g;
			this.fontCache = fontCache;
			setFont(0, 1);
		}

		/// <summary>
		/// Converts a scene colour to an opaque colour, or to a transparent one for the null colour.
		/// </summary>
		internal static DColor toColor(int rgb)
		{
			return DColor.FromArgb(((rgb >> 24) & 0xff) == 0x0f ? 0 : 0xff, (rgb >> 16) & 0xff, (rgb >> 8) & 0xff, rgb & 0xff);
		}

		public int FontHeight
		{
			get
			{
				return (int) Math.Ceiling(font.GetHeight(g));
			}
		}

		/// <summary>
		/// The image under a bitmap painter; null for a painter over a caller's Graphics.
		/// </summary>
		public IVMImage Image
		{
			get
			{
				if (image == null && bitmap != null)
					image = new RenderImage(bitmap);
				return image;
			}
		}

		public int BackgroundColor
		{
			set
			{
				backgroundColor = toColor(value);
			}
		}

		public int Color
		{
			set
			{
				color = toColor(value);
			}
		}

		public void addOffset(int dx, int dy)
		{
			this.dx += dx;
			this.dy += dy;
		}

		public IVMImage createImage(int imageType, byte[] bytes)
		{
			try
			{
				return new RenderImage(new Bitmap(new MemoryStream(bytes)));
			}
			catch (Exception e)
			{
				VM.log(CLASS, VM.SEVERITY_WARNING, "can't decode image of type " + imageType, e);
				return null;
			}
		}

		public IVMImage createImage(string url)
		{
			try
			{
				return new RenderImage(new Bitmap(url));
			}
			catch (Exception e)
			{
				VM.log(CLASS, VM.SEVERITY_WARNING, "can't load image '" + url + "'", e);
				return null;
			}
		}

		public IVMImage createImage(int cx, int cy)
		{
			return new RenderImage(new Bitmap(cx, cy));
		}

		public IVMPainter createImagePainter(int cxImage, int cyImage)
		{
			return new Painter(new Bitmap(cxImage, cyImage), fontCache);
		}

		/// <summary>
		/// Frees the Graphics the painter made, and its bitmap unless releaseImage handed it over.
		/// </summary>
		public void dispose()
		{
			if (bitmap != null)
			{
				g.Dispose();
				bitmap.Dispose();
				bitmap = null;
			}
			image = null;
		}

		public void drawImage(int x, int y, IVMImage image)
		{
			Bitmap b = ((RenderImage) image).RawBitmap;
			g.DrawImage(b, x + dx, y + dy, b.Width, b.Height);
		}

		public bool drawStretchedImage(int x, int y, int cx, int cy, IVMImage image)
		{
			g.DrawImage(((RenderImage) image).RawBitmap, new Rectangle(x + dx, y + dy, cx, cy));
			return true;
		}

		public void drawLine(int x1, int y1, int x2, int y2)
		{
			using (Pen pen = new Pen(color))
			{
				g.DrawLine(pen, x1 + dx, y1 + dy, x2 + dx, y2 + dy);
			}
		}

		/// <summary>
		/// Text is drawn over what is already there; callers fill the background first.
		/// </summary>
		public void drawString(int x, int y, string string_Renamed)
		{
			using (Brush brush = new SolidBrush(color))
			{
				g.DrawString(string_Renamed, font, brush, x + dx, y + dy, FORMAT);
			}
		}

		/// <summary>
		/// Draws the sides that borderDisplay turns on, each in its own colour: 0 left, 1 top,
		/// 2 right, 3 bottom.
		/// </summary>
		public string drawRect(bool[] borderDisplay, int[] borderColors, int x, int y, int cx, int cy)
		{
			int left = x + dx, top = y + dy, right = left + cx - 1, bottom = top + cy - 1;
			int[][] sides = { new int[] { left, top, left, bottom }, new int[] { left, top, right, top }, new int[] { right, top, right, bottom }, new int[] { left, bottom, right, bottom } };
			for (int i = 0; i < sides.Length; i++)
			{
				if (borderDisplay != null && i < borderDisplay.Length && !borderDisplay[i])
					continue;
				using (Pen pen = new Pen(borderColors != null && i < borderColors.Length ? toColor(borderColors[i]) : color))
				{
					g.DrawLine(pen, sides[i][0], sides[i][1], sides[i][2], sides[i][3]);
				}
			}
			return null;
		}

		/// <summary>
		/// Outlines the cx by cy pixels at x, y.
		/// </summary>
		public void drawRect(int x, int y, int cx, int cy)
		{
			using (Pen pen = new Pen(color))
			{
				g.DrawRectangle(pen, x + dx, y + dy, cx - 1, cy - 1);
			}
		}

		/// <summary>
		/// Fills in the current colour, as set through Color.
		/// </summary>
		public string fillRect(int x, int y, int cx, int cy)
		{
			using (Brush brush = new SolidBrush(color))
			{
				g.FillRectangle(brush, x + dx, y + dy, cx, cy);
			}
			return null;
		}

		public IVMImage releaseImage()
		{
			IVMImage released = Image;
			if (bitmap != null)
				g.Dispose();
			bitmap = null;
			image = null;
			return released;
		}

		public VMPoint measureString(string string_Renamed)
		{
			SizeF size = g.MeasureString(string_Renamed, font, PointF.Empty, FORMAT);
			return new VMPoint((int) Math.Ceiling(size.Width), Math.Max((int) Math.Ceiling(size.Height), FontHeight));
		}

		public int getHeight(string string_Renamed)
		{
			return measureString(string_Renamed).y;
		}

		public int getWidth(string string_Renamed)
		{
			return measureString(string_Renamed).x;
		}

		/// <summary>
		/// Fonts are scalable here, so every positive scale is supported.
		/// </summary>
		public bool isSupportedTextScale(double scale)
		{
			return scale > 0;
		}

		public void setFont(int flags, double scale)
		{
			font = (Font) fontCache.getPainterFont(flags, scale);
		}
	}
}
