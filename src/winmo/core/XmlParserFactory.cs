using com.prirevia.mobile.common;
using com.prirevia.mobile.xml;

namespace com.prirevia.mobile.winmo.core
{
	/// <summary>
    /// Simple factory design. This is used to create an IXMLParser.
    /// </summary>
	class XmlParserFactory : ICMXMLParserFactory
	{
        /// <summary>
        /// Create a new parser for use.
        /// </summary>
        /// <returns>a new IXMLParser.</returns>
		public IXMLParser create()
		{
			// Every call returns a new parser instance, so callers do not share parser state.
			return new XmlParser();
		}
	}
}
