namespace com.prirevia.mobile.common
{
	/// <summary>
	/// A growing array of bytes, the byte twin of IntVector: it grows in steps of 200 and is
	/// allocated on the first add.
	/// </summary>
	public sealed class ByteVector
	{
		private const int CAPACITY = 200;

		private byte[] data;
		private int length_Renamed_Field;

		public ByteVector()
		{
		}

		public void add(byte b)
		{
			if (data == null)
			{
				data = new byte[CAPACITY];
			}
			else if (length_Renamed_Field == data.Length)
			{
				byte[] newData = new byte[length_Renamed_Field + CAPACITY];
				System.Array.Copy(data, 0, newData, 0, length_Renamed_Field);
				data = newData;
			}
			data[length_Renamed_Field++] = b;
		}

		/// <summary>
		/// Returns exactly length() bytes and resets to empty.
		/// </summary>
		public byte[] toArrayAndFlush()
		{
			byte[] newData = new byte[length_Renamed_Field];
			if (data != null)
			{
				System.Array.Copy(data, 0, newData, 0, length_Renamed_Field);
			}
			data = null;
			length_Renamed_Field = 0;
			return newData;
		}

		public int length()
		{
			return length_Renamed_Field;
		}
	}
}
