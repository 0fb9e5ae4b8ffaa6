/*
 * Holds the product name and vendor as string constants, plus a static PRODUCT_NFR flag that
 * defaults to false.
 */
using System;

namespace com.prirevia.mobile.common
{
    public class CMProductName
    {
        public const System.String PRODUCT_NAME = "IBM Prirevia Mobile"; //$NON-NLS-1$
        public const System.String PRODUCT_VENDOR = "IBM Corp."; //$NON-NLS-1$

        public static bool PRODUCT_NFR;
    }
}
