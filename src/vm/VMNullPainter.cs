/*
 * Wraps another IVMPainter and forwards font, measuring, colour, offset and image-creation calls
 * to it, while the draw, fill, clip and dispose calls do nothing. Callers therefore get real sizes
 * and fonts from the wrapped painter with nothing drawn.
 */
using System;

namespace com.prirevia.mobile.vm
{

	public sealed class VMNullPainter : IVMPainter
	{

		public int FontHeight
		{
			get 
			{
				return realPainter.FontHeight;
			}
		}

		public IVMImage Image
		{
			get 
			{
				return realPainter.Image;
			}
		}

		public int BackgroundColor
		{
			set 
			{
				this.realPainter.BackgroundColor = value;
			}
		}

		public int Color
		{
			set 
			{
				this.realPainter.Color = value;
			}
		}

		private IVMPainter realPainter;
		
		public VMNullPainter(IVMPainter realPainter)
		{
			
			this.realPainter = realPainter;
		}
		
		/// <summary>
		/// Offsets, colours and fonts set through this wrapper change the wrapped painter's own
		/// state, and that state stays changed after the wrapper is dropped.
		/// </summary>
		public void addOffset(int dx, int dy)
		{
			realPainter.addOffset(dx, dy);
		}

		public IVMImage createImage(int imageType, byte[] bytes)
		{
			return realPainter.createImage(imageType, bytes);
		}

		public IVMImage createImage(String url)
		{
			return realPainter.createImage(url);
		}

		public IVMImage createImage(int cx, int cy)
		{
			return realPainter.createImage(cx, cy);
		}

		public IVMPainter createImagePainter(int cxImage, int cyImage)
		{
			return realPainter.createImagePainter(cxImage, cyImage);
		}

		/// <summary>
		/// The wrapped painter is not disposed here; whoever created it keeps that duty.
		/// </summary>
		public void dispose()
		{
		}

		public void  drawImage(int x, int y, IVMImage image)
		{
		}

		/// <summary>
		/// Reports true although nothing is drawn.
		/// </summary>
		public Boolean drawStretchedImage(int x, int y, int cx, int cy, IVMImage image)
		{
			return true;
		}

		public void  drawLine(int x1, int y1, int x2, int y2)
		{
		}

		public void  drawSelection(int x, int y, int cx, int cy)
		{
		}

		public void  drawString(int x, int y, String string_Renamed)
		{
		}

		public String drawRect(bool[] borderDisplay, int[] borderColors, int x, int y, int cx, int cy)
		{
			return null;
		}

		public void  drawRect(int x, int y, int cx, int cy)
		{
		}

		public void  fillPolygon(int[] x, int[] y)
		{
		}

		public String fillRect(int x, int y, int cx, int cy)
		{
			return null;
		}

		public IVMImage releaseImage()
		{
			return realPainter.releaseImage();
		}

		public VMPoint measureString(String string_Renamed)
		{
			return realPainter.measureString(string_Renamed);
		}

		public int getWidth(String string_Renamed)
		{
			return realPainter.getWidth(string_Renamed);
		}

		public int getHeight(String string_Renamed)
		{
			return realPainter.getHeight(string_Renamed);
		}

		public void  setClip(int x, int y, int cx, int cy)
		{
		}
		
		public Boolean isSupportedTextScale(double scale)
		{
			return realPainter.isSupportedTextScale(scale);
		}
		
		/// <summary>
		/// Forwarded so that later measureString, getWidth and getHeight calls use the chosen font
		/// and scale.
		/// </summary>
		public void  setFont(int font, double scale)
		{
			realPainter.setFont(font, scale);
		}
	}
}
