using System.IO;

namespace com.prirevia.mobile.xml
{
	/// <summary>
	/// Virtualize XML parsing to avoid binding against an SDK that
	/// may not exist in J2ME profiles.
	/// </summary>
	public interface IXMLParser
	{
		/// <summary>
		/// Delivers parse events to the handler in document order.
		/// </summary>
		void parse(Stream inputstream, XmlSaxDefaultHandler defaulthandler);
	}
}
