namespace com.prirevia.mobile.vm {
    /// <summary>
    /// Maintains a set of non-backstore images. These could be images from the
    /// report model pie/bar/chart generator, or tile images.
    /// 
    /// @module DEVICE
    /// 
    /// </summary>
    public class ImageCache {
        private static readonly System.Type CLASS = typeof(ImageCache);
        
        private  VMScene scene;
        private  IVMCache cache;
        /// <summary>
        /// Maps cache keys to IVMImage; synchronized so it can be reached from more than one
        /// thread.
        /// </summary>
        private  System.Collections.Hashtable imageHash; //of corresponding vmimage objects
        
        public ImageCache(VMScene scene, IVMCache cache) 
        {
            this.scene = scene;
            this.cache = cache;
            
            imageHash = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());
        } //constructor: ImageCache
        
        public virtual void  dispose() 
        /* Clean up, particularly for desktop implementations. */
        {
            // Calls onImageDispose on every image so platforms can release native resources;
            // entries are not removed here.
            System.Collections.IEnumerator imgEnum = imageHash is com.prirevia.mobile.common.CMLinkedHashtable ? ((com.prirevia.mobile.common.CMLinkedHashtable) imageHash).elements() : imageHash.Values.GetEnumerator();
            while (imgEnum.MoveNext()) {
                IVMImage o = (IVMImage) imgEnum.Current;
                if (o != null)
                o.onImageDispose();
            }
        }
        
        public virtual IVMImage loadZoomImageFromCache(System.String nodePath, int pageWidth) 
        {
            int renderId = this.scene.Render.Meta.renderID;
            // The key combines render id, page, scene path, node path and page width, so each zoom
            // width is cached separately.
            System.String key = com.prirevia.mobile.common.CMServerHelper.buildZoomImageCacheFilename(renderId, this.scene.PageIndex, this.scene.ScenePath, nodePath, pageWidth, 1);
            IVMImage zoomImage = (IVMImage)imageHash[key];
            // The in-memory map is checked first; the platform cache is tried only on a miss.
            if (zoomImage != null) {return zoomImage;} //found in non-persistant cache (memory)
            
            if (this.cache != null) {
                try {
                    zoomImage = this.cache.onCacheLoadImage(key);
                }
                catch (System.IO.IOException e) {
                    if (VM.wouldLog(CLASS, VM.ERROR)) {
                        VM.log(CLASS, VM.ERROR, "failed to load " + key, (System.Exception) e);
                    }
                }
            }

            return zoomImage;
        }
        
        public virtual void saveZoomImageToCache(IVMImage image, System.String nodePath, int pageWidth, bool saveToPlatformCache) 
        {
            if (image == null) {
                return;
            }
            
            int renderId = this.scene.Render.Meta.renderID;
            System.String key = com.prirevia.mobile.common.CMServerHelper.buildZoomImageCacheFilename(renderId, this.scene.PageIndex, this.scene.ScenePath, nodePath, pageWidth, 1);
            IVMImage oldImage = (IVMImage)imageHash[key];
            //6.1 - if we had an image already in the cache for this node, overwrite it
            // make sure we call onImageDispose
            if (oldImage != null && oldImage != image) {
                //some image caches (like the palmos one) will need to dispose images
                if (VM.wouldLog(CLASS, VM.WARN)) {
                    VM.log(CLASS, VM.WARN, "found old cache item for " + key);
                }
                oldImage.onImageDispose();
            }

            if (imageHash is com.prirevia.mobile.common.CMLinkedHashtable)
                ((com.prirevia.mobile.common.CMLinkedHashtable) imageHash).put(key, image);
            else
                imageHash[key] = image;

            // Only positive render ids and a writable cache are persisted; otherwise the image
            // stays in memory only.
            if (saveToPlatformCache && this.cache != null && renderId > 0 && this.cache.canWrite()) {
                this.cache.onCacheSaveImage(key, image);
            }
        }
    }
}
