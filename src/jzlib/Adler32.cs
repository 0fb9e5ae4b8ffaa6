/*
 * Computes an Adler-32 checksum over a byte range, continuing from a previous checksum: the low 16
 * bits hold s1, the running byte sum, and the high 16 bits hold s2, the sum of s1 after each byte,
 * both kept modulo 65521.
 */
namespace com.prirevia.mobile.jzlib
{
    sealed class Adler32
	{
		// largest prime smaller than 65536
        private const int BASE = 65521;
		// NMAX is the largest n such that 255n(n+1)/2 + (n+1)(BASE-1) <= 2^32-1
        private const int NMAX = 5552;
		
		internal long adler32(long adler, byte[] buf, int index, int len)
		{
			
			// A null buffer yields 1, the starting value for a new checksum.
			if (buf == null)
				return 1L;
			
			long s1 = adler & 0xffff;
			long s2 = adler >> 16 & 0xffff;
			int k;
			
			while (len > 0)
			{
				// Each chunk has at most NMAX bytes, so the sums are reduced before they pass the
				// bound described above.
				k = len < NMAX?len:NMAX;
				len -= k;
				while (k >= 16)
				{
					s1 += buf[index++] & 0xff;s2 += s1;
					s1 += buf[index++] & 0xff;s2 += s1;
					s1 += buf[index++] & 0xff;s2 += s1;
					s1 += buf[index++] & 0xff;s2 += s1;
					s1 += buf[index++] & 0xff;s2 += s1;
					s1 += buf[index++] & 0xff;s2 += s1;
					s1 += buf[index++] & 0xff;s2 += s1;
					s1 += buf[index++] & 0xff;s2 += s1;
					s1 += buf[index++] & 0xff;s2 += s1;
					s1 += buf[index++] & 0xff;s2 += s1;
					s1 += buf[index++] & 0xff;s2 += s1;
					s1 += buf[index++] & 0xff;s2 += s1;
					s1 += buf[index++] & 0xff;s2 += s1;
					s1 += buf[index++] & 0xff;s2 += s1;
					s1 += buf[index++] & 0xff;s2 += s1;
					s1 += buf[index++] & 0xff;s2 += s1;
					k -= 16;
				}
				if (k != 0)
				{
					do 
					{
						s1 += buf[index++] & 0xff; s2 += s1;
                    }
                    while (--k != 0);
				}
				// Reduce once per chunk; e.g. adler=1 and the single byte 97 give s1=98 and s2=98,
				// so the result is 98<<16|98.
				s1 %= BASE;
				s2 %= BASE;
			}
			return (s2 << 16) | s1;
		}
	}
}
