/*
 * Handles a server response describing a tree prompt node. canHandle checks for it, and handle
 * streams the body through a TreePromptNodeHandler built around the TreePromptNode passed in. The
 * content handler is built once in the constructor, so every handle call feeds the same handler
 * and node.
 */
namespace com.prirevia.mobile.xml
{
	
	using ICMXMLParserFactory = com.prirevia.mobile.common.ICMXMLParserFactory;
	using TreePromptNodeHandler = com.prirevia.mobile.prompts.TreePromptNodeHandler;
	using TreePromptNode = com.prirevia.mobile.prompts.TreePromptNode;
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
	
	public class XMLBrowseTreeNodePromptHandler : IRecoverableResponseHandler
	{
		private static System.Type CLASS = typeof(XMLBrowseTreeNodePromptHandler);
		
		private const string SIGNATURE = "<rds:treePromptNode";

		private com.prirevia.mobile.common.ICMXMLParserFactory xmlPFact;
		private TreePromptNodeHandler promptsContentHandler;

		public XMLBrowseTreeNodePromptHandler(TreePromptNode node, com.prirevia.mobile.common.ICMXMLParserFactory xmlPFact)
		{
			this.xmlPFact = xmlPFact;
			this.promptsContentHandler = new TreePromptNodeHandler(node);
		}
		
		public virtual bool canHandle(IServerResponse response)
		{
			// A match needs status 200 and a content type equal to text/xml ignoring case. The
			// body must also contain both the shared XML response signature and the tree prompt
			// node element.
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
			// IO and XML exceptions end parsing early and are only logged; any other exception
			// propagates to the caller.
			IXMLParser parser = xmlPFact.create();
			try
			{
				System.IO.Stream inStream = response.InputStream;
				parser.parse(inStream, promptsContentHandler);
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
			
			// Returns null after a finished parse and after a caught error alike.
			return null;
		}

	}
}
