namespace com.prirevia.mobile.vm.node
{
	using System;
	using VM = com.prirevia.mobile.vm.VM;
	using VMPoint = com.prirevia.mobile.vm.VMPoint;
	using VMRect = com.prirevia.mobile.vm.VMRect;
	using IVMImage = com.prirevia.mobile.vm.IVMImage;
	using com.prirevia.mobile.vm.render;
	
	/// <summary>
	/// A node in the VM tree that models an image.
	/// 
	/// <para>You can mix instances of this class with instances of TextNode inside a LinkNode
	/// to represent linked images, linked text, or a mix of the two.
	/// 
	/// </para>
	/// </summary>
	
	public class ImageNode:Node
	{
		private static readonly System.Type CLASS = typeof(ImageNode);
		
		private int blobID;
		private IVMImage image;
		private string altText;
		private bool loadAttempted;
		
		public override bool Selectable
		{
			get
			{
				return true;
			}
			
		}
		public ImageNode(int blobID):base(com.prirevia.mobile.vm.Node.IMAGE, STYLE_ZOOMABLE | STYLE_PAINT_USER | STYLE_SCENE_CACHING)
		{
			this.blobID = blobID;
		}
		
		public ImageNode(ImageNode other):base(other)
		{
			blobID = other.blobID;
			image = other.image;
			altText = other.altText;
			loadAttempted = other.loadAttempted;
		}
		
		/// <summary> Get a copy of the node.
		/// 
		/// </summary>
		/// <returns> a copy of this node
		/// </returns>
		
		public override Node cloneNode()
		{
			return new ImageNode(this);
		}
		
		/// <summary>
		/// Generates a log line suitable for logging directly, or for running through a logger.
		/// 
		/// </summary>
		/// <param name="format"></param>
		/// <param name="clipRect"></param>
		/// <param name="state">a rendering state in which this node can do its work
		/// </param>
		
		public override string getLogLine(int format, VMRect clipRect, bool trimmed, com.prirevia.mobile.vm.render.RenderState state)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("Image" + " " + altText);
			if (format == VM.LOGTREEFORMAT_CSV)
			{
				sb.Append("\"");
			}
			else
			{
				sb.Append(" ");
			}
			sb.Append(base.getLogLine(format, clipRect, trimmed, state));
			return sb.ToString();
		}
		
		/// <summary>Determines if this node is zoomable or not in the prevailing render state. </summary>
		/// <param name="state">a rendering state in which this node can do its work
		/// </param>
		/// <returns> <tt>true</tt> if zoomable
		/// </returns>
		
		public override bool isZoomable(com.prirevia.mobile.vm.render.RenderState state)
		{
			return true;
		}
		
		/// <summary>Determines the size of the node in the prevailing render state. </summary>
		/// <param name="state">a rendering state in which this node can do its work
		/// </param>
		
		public override void  size(com.prirevia.mobile.vm.render.RenderState state)
		{
			state.pushCurrentNode(this);
			loadImage(state);
			//
			// Compute preferred width and height.
			// loadImage may have failed
			//
			VMPoint preferredSize = new VMPoint();
			if (image == null)
			{
				// When the image could not be loaded, the node is sized to its fallback alt text.
				preferredSize.copy(state.Painter.measureString(altText));
			}
			else if (state.Zoomed)
			{
				zoomImage = loadZoomImage(state);
				// When zoomed, the size comes from the zoom image built for the current scale
				// rather than from the original image.
				preferredSize.copy(zoomImage.onImageGetSize());
			}
			else
			{
				preferredSize.copy(image.onImageGetSize());
			}
			//
			// Allow for an optional amount of padding.
			//
			int padding = getPadding();
			setPreferredSize(preferredSize.x + (2 * padding), preferredSize.y + (2 * padding), state);
			state.popCurrentNode(0);
		}
		
		/// <summary>Invoked after the positioning pass, when the size of the node is determined. </summary>
		/// <param name="cx">the width of the node
		/// </param>
		/// <param name="cy">the height of the node
		/// </param>
		/// <param name="state">a rendering state in which this node can do its work
		/// </param>
		
		public override void  onSizeEnd(int cx, int cy, com.prirevia.mobile.vm.render.RenderState state)
		{
		}
		
		public override int getPadding()
		{
			return 2;
		}
		
		/// <summary>Paints the node to the given display. </summary>
		/// <param name="state">a rendering state in which this node can do its work
		/// </param>
		
		public override void  paint(com.prirevia.mobile.vm.render.RenderState state)
		{
			state.pushCurrentNode(this);
            loadImage(state);
            int padding = getPadding();
            if (image == null)
            {
                state.Painter.Color = state.TextColor;
                state.Painter.drawString(padding, padding, altText);
            }
            else
            {
                if (state.Zoomed && (paintZoomImage != null || zoomImage != null))
                {
                    if (paintZoomImage != null)
                        state.Painter.drawImage(padding, padding, paintZoomImage);
                    else
                        state.Painter.drawImage(padding, padding, zoomImage);
                }
                else
                {
                    state.Painter.drawImage(padding, padding, image);
                }
            }

            if (state.Selected)
                paintSelection(state);

            state.popCurrentNode(0);
		}
		
		public override bool alwaysCheckCache()
		{
			return true;
		}
		
		private void  loadImage(com.prirevia.mobile.vm.render.RenderState state)
		{
			//
			// If the image is already loaded or available, don't refetch from cache.
			//
			if (image != null || loadAttempted)
			{
				return ;
			}
            //
            // Unless the scene is stashing, try to load the image. If anything goes wrong,
            // log the exception and proceed with a blank image.
            //
            if (!getScene().checkStyle(STYLE_STASHING))
            {
                loadAttempted = true;
                try
                {
                    byte[] contents = state.reader.onReaderLoadBlob(blobID);
                    if (contents == null || contents.Length == 0)
                    {
                        if (VM.wouldLog(CLASS, VM.LOG_ERROR))
                        {
                            VM.log(CLASS, VM.LOG_ERROR, "invalid image: " + blobID);
                        }
                        image = null;
                    }
                    else
                    {
                        image = state.Painter.createImage(IVMImage_Fields.IMAGE_PNG, contents);
                    }
                }
                catch (System.Exception e)
                {
                    //
                    // Don't propagate until PE has something to recover with.
                    //
                    if (VM.wouldLog(CLASS, VM.LOG_ERROR))
                    {
                        VM.log(CLASS, VM.LOG_ERROR, e);
                    }
                }
                if (image == null && VM.wouldLog(CLASS, VM.LOG_ERROR))
                {
                    VM.log(CLASS, VM.LOG_ERROR, "failed to create image: blob #" + blobID);
                }
            }
            //
            // Always fall back on an alt string
            //
            if (image == null)
            {
                altText = "???";
            }
		}
	}
}
