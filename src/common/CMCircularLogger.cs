namespace com.prirevia.mobile.common
{
	using System;
	using System.Text;

	/// <summary>
	/// Keeps the last RingSize entries in memory. log appends to the current entry, next starts
	/// a new one and drops the oldest once the ring is full, dump writes them out oldest first.
	/// </summary>
	public class CMCircularLogger : ILogger
	{
		/// <summary>
		/// dump writes ILogger_Fields.SEPARATOR before each entry.
		/// </summary>
		public const int FLAG_SEPARATORS = 1;
		/// <summary>
		/// dump ends each entry with a newline.
		/// </summary>
		public const int FLAG_NEWLINES = 2;

		private StringBuilder[] ring;
		private int current;
		private int flags;

		public CMCircularLogger(int ringSize, int flags)
		{
			ring = new StringBuilder[Math.Max(1, ringSize)];
			ring[0] = new StringBuilder();
			this.flags = flags;
		}

		public virtual int RingSize
		{
			get
			{
				return ring.Length;
			}
		}

		public virtual void log(string s)
		{
			lock (this)
			{
				ring[current].Append(s);
			}
		}

		public virtual void log(byte[] b)
		{
			log(Encoding.UTF8.GetString(b, 0, b.Length));
		}

		public virtual void next()
		{
			lock (this)
			{
				current = (current + 1) % ring.Length;
				ring[current] = new StringBuilder();
			}
		}

		public virtual void dump(StringBuilder sb)
		{
			lock (this)
			{
				for (int i = 1; i <= ring.Length; i++)
				{
					StringBuilder entry = ring[(current + i) % ring.Length];
					if (entry == null)
						continue;
					if ((flags & FLAG_SEPARATORS) != 0)
						sb.Append(ILogger_Fields.SEPARATOR);
					sb.Append(entry.ToString());
					if ((flags & FLAG_NEWLINES) != 0)
						sb.Append('\n');
				}
			}
		}
	}
}
