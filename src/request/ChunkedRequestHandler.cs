/*
 * Recognises a successful server response that carries a chunkedRequest element, and reads that
 * element's id and length attributes into ChunkId and Length. canHandle accepts only a status 200
 * response whose body contains the signature text. handle then runs a parser from the injected
 * factory over the response stream, using a nested SAX handler that writes straight into the outer
 * instance's fields. Parse failures are logged at warning level and surfaced as CMException.
 */
namespace com.prirevia.mobile.request
{
	using System;
	using System.IO;

	using ITaskMonitor = com.prirevia.mobile.task.ITaskMonitor;
	using CMException = com.prirevia.mobile.common.CMException;
	using ICMXMLParserFactory = com.prirevia.mobile.common.ICMXMLParserFactory;
	using MobileServiceProxy = com.prirevia.mobile.common.MobileServiceProxy;
	using IXMLParser = com.prirevia.mobile.xml.IXMLParser;
	using VM = com.prirevia.mobile.vm.VM;

	public class ChunkedRequestHandler : IRecoverableResponseHandler
	{
		private const String SIGNATURE = "<chunkedRequest id=";

		private ICMXMLParserFactory xmlPFact;
		/// <summary>
		/// Filled in by MyHandler during handle. Both stay 0 until a chunkedRequest element is
		/// parsed, and if several such elements appear, the last one's values win.
		/// </summary>
		private int id, length;

		public virtual int ChunkId
		{
			get
			{
				return id;
			}

		}

		public virtual int Length
		{
			get
			{
				return length;
			}

		}

		public ChunkedRequestHandler(MobileServiceProxy service, ICMXMLParserFactory xmlPFact)
		{
			this.xmlPFact = xmlPFact;
		}

		public virtual bool canHandle(IServerResponse response)
		{
			if (response.ResponseCode != 200)
			{
				return false;
			}
			if (response.responseBodyContains(SIGNATURE))
			{
				return true;
			}
			return false;
		}

		public virtual IServerRequest handle(IServerRequest originalRequest, IServerRequest request, IServerResponse response, ITaskMonitor taskMonitor)
		{
            Stream responseStream = response.InputStream;

			IXMLParser parser = xmlPFact.create();
			MyHandler handler = new MyHandler(this);

			try
			{
                parser.parse(responseStream, handler);
				// Null means no follow-up request; this handler's only result is the id and length
				// captured on this instance.
				return null;
			}
			catch (System.IO.IOException e)
			{
				if (VM.wouldLog(GetType(), MessageType_Fields.WARNING))
				{
					VM.log(GetType(), MessageType_Fields.WARNING, e);
				}
				throw new CMException(com.prirevia.mobile.common.CMErrors.SERVER_INVALID_RESPONSE, e);
			}
			catch (System.Xml.XmlException e)
			{
                // A SAX handler can carry its own exception as the inner cause, so the branches
                // below unwrap it before deciding what to throw.
                Exception inner = e.InnerException;
                if (inner == null)
                {
                    if (VM.wouldLog(GetType(), MessageType_Fields.WARNING))
                    {
                        VM.log(GetType(), MessageType_Fields.WARNING, e);
                    }
                    throw new CMException(com.prirevia.mobile.common.CMErrors.SERVER_INVALID_RESPONSE, e);
                }

                // A CMException raised during parsing is rethrown unchanged, so its own error code
                // survives instead of being replaced by SERVER_INVALID_RESPONSE.
                if (inner is CMException)
                {
                    if (VM.wouldLog(GetType(), MessageType_Fields.WARNING))
                    {
						VM.log(GetType(), MessageType_Fields.WARNING, "SAX exception '" + e.ToString() + "'", inner);
                    }
                    throw (CMException)inner;
                }

                if (VM.wouldLog(GetType(), MessageType_Fields.WARNING))
                {
					VM.log(GetType(), MessageType_Fields.WARNING, "SAX exception '" + e.ToString() + "'", inner);
                }
				throw new CMException(com.prirevia.mobile.common.CMErrors.SERVER_INVALID_RESPONSE, e.ToString(), inner);
            }
		}

		private class MyHandler : XmlSaxDefaultHandler
		{
            private ChunkedRequestHandler enclosingOuter;

			public MyHandler(ChunkedRequestHandler enclosingInstance)
			{
				InitBlock(enclosingInstance);
			}

			private void  InitBlock(ChunkedRequestHandler enclosingInstance)
			{
				this.enclosingOuter = enclosingInstance;
			}

			public ChunkedRequestHandler Enclosing_Instance
			{
				get
				{
					return enclosingOuter;
				}

			}

			public override void startElement(String uri, String localName, String qname, SaxAttributesSupport atts)
			{
				// Both sides are upper-cased before comparing the qualified name, so
				// chunkedRequest, CHUNKEDREQUEST and chunkedrequest all match. A prefixed name
				// such as ns:chunkedRequest does not.
				if (qname.ToUpper().Equals("chunkedRequest".ToUpper()))
				{
					Enclosing_Instance.id = int.Parse(atts.GetValue("id"));
					Enclosing_Instance.length = int.Parse(atts.GetValue("length"));
				}
			}
		}
	}
}
