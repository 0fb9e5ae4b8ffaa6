using System;
using System.IO;
using System.IO.Compression;

namespace com.prirevia.mobile.jzlib
{
	/// <summary>
	/// Reads a zlib stream: the 2-byte header is checked, the deflate data that follows is
	/// inflated. The Adler-32 trailer is left unread.
	/// </summary>
	public class ZInputStream : Stream
	{
		private Stream in_Renamed;
		private DeflateStream inflater;

		public ZInputStream(Stream in_Renamed)
		{
			this.in_Renamed = in_Renamed;
		}

		/// <summary>
		/// Java-style read: the count of bytes read, or -1 at the end of the stream.
		/// </summary>
		public virtual int read(byte[] b, int off, int len)
		{
			if (len == 0)
				return 0;
			if (inflater == null)
			{
				int cmf = in_Renamed.ReadByte();
				if (cmf == -1)
					return -1;
				int flg = in_Renamed.ReadByte();
				// CM 8 is deflate; a preset dictionary is not supported.
				if (flg == -1 || (cmf & 0x0f) != 8 || ((cmf << 8) | flg) % 31 != 0 || (flg & 0x20) != 0)
					throw new ZStreamException("incorrect header check");
				inflater = new DeflateStream(in_Renamed, CompressionMode.Decompress, true);
			}
			int n;
			try
			{
				n = inflater.Read(b, off, len);
			}
			catch (InvalidDataException e)
			{
				throw new ZStreamException(e.Message);
			}
			return n == 0 ? -1 : n;
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			return Math.Max(0, read(buffer, offset, count));
		}

		public override void Close()
		{
			if (inflater != null)
				inflater.Dispose();
			in_Renamed.Close();
			base.Close();
		}

		public override bool CanRead { get { return true; } }
		public override bool CanSeek { get { return false; } }
		public override bool CanWrite { get { return false; } }
		public override long Length { get { throw new NotSupportedException(); } }
		public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
		public override void Flush() {}
		public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
		public override void SetLength(long value) { throw new NotSupportedException(); }
		public override void Write(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
	}
}
