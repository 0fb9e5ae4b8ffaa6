namespace com.prirevia.mobile.common
{
	using System;
	using System.Text;

	/// <summary>
	/// A set of ints in the order they were added. Its string form, e.g. "12,7,30", is the form
	/// the server sends inbox render IDs in and the form the client stores and sends its lists in.
	/// </summary>
	public class CMIntSet
	{
		private IntVector values;

		public CMIntSet(int capacity)
		{
			values = new IntVector(capacity);
		}

		public CMIntSet(CMIntSet other) : this(Math.Max(1, other.Count))
		{
			for (int i = 0; i < other.Count; i++)
				values.add(other.get_Renamed(i));
		}

		public virtual int Count
		{
			get
			{
				return values.length();
			}
		}

		public virtual int get_Renamed(int index)
		{
			return values.get_Renamed(index);
		}

		public virtual bool contains(int value)
		{
			for (int i = 0; i < values.length(); i++)
			{
				if (values.get_Renamed(i) == value)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Returns false when the value was in the set already.
		/// </summary>
		public virtual bool add(int value)
		{
			if (contains(value))
				return false;
			values.add(value);
			return true;
		}

		public virtual bool remove(int value)
		{
			if (!contains(value))
				return false;
			int[] old = values.toArrayAndFlush();
			for (int i = 0; i < old.Length; i++)
			{
				if (old[i] != value)
					values.add(old[i]);
			}
			return true;
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < values.length(); i++)
			{
				if (i > 0)
					sb.Append(',');
				sb.Append(values.get_Renamed(i));
			}
			return sb.ToString();
		}

		/// <summary>
		/// Reads the string form; blanks around the numbers are skipped, and null or "" give an
		/// empty set.
		/// </summary>
		public static CMIntSet fromString(string s)
		{
			CMIntSet set = new CMIntSet(16);
			if (s == null)
				return set;
			string[] parts = s.Split(',');
			for (int i = 0; i < parts.Length; i++)
			{
				string part = parts[i].Trim();
				if (part.Length > 0)
					set.add(Int32.Parse(part));
			}
			return set;
		}
	}
}
