/*
 * SAX handler that turns an Atom feed into calls on an AtomFeedNode. lookupToken maps qualified
 * element names to token numbers. Start events switch text capture on only for known fields inside
 * an entry, and character events append to the capture buffer. End events copy the buffered text
 * into per-entry fields, and closing atom:entry hands those fields to AtomFeedNode.add and resets
 * them. Closing the feed marks the node as a leaf when it has no children.
 */
using System;
using System.Text;
using System.Globalization;
using com.prirevia.mobile.vm;
using com.prirevia.mobile.common;
using com.prirevia.mobile.model.data;


namespace com.prirevia.mobile.xml
{
    public class XMLAtomFeedNodeHandler : XmlSaxDefaultHandler
    {
        /// <summary>
        /// Each opening token is odd and its closing token is the opening token plus 1; lookupToken
        /// depends on this pairing.
        /// </summary>
        public const int TOKEN_ATOM_ENTRY_O = 1;
        public const int TOKEN_ATOM_ENTRY_C = 2;
        public const int TOKEN_ATOM_ID_O = 3;
        public const int TOKEN_ATOM_ID_C = 4;
        public const int TOKEN_ATOM_TITLE_O = 5;
        public const int TOKEN_ATOM_TITLE_C = 6;
        public const int TOKEN_ATOM_UPDATED_O = 7;
        public const int TOKEN_ATOM_UPDATED_C = 8;
        public const int TOKEN_ATOM_CONTENT_TYPE_O = 9;
        public const int TOKEN_ATOM_CONTENT_TYPE_C = 10;
        public const int TOKEN_ATOM_LINK_O = 11;
        public const int TOKEN_ATOM_LINK_C = 12;
        public const int TOKEN_CM_SEARCHPATH_O = 13;
        public const int TOKEN_CM_SEARCHPATH_C = 14;
        public const int TOKEN_CM_STOREID_O = 15;
        public const int TOKEN_CM_STOREID_C = 16;
        public const int TOKEN_CM_OBJCLASS_O = 17;
        public const int TOKEN_CM_OBJCLASS_C = 18;
        public const int TOKEN_ATOM_FEED_O = 19;
        public const int TOKEN_ATOM_FEED_C = 20;

        private AtomFeedNode atomFeedNode;
        /// <summary>
        /// Null until captureText first runs; after that it returns whatever the current buffer
        /// holds, which is empty while capture is off.
        /// </summary>
        public virtual string Text
        {
            get
            {
                if (text != null)
                {
                    return text.ToString();
                }
                return null;
            }
        }

        private StringBuilder text;
        private bool collectText = false;

        public XMLAtomFeedNodeHandler(AtomFeedNode atomFeedNode)
        {
            this.atomFeedNode = atomFeedNode;
        }

        /// <summary>
        /// Matches the exact qualified name, prefix included; for example, "atom:title" with open
        /// false gives 1 + 5 = 6, which is TOKEN_ATOM_TITLE_C. A null or unknown name gives -1,
        /// which falls to the default branch of both switches.
        /// </summary>
        public virtual int lookupToken(string node, bool open)
        {
            int mod = 0;
            if (!open)
            {
                mod++;
            }
            if (node == null)
            {
                return -1;
            }
            if (node.Equals("atom:feed"))
                return mod + TOKEN_ATOM_FEED_O;
            if (node.Equals("atom:entry"))
                return mod + TOKEN_ATOM_ENTRY_O;
            if (node.Equals("atom:id"))
                return mod + TOKEN_ATOM_ID_O;
            if (node.Equals("atom:title"))
                return mod + TOKEN_ATOM_TITLE_O;
            if (node.Equals("atom:updated"))
                return mod + TOKEN_ATOM_UPDATED_O;
            if (node.Equals("atom:content"))
                return mod + TOKEN_ATOM_CONTENT_TYPE_O;
            if (node.Equals("atom:link"))
                return mod + TOKEN_ATOM_LINK_O;
            if (node.Equals("cm:searchPath"))
                return mod + TOKEN_CM_SEARCHPATH_O;
            if (node.Equals("cm:storeID"))
                return mod + TOKEN_CM_STOREID_O;
            if (node.Equals("cm:objectClass"))
                return mod + TOKEN_CM_OBJCLASS_O;
            return -1;
        }

        /// <summary>
        /// True between the opening and closing of atom:entry; text is captured only while it is
        /// set.
        /// </summary>
        private bool entryStart = false;
        private String atomID = null;
        private String atomTitle = null;
        /// <summary>
        /// Holds default(DateTime) until clear first runs, and the clear-time value after that, so
        /// an entry without a parsable atom:updated inherits one of these values.
        /// </summary>
        private DateTime atomUpdated;
        private String atomContent = null;
        private String atomLink = null;
        private String cmPath = null;
        private String cmStoreID = null;
        private String cmObjectClass = null;

