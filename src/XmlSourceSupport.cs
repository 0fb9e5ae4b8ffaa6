/// <summary>
/// A source of XML that an entity resolver hands the parser in place of an external entity.
/// </summary>
public class XmlSourceSupport
{
}
