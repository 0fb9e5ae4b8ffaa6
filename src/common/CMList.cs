namespace com.prirevia.mobile.common
{
	using System.Collections;

	/// <summary>
	/// A list of objects that grows at its end.
	/// </summary>
	public class CMList
	{
		private ArrayList items;

		public CMList(int capacity)
		{
			items = new ArrayList(capacity);
		}

		public virtual int size()
		{
			return items.Count;
		}

		public virtual object elementAt(int index)
		{
			return items[index];
		}

		public virtual void pushLast(object item)
		{
			items.Add(item);
		}
	}
}
