/*
 * Adapts the platform XmlReader to SAX-style callbacks: nodes are pulled one at a time from the
 * stream, and elements, end tags and text become startElement, endElement and characters calls on
 * the handler. startDocument, endDocument and ignorableWhitespace are never called, and an empty
 * element still yields both a start and an end call.
 */
using System;
using System.IO;
using System.Xml;

namespace com.prirevia.mobile.winmo.core
{
     internal class XmlParser : com.prirevia.mobile.xml.IXMLParser
     {
          public void parse(Stream inputstream, XmlSaxDefaultHandler defaulthandler)
          {
               var settings = new XmlReaderSettings();
               var xmlReader = XmlReader.Create(inputstream, settings);

               while (xmlReader.Read())
               {
                    // Node types not listed, such as comments and processing instructions,
                    // are read past without any callback.
                    switch (xmlReader.NodeType)
                    {
                        case XmlNodeType.Element:
                            {
                                // qname holds the namespace URI and is passed as namespaceURI; the
                                // qualified Name goes in as qName.
                                String qname = xmlReader.NamespaceURI;
                                String tname = xmlReader.Name;
                                String sname = xmlReader.LocalName;
                                // Read before the attribute loop, because after MoveToAttribute
                                // the reader sits on an attribute and IsEmptyElement reads false.
                                bool isEmptyElement = xmlReader.IsEmptyElement;
                                SaxAttributesSupport attributesList = new SaxAttributesSupport();

                                if (xmlReader.HasAttributes)
                                {
                                    for (int i = 0; i < xmlReader.AttributeCount; i++)
                                    {
                                        xmlReader.MoveToAttribute(i);
                                        // Name fills the URI, local and qualified slots alike; for
                                        // untyped text the type string is System.String.
                                        attributesList.Add(xmlReader.Name, xmlReader.Name, xmlReader.Name, xmlReader.ValueType.ToString(), xmlReader.Value);
                                    }
                                }
                                defaulthandler.startElement(qname, sname, tname, attributesList);

                                // Read reports no EndElement node for an empty element, so the end
                                // call is made here to keep starts and ends paired.
                                if (isEmptyElement)
                                {
                                    defaulthandler.endElement(qname, sname, tname);
                                }
                                break;
                            }
                        case XmlNodeType.EndElement:
                            defaulthandler.endElement(xmlReader.NamespaceURI, xmlReader.LocalName, xmlReader.Name);
                            break;
                        // CDATA, text and both whitespace kinds all reach characters with the
                        // whole value from offset 0.
                        case XmlNodeType.CDATA:
                        case XmlNodeType.Text:
                            defaulthandler.characters(xmlReader.Value.ToCharArray(), 0, xmlReader.Value.Length);
                            break;
                        case XmlNodeType.SignificantWhitespace:
                            defaulthandler.characters(xmlReader.Value.ToCharArray(), 0, xmlReader.Value.Length);
                            break;
                        case XmlNodeType.Whitespace:
                            defaulthandler.characters(xmlReader.Value.ToCharArray(), 0, xmlReader.Value.Length);
                            break;
                        case XmlNodeType.Attribute:
                            break;
                    }
                    
               }
          }
     }
}
