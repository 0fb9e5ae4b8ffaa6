using System;
using System.Xml;

/// <summary>
/// Base for parse event handlers: every callback does nothing until a handler overrides it.
/// </summary>
public class XmlSaxDefaultHandler : XmlSaxContentHandler, XmlSaxErrorHandler, XmlSaxEntityResolver
{
    public virtual void characters(char[] ch, int start, int length) {}
    public virtual void endDocument() {}
    public virtual void endElement(String namespaceURI, String localName, String qName) {}
    public virtual void endPrefixMapping(String prefix) {}
    public virtual void ignorableWhitespace(char[] Ch, int Start, int Length) {}
    public virtual void processingInstruction(String target, String data) {}
    public virtual void setDocumentLocator(XmlSaxLocator locator) {}
    public virtual void skippedEntity(String name) {}
    public virtual void startDocument() {}
    public virtual void startElement(String namespaceURI, String localName, String qName, SaxAttributesSupport atts) {}
    public virtual void startPrefixMapping(String prefix, String uri) {}

    public virtual void error(XmlException exception) {}
    public virtual void fatalError(XmlException exception) {}
    public virtual void warning(XmlException exception) {}

    /// <summary>
    /// Null: the parser reads the entity as identified.
    /// </summary>
    public virtual XmlSourceSupport resolveEntity(String publicId, String systemId)
    {
        return null;
    }
}
