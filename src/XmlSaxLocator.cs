using System;

public interface XmlSaxLocator
    {

        // var listed with getters in method form

    int getColumnNumber();
    /// <summary>
    /// Position getters report where the current parse event occurs in the document.
    /// </summary>
    int getLineNumber();
    String getPublicId();
    String getSystemId();

    }