        public override void startElement(string uri, string localName, string name, SaxAttributesSupport attributes)
        {
            System.Console.Out.WriteLine("Localname: " + localName);
            System.Console.Out.WriteLine("Name: " + name);

            // Every start tag, known or not, calls captureText, which replaces the buffer; a
            // field's Text therefore holds only the characters seen since the most recent start
            // tag.
            int _event = lookupToken(name, true);
            switch (_event)
            {
                case TOKEN_ATOM_ENTRY_O:
                {
                    entryStart = true;
                    break;
                }

                case TOKEN_ATOM_ID_O:
                case TOKEN_ATOM_TITLE_O:
                case TOKEN_ATOM_UPDATED_O:
                case TOKEN_ATOM_CONTENT_TYPE_O:
                case TOKEN_CM_SEARCHPATH_O:
                case TOKEN_CM_STOREID_O:
                case TOKEN_CM_OBJCLASS_O:
                {
                    if (entryStart)
                    {
                        captureText(true);
                    }
                    else
                    {
                        this.captureText(false);
                    }
                    break;
                }
                case TOKEN_ATOM_LINK_O:
                {
                    if (entryStart)
                    {
                        this.captureText(true);
                    }
                    else
                    {
                        this.captureText(false);
                    }
                    // atom:link uses an attribute as its value
                    String type = attributes.GetValue("type");
                    // Only a link whose type is exactly "text/html" sets the value, and a later
                    // matching link overwrites an earlier one. The value is set whether or not an
                    // entry is open and persists until clear runs.
                    if (type != null && type.Equals("text/html"))
                    {
                        atomLink = attributes.GetValue("href");
                    }
                    break;
                }
                default:
                {
                    captureText(false);
                    break;
                }
            }
        }

        public override void endElement(String uri, String localName, String name)
        {
            System.Console.Out.WriteLine("Localname: " + localName);
            System.Console.Out.WriteLine("Name: " + name);

            int _event = lookupToken(name, false);
            switch (_event)
            {
                case TOKEN_ATOM_ENTRY_C:
                {
                    entryStart = false;
                    // atomUpdated is set from atom:updated when that element holds a parsable date.
                    atomFeedNode.add(atomID, atomTitle, ref atomUpdated, atomContent, atomLink, cmPath, cmStoreID, cmObjectClass);
                    // Resets every field after each entry so that values do not carry over into
                    // the next entry.
                    clear();
                    break;
                }
                
                case TOKEN_ATOM_ID_C:
                    // Outside an entry nothing is captured, so a feed-level element stores an
                    // empty string here until an entry's own element replaces it.
                    atomID = Text;
                    break;
                
                case TOKEN_ATOM_TITLE_C:
                    // Only the title is encoded before it is stored; the other fields keep their
                    // raw text.
                    atomTitle = CMUrlHelper.encodeSourcePathElement(Text);
                    break;
                
                case TOKEN_ATOM_UPDATED_C:
                {
                    DateTime parsed;
                    // Parsed with invariant culture and RoundtripKind, so an ISO 8601 value ending
                    // in Z keeps UTC kind; unparsable text leaves the previous value unchanged.
                    if (DateTime.TryParse(Text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out parsed))
                    {
                        atomUpdated = parsed;
                    }
                    break;
                }
                
                case TOKEN_ATOM_CONTENT_TYPE_C:
                    atomContent = Text;
                    break;
                
                case TOKEN_CM_SEARCHPATH_C:
                    cmPath = Text;
                    break;
                
                case TOKEN_CM_STOREID_C:
                    cmStoreID = Text;

                    break;
                case TOKEN_CM_OBJCLASS_C:
                    cmObjectClass = Text;

                    break;
                
                case TOKEN_ATOM_FEED_C:
                    // A feed that produced no entries is marked as a leaf.
                    if (!atomFeedNode.hasChildren())
                    {
                        atomFeedNode.setLeaf();
                    }
                    break;
                
          
                default:
                    break;
            }
        }

        private void clear()
        {
            atomID = null;
            atomTitle = null;
            // Set to the current time rather than to default(DateTime).
            atomUpdated = DateTime.Now;
            atomContent = null;
            atomLink = null;
            cmPath = null;
            cmStoreID = null;
            cmObjectClass = null;
        }

        /// <summary>
        /// A parser may deliver one text node in several chunks, so each chunk is appended while
        /// capture is on.
        /// </summary>
        public override void characters(char[] ch, int start, int length)
        {
            if (collectText)
            {
                text.Append(ch, start, length);
            }
        }

        public override void ignorableWhitespace(char[] ch, int start, int length)
        {
            if (collectText)
            {
                text.Append(ch, start, length);
            }
        }

        /// <summary>
        /// Always starts a new empty buffer, whatever the flag, which discards any text collected
        /// so far.
        /// </summary>
        public void captureText(bool t)
        {
            collectText = t;
            text = new StringBuilder();
        }
    }
}
