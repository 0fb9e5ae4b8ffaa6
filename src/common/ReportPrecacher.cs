/*
 * Builds a zoomed scene for one page of a render, then either saves zoom images of its nodes into
 * the cache or encodes the root image as a thumbnail. precacheZoomImagesByPageSize,
 * precacheZoomImagesByZoomLevel and generateThumbnail each dispose any held scene, build a new one
 * through render.buildSceneFromScenePath, zoom it in place and keep it in lastScene. The public
 * precacheNode reuses that held scene for single-node requests and builds one only when none is
 * held. precacheNodes walks the scene's selectables and the root, builds each node's zoom image,
 * stores it under a CMServerHelper filename and returns the stored node paths joined by commas.
 */
using System;
using System.IO;
using System.Text;

namespace com.prirevia.mobile.common
{
    using VM = com.prirevia.mobile.vm.VM;
    using Selection = com.prirevia.mobile.vm.Selection;
    using VMRender = com.prirevia.mobile.vm.VMRender;
    using IVMPainter = com.prirevia.mobile.vm.IVMPainter;
    using IVMCache = com.prirevia.mobile.vm.IVMCache;
    using Node = com.prirevia.mobile.vm.Node;
    using VMScene = com.prirevia.mobile.vm.VMScene;
    using GroupNode = com.prirevia.mobile.vm.node.GroupNode;
    using ITaskMonitor = com.prirevia.mobile.task.ITaskMonitor;
    using IClientApplication = com.prirevia.mobile.client.IClientApplication;
    using IVMImage = com.prirevia.mobile.vm.IVMImage;
    using IVMImage_Fields = com.prirevia.mobile.vm.IVMImage_Fields;
    using Node_Fields = com.prirevia.mobile.vm.Node_Fields;
    using GroupNode_Fields = com.prirevia.mobile.vm.node.GroupNode_Fields;
	
	public class ReportPrecacher
	{
		/// <summary>
		/// Log category for VM.wouldLog and VM.log, assigned in the static constructor.
		/// </summary>
		private static System.Type CLASS;
		private VMRender render;
		private int cxViewport;
		private int cyViewport;
		private IVMPainter painter;
		private IVMCache cache;
		/// <summary>
		/// Owned by this instance: disposed when a build call replaces it and in dispose, so a
		/// scene obtained from LastScene is disposed by the next build.
		/// </summary>
		private VMScene lastScene = null;
		
		public virtual VMScene LastScene
		{
			get
			{
				return lastScene;
			}
			
		}
		
		/// <summary>
		/// The viewport size, painter and cache are passed unchanged to every scene build and image
		/// save made by this instance.
		/// </summary>
		public ReportPrecacher(VMRender render, int cxViewport, int cyViewport, IVMPainter painter, IVMCache cache)
		{
			this.render = render;
			this.cxViewport = cxViewport;
			this.cyViewport = cyViewport;
			this.painter = painter;
			this.cache = cache;
		}

        /// <summary>
        /// The painter is disposed unconditionally, while every later build and image call still
        /// uses it.
        /// </summary>
        public virtual void dispose()
        {
            painter.dispose();
            if (lastScene != null)
            {
                lastScene.dispose();
                lastScene = null;
            }
        }
		
		/// <summary>
		/// The scene is built and kept for any direction, but nodes are cached only when direction
		/// is 1; any other value returns an empty string with nothing saved. targetImage only goes
		/// into the cache filename.
		/// </summary>
		public virtual System.String precacheZoomImagesByPageSize(int pageIndex, System.String scenePath, int targetWidth, int targetImage, IClientApplication clientApplication, MobileServiceProxy mobileServiceProxy, int tileSize, int direction, ITaskMonitor taskMonitor)
		{
			if (lastScene != null)
            {
                lastScene.dispose();
                lastScene = null;
			}
			lastScene = buildZoomSceneByPageSize(pageIndex, scenePath, targetWidth, clientApplication, mobileServiceProxy, tileSize, direction, taskMonitor);
            if(direction == 1)
                return precacheNodes(pageIndex, scenePath, lastScene, targetWidth, targetImage);
            else
                return "";
		}

