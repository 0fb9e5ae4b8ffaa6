using System.IO;

namespace com.prirevia.mobile.common
{
	/// <summary>
	/// Reports only the bytes at positions offset through offset+length-1 of everything written and
	/// drops the rest. A length of -1 means no upper limit.
	/// </summary>
	public class CapturingOutputStream:Stream
	{
		public override bool CanRead
		{
			get
			{
				return false;
			}
		}
		
		public override bool CanSeek
		{
			get
			{
				return false;
			}
		}
		
		public override bool CanWrite
		{
			get
			{
				return true;
			}
		}
		public override long Length
		{
			get
			{
				return 0;
			}			
		}
		public override long Position
		{
			get
			{
				return 0;
			}
			set
			{
			}			
		}

		private System.IO.MemoryStream baos = new System.IO.MemoryStream();

		/// <summary>
		/// Total number of bytes written so far, counting the skipped ones too.
		/// </summary>
		private int count;
		private int offset;
		private int length;

		/// <summary> returns all the bytes that were captured via Write</summary>
		virtual public byte[] CapturedBytes
		{
            get { return baos.ToArray(); }
		}
		
		virtual public int TotalLength
		{
			get
			{
				return count;
			}
		}

        public CapturingOutputStream(int offset, int length)
        {
            count = 0;
            this.offset = offset;
            this.length = length;
        }

		public void  write(byte[] bs)
		{
			Write(bs, 0, bs.Length);
		}

		// Tee input stream
		public override void  Write(byte[] bs, int o, int l)
		{
			// Skip part of the input before offset
			int partial = offset - count;
            // if there is something left to be consumed before offset, decrease the number of bytes that need consumption
			if (partial > 0)
			{
				if (l <= partial)
				{
					o += l;
					count += l;
					l = 0;
					return ;
				}
				else
				{
					o += partial;
					l -= partial;
					count += partial;
				}
			}
			
			// Store from input as much as length
			int remaining = (length == - 1)?l:(offset + length) - count;
			if (remaining > 0)
			{
				if (l <= remaining)
				{
					baos.Write(bs, o, l);
					o += l;
					count += l;
					l = 0;
                    return;
				}
				else
				{
					baos.Write(bs, o, remaining);
					o += remaining;
					l -= remaining;
					count += remaining;
				}
			}
			
			// Skip part of the input beyond end of region of interest
			if (l > 0)
			{
				// Bytes past the window are only counted, so TotalLength still reflects the whole
				// input.
				count += l;
			}
		}
		
		public void  WriteByte(int b)
		{
			// Stores the byte only if its position falls inside the capture window. The counter
			// moves forward either way.
			if (count >= offset &&
				(length == - 1 || count < offset + length))
			{
				baos.WriteByte((byte) (b));
			}
			count++;
		}

		override public void  WriteByte(byte b)
		{
			WriteByte((int) (b));
		}
		
		public override void  Flush()
		{
		}
		
		public override long Seek(long offset, System.IO.SeekOrigin origin)
		{
			return 0;
		}
		public override void SetLength(long value)
		{
		}
        public override int Read(byte[] buffer, int offset, int count)
        {
            return 0;
        }
    }
}
