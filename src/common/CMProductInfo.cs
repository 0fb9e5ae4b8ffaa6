/*
 * Holds the product's version numbers as compile-time integer constants.
 */
namespace com.prirevia.mobile.common
{
	public class CMProductInfo
	{
		public const int PRODUCT_VERSION_MAJOR = 10;
		public const int PRODUCT_VERSION_MINOR = 1;
		public const int PRODUCT_VERSION_MINOR2 = - 1;
		public const int PRODUCT_VERSION_BUILD = 1210;
	}
}
