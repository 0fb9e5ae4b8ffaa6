using System;

public interface XmlSaxEntityResolver
{    
    /// <summary>
    /// Returns the source to read for an external entity in place of the identified one.
    /// </summary>
    XmlSourceSupport resolveEntity(String publicId, String systemId);
}

// End of XmlSaxEntityResolver
