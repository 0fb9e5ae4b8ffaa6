/*
 * Reads and writes 32-bit integers as four big-endian bytes starting at pos, so the caller needs
 * four bytes from pos onward; for example 258 is stored as 00 00 01 02, and reading those bytes
 * back gives 258.
 */
namespace com.prirevia.mobile.common {
    public class CMBitHelper {
        public static int readInt(byte[] bytes, int pos) {
            return ((bytes[pos++] << 24) & unchecked((int)0xff000000)) |
                   ((bytes[pos++] << 16) & 0x00ff0000) |
                   ((bytes[pos++] <<  8) & 0x0000ff00) |
                   ((bytes[pos++] <<  0) & 0x000000ff);
        }

        public static void writeInt(int i, byte[] bytes, int pos) {
            bytes[pos++] = (byte) ((i >> 24) & 0xff); 
            bytes[pos++] = (byte) ((i >> 16) & 0xff); 
            bytes[pos++] = (byte) ((i >>  8) & 0xff); 
            bytes[pos++] = (byte) ((i >>  0) & 0xff);
        }
    }
}
