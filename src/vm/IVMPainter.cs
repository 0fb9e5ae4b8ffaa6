/*
 * Drawing surface contract: draws images, lines, strings and rectangles at int coordinates,
 * measures text in the current font, and creates images or off-screen painters.
 */
namespace com.prirevia.mobile.vm
{
	/*
	 * @date 2003-02-08: buffers the width/height of the string
	 * @date 2003-03-21: throw graphics out into a very different type
	 */
	public interface IVMPainter
	{

		void addOffset(int dx, int dy);

		IVMImage createImage(int imageType, byte[] bytes);


		IVMImage createImage(string url);

		IVMImage createImage(int cx, int cy);

		IVMPainter createImagePainter(int cxImage, int cyImage);


		void dispose();

		void drawImage(int x, int y, IVMImage image);
		/// <summary>
		/// Stretches into the cx by cy box and, unlike drawImage, returns a bool.
		/// </summary>
		bool drawStretchedImage(int x, int y, int cx, int cy, IVMImage image);

		void drawLine(int x1, int y1, int x2, int y2);

		void drawString(int x, int y, string string_Renamed);

		// specific to charts vvvvvvvvvvvvvvvvv
		string drawRect(bool[] borderDisplay, int[] borderColors, int x, int y, int cx, int cy);

		void drawRect(int x, int y, int cx, int cy);

		/// <summary>
		/// Fill and the bordered drawRect return a string; the plain four-int drawRect returns
		/// nothing.
		/// </summary>
		string fillRect(int x, int y, int cx, int cy);
		// specific to charts ^^^^^^^^^^^^^^^^^


		int FontHeight
		{
			get;
		}


		IVMImage Image
		{
			get;
		}


		/// <summary>
		/// Colours are write-only ints; nothing here reads them back.
		/// </summary>
		int BackgroundColor
		{
			set;
		}


		int Color
		{
			set;
		}


		IVMImage releaseImage();

		VMPoint measureString(string string_Renamed);

		int getHeight(string string_Renamed);

		int getWidth(string string_Renamed);

			bool isSupportedTextScale(double scale);

			void setFont(int flags, double scale);
	}

}
