namespace com.prirevia.mobile.winmo.core
{
	using System;
	using Bitmap = System.Drawing.Bitmap;

	using VMPoint = com.prirevia.mobile.vm.VMPoint;
	using IVMImage = com.prirevia.mobile.vm.IVMImage;
	using IVMSerializable = com.prirevia.mobile.vm.IVMSerializable;
	
	class RenderImage:IVMImage, IVMSerializable
	{
		public RenderImage(Bitmap bitmap)
		{
			this.bitmap = bitmap;
		}

		virtual internal System.Drawing.Bitmap RawBitmap
		{
			get
			{
				return this.bitmap;
			}
			
		}

		public void onImageDispose()
		{
			bitmap.Dispose();
		}

		/// <summary>
		/// Row r of the rectangle starts at offset + r * scanLength, so scanLength must be at least
		/// cx; with offset 0 and scanLength 10, row 2 starts at index 20.
		/// </summary>
		public void onImageGetRGB(int[] rgb, int offset, int scanLength, int x, int y, int cx, int cy)
		{
			for (int r = 0; r < cy; r++)
			{
				int rgbp = offset + r * scanLength;
				for (int q = 0; q < cx; q++)
				{
					rgb[rgbp] = bitmap.GetPixel(x + q, y + r).ToArgb();
					// Callers receive 24-bit RGB values whose top byte is always zero.
					rgb[rgbp] &= 0xFFFFFF; // Ignore the alpha portion
					rgbp++;
				}
			}
		}

		public VMPoint onImageGetSize()
		{
			return new VMPoint(bitmap.Width, bitmap.Height);
		}

		public void onImageSetRGB(int[] rgb, int offset, int scanLength, int x, int y, int cx, int cy)
		{
            for (int r = 0; r < cy; r++)
            {
                int rgbp = offset + r * scanLength;
                for (int q = 0; q < cx; q++)
                {
                    // The color we get back contains the alpha portion - we mask it out to zero
                    int color = (rgb[rgbp] & 0xFFFFFF);
                    // FromArgb takes the top byte as alpha, so the pixel is set fully opaque.
                    bitmap.SetPixel(x + q, y + r, System.Drawing.Color.FromArgb(unchecked((int) 0xFF000000) | color));
                    rgbp++;
                }
            }
		}

		public void onImageSaveEncodedImage(int imageType, System.IO.Stream out_Renamed)
		{
			throw new System.NotSupportedException();
		}

		public int onSerializableGetRTTI()
		{
			return - 1;
		}

		public void onSerializableSave(System.IO.BinaryWriter out_Renamed)
		{
			// check: 10214
			// as we won't save our images
			// we'll throw a NotSupportedException
			// instead of a RuntimeException
			com.prirevia.mobile.vm.VM.log(GetType(), com.prirevia.mobile.vm.VM.ERROR, "can't save image");
			// Images are never serialized; saving and loading both log an error and throw.
			throw new System.NotSupportedException();
		}

		public void onSerializableLoad(System.IO.BinaryReader in_Renamed)
		{
			// check: 10214
			// as we won't save our images
			// we'll throw a NotSupportedException
			// instead of a RuntimeException
			com.prirevia.mobile.vm.VM.log(GetType(), com.prirevia.mobile.vm.VM.ERROR, "can't load image");
			throw new System.NotSupportedException();
		}

		 private System.Drawing.Bitmap bitmap;
	}
}
