/*
 * Renders either a node or a text string into a temporary image at its natural size, then scales
 * that image into a new image of the requested size. Both paths create a full-size painter, draw
 * into it, create a second painter at the target size, and pass both to buildZoomImage.
 * buildZoomImage chooses between painter stretching, a pixel shrink or enlarge helper, and a plain
 * copy. buildZoomImage always disposes the target painter, the callers dispose the full-size
 * painter in finally blocks, and the returned image is released from whichever painter holds it.
 * Elapsed time is logged at info level.
 */
using System;
using com.prirevia.mobile.vm.render;
using com.prirevia.mobile.common;
using com.prirevia.mobile.vm.node;

namespace com.prirevia.mobile.vm
{
    public class ZoomImageBuilder
    {
        /// <summary>
        /// Used as the logging category for every log call in this class.
        /// </summary>
        private static readonly Type CLASS = typeof(ZoomImageBuilder);

        /// <summary>
        /// Derives the height from the node's aspect ratio; for example, imageWidth 240 and a node
        /// rect of 120x60 gives a ratio of 0.5, so cy is about 120.
        /// </summary>
        public static IVMImage buildNodeZoomImage(Node node, IVMReader reader, IVMPainter painter, int imageWidth)
        {
            // A temporary zoom-mode state built on the caller's reader and painter; it only
            // supplies the Painter and reader used by the overload below.
            RenderState dummyState = new RenderState(State.EXEC_ZOOM, reader, painter, null, imageWidth);
            int cx = imageWidth;
            int cy = CMMathHelper.multiplyIntByDouble(imageWidth, (double)node.Rect.cy / node.Rect.cx);
            return ZoomImageBuilder.buildNodeZoomImage(node, dummyState, cx, cy);
        }

        /**
         * Builds the zoom image in cx/cy dimensions. Any of these values can be greater
         * then the original size and zoom is always performed to full detail.
         * If the renderer does not support painter scaling for shrinks then full image
         * should be sent to buildZoomImage, otherwise the image is drawn on the shrunk
         * size. Rendering stretched images tent to be much faster then pixel stretchers.
         */

        public static IVMImage buildNodeZoomImage(Node node, RenderState state, int cx, int cy)
        {
            // A non-positive size paints nothing and returns a 1x1 image from the caller's painter
            // instead.
            if(cx <= 0 || cy <= 0)
            {
                if(VM.wouldLog(CLASS, VM.WARN))
                {
                    VM.log(CLASS, VM.WARN, "empty image size");
                }
                return state.Painter.createImage(1, 1);
            }
            if(VM.wouldLog(CLASS, VM.LOG_INFO))
            {
                VM.log(CLASS, VM.LOG_INFO, "buildNodeZoomImage begin");
            }
            // Ticks are 100 ns, so dividing by 10000 gives milliseconds; only the difference with
            // endTime is logged, so the subtracted offset cancels out.
            long startTime = (DateTime.Now.Ticks - 621355968000000000L) / 10000L;
            IVMPainter zoomImgTemp = null;
            IVMImage compressImgTemp = null;
            try
            {
                // Clamped to at least 1 so that an empty node still gets a valid painter size.
                int nWidth = Math.Max(1, node.UnzoomedRect.cx);
                int nHeight = Math.Max(1, node.UnzoomedRect.cy);
                zoomImgTemp = state.Painter.createImagePainter(nWidth, nHeight);
                // Shifts drawing so that the point (UnzoomedRect.x, UnzoomedRect.y) lands at the
                // image's top-left corner, and the node fills the nWidth x nHeight image.
                zoomImgTemp.addOffset(-node.UnzoomedRect.x, -node.UnzoomedRect.y);

                String statistics = "";

                // A separate state aimed at the temporary painter; the finally block disposes it
                // even if paint throws.
                RenderState renderState = new RenderState(State.EXEC_ZOOM, state.reader, zoomImgTemp, null, nWidth);
                try{
                    renderState.PaintSelection = false; //No transparent keys in imggen images
                    node.paint(renderState);
                }
                finally{
                    renderState.dispose();
                }

                int cxZoom = Math.Max(1, cx);
                int cyZoom = Math.Max(1, cy);
                // Not disposed here: buildZoomImage takes ownership of this painter and always
                // disposes it.
                IVMPainter zoomImgPainter = state.Painter.createImagePainter(cxZoom, cyZoom);

                compressImgTemp = buildZoomImage(zoomImgTemp, zoomImgPainter, cxZoom, cyZoom, nWidth, nHeight, statistics);

                long endTime = (DateTime.Now.Ticks - 621355968000000000L) / 10000L;

                if(VM.wouldLog(CLASS, VM.LOG_INFO))
                {
                    VM.log(CLASS, VM.LOG_INFO,"buildNodeZoomImage end in " + (endTime - startTime) + "ms," + statistics);
                }
            }
            finally
            {
                // Runs on success and on failure; in the copy case buildZoomImage has already
                // released this painter's image into the result.
                if(zoomImgTemp != null)
                {
                    zoomImgTemp.dispose();
                }
            }
            return compressImgTemp;
        }

