/*
 * Computes pixel positions and sizes for a progress box drawn along the bottom of the screen, from
 * the screen size and measured element sizes passed to the constructor. The outer Width and Height
 * are derived first; Top, BoxWidth, BoxHeight and the gauge and text extents are then built on
 * them. Nothing is cached, so each read recomputes from the stored fields.
 */
namespace com.prirevia.mobile.model.ui
{
	using CMStringHelper = com.prirevia.mobile.common.CMStringHelper;

	public class ProgressUIModel
	{
		public const int PADDING = 20;

		public const int FUZZY = 8;

		public const int MARGIN = 2;

		public const int TEXT_MARGIN = 2;

		public virtual int Left
		{
			get
			{
				return PADDING;
			}
		}

		public virtual int Top
		{
			get
			{
				// Anchors the box to the bottom: for a 320-pixel screen and a Height of 57, Top is
				// 243, leaving PADDING below the box.
				return screenHeight - Height - PADDING;
			}
		}

		public virtual int BoxLeft
		{
			get
			{
				return PADDING;
			}
		}

		public virtual int SpriteTop
		{
			get
			{
				return MARGIN;
			}
		}

		public virtual int LogoTop
		{
			get
			{
				return MARGIN;
			}
		}

		public virtual int LogoLeft
		{
			get
			{
				return MARGIN;
			}
		}

		public virtual int TitleTop
		{
			get
			{
				return MARGIN;
			}
		}

		public virtual int LabelTop
		{
			get
			{
				return MARGIN + titleHeight;
			}
		}

		public virtual int TitleLeft
		{
			get
			{
				return logoWidth + MARGIN;
			}
		}

		public virtual int LabelLeft
		{
			get
			{
				return logoWidth + MARGIN;
			}
		}

		public virtual int GaugeTop
		{
			get
			{
				// Uses the same inner-content expression as Height, so the gauge starts just below
				// the taller of the logo and the title-plus-label stack, with 5 pixels of gap.
				return MARGIN + System.Math.Max(logoHeight, titleHeight + labelHeight) + 5;
			}
		}

		public virtual int SpriteLeft
		{
			get
			{
				return BoxWidth - spriteWidth;
			}
		}

		public virtual int BoxRight
		{
			get
			{
				// With a 240-pixel screen, Width is 208 and BoxWidth 200, so BoxRight is 220,
				// which is screenWidth minus PADDING.
				return Left + BoxWidth;
			}
		}

		public virtual int GaugeLeft
		{
			get
			{
				return 3;
			}
		}

		public virtual int BoxHeight
		{
			get
			{
				return Height - FUZZY;
			}
		}

		public virtual int GaugeWidth
		{
			get
			{
				return BoxWidth - 5;
			}
		}

		public virtual int BoxWidth
		{
			get
			{
				return Width - FUZZY;
			}
		}

		public virtual int Height
		{
			get
			{
				// Example: logo 30, title 12, label 12 and gauge 10 give max(30, 24) + 5 + 10 =
				// 45, and 45 + 2 + 2 + 8 = 57.
				int innerHeight = System.Math.Max(logoHeight, titleHeight + labelHeight) + 5 + gaugeHeight;
				return innerHeight + MARGIN + MARGIN + FUZZY;
			}
		}

		public virtual int Width
		{
			get
			{
				// FUZZY is added back here because BoxWidth subtracts it, so the visible box spans
				// exactly the screen width minus PADDING on each side.
				return screenWidth - PADDING - PADDING + FUZZY;
			}
		}

		public virtual int TextWidth
		{
			get
			{
				// The space right of the logo that is left for title and label text, which start
				// at logoWidth + MARGIN.
				return BoxWidth - logoWidth - MARGIN;
			}
		}

		public const int UPDATE_PROGRESS_INTERVAL_IN_MS = 125;

		public ProgressUIModel(int screenWidth, int screenHeight, int logoWidth, int logoHeight, int titleHeight, int labelHeight, int gaugeHeight, int spriteWidth)
		{
			this.screenWidth = screenWidth;
			this.screenHeight = screenHeight;
			this.logoWidth = logoWidth;
			this.logoHeight = logoHeight;
			this.titleHeight = titleHeight;
			this.labelHeight = labelHeight;
			this.gaugeHeight = gaugeHeight;
			this.spriteWidth = spriteWidth;
		}

		public const int SHOW_HOURGLASS_AFTER = 1000;

		private int screenWidth;
		private int screenHeight;
		private int logoWidth;
		private int logoHeight;
		private int titleHeight;
		private int labelHeight;
		private int gaugeHeight;
		private int spriteWidth;
	}
}
