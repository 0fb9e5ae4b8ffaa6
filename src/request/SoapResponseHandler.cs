/*
 * canHandle picks responses whose body is SOAP fault XML, and handle then parses that body and
 * ends every path by throwing, so it never hands back a request to send. Each handle call takes a
 * new parser from the factory and reads the response's input stream once.
 */
namespace com.prirevia.mobile.request
{
	using System;
	using CMException = com.prirevia.mobile.common.CMException;
	using CMErrors = com.prirevia.mobile.common.CMErrors;
	using ICMXMLParserFactory = com.prirevia.mobile.common.ICMXMLParserFactory;
	using ITaskMonitor = com.prirevia.mobile.task.ITaskMonitor;
	using VM = com.prirevia.mobile.vm.VM;

	/// <summary>
	/// Turns a SOAP fault sent back by the server into a CMException; nothing is retried.
	/// </summary>
	public class SoapResponseHandler : IRecoverableResponseHandler
	{
		private static readonly Type CLASS = typeof(SoapResponseHandler);
		private const String SIGNATURE = "<SOAP-ENV:Fault";

		private ICMXMLParserFactory xmlParserFactory;

		public SoapResponseHandler(ICMXMLParserFactory xmlParserFactory)
		{
			this.xmlParserFactory = xmlParserFactory;
		}

		public virtual bool canHandle(IServerResponse response)
		{
			// The content type is lower-cased before the check, so "Text/XML; charset=utf-8"
			// passes; a null content type never matches, and both tests must hold before the body
			// is searched.
			return response.ContentType != null && response.ContentType.ToLower().StartsWith("text/xml") && response.responseBodyContains(SIGNATURE);
		}

		public virtual IServerRequest handle(IServerRequest originalRequest, IServerRequest request, IServerResponse response, ITaskMonitor taskMonitor)
		{
			SoapEnvelopeParser envelope = new SoapEnvelopeParser();
			try
			{
				envelope.doParse(xmlParserFactory.create(), response.InputStream);
			}
			catch (System.Xml.XmlException e)
			{
				throw new CMException(CMErrors.SERVER_INVALID_RESPONSE, e);
			}
			catch (System.IO.IOException e)
			{
				throw new CMException(CMErrors.SERVER_INVALID_RESPONSE, e);
			}
			// The marker text can be in the body without the parser finding a fault, and that case
			// is reported as an invalid response rather than a failed operation.
			if (!envelope.Fault)
				throw new CMException(CMErrors.SERVER_INVALID_RESPONSE, "no fault in SOAP response");
			if (VM.wouldLog(CLASS, VM.ERROR))
				VM.log(CLASS, VM.ERROR, "SOAP fault " + envelope.FaultCode + ": " + envelope.FaultString);
			// The fault string is the message argument and the fault code travels with the
			// exception.
			throw new CMException(CMErrors.SERVER_BUS_OPERATION_FAILED, new String[]{envelope.FaultString}, envelope.FaultCode);
		}
	}
}
