/*
 * Recognises a server response carrying an Atom feed and parses it into the AtomFeedNode given to
 * the constructor. The parse goes through an XMLAtomFeedNodeHandler that is created once and
 * reused on every handle call.
 */
namespace com.prirevia.mobile.xml
{
	
	using ICMXMLParserFactory = com.prirevia.mobile.common.ICMXMLParserFactory;
	using IServerRequest = com.prirevia.mobile.request.IServerRequest;
	using IServerResponse = com.prirevia.mobile.request.IServerResponse;
	using IRecoverableResponseHandler = com.prirevia.mobile.request.IRecoverableResponseHandler;
	using MobXmlResponseHandler = com.prirevia.mobile.request.MobXmlResponseHandler;
	using VM = com.prirevia.mobile.vm.VM;
	using ITaskMonitor = com.prirevia.mobile.task.ITaskMonitor;
	using XmlException = System.Xml.XmlException;
	using IOException = System.IO.IOException;
	using Stream = System.IO.Stream;
	using AtomFeedNode = com.prirevia.mobile.model.data.AtomFeedNode;
	
	public class XMLBrowseAtomFeedHandler : IRecoverableResponseHandler
	{
		private static System.Type CLASS = typeof(XMLBrowseAtomFeedHandler);
		
		private const string SIGNATURE = "<atom:feed";

        private com.prirevia.mobile.common.ICMXMLParserFactory xmlPFact;
        private XMLAtomFeedNodeHandler atomFeedNodeHandler;

        public XMLBrowseAtomFeedHandler(AtomFeedNode node, com.prirevia.mobile.common.ICMXMLParserFactory xmlPFact)
		{
			this.xmlPFact = xmlPFact;
            this.atomFeedNodeHandler = new XMLAtomFeedNodeHandler(node);
		}
		
		public virtual bool canHandle(IServerResponse response)
		{
			// Accepts only status 200 and a text/xml content type, compared case-insensitively
			// through ToUpper. The body must also contain both the shared XML response signature
			// and the atom feed element.
			if (response.ResponseCode == 200
				&& response.ContentType.ToUpper().Equals("text/xml".ToUpper())
				&& response.responseBodyContains(MobXmlResponseHandler.SIGNATURE)
				&& response.responseBodyContains(SIGNATURE))
			{
				return true;
			}
			return false;
		}
		
		public virtual IServerRequest handle(IServerRequest originalRequest, IServerRequest request, IServerResponse response, ITaskMonitor taskMonitor)
		{
			// A fresh parser is created per call. Read and XML errors are logged when LOG_CAUGHT
			// is enabled and otherwise swallowed, so handle returns normally after a partial
			// parse.
			IXMLParser parser = xmlPFact.create();
			try
			{
				System.IO.Stream inStream = response.InputStream;
				parser.parse(inStream, atomFeedNodeHandler);
			}
			catch (System.IO.IOException io)
			{
				if (VM.wouldLog(CLASS, VM.LOG_CAUGHT))
				{
					VM.log(CLASS, VM.LOG_CAUGHT, io);
				}
			}
			catch (System.Xml.XmlException xe)
			{
				if (VM.wouldLog(CLASS, VM.LOG_CAUGHT))
				{
					VM.log(CLASS, VM.LOG_CAUGHT, xe);
				}
			}			
			
			// No follow-up request is returned, whether parsing finished or not.
			return null;
		}

	}
}
