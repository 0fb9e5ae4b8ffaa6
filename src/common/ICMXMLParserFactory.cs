/*
 * Produces IXMLParser instances, so callers need not name a concrete parser.
 */
namespace com.prirevia.mobile.common
{

	using IXMLParser = com.prirevia.mobile.xml.IXMLParser;

	public interface ICMXMLParserFactory
	{

		/// <summary>
		/// @since V1.4MR1
		/// </summary>
		IXMLParser create();

	}

}
