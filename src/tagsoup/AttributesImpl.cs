/*
 * Each attribute is stored as a five-string array in an ArrayList, and the constants below give
 * each field's slot. Every getter indexes into that list, so an index out of range throws from the
 * list. Order is insertion order, and nothing stops two entries from sharing a full name.
 */
namespace com.prirevia.mobile.tagsoup
{
	using System.Collections;

	/// <summary>
	/// An ordered, editable attribute list; each attribute holds namespace, local name, full
	/// name, type and value.
	/// </summary>
	public class AttributesImpl
	{
		/// <summary>
		/// Slot positions in each stored array; addAttribute and setAttribute build their arrays in
		/// exactly this order, so these values must follow it.
		/// </summary>
		private const int URI = 0;
		private const int LOCAL = 1;
		private const int QNAME = 2;
		private const int TYPE = 3;
		private const int VALUE = 4;

		private ArrayList attributes = new ArrayList();

		public AttributesImpl()
		{
		}

		/// <summary>
		/// Copies every attribute of atts.
		/// </summary>
		public AttributesImpl(AttributesImpl atts)
		{
			// Arrays are cloned, so the new list and atts share no array.
			for (int i = 0; i < atts.GetLength(); i++)
				attributes.Add(((string[]) atts.attributes[i]).Clone());
		}

		public virtual int GetLength()
		{
			return attributes.Count;
		}

		public virtual string GetURI(int index)
		{
			return ((string[]) attributes[index])[URI];
		}

		public virtual string GetLocalName(int index)
		{
			return ((string[]) attributes[index])[LOCAL];
		}

		public virtual string GetFullName(int index)
		{
			return ((string[]) attributes[index])[QNAME];
		}

		public virtual string GetType(int index)
		{
			return ((string[]) attributes[index])[TYPE];
		}

		public virtual string GetValue(int index)
		{
			return ((string[]) attributes[index])[VALUE];
		}

		/// <summary>
		/// Index of the attribute with this full name, or -1.
		/// </summary>
		public virtual int GetIndex(string qname)
		{
			for (int i = 0; i < attributes.Count; i++)
			{
				// Equals makes the match case-sensitive, and an entry whose full name is null
				// throws here; with duplicate names the first index wins.
				if (GetFullName(i).Equals(qname))
					return i;
			}
			return -1;
		}

		public virtual void addAttribute(string uri, string localName, string qname, string type, string value_Renamed)
		{
			attributes.Add(new string[]{uri, localName, qname, type, value_Renamed});
		}

		public virtual void setAttribute(int index, string uri, string localName, string qname, string type, string value_Renamed)
		{
			attributes[index] = new string[]{uri, localName, qname, type, value_Renamed};
		}

		public virtual void removeAttribute(int index)
		{
			attributes.RemoveAt(index);
		}
	}
}
