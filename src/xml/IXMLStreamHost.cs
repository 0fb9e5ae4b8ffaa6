namespace com.prirevia.mobile.xml
{
	/// <summary>
	/// XMLStream talks to its event handler (host) through this interface.
	/// Data transmission is through the actual XmlStream.  DataViewPage
	/// provides an implementation.
	/// </summary>
	public interface IXMLStreamHost
	{
		/// <summary>
		/// state identifies the parse state entered or left; attrs belong to the starting element.
		/// </summary>
		void onStreamStartState(XMLStream stream, int state, SaxAttributesSupport attrs);

		/// <summary>
		/// Receives the text gathered while in the state.
		/// </summary>
		void onStreamEndState(XMLStream stream, int state, string characters);

		/// <summary>
		/// Reports an element that is not valid in the current state.
		/// </summary>
		void onStreamInvalidElement(XMLStream stream, int state, string element);
	}
}
