using System.IO;

namespace com.prirevia.mobile.vm
{

	/// <summary>
	/// Define an interface to system images.  Plugged in subsystems enable the
	/// use of images provided no internal replacement exists (such as a vendor-
	/// supported media API.)  Methods are named in such a way as to minimize
	/// direct reference from supporting code.  Comments are provided herein to
	/// minimize the overhead associated with understanding proper reuse of images.
	/// 
	/// AC Feb 11, 2005: Changed getRGB to use 
	/// <variable>x</variable>, <variable>y</variable> instead of
	/// <variable>offx</variable> and <variable>offy</variable> to
	/// be consistent with other library implementations
	/// </summary>
	public interface IVMImage : IVMSerializable
	{
			/// <summary>
			/// Releases the image; it is not used afterwards.
			/// </summary>
			void onImageDispose();

			/// <summary>
			/// Pixels of the area cx by cy at x, y are copied into rgb from offset, each row
			/// scanLength entries apart.
			/// </summary>
			void onImageGetRGB(int[] rgb, int offset, int scanLength, int x, int y, int cx, int cy);

			/// <summary>
			/// Width and height in pixels.
			/// </summary>
			VMPoint onImageGetSize();


			/// <summary>
			/// Same layout as onImageGetRGB, copying from rgb into the image.
			/// </summary>
			void onImageSetRGB(int[] rgb, int offset, int scanLength, int x, int y, int cx, int cy);

			/// <summary>
			/// Writes the image encoded in the given format to the stream.
			/// </summary>
			void onImageSaveEncodedImage(int imageType, Stream out_Renamed);



	}

	/// <summary>
	/// The image types (VM.IMAGE_*) images are made from and saved in.
	/// </summary>
	public struct IVMImage_Fields
	{
		public const int IMAGE_PNG = VM.IMAGE_PNG;
		public const int ENCODEDIMAGE_PNG = VM.IMAGE_PNG;
		public const int ENCODEDIMAGE_JPEG = VM.IMAGE_JPEG;
	}
}
