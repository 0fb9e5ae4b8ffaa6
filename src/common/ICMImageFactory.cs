using System.IO;
namespace com.prirevia.mobile.common
{
	using IServerResponse = com.prirevia.mobile.request.IServerResponse;
	using IVMImage = com.prirevia.mobile.vm.IVMImage;
	using VMScene = com.prirevia.mobile.vm.VMScene;

	public interface ICMImageFactory
	{
		/// <summary>
		/// create an image from the input stream
		/// </summary>
		/// <param name="o">raw bytes of image, assumed to be not null</param>
		/// <returns>an IVMImage, never null</returns>
		IVMImage create(Stream o);


		/// <summary>
		/// Creates a blank image of the given width and height.
		/// </summary>
		IVMImage create(int w, int h);

		IVMImage create(object o);

		/// <summary>
		/// request an image from a server
		/// </summary>
		IVMImage create(VMScene scene, MobileServiceProxy service, IServerResponse c);

		/// <summary>
		/// Builds a composite image divided into square tiles of tileSize pixels.
		/// </summary>
		CMCompositeImage create(int w, int h, int tileSize);

	}
}