        /// <summary>
        /// This method generates a thumbnail for a report based on the
        /// extension of the destination filename.
        /// png maps to 1, jpg or jpeg maps to 2, and anything else is 
        /// safely default mapped to 1, since it is a lossless format
        /// and our conversion from VMScene->vm.Image->System.Drawing.Image
        /// is a lossless converison.
        /// 
        /// This method returns a byte array that represents the encoded image
        /// </summary>
        public virtual byte[] generateThumbnail(System.String fileName, int pageIndex, System.String scenePath, int targetWidth, int targetImage, IClientApplication clientApplication, MobileServiceProxy mobileServiceProxy, int tileSize, int direction, ITaskMonitor taskMonitor)
        {
            // The previous scene is released before anything else, even when this call later
            // returns null.
            if (lastScene != null)
            {
                lastScene.dispose();
                lastScene = null;
            }
            
            int format;
            // The lowercased extension is compared with its leading dot, so "Report.JPEG" gives
            // ".jpeg" and JPEG, while ".gif" is logged at info level and encoded as PNG.
            String extension = CMPathHelper.getPathExt(fileName).ToLower();
            if (extension.Equals(".png"))
            {
                format = IVMImage_Fields.ENCODEDIMAGE_PNG;
            }
            else if (extension.Equals(".jpg"))
            {
                format = IVMImage_Fields.ENCODEDIMAGE_JPEG;
            }
            else if (extension.Equals(".jpeg"))
            {
                format = IVMImage_Fields.ENCODEDIMAGE_JPEG;
            } 
            else
            {
                if (VM.wouldLog(CLASS, VM.LEVEL_INFO))
                {
                    VM.log(CLASS, VM.LEVEL_INFO, "invalid image extension: " + extension);
                }
                format = IVMImage_Fields.ENCODEDIMAGE_PNG;
            }

            // The new scene stays in lastScene whether or not a thumbnail results.
            lastScene = buildZoomSceneByPageSize(pageIndex, scenePath, targetWidth, clientApplication, mobileServiceProxy, tileSize, direction, taskMonitor);

            // A scene without a root gives null with no log entry.
            Node rootNode = lastScene.RootNode;
            if (rootNode == null)
            {
                return null;
            }

            // An exception from building the image is logged and then handled like a null image,
            // so the caller gets null rather than the exception.
            IVMImage image = null;
            try
            {
                image = rootNode.buildZoomImageIfNecessary(painter, targetWidth);
            }
            catch (Exception ex)
            {
                if (VM.wouldLog(CLASS, VM.LEVEL_WARN))
                {
                    VM.log(CLASS, VM.LEVEL_WARN, "failed to build thumbnail for render " + render.Meta.renderID, ex);
                }
            }

            if (image == null)
            {
                if (VM.wouldLog(CLASS, VM.LEVEL_WARN))
                {
                    VM.log(CLASS, VM.LEVEL_WARN, "failed to build thumbnail for render " + render.Meta.renderID);
                }
                return null;
            }

            // The 1000-byte size is only the initial capacity; the stream grows to fit the encoded
            // image.
            MemoryStream baos = new MemoryStream((int)(1000));

            // call encode on the image to the byte array as the target encoding type
            image.onImageSaveEncodedImage(format, baos);

            // convert the temporary memory stream into a byte array for convenience upon return
            try
            {
                baos.Flush();
                byte[] imageAsByteArray = baos.ToArray();
                baos.Close();
                return imageAsByteArray;
            }
            catch (IOException)
            {
                throw new CMException(CMCommandExceptionInfo_Fields.MESSAGE_NO_OUTPUT_AVAILABLE, "error converting image to byte array");
            }
        }

		/// <summary>
		/// Unlike the page-size variant, nodes are cached for every call, and the width used in
		/// cache filenames is read back from the scene's LastZoomPageWidth after zooming rather
		/// than supplied by the caller.
		/// </summary>
		public virtual System.String precacheZoomImagesByZoomLevel(int pageIndex, System.String scenePath, int zoomLevel, int targetImage, IClientApplication clientApplication, MobileServiceProxy mobileServiceProxy, int tileSize, ITaskMonitor taskMonitor)
		{
			if (lastScene != null)
			{
				lastScene.dispose();
				lastScene = null;
			}
			lastScene = buildZoomSceneByZoomLevel(pageIndex, scenePath, zoomLevel, clientApplication, mobileServiceProxy, tileSize, taskMonitor);
			int targetWidth = lastScene.LastZoomPageWidth;
			return precacheNodes(pageIndex, scenePath, lastScene, targetWidth, targetImage);
		}
		
		/// <summary>
		/// The scene is built at the viewport size and then zoomed in place to targetWidth before
		/// being returned.
		/// </summary>
		private VMScene buildZoomSceneByPageSize(int pageIndex, System.String scenePath, int targetWidth, IClientApplication clientApplication, MobileServiceProxy mobileServiceProxy, int tileSize, int direction, ITaskMonitor taskMonitor)
		{
			VMScene scene = render.buildSceneFromScenePath(pageIndex, scenePath, cxViewport, cyViewport, painter, null, clientApplication, cache, taskMonitor);
			scene.zoomSceneByPageSize(painter, targetWidth, mobileServiceProxy, tileSize, direction, taskMonitor);
			return scene;
		}
		
		private VMScene buildZoomSceneByZoomLevel(int pageIndex, System.String scenePath, int zoomLevel, IClientApplication clientApplication, MobileServiceProxy mobileServiceProxy, int tileSize, ITaskMonitor taskMonitor)
		{
			VMScene scene = render.buildSceneFromScenePath(pageIndex, scenePath, cxViewport, cyViewport, painter, null, clientApplication, cache, taskMonitor);
			scene.zoomSceneByZoomLevel(painter, zoomLevel, mobileServiceProxy, tileSize, taskMonitor);
			return scene;
		}
		
