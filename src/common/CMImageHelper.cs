using System;

using IVMImage = com.prirevia.mobile.vm.IVMImage;
using VMColor = com.prirevia.mobile.vm.VMColor;

namespace com.prirevia.mobile.common
{

    /// <summary>
    /// Resizes images row by row through onImageGetRGB and onImageSetRGB.
    /// </summary>
    public class CMImageHelper
    {
        /// <summary>
        /// Box-averages blocks of source pixels. cySource / cyDest sets the block height and
        /// cxSource / cxDest the block width. Example: 200 → 50 gives ratio 4, so destination row 0 averages source rows
        /// 0–3 and columns 0–3.
        /// </summary>
        public static void  shrinkImage(int cxSource, int cySource, IVMImage source, int cxDest, int cyDest, IVMImage dest)
        {
            double yRatio = (double) cySource / cyDest;
            double xRatio = (double) cxSource / cxDest;
            // Limits how many source rows one destination row can span. The first block, which
            // starts half a step back, can take (int) (yRatio / 2) + 2 rows, so with ratio 4 this
            // is 6, and the buffer holds 6 × cxSource pixels.
            int maxCyRatio = (int) yRatio + 2;

            int[] rgb = new int[maxCyRatio * cxSource];
            int[] rgbOut = new int[cxDest];

            int yBottomPrev = - 1;
            int yBottom = - 1;
            // Starting half a step back centres each block: -2 + 4 = 2, so the first block ends at
            // row 3.
            double yTest = - yRatio / 2;
            int yArea;

            for (int y = 0; y < cyDest; ++y)
            {
                int xTestPrev = - 1;
                int xTest = - 1;
                int xWork = - 1;
                double xTestF = - xRatio / 2;
                yBottomPrev = yBottom + 1;
                yTest += yRatio;

                yBottom = System.Math.Min(cySource - 1, (int) yTest + 1);

                // Once the source rows run out (or a block is empty because the height grows),
                // the row averages the last source row again, so every destination row is written.
                if (yBottomPrev > yBottom) yBottomPrev = yBottom;

                yArea = yBottom - yBottomPrev + 1;
                source.onImageGetRGB(rgb, 0, cxSource, 0, yBottomPrev, cxSource, yArea);

                for (int x = 0; x < cxDest; ++x)
                {
                    xTestPrev = xTest + 1;
                    xTestF += xRatio;
                    xTest = System.Math.Min(cxSource - 1, (int) xTestF + 1);

                    if (xTestPrev > xTest) continue;

                    xWork = x;

                    int avgColor = findAverageColor(rgb, cxSource, xTestPrev, 0, xTest - xTestPrev + 1, yArea);
                    rgbOut[x] = avgColor;
                }

                // Columns after the last averaged one are filled with DEFAULT_BACK_COLOR.
                for (int x = xWork + 1; x < cxDest; ++x)
                    rgbOut[x] = VMColor.DEFAULT_BACK_COLOR;

                dest.onImageSetRGB(rgbOut, 0, cxDest, 0, y, cxDest, 1);
            }
        }

        public static void  enlargeImage(int cxSource, int cySource, IVMImage source, int cxDest, int cyDest, IVMImage dest)
        {
            resizeImage(cxSource, cySource, source, cxDest, cyDest, dest);
        }

        /// <summary>
        /// Channels are read as 8-bit B, G and R from the low byte up. Anything above bit 23 is
        /// dropped, so the result's top byte is 0. Callers always pass cx and cy of at least 1, so
        /// n is never 0.
        /// </summary>
        private static int findAverageColor(int[] rgb, int scanLength, int x, int y, int cx, int cy)
        {
            int avgR = 0;
            int avgG = 0;
            int avgB = 0;

            for (int i = 0; i < cy; ++i)
            {
                int ii = (y + i) * scanLength + x;
                for (int c = 0; c < cx; ++c)
                {
                    int color = rgb[ii++];

                    avgB += color & 0xFF;
                    color >>= 8;

                    avgG += color & 0xFF;
                    color >>= 8;

                    avgR += color & 0xFF;
                }
            }

            int n = cx * cy;

            avgR = (avgR / n & 0xFF); avgR <<= 8;
            avgR |= (avgG / n & 0xFF); avgR <<= 8;
            avgR |= (avgB / n & 0xFF);

            return avgR;
        }

        /// <summary>
        /// Nearest-neighbour scaling with an integer accumulator. Each source row is emitted
        /// floor((accumulated total) / cySource) times. Example: cySource 2 → cyDest 5 emits 2
        /// copies of row 0 (5→3→1), then 3 copies of row 1 (6→4→2→0). Columns work the same way, so
        /// exactly cxDest pixels are written per row.
        /// </summary>
        private static void  resizeImage(int cxSource, int cySource, IVMImage source, int cxDest, int cyDest, IVMImage dest)
        {
            int xTest, xWork, yTest, yWork;

            int[] rgb = new int[cxSource];
            int[] rgbOut = new int[cxDest];

            yTest = 0;
            yWork = 0;

            for (int y = 0; y < cySource; ++y)
            {
                source.onImageGetRGB(rgb, 0, cxSource, 0, y, cxSource, 1);

                yTest += cyDest;

                while (yTest >= cySource)
                {
                    xTest = 0;
                    xWork = 0;

                    for (int x = 0; x < cxSource; ++x)
                    {
                        xTest += cxDest;
                        while (xTest >= cxSource)
                        {
                            rgbOut[xWork] = rgb[x];
                            xWork++;
                            xTest -= cxSource;
                        }
                    }

                    yTest -= cySource;
                    dest.onImageSetRGB(rgbOut, 0, cxDest, 0, yWork, cxDest, 1);
                    yWork++;
                }
            }
        }
    }
}
