/*
 * Recognizes a successful prompt-description response and parses it into Prompts. canHandle
 * requires status 200, a content type equal to text/xml ignoring case, and both the
 * MobXmlResponseHandler signature and this handler's own signature in the body. handle then parses
 * the response stream through one PromptsContentHandler created per handler and stores its result
 * for the Prompts property.
 */
using System;
using System.IO;
using com.prirevia.mobile.common;
using com.prirevia.mobile.prompts;
using com.prirevia.mobile.request;
using com.prirevia.mobile.task;
using com.prirevia.mobile.vm;
using System.Xml;

namespace com.prirevia.mobile.xml
{
  public class XMLPromptHandler : IRecoverableResponseHandler
  {
    public virtual Prompts Prompts
    {
      get
      {
        return prompts;
      }
    }

    public XMLPromptHandler(ICMXMLParserFactory xmlPFact)
    {
      this.xmlPFact = xmlPFact;
      promptsContentHandler = new PromptsContentHandler();
    }

    public virtual bool canHandle(IServerResponse response)
    {
      if (response.ResponseCode == 200 &&
        response.ContentType.ToUpper().Equals("text/xml".ToUpper())
        && response.responseBodyContains(MobXmlResponseHandler.SIGNATURE) &&
        response.responseBodyContains(SIGNATURE))
      {
        return true;
      }
      return false;
    }
    
    public virtual IServerRequest handle(IServerRequest originalRequest, IServerRequest request, IServerResponse response, ITaskMonitor taskMonitor)
    {
      IXMLParser parser = xmlPFact.create();
		
      try
      {
        Stream stream = response.InputStream;
        parser.parse(stream, promptsContentHandler);
        this.prompts = promptsContentHandler.Prompts;
      }
      catch(IOException e)
      {
        if (VM.wouldLog(CLASS, VM.LOG_ERROR))
        {
          VM.log(CLASS, VM.LOG_ERROR, e);
        }
      }
      catch (XmlException e)
      {
        if (VM.wouldLog(CLASS, VM.LOG_ERROR))
        {
           VM.log(CLASS, VM.LOG_ERROR, e);
        }
      }

      // No follow-up request is produced. On an I/O or XML error the failure is only logged, and
      // Prompts keeps its previous value, which is null if nothing was parsed before.
      return null;
    }

     private static readonly Type CLASS = typeof(XMLPromptHandler);
     private const string SIGNATURE = "<rds:GetPromptDescriptionResponse";

     private ICMXMLParserFactory xmlPFact;
     private PromptsContentHandler promptsContentHandler;
     private Prompts prompts;
  }
}
