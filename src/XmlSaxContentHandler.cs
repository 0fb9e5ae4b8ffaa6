/*
 * SAX-style callbacks a parser issues while reading a document: document bounds, element starts
 * and ends, text runs, prefix mappings, processing instructions and skipped entities.
 */
using System;
public interface XmlSaxContentHandler
{
    
    
    /// <summary>
    /// Only the length chars of ch starting at index start belong to this call.
    /// </summary>
    void characters(char[] ch, int start, int length);
    void endDocument();
    void endElement(String namespaceURI, String localName, String qName);
    void endPrefixMapping(String prefix);
    void ignorableWhitespace(char[] Ch, int Start, int Length);
    void processingInstruction(String target, String data);
    void setDocumentLocator(XmlSaxLocator locator);
    void skippedEntity(String name);
    void startDocument();
    void startElement(String namespaceURI, String localName, String qName, SaxAttributesSupport atts);
    void startPrefixMapping(String prefix, String uri);
}

// end of XmlSaxContentHandler
