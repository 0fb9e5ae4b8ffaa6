/*
 * Receives parse problems at three severities, each carried as an XmlException.
 */
using System.Xml;

public interface XmlSaxErrorHandler
{
        void error(XmlException exception);
        void fatalError(XmlException exception);
        void warning(XmlException exception);
    }

    // End of XmlSaxErrorHandler