		/// <summary>
		/// Builds a comma-separated list of the node paths that were cached; failed or path-less
		/// nodes leave no entry and no stray comma. For selectables A and B where B fails, and a
		/// non-selectable root R, the result is "A,R".
		/// </summary>
		private System.String precacheNodes(int pageIndex, System.String scenePath, VMScene scene, int targetWidth, int targetImage)
		{
			System.Text.StringBuilder nodesInCache = new System.Text.StringBuilder();

			for (int i = 0; i < scene.Selection.SelectableCount; i++)
			{
				Node child = selectChildIfRequired(scene.Selection.getSelectable(i));
				System.String path = precacheNode(child, pageIndex, scenePath, targetWidth, targetImage);
				if (path != null)
				{
					if (nodesInCache.Length > 0)
					{
						nodesInCache.Append(",");
					}
					nodesInCache.Append(path);
				}
			}
			
			// The root is cached here only when it is not selectable.
			Node root = scene.RootNode;
			if (!root.Selectable)
			{
				System.String path = precacheNode(root, pageIndex, scenePath, targetWidth, targetImage);
				if (path != null)
				{
					if (nodesInCache.Length > 0)
					{
						nodesInCache.Append(",");
					}
					nodesInCache.Append(path);
				}
			}
			
			return nodesInCache.ToString();
		}
		
		/// <summary>
		/// For an XY or XP group, returns its first PLOT child so that child's image is cached
		/// instead of the group's; a group without a plot child, and any other node, is returned
		/// unchanged.
		/// </summary>
		private Node selectChildIfRequired(Node parent)
		{
			if (parent.Type == Node_Fields.GROUP)
			{
				if (((GroupNode) parent).GroupType == GroupNode_Fields.XY || ((GroupNode) parent).GroupType == GroupNode_Fields.XP)
				{
					if (parent.ChildCount > 0)
					{
						for (int i = 0; i < parent.ChildCount; i++)
						{
							Node child = parent.getChild(i);
							if (child.Type == Node_Fields.PLOT)
							{
								return child;
							}
						}
					}
				}
			}
			return parent;
		}
		
		/// <summary>
		/// Looks the node up in the held scene whatever page or scene path that scene was built
		/// for, and builds a page-size scene only when none is held. True means the node was found,
		/// even if its image then failed to build or save.
		/// </summary>
		public virtual bool precacheNode(System.String nodePath, int pageIndex, System.String scenePath, int targetWidth, int targetImage, IClientApplication clientApplication, MobileServiceProxy mobileServiceProxy, int tileSize, int direction, ITaskMonitor taskMonitor)
		{
			if (lastScene == null)
			{
				lastScene = buildZoomSceneByPageSize(pageIndex, scenePath, targetWidth, clientApplication, mobileServiceProxy, tileSize, direction, taskMonitor);
			}
			Node node = lastScene.RootNode.findNodeFromNodePath(nodePath, 0);
			if (node == null)
			{
				return false;
			}
			precacheNode(node, pageIndex, scenePath, targetWidth, targetImage);
			return true;
		}
		
		/// <summary>
		/// Caches one node and returns its path, or null when it has no path or no image could be
		/// built; exceptions from building are logged, not rethrown.
		/// </summary>
		private System.String precacheNode(Node node, int pageIndex, System.String scenePath, int targetWidth, int targetImage)
		{
			System.String nodePath = node.NodePath;
			if (nodePath == null)
			{
				return null;
			}
			IVMImage image = null;
			try
			{
				image = node.buildZoomImageIfNecessary(painter, targetWidth);
			}
			catch (System.Exception ex)
			{
				if (VM.wouldLog(CLASS, VM.LEVEL_WARN))
				{
					VM.log(CLASS, VM.LEVEL_WARN, "failed to build zoom image for node " + nodePath, ex);
				}
			}
			if (image == null)
			{
				if (VM.wouldLog(CLASS, VM.LEVEL_WARN))
				{
					VM.log(CLASS, VM.LEVEL_WARN, "failed to build zoom image for node " + nodePath);
				}
				return null;
			}
			// The cache filename combines render ID, page, scene path, node path, width and
			// targetImage, and the image is saved under it.
			System.String imageFile = CMServerHelper.buildZoomImageCacheFilename(render.Meta.renderID, pageIndex, scenePath, nodePath, targetWidth, targetImage);
			cache.onCacheSaveImage(imageFile, image);
			return nodePath;
		}
		
		/// <summary>
		/// Sets the log category once, before any instance logs.
		/// </summary>
		static ReportPrecacher()
		{
			CLASS = typeof(ReportPrecacher);
		}
	}
}