        /// <summary>
        /// The zoom size is the measured text size times the scale factors, with each value clamped
        /// to at least 1 before and after scaling; for example, a 50x12 measurement with scales 2.0
        /// and 1.5 gives 100x18.
        /// </summary>
        public static IVMImage buildTextZoomImage(String text, IVMPainter painter, double zoomScaleX, double zoomScaleY,
                                int textColor, int backColor)
        {
            int origWidth = Math.Max(1, CMMathHelper.multiplyIntByDouble(Math.Max(1, painter.measureString(text).x), zoomScaleX));
            int origHeight = Math.Max(1, CMMathHelper.multiplyIntByDouble(Math.Max(1, painter.measureString(text).y), zoomScaleY));
            return buildTextZoomImage(text, painter, origWidth, origHeight, textColor, backColor);
        }

        /// <summary>
        /// Draws the text at its measured size, then scales the result to exactly cxZoom x cyZoom.
        /// </summary>
        public static IVMImage buildTextZoomImage(String text, IVMPainter painter, int cxZoom, int cyZoom, int textColor, int backColor)
        {
            if(VM.wouldLog(CLASS, VM.LOG_INFO))
            {
                VM.log(CLASS, VM.LOG_INFO, "buildTextZoomImage begin");
            }
            long startTime = (DateTime.Now.Ticks - 621355968000000000L) / 10000L;
            IVMPainter zoomImgTemp = null;
            IVMImage compressImgTemp = null;

            int origWidth = Math.Max(1, painter.measureString(text).x);
            int origHeight = Math.Max(1, painter.measureString(text).y);

            try
            {
                zoomImgTemp = painter.createImagePainter(origWidth, origHeight);
                zoomImgTemp.addOffset(0, 0);

                String statistics = new System.Text.StringBuilder().ToString();

                // Filling with backColor first leaves no undrawn pixels around the glyphs; Color
                // is switched to textColor only after the fill.
                zoomImgTemp.BackgroundColor = backColor;
                zoomImgTemp.Color = backColor;
                zoomImgTemp.fillRect(0, 0, origWidth, origHeight);
                zoomImgTemp.Color = textColor;
                zoomImgTemp.drawString(0, 0, text);

                // Ownership of this painter passes to buildZoomImage, which disposes it.
                IVMPainter zoomImgPainter = painter.createImagePainter(cxZoom, cyZoom);
                compressImgTemp = buildZoomImage(zoomImgTemp, zoomImgPainter, cxZoom, cyZoom, origWidth, origHeight, statistics);

                long endTime = (DateTime.Now.Ticks - 621355968000000000L) / 10000L;

                if(VM.wouldLog(CLASS, VM.LOG_INFO))
                {
                    VM.log(CLASS, VM.LOG_INFO, "buildTextZoomImage end in " + (endTime - startTime) + "ms," + statistics);
                }
            }
            finally
            {
                if(zoomImgTemp != null)
                {
                    zoomImgTemp.dispose();
                }
            }
            return compressImgTemp;
        }

        /// <summary>
        /// Takes ownership of zoomPainter and always disposes it. The choice between shrink and
        /// enlarge depends on width; copy is used only when both width and height match.
        /// </summary>
        public static IVMImage buildZoomImage(IVMPainter fullPainter, IVMPainter zoomPainter, int cxZoom, int cyZoom, int cxFull, int cyFull,
                                String statistics)
        {
            IVMImage zoomImgTemp = null;
            IVMImage fullImg = null;

            try
            {
                // The source image is only read here and stays with fullPainter, except in the
                // copy branch.
                fullImg = fullPainter.Image;	// get output full image

                // get output compressed image
                zoomImgTemp = zoomPainter.Image;

                // shrink full image to compressed size
                if(cxZoom < cxFull)
                {
                    // drawStretchedImage returns false when the painter cannot scale, so the pixel
                    // helper writes into zoomImgTemp instead.
                    if(zoomPainter.drawStretchedImage(0, 0, cxZoom, cyZoom, fullImg))
                    {
                        statistics = " alg=painter_shrink(" + cxZoom + ")";
                    }
                    else
                    {
                        CMImageHelper.shrinkImage(cxFull, cyFull, fullImg, cxZoom, cyZoom, zoomImgTemp);
                        statistics = " alg=shrink(" + cxZoom + ")";
                    }
                    // Takes the result from the painter before the finally block disposes it.
                    zoomImgTemp = zoomPainter.releaseImage();
                }
                else if(cxZoom == cxFull && cyZoom == cyFull)
                {
                    // At equal width and height the full image is returned as is, and the unused
                    // zoom painter is disposed early. fullPainter gives up
                    // its image, but the caller still disposes fullPainter itself.
                    zoomPainter.dispose();
                    // Cleared so the finally block does not dispose the painter a second time.
                    zoomPainter = null;
                    zoomImgTemp = fullPainter.releaseImage();
                    statistics = " alg=copy";
                }
                else
                {
                    // Also taken when only the height differs; for example, cxZoom 240 with cyZoom
                    // 100 against a 240x200 source is neither a shrink nor a copy, so it lands
                    // here.
                    if(zoomPainter.drawStretchedImage(0, 0, cxZoom, cyZoom, fullImg))
                    {
                        statistics = " alg=painter_enlarge(" + cxZoom + ")";
                    }
                    else
                    {   // no support for image rendering scaling. It must be enlarging
                        CMImageHelper.enlargeImage(cxFull, cyFull, fullImg, cxZoom, cyZoom, zoomImgTemp);
                        statistics = " alg=enlarge(" + cxZoom + ")";
                    }
                    zoomImgTemp = zoomPainter.releaseImage();
                }
            }
            finally
            {
                // Runs even if scaling throws, so the target painter is never left undisposed.
                if(zoomPainter != null)
                {
                    zoomPainter.dispose();
                }
            }
            return zoomImgTemp;
        }
    }
}
