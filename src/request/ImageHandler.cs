namespace com.prirevia.mobile.request
{
	using System;
	using com.prirevia.mobile.common;
	using com.prirevia.mobile.task;
	using com.prirevia.mobile.vm;
	
	/// <summary>
	/// The ImageHandler class is a concrete implementation of
	/// this IServerResponseHandler interface and is used
	/// in handling requests that will result in image data.
	/// This is overridden again for clients that need more
	/// processing ability.
	/// </summary>
	/// <seealso cref="com.prirevia.mobile.request.IRecoverableResponseHandler">
	/// </seealso>
	public class ImageHandler:IRecoverableResponseHandler
	{
		
		/// <summary>
		/// The signature to look for in an image response from transformer.
		/// </summary>
		private const System.String SIGNATURE = "<meta name=\"type\" content=\"tiles\"/>";
		
		/// <returns> a VMImage containing the image data from the response. </returns>
		virtual public com.prirevia.mobile.vm.IVMImage Image
		{
			get
			{
				return image;
			}
			
		}
		private IVMImage image;
		
		private VMScene scene;
		private ICMImageFactory imageFactory;
		private MobileServiceProxy service;
		/// <summary>
		/// The scene, factory and service are passed unchanged to the image factory on every
		/// handled response.
		/// </summary>
		public ImageHandler(VMScene scene, ICMImageFactory imageFactory, MobileServiceProxy service)
		{
			this.scene = scene;
			this.imageFactory = imageFactory;
			this.service = service;
		}
		
		/// <summary>
		/// Checks that the response contains image (or html for html-images) data and that the request
		/// had an image mime type specified in the request header.
		/// </summary>
		/// <returns> true if the response contains image data; otherwise false </returns>
		public virtual bool canHandle(IServerResponse response)
		{
			// Only a 200 response is accepted; any other status is left for another handler, even
			// if it carries an image content type.
			if (response.ResponseCode != 200)
				return false;
			// An HTML body counts as an image only when it carries the tiles meta signature, so an
			// ordinary HTML page such as an error page is not taken as an image.
			if (CMServerHelper.mimeTypeToImage(response.ContentType) == IClientMessages_Fields.QE_IMPUT_IMAGE_HTML)
			{
				if (response.responseBodyContains(SIGNATURE))
				{
					return true;
				}
				return false;
			}
			// return true if response contains a valid image
			return CMServerHelper.mimeTypeToImage(response.ContentType) != IClientMessages_Fields.QE_IMPUT_IMAGE_INVALID;
		}
		
		/// <summary>
		/// Converts the contents of the response to an image object, and stores it in the context object.
		/// </summary>
		/// <param name="response">The response to handle </param>
		/// <exception cref="com.prirevia.mobile.common.CMException">if the response contains an exception message </exception>
		/// <wbsfilter exclude="true"></wbsfilter>
		public virtual IServerRequest handle(IServerRequest originalRequest, IServerRequest request, IServerResponse response, ITaskMonitor taskMonitor)
		{
			// The created image replaces any earlier one; the Image property returns whatever the
			// last handled response produced.
			image = imageFactory.create(scene, service, response);
			// Image does not need new server request
			return null;
		}
	}
}
