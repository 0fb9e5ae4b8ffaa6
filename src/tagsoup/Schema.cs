namespace com.prirevia.mobile.tagsoup
{
	using System.Collections;

	/// <summary>
	/// The element types and entities known to the parser. Element names are looked up without
	/// regard to case.
	/// </summary>
	public class Schema
	{
		public const int M_ANY = -1;
		public const int M_EMPTY = 0;
		public const int M_PCDATA = 1 << 30;
		public const int M_ROOT = 1 << 31;

		/// <summary>
		/// The content of an element of this type is raw text up to its end tag.
		/// </summary>
		public const int F_CDATA = 2;

		private Hashtable theEntities = new Hashtable();
		private Hashtable theElementTypes = new Hashtable();
		private string theURI = "";

		public virtual string URI
		{
			get
			{
				return theURI;
			}
			set
			{
				theURI = value;
			}
		}

		public virtual void elementType(string name, int model, int memberOf, int flags)
		{
			theElementTypes[name.ToLower()] = new ElementType(name, model, memberOf, flags, this);
		}

		/// <summary>
		/// Names the type that is opened around an element of type name when nothing open can
		/// hold it.
		/// </summary>
		public virtual void parent(string name, string parentName)
		{
			getElementType(name).Parent = getElementType(parentName);
		}

		public virtual void attribute(string elemName, string attrName, string type, string value_Renamed)
		{
			getElementType(elemName).setAttribute(attrName, type, value_Renamed);
		}

		public virtual void entity(string name, int value_Renamed)
		{
			theEntities[name] = value_Renamed;
		}

		/// <summary>
		/// Null for an unknown name.
		/// </summary>
		public virtual ElementType getElementType(string name)
		{
			return (ElementType) theElementTypes[name.ToLower()];
		}

		/// <summary>
		/// The character of a named entity, or 0 if it is unknown.
		/// </summary>
		public virtual int getEntity(string name)
		{
			object value_Renamed = theEntities[name];
			return value_Renamed == null ? 0 : (int) value_Renamed;
		}
	}
}
