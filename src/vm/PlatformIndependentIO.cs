/*
 * Writes and reads a compact binary format over a Stream. Ints are four big-endian bytes, and
 * strings are Java's modified UTF-8 with a two-byte big-endian length prefix, the layout of Java's
 * DataOutputStream writeInt and writeUTF. Values must be read back in the same order and with the
 * same types they were written, since nothing in the stream marks a type.
 */
namespace com.prirevia.mobile.vm {
    public class PlatformIndependentWriter {
        private  System.IO.Stream _out;
        
        public PlatformIndependentWriter(System.IO.Stream out_Renamed) {
            _out = out_Renamed;
        }
        
        public virtual void write(int i) /*throws java.io.IOException*/ 
        {
            // Emits the top byte first. For example, 0x01020304 is written as 01 02 03 04, and -1
            // as FF FF FF FF.
            _out.WriteByte((byte)(((int) (((uint) (i & 4278190080)) >> 24)) & 255));
            _out.WriteByte((byte)(((int) (((uint) (i & 16711680)) >> 16)) & 255));
            _out.WriteByte((byte)(((int) (((uint) (i & 65280)) >> 8)) & 255));
            _out.WriteByte((byte)(i & 255));
        }//end-method: write
        
        public virtual void write(System.String s) /*throws java.io.IOException*/ 
        {
            // The returned bytes already start with the length prefix.
            byte[] b = convertToJavaModifiedUTF8(s);

            // A CapturingOutputStream is written through its own write method rather than
            // Stream.Write.
            if (_out is com.prirevia.mobile.common.CapturingOutputStream) {
                ((com.prirevia.mobile.common.CapturingOutputStream) _out).write(b);
                return;
            }

            byte[] o = b;
            _out.Write(o, 0, o.Length);
        }//end-method: write
        
        public virtual void write(byte[] b) /*throws java.io.IOException*/ 
        {
            if (_out is com.prirevia.mobile.common.CapturingOutputStream) {
                ((com.prirevia.mobile.common.CapturingOutputStream) _out).write(b);
                return;
            }

            byte[] o = b;
            _out.Write(o, 0, o.Length);
        }//end-method: write
        
        public virtual byte[] convertToJavaModifiedUTF8(System.String value_Renamed) /*throws java.io.IOException*/ 
        {
            int chrCount = value_Renamed.Length;
            int utfCount = 0;
            System.IO.MemoryStream memOut = new System.IO.MemoryStream(value_Renamed.Length * 2);

            // The first pass only counts encoded bytes and stops as soon as the count passes
            // 65535, the largest length the two-byte prefix can hold.
            for (int i = 0; i < chrCount && utfCount <= 65535; i++) {
                char chr = value_Renamed[i];
                // Char 0 is excluded from the one-byte range, so it falls to the two-byte branch
                // and is written as C0 80, which keeps zero bytes out of the output.
                if ((chr >= 0x0001) && (chr <= 0x007f)) {
                    utfCount++;
                } else if (chr > 0x07ff) {
                    utfCount += 3;
                } else {
                    utfCount += 2;
                }
            }

            if (utfCount > 65535) {
                throw new System.IO.IOException("string too long");
            }

            // Example: a string holding only U+00E9 counts 2 bytes, so the prefix is 00 02 and the
            // body is C3 A9.
            memOut.WriteByte((byte) (0xff & (utfCount >> 8)));
            memOut.WriteByte((byte) (0xff & (utfCount >> 0)));
            
            for (int i = 0; i < chrCount; i++) {
                char chr = value_Renamed[i];
                if ((chr >= 0x0001) && (chr <= 0x007f)) {
                    memOut.WriteByte((byte) chr);
                } else if (chr > 0x07ff) {
                    memOut.WriteByte((byte) (0xe0 | ((chr >> 12) & 0x0f)));
                    memOut.WriteByte((byte) (0x80 | ((chr >> 6) & 0x3f)));
                    memOut.WriteByte((byte) (0x80 | ((chr >> 0) & 0x3f)));
                } else {
                    memOut.WriteByte((byte) (0xc0 | ((chr >> 6) & 0x1f)));
                    memOut.WriteByte((byte) (0x80 | ((chr >> 0) & 0x3f)));
                }
            }
            
            return memOut.ToArray();
        }//end-method: convertToJavaModifiedUTF8
    }//end-class: PlatformIndependentWriter
    
