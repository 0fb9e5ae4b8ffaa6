/*
 * Describes one element kind for a tag-soup parser: its qualified name split into namespace and
 * local name, bitmasks for the content it accepts and the groups it belongs to, flags, a parent
 * type and a default attribute set. The constructor derives the namespace and local name once,
 * from the prefix before the first colon. canContain compares one type's model mask with another's
 * membership mask. setAttribute resolves attribute names the same way and normalizes values whose
 * type is not CDATA.
 */
namespace com.prirevia.mobile.tagsoup
{
    using System;
    using System.Text;

    public class ElementType
    {
        public virtual int Model
        {
            set
            {
                theModel = value;
            }
        }

        public virtual int MemberOf
        {
            set
            {
                theMemberOf = value;
            }
        }

        public virtual int Flags
        {
            set
            {
                theFlags = value;
            }
        }

        public virtual ElementType Parent
        {
            set
            {
                theParent = value;
            }
        }

        public ElementType(string name, int model, int memberOf, int flags, Schema schema)
        {
            this.theName = name;
            this.theModel = model;
            this.theMemberOf = memberOf;
            this.theFlags = flags;
            this.theAtts = new AttributesImpl();
            // The schema must be stored before namespace_Renamed runs on the next line, because an
            // unprefixed element name takes its namespace from theSchema.URI.
            this.theSchema = schema;
            this.theNamespace = this.namespace_Renamed(name, false);
            this.theLocalName = this.localName(name);
        }

        /// <summary>
        /// Splits at the first colon. An unprefixed attribute gets an empty namespace, while an
        /// unprefixed element gets the schema URI. The prefix xml maps to the standard XML
        /// namespace, and any other prefix becomes an interned placeholder URI built from that
        /// prefix.
        /// </summary>
        public virtual string namespace_Renamed(string name, bool attribute)
        {
            int num = name.IndexOf(':');
            if (num == -1)
            {
                if (attribute)
                {
                    return "";
                }
                return this.theSchema.URI;
            }
            string str = name.Substring(0, num);
            if (str.Equals("xml"))
            {
                return "http://www.w3.org/XML/1998/namespace";
            }
            return string.Intern("urn:x-prefix:" + str);
        }

        /// <summary>
        /// Returns the interned text after the first colon, so "a:b:c" gives "b:c". A name with no
        /// colon is returned unchanged.
        /// </summary>
        public virtual string localName(string name)
        {
            int num = name.IndexOf(':');
            if (num == -1)
            {
                return name;
            }
            return string.Intern(name.Substring(num + 1));
        }

        public virtual string name()
        {
            return this.theName;
        }

        public virtual string namespace_Renamed()
        {
            return this.theNamespace;
        }

        public virtual string localName()
        {
            return this.theLocalName;
        }

        public virtual int model()
        {
            return this.theModel;
        }

        public virtual int memberOf()
        {
            return this.theMemberOf;
        }

        public virtual int flags()
        {
            return this.theFlags;
        }

        public virtual AttributesImpl atts()
        {
            return this.theAtts;
        }

        public virtual ElementType parent()
        {
            return this.theParent;
        }

        public virtual Schema schema()
        {
            return this.theSchema;
        }

        /// <summary>
        /// True when the two masks share any bit: a model of 0b0110 accepts a type whose memberOf
        /// is 0b0010, but not one whose memberOf is 0b1001.
        /// </summary>
        public virtual bool canContain(ElementType other)
        {
            return ((this.theModel & other.theMemberOf) != 0);
        }

        public virtual void setAttribute(AttributesImpl atts, string name, string type, string value)
        {
            // Namespace declarations are skipped entirely; nothing is added or changed for them.
            if (name.Equals("xmlns") || name.StartsWith("xmlns:"))
            {
            }
            else
            {
                string namespaceUri = this.namespace_Renamed(name, true);
                string localName = this.localName(name);
                int index = atts.GetIndex(name);
                if (index == -1)
                {
                    name = string.Intern(name);
                    if (type == null)
                    {
                        type = "CDATA";
                    }
                    if (!type.Equals("CDATA"))
                    {
                        value = normalize(value);
                    }
                    atts.addAttribute(namespaceUri, localName, name, type, value);
                }
                else
                {
                    // When overwriting an existing entry, a null type keeps the stored type, and
                    // that type then decides whether the new value is normalized.
                    if (type == null)
                    {
                        type = atts.GetType(index);
                    }
                    if (!type.Equals("CDATA"))
                    {
                        value = normalize(value);
                    }
                    atts.setAttribute(index, namespaceUri, localName, name, type, value);
                }
            }
        }

        /// <summary>
        /// Trims the ends, then collapses each run of spaces into one, so "  a   b " becomes "a b".
        /// Only the space character is collapsed; tabs and newlines inside the value are kept. Null
        /// is returned as null.
        /// </summary>
        public static string normalize(string value)
        {
            if (value == null)
            {
                return value;
            }
            value = value.Trim();
            // With no double space left after trimming, the trimmed string is already the result.
            if (value.IndexOf("  ") == -1)
            {
                return value;
            }
            bool flag = false;
            int length = value.Length;
            StringBuilder builder = new StringBuilder(length);
            for (int i = 0; i < length; i++)
            {
                char ch = value[i];
                if (ch == ' ')
                {
                    if (!flag)
                    {
                        builder.Append(ch);
                    }
                    flag = true;
                }
                else
                {
                    builder.Append(ch);
                    flag = false;
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Writes into this type's own default attribute set, the one atts() returns.
        /// </summary>
        public virtual void setAttribute(string name, string type, string value)
        {
            this.setAttribute(this.theAtts, name, type, value);
        }

        private string theName;
        private string theNamespace;
        private string theLocalName;
        /// <summary>
        /// Bitmask of the groups this type may contain, tested against other types' theMemberOf in
        /// canContain.
        /// </summary>
        private int theModel;
        private int theMemberOf;
        private int theFlags;
        private AttributesImpl theAtts;
        private ElementType theParent;
        private Schema theSchema;
    }
}
