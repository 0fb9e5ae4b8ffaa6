namespace com.prirevia.mobile.common
{
	using System;
	
	/// <summary>The SHA-1 returns a 20 byte hash result, which consists of 5 integer values.  This is
	/// the basis for generating a encrypted string signature.  This helper class is required for taking
	/// the SHA-1 results and changing them over to an encrypted string.
	/// We have implemented our own version of the MessageDigest class since CLDC1.0 and CDC1.0.2 do not
	/// define a standard interface for use, and MIDP2 has an old SHA-1 implementation with no finishing.
	/// </summary>
	public sealed class CMSha1Digest
	{
		/// <summary>
		/// Valid only after finish; before that it stays zeroed or holds a previous result.
		/// </summary>
		public byte[] digestBits; // contains the 20 byte SHA-1 digest result from the update functions below.
		public bool digestValid; // marks the digestBits as valid or not.
		/// <summary>
		/// Message length in bits, since each byte adds 8; finish writes it as the 64-bit length
		/// trailer.
		/// </summary>
		private System.Int64 count;
		private int[] state = new int[5];
		private int[] block = new int[16];
		private int blockIndex;
		internal int[] dd = new int[5];

        /// <summary>
        /// The constructor does not load the initial vector, so init must be called before the
        /// first update or the digest starts from all-zero state.
        /// </summary>
        public CMSha1Digest()
		{
					
			state = new int[5];
			count = 0;
			if (block == null)
			{
				block = new int[16];
			}
			digestBits = new byte[20];
			digestValid = false;
		}
		
		/// <summary>
		/// This method will initialize the MH with a standard input vector, and reset all of the internal
		/// values to their base state.
		/// </summary>
		public void  init()
		{
			
			// standard state setup
			state[0] = 0x67452301;
			state[1] = unchecked((int) 0xefcdab89);
			state[2] = unchecked((int) 0x98badcfe);
			state[3] = 0x10325476;
			state[4] = unchecked((int) 0xc3d2e1f0);
			
			count = 0;
			digestBits = new byte[20];
			digestValid = false;
			blockIndex = 0;
		}
		
		/// <summary>
		/// Accepts a range of input data and updates the SHA-1 calculation in the MD.
		/// </summary>
		/// <param name="input">Data array for update </param>
		/// <param name="offset">Beginning position in array </param>
		/// <param name="len">length of update to consume
		/// </param>
		public void  update(byte[] input, int offset, int len)
		{
			// Each byte goes through the single-byte update, so a full block is hashed as soon as
			// its 64th byte arrives.
			lock (this)
			{
				for (int i = 0; i < len; i++)
					update(input[i + offset]);
			}
		}
		
		/// <summary>
		/// Updates the MD with an array of bytes.
		/// </summary>
		/// <param name="input">Data array for update </param>
		public void  update(byte[] input)
		{
			lock (this)
			{
				update(input, 0, input.Length);
			}
		}
		
		/// <summary>
		/// Updates the MD with a single byte.
		/// </summary>
		/// <param name="b">Data byte for update </param>
		public void  update(byte b)
		{
			lock (this)
			{
				// Bytes are packed low byte first into each 32-bit word; blk0 later swaps them to
				// big-endian order. Example: blockIndex 6 goes to word 1 at shift 16.
				int shift = (blockIndex & 0x3) * 8; // convert byte into integer.  4 bytes per integer.
				count += 8;
				// The old byte in that slot is cleared first because the block array is reused
				// between blocks.
				block[(int) ((System.Int64) ((System.UInt64) blockIndex >> 2))] &= ~ (255 << shift);
				block[(int) ((System.Int64) ((System.UInt64) blockIndex >> 2))] |= (b & 255) << shift;
				blockIndex++;
				if (blockIndex == 64)
				{
					transform();
					blockIndex = 0;
				}
			}
		}
		
		/// <summary>
		/// Finishes MD by padding to 512 bits + 64 bits.  Called before getting MD::digestbits.
		/// </summary>
		public void  finish()
		{
			byte[] bits = new byte[8];
			// convert count to 8 bytes
			for (int i = 0; i < 8; i++)
			{
				// The bit count is stored big-endian, so bits[0] gets the most significant byte.
				bits[i] = (byte) (((System.Int64) ((System.UInt64) count >> ((7 - i) * 8))) & 255);
			}
			// The 0x80 and zero bytes also add to count, which is why the length was taken before
			// padding.
			update((byte) 0x80); // pad the content with a 0x80 byte followed by 0's.
			
			// Padding stops at byte 56 so the 8 length bytes end exactly on the 64-byte boundary;
			// if 0x80 lands past byte 56 the padding runs into a second block.
			while (blockIndex != 56)
			{
				update((byte) 0x00); // pad the rest with 0's.
			}
			
			update(bits);
			// Each state word is written big-endian into 4 digest bytes, for 5 × 4 = 20 bytes.
			for (int i = 0; i < 20; i++)
				digestBits[i] = (byte) ((state[i >> 2] >> ((3 - (i & 3)) * 8)) & 255);
			digestValid = true; // mark the digest bits as being valid, we only access them after we do a finish() call.
		}
		
		// helper functions to manage the block data
		internal int rol(int value, int bits)
		{
			// The unsigned shift stops the sign bit from filling in from the left, which would
			// spoil the rotation.
			return ((value << bits) | ((System.Int32) ((System.UInt32) value >> (32 - bits))));
		}
		
		internal int blk0(int i)
		{
			// Converts the little-endian packed word to big-endian in place, so rounds 0 to 15
			// read the message words SHA-1 expects.
			return (block[i] = (rol(block[i], 24) & unchecked((int) 0xFF00FF00)) | (rol(block[i], 8) & 0x00FF00FF));
		}
		
		internal int blk(int i)
		{
			// Message schedule kept in a 16-word ring: word i is made from words i-3, i-8, i-14
			// and i-16, rotated left by 1.
			return (block[i & 15] = rol(block[(i + 13) & 15] ^ block[(i + 8) & 15] ^ block[(i + 2) & 15] ^ block[i & 15], 1));
		}
		
		internal void  R0(int[] data, int v, int w, int x, int y, int z, int i)
		{
			data[z] += ((data[w] & (data[x] ^ data[y]) ^ data[y]) + blk0(i) + 0x5A827999 + rol(data[v], 5));
			data[w] = rol(data[w], 30);
		}
		
		internal void  R1(int[] data, int v, int w, int x, int y, int z, int i)
		{
			data[z] += ((data[w] & (data[x] ^ data[y]) ^ data[y]) + blk(i) + 0x5A827999 + rol(data[v], 5));
			data[w] = rol(data[w], 30);
		}
		
		internal void  R2(int[] data, int v, int w, int x, int y, int z, int i)
		{
			data[z] += ((data[w] ^ data[x] ^ data[y]) + blk(i) + 0x6ED9EBA1 + rol(data[v], 5));
			data[w] = rol(data[w], 30);
		}
		
		internal void  R3(int[] data, int v, int w, int x, int y, int z, int i)
		{
			data[z] += ((((data[w] | data[x]) & data[y]) | (data[w] & data[x])) + blk(i) + unchecked((int) 0x8F1BBCDC) + rol(data[v], 5));
			data[w] = rol(data[w], 30);
		}
		
		internal void  R4(int[] data, int v, int w, int x, int y, int z, int i)
		{
			data[z] += ((data[w] ^ data[x] ^ data[y]) + blk(i) + unchecked((int) 0xCA62C1D6) + rol(data[v], 5));
			data[w] = rol(data[w], 30);
		}
		
		/// <summary>
		/// Takes the "block" input, we prepared from "update" functions, and uses that to update our internal
		/// hash state variable.
		/// </summary>
		internal void  transform()
		{
			// The rounds work on a copy so the state can be added back in at the end.
			dd[0] = state[0];
			dd[1] = state[1];
			dd[2] = state[2];
			dd[3] = state[3];
			dd[4] = state[4];
			
			// The v to z indices rotate by one each round in place of moving five variables;
			// rounds 0-19, 20-39, 40-59 and 60-79 use the four SHA-1 functions and constants.
			R0(dd, 0, 1, 2, 3, 4, 0);
			R0(dd, 4, 0, 1, 2, 3, 1);
			R0(dd, 3, 4, 0, 1, 2, 2);
			R0(dd, 2, 3, 4, 0, 1, 3);
			R0(dd, 1, 2, 3, 4, 0, 4);
			R0(dd, 0, 1, 2, 3, 4, 5);
			R0(dd, 4, 0, 1, 2, 3, 6);
			R0(dd, 3, 4, 0, 1, 2, 7);
			R0(dd, 2, 3, 4, 0, 1, 8);
			R0(dd, 1, 2, 3, 4, 0, 9);
			R0(dd, 0, 1, 2, 3, 4, 10);
			R0(dd, 4, 0, 1, 2, 3, 11);
			R0(dd, 3, 4, 0, 1, 2, 12);
			R0(dd, 2, 3, 4, 0, 1, 13);
			R0(dd, 1, 2, 3, 4, 0, 14);
			R0(dd, 0, 1, 2, 3, 4, 15);
			R1(dd, 4, 0, 1, 2, 3, 16);
			R1(dd, 3, 4, 0, 1, 2, 17);
			R1(dd, 2, 3, 4, 0, 1, 18);
			R1(dd, 1, 2, 3, 4, 0, 19);
			R2(dd, 0, 1, 2, 3, 4, 20);
			R2(dd, 4, 0, 1, 2, 3, 21);
			R2(dd, 3, 4, 0, 1, 2, 22);
			R2(dd, 2, 3, 4, 0, 1, 23);
			R2(dd, 1, 2, 3, 4, 0, 24);
			R2(dd, 0, 1, 2, 3, 4, 25);
			R2(dd, 4, 0, 1, 2, 3, 26);
			R2(dd, 3, 4, 0, 1, 2, 27);
			R2(dd, 2, 3, 4, 0, 1, 28);
			R2(dd, 1, 2, 3, 4, 0, 29);
			R2(dd, 0, 1, 2, 3, 4, 30);
			R2(dd, 4, 0, 1, 2, 3, 31);
			R2(dd, 3, 4, 0, 1, 2, 32);
			R2(dd, 2, 3, 4, 0, 1, 33);
			R2(dd, 1, 2, 3, 4, 0, 34);
			R2(dd, 0, 1, 2, 3, 4, 35);
			R2(dd, 4, 0, 1, 2, 3, 36);
			R2(dd, 3, 4, 0, 1, 2, 37);
			R2(dd, 2, 3, 4, 0, 1, 38);
			R2(dd, 1, 2, 3, 4, 0, 39);
			R3(dd, 0, 1, 2, 3, 4, 40);
			R3(dd, 4, 0, 1, 2, 3, 41);
			R3(dd, 3, 4, 0, 1, 2, 42);
			R3(dd, 2, 3, 4, 0, 1, 43);
			R3(dd, 1, 2, 3, 4, 0, 44);
			R3(dd, 0, 1, 2, 3, 4, 45);
			R3(dd, 4, 0, 1, 2, 3, 46);
			R3(dd, 3, 4, 0, 1, 2, 47);
			R3(dd, 2, 3, 4, 0, 1, 48);
			R3(dd, 1, 2, 3, 4, 0, 49);
			R3(dd, 0, 1, 2, 3, 4, 50);
			R3(dd, 4, 0, 1, 2, 3, 51);
			R3(dd, 3, 4, 0, 1, 2, 52);
			R3(dd, 2, 3, 4, 0, 1, 53);
			R3(dd, 1, 2, 3, 4, 0, 54);
			R3(dd, 0, 1, 2, 3, 4, 55);
			R3(dd, 4, 0, 1, 2, 3, 56);
			R3(dd, 3, 4, 0, 1, 2, 57);
			R3(dd, 2, 3, 4, 0, 1, 58);
			R3(dd, 1, 2, 3, 4, 0, 59);
			R4(dd, 0, 1, 2, 3, 4, 60);
			R4(dd, 4, 0, 1, 2, 3, 61);
			R4(dd, 3, 4, 0, 1, 2, 62);
			R4(dd, 2, 3, 4, 0, 1, 63);
			R4(dd, 1, 2, 3, 4, 0, 64);
			R4(dd, 0, 1, 2, 3, 4, 65);
			R4(dd, 4, 0, 1, 2, 3, 66);
			R4(dd, 3, 4, 0, 1, 2, 67);
			R4(dd, 2, 3, 4, 0, 1, 68);
			R4(dd, 1, 2, 3, 4, 0, 69);
			R4(dd, 0, 1, 2, 3, 4, 70);
			R4(dd, 4, 0, 1, 2, 3, 71);
			R4(dd, 3, 4, 0, 1, 2, 72);
			R4(dd, 2, 3, 4, 0, 1, 73);
			R4(dd, 1, 2, 3, 4, 0, 74);
			R4(dd, 0, 1, 2, 3, 4, 75);
			R4(dd, 4, 0, 1, 2, 3, 76);
			R4(dd, 3, 4, 0, 1, 2, 77);
			R4(dd, 2, 3, 4, 0, 1, 78);
			R4(dd, 1, 2, 3, 4, 0, 79);
			
			state[0] += dd[0];
			state[1] += dd[1];
			state[2] += dd[2];
			state[3] += dd[3];
			state[4] += dd[4];
		}
	}
}