    public class PlatformIndependentReader {
        private  System.IO.Stream _in;
        
        public PlatformIndependentReader(System.IO.Stream in_Renamed) {
            _in = in_Renamed;
        }
        
        public virtual int readInt() /*throws java.io.IOException*/ 
        {
            int i;

            i = _in.ReadByte() & 255;
            i <<= 8;
            i |= _in.ReadByte() & 255;
            i <<= 8;
            i |= _in.ReadByte() & 255;
            i <<= 8;
            i |= _in.ReadByte() & 255;
            
            return i;
        }//end-method: readInt
        
        public virtual byte readByte() /*throws java.io.IOException*/ 
        {
            return (byte)(_in.ReadByte() & 255);
        }//end-method: readByte
        
        public virtual int available() /* throws System.IO.IOException */ 
        {
            // This needs a seekable stream; on one that cannot seek, Length and Position throw
            // NotSupportedException.
            long available = _in.Length - _in.Position;
            return (int)available;
        }//end-method: available
        
        public virtual System.String readString() /*throws java.io.IOException*/ 
        {
            // Reads the same two-byte big-endian length that convertToJavaModifiedUTF8 writes, so
            // the count is 0 to 65535 bytes.
            int length1 = (_in.ReadByte() & 255) << 8;
            length1 |= _in.ReadByte() & 255;
            byte[] b = new byte[length1];
            readBytes(b, 0, length1);
            return convertFromJavaModifiedUTF8(b);
        }//end-method: readString
        
        public virtual void  readBytes(byte[] b, int offset, int length) /*throws java.io.IOException*/ 
        {
            int n = 0;
            while (n < length) {
                // A single read may return fewer bytes than asked, so this loops until the buffer
                // is full or a read returns less than 1.
                int count = (_in is com.prirevia.mobile.jzlib.ZInputStream) ? ((com.prirevia.mobile.jzlib.ZInputStream) _in).read(b, offset + n, length - n) : _in.Read(b, offset + n, length - n);
                if (count < 1)
                    break;
                n += count;
            }
            
            // Short input becomes an IOException instead of a partly filled buffer.
            if (n < length) {
                throw new System.IO.IOException("premature end of stream");
            }
        }//end-method: readBytes
        
        private System.String convertFromJavaModifiedUTF8(byte[] buf) /* throws System.IO.IOException */ 
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(buf.Length / 2 + 2);
            int i = 0;

            while (i < buf.Length) {
                // With the high bit clear, one byte becomes one char.
                if ((buf[i] & 128) == 0) {
                    sb.Append((char) (buf[i++] & 255));

                    continue;
                }
                // A 110xxxxx lead needs one 10xxxxxx continuation; for example, C3 A9 gives (3 <<
                // 6) | 0x29 = 0xE9. C# evaluates the i++ operands left to right, so the bytes are
                // taken in order.
                if ((buf[i] & 224) == 192) {
                    if (i + 1 >= buf.Length || (buf[i + 1] & 192) != 128) {
                        throw new System.IO.IOException();
                    }
                    sb.Append((char) (((buf[i++] & 31) << 6) | (buf[i++] & 63)));
                    continue;
                }

                // A 1110xxxx lead takes two continuations to build 16 bits.
                if ((buf[i] & 240) == 224) {
                    if (i + 2 >= buf.Length || (buf[i + 1] & 192) != 128 || (buf[i + 2] & 192) != 128) {
                        throw new System.IO.IOException();
                    }
                    sb.Append((char) (((buf[i++] & 15) << 12) | ((buf[i++] & 63) << 6) | (buf[i++] & 63)));
                    continue;
                }
                // A stray continuation byte or a four-byte lead reaches this point.
                throw new System.IO.IOException("invalid UTF8");
            }

            return sb.ToString();
        }//end-method: convertFromJavaModifiedUTF8
    }//end-class: PlatformIndependentReader
}
