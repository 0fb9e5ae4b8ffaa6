namespace com.prirevia.mobile.common
{
	using System;
	/// <summary>
	/// This class offers up a static constant list of helper functions, that are used by the 
	/// C.O.R.E. product line, but that may not be found on all CLDC compliant devices.
	/// </summary>
	public class CMServerHelper
	{
		/// <summary>
		/// Cache file names join the ids with underscores, so different parameters give different
		/// names; the extension follows the image type.
		/// </summary>
		public static String buildZoomImageCacheFilename(int reportID, int pageIndex, System.String scenePath, System.String nodePath, int targetWidth, int imageType)
		{
			// A null scene path becomes an empty field; a null node path is simply concatenated.
			if (scenePath == null)
				scenePath = "";
			String filename = "" + reportID + "_" + pageIndex + "_" + scenePath + "_" + nodePath + "_" + targetWidth;
			switch (imageType)
			{
				
				case IClientMessages_Fields.QE_IMPUT_IMAGE_JPEG: 
					filename += ".jpg";
					break;
				
				case IClientMessages_Fields.QE_IMPUT_IMAGE_HTML: 
					filename += ".htm";
					break;
				
				case IClientMessages_Fields.QE_IMPUT_IMAGE_PNG: 
				// Unknown image types are stored with a .png extension.
				default: 
					filename += ".png";
					break;
				
			}
			return filename;
		}
		
		public static String buildZoomImageCacheFilename(int reportID, int pageIndex, System.String scenePath, System.String nodePath, int targetWidth, int imageType, int tileSize)
		{
			if (scenePath == null)
				scenePath = "";
			// The tile size is added so images at different tile sizes do not overwrite each
			// other.
			String filename = "" + reportID + "_" + pageIndex + "_" + scenePath + "_" + nodePath + "_" + targetWidth + "_" + tileSize;
			switch (imageType)
			{
				
				case IClientMessages_Fields.QE_IMPUT_IMAGE_JPEG: 
					filename += ".jpg";
					break;
				
				case IClientMessages_Fields.QE_IMPUT_IMAGE_HTML: 
					filename += ".htm";
					break;
				
				case IClientMessages_Fields.QE_IMPUT_IMAGE_PNG: 
				default: 
					filename += ".png";
					break;
				
			}
			return filename;
		}
		
		public static String buildZoomImageCacheFilename(int reportID, int pageIndex, System.String scenePath, System.String nodePath, int targetWidth, int imageType, int x, int y, int tileSize)
		{
			if (scenePath == null)
				scenePath = "";
			String filename = "" + reportID + "_" + pageIndex + "_" + scenePath + "_" + nodePath + "_" + targetWidth + "_" + x + "_" + y + "_" + tileSize;
			// Tile files only ever end in .jpg or .png; an HTML type gets .png here.
			if (imageType == IClientMessages_Fields.QE_IMPUT_IMAGE_JPEG)
				filename += ".jpg";
			else
				filename += ".png";
			return filename;
		}
		
		/// <summary>
		/// Simple conversion from a MIME type to a numeric constant for image type
		/// </summary>
		/// <param name="mimeType">a MIME type string for image
		/// </param>
		public static int mimeTypeToImage(System.String mimeType)
		{
			// Matching is by prefix, so parameters such as a charset after the type are ignored; a
			// null mime type throws.
			int image = IClientMessages_Fields.QE_IMPUT_IMAGE_INVALID;
			
			// if our mime type corresponds to jpeg
			if (mimeType.StartsWith("image/jpeg"))
				image = IClientMessages_Fields.QE_IMPUT_IMAGE_JPEG;
			
			// else if our mime type corresponds to html
			else if (mimeType.StartsWith("text/html"))
				image = IClientMessages_Fields.QE_IMPUT_IMAGE_HTML;
			
			// else if our mime type corresponds to progressive jpeg
			else if (mimeType.StartsWith("image/pjpeg"))
				image = IClientMessages_Fields.QE_IMPUT_IMAGE_JPEG;
			
			// else if our mime type corresponds to png
			else if (mimeType.StartsWith("image/png"))
				image = IClientMessages_Fields.QE_IMPUT_IMAGE_PNG;
			
			return image;
		}
	}
}
