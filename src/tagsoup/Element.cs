using System;

namespace com.prirevia.mobile.tagsoup
{

    /// <summary> An element is what is stored by the stack, and is manipulated
    /// by the scanner.  An element encapsulates an  ElementType and
    /// (optionally) a set of attributes.  Those attributes may be the
    /// src Attributes (what's used on the element pushed onto the output
    /// stack) or a copy made from the appropriate ElementType.
    /// 
    /// This data structure is also a linked list so that the
    /// stack doesn't do any memory allocations.
    /// 
    /// </summary>

    public class Element
    {
        /// <summary>
        /// Links elements into the stack's list without allocating. Write-only; read the link
        /// through next().
        /// </summary>
        virtual public Element Next
        {
            set
            {
                theNext = value;
            }
        }
        private ElementType theType;
        private AttributesImpl theAtts;
        private Element theNext;
        private bool preclosed;
        /// <summary> Read-only access to the preclose field.
        /// </summary>
        // give it public read-only status
        virtual public bool Preclosed
        {
            get
            {
                return preclosed;
            }

        }

        /// <summary>
        /// With defaultAttributes the attributes are built from the type's own attributes;
        /// otherwise they start empty. The link is cleared and the element starts not preclosed.
        /// </summary>
        public Element(ElementType type, bool defaultAttributes)
        {
            theType = type;
            if (defaultAttributes)
                theAtts = new AttributesImpl(type.atts());
            else
                theAtts = new AttributesImpl();
            theNext = null;
            preclosed = false;
        }

        public virtual ElementType type()
        {
            return theType;
        }

        public virtual AttributesImpl atts()
        {
            return theAtts;
        }

        public virtual Element next()
        {
            return theNext;
        }

        /// <summary> Return the name of this element's type.
        /// </summary>
        public virtual string name()
        {
            return theType.name();
        }

        public virtual string namespace_Renamed()
        {
            return theType.namespace_Renamed();
        }

        public virtual string localName()
        {
            return theType.localName();
        }

        public virtual int model()
        {
            return theType.model();
        }

        public virtual int memberOf()
        {
            return theType.memberOf();
        }

        public virtual int flags()
        {
            return theType.flags();
        }

        public virtual ElementType parent()
        {
            return theType.parent();
        }

        /// <summary> Return whether this element's type can contain another element's type.
        /// </summary>
        public virtual bool canContain(Element other)
        {
            // other must not be null; the check is made between the two element types.
            return theType.canContain(other.theType);
        }

        /// <summary> Set a default attribute; do not use if you want the schema
        /// applied when outputting the element; instead, for example,
        /// grab the attributes and call this on the attributes object.
        /// </summary>

        public virtual void setAttribute(string name, string type, string value_Renamed)
        {
            // Goes through the type so its schema applies, but writes into this element's own
            // attribute set.
            theType.setAttribute(theAtts, name, type, value_Renamed);
        }

        /// <summary>
        /// <para>Anonymize an element by deleting attributes that could
        /// help identify the user: the <c>id</c> attribute and
        /// any attribute named <c>name</c>.</para>
        /// 
        /// <para>This method is useful if TagSoup is being run as a proxy and the
        /// page is being handed off to another client rather than being
        /// processed locally. It should not be used when TagSoup is processing
        /// HTML into XML on a local machine for local use.</para>
        /// </summary>
        public virtual void anonymize()
        {
            // Walks backwards so that removing an attribute does not shift the indexes still to be
            // visited.
            for (int a = theAtts.GetLength() - 1; a >= 0; --a)
            {
                // Removes any attribute whose type is "ID", plus any whose full name is exactly
                // "name".
                if (theAtts.GetType(a).Equals("ID") || theAtts.GetFullName(a).Equals("name"))
                {
                    theAtts.removeAttribute(a);
                }
            }
        }
        /// <summary> Cleans the attributes of this element, unsetting any attributes
        /// with illegal names or null values.
        /// </summary>
        public virtual void clean()
        {
            // Walks backwards for the same reason as anonymize.
            for (int i = theAtts.GetLength() - 1; i >= 0; --i)
            {
                string aname = theAtts.GetLocalName(i);
                // Drops an attribute with a null value, or a null or empty local name.
                if (theAtts.GetValue(i) == null || aname == null || aname.Length == 0)
                {
                    theAtts.removeAttribute(i);
                }
            }
        }

        /// <summary>
        /// A one-way flag: nothing in this class ever clears it.
        /// </summary>
        public virtual void preclose()
        {
            preclosed = true;
        }
    }
}
