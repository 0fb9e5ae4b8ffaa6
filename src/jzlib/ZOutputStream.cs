using System;
using System.IO;
using System.IO.Compression;

namespace com.prirevia.mobile.jzlib
{
	/// <summary>
	/// Writes a zlib stream: a 2-byte header, the deflated data and, on Close, the Adler-32 of
	/// the data written.
	/// </summary>
	public class ZOutputStream : Stream
	{
		private Stream out_Renamed;
		private DeflateStream deflater;
		private Adler32 adler = new Adler32();
		private long checksum = 1;
		private bool closed;

		public ZOutputStream(Stream out_Renamed, int level)
		{
			this.out_Renamed = out_Renamed;
			// FLEVEL tells a reader how hard the writer tried: 0 fastest .. 3 best.
			int flevel = level == JZlib.Z_DEFAULT_COMPRESSION ? 2 : level < 2 ? 0 : level < 6 ? 1 : level == 6 ? 2 : 3;
			int cmf = 0x78;
			int flg = flevel << 6;
			flg += 31 - ((cmf << 8) | flg) % 31;
			out_Renamed.WriteByte((byte) cmf);
			out_Renamed.WriteByte((byte) flg);
			CompressionLevel compression = level == JZlib.Z_NO_COMPRESSION ? CompressionLevel.NoCompression : level == JZlib.Z_BEST_SPEED ? CompressionLevel.Fastest : CompressionLevel.Optimal;
			deflater = new DeflateStream(out_Renamed, compression, true);
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			checksum = adler.adler32(checksum, buffer, offset, count);
			deflater.Write(buffer, offset, count);
		}

		public override void Flush()
		{
			deflater.Flush();
			out_Renamed.Flush();
		}

		/// <summary>
		/// Ends the deflate data, writes the trailer and closes the stream below.
		/// </summary>
		public override void Close()
		{
			if (!closed)
			{
				closed = true;
				deflater.Dispose();
				for (int shift = 24; shift >= 0; shift -= 8)
					out_Renamed.WriteByte((byte) (checksum >> shift));
				out_Renamed.Close();
			}
			base.Close();
		}

		public override bool CanRead { get { return false; } }
		public override bool CanSeek { get { return false; } }
		public override bool CanWrite { get { return true; } }
		public override long Length { get { throw new NotSupportedException(); } }
		public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
		public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
		public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
		public override void SetLength(long value) { throw new NotSupportedException(); }
	}
}
