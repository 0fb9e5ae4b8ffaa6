/*
 * Holds a VM program image in memory: parallel arrays of code records (opcode, p1, p2), a string
 * table and a blob table, each indexed by position. create reads them from a stream in a fixed
 * order, a magic number and version followed by each table as a count and its records, and
 * serialize writes the same layout, so its output can be read back by create. Lookups check their
 * index: code returns false and strings return null when it is out of range, while a bad blob ID
 * raises CMException. Opening, closing and disposing do nothing.
 */
namespace com.prirevia.mobile.vm
{

    using System;
    using System.Collections.Generic;
    using System.IO;
    using CMException = com.prirevia.mobile.common.CMException;
    using CMErrors = com.prirevia.mobile.common.CMErrors;

    public sealed class MemReader : IVMReader
	{
		
		/// <summary>
		/// Header values that create checks and serialize writes.
		/// </summary>
		private const int MAGIC = 0xDED0;
		private const int VERSION = 1;
		
		private byte[] code_opcode;
		private int[] code_p1;
		private  int[] code_p2;
		private string[] string_value;
		private byte[][] blob_value;
		
		internal MemReader(byte[] code_opcode, int[] code_p1, int[] code_p2, string[] string_value, byte[][] blob_value)
		{
			this.code_opcode = code_opcode;
			this.code_p1 = code_p1;
			this.code_p2 = code_p2;
			this.string_value = string_value;
			this.blob_value = blob_value;
		}
		
		public byte[] onReaderLoadBlob(int blobID)
		{
			try
			{
				return blob_value[blobID];
			}
			catch (System.IndexOutOfRangeException)
			{
				throw new CMException(CMErrors.VM_BAD_PARAMETER, "bad blob ID: " + blobID);
			}
		}
		
		public bool onReaderLoadCode(int address, CodeRecord code)
		{
			// Bounded by the length of code_p1; create fills all three code arrays in the same
			// loop, so their lengths are equal.
			if (address < 0 || address >= code_p1.Length)
				return false;
			
			code.address = address;
			code.opcode = code_opcode[address];
			code.p1 = code_p1[address];
			code.p2 = code_p2[address];
			
			return true;
		}
		
		public string onReaderLoadString(int stringID)
		{
			if (stringID < 0 || stringID >= string_value.Length)
				return null;
			
			return string_value[stringID];
		}
		
		public int onReaderOpen()
		{
			return 0;
		}
		
		public void onReaderClose()
		{
		}

		public static IVMReader create(System.IO.Stream inputStream)
		{
			try
			{
				PlatformIndependentReader reader = new PlatformIndependentReader(inputStream);
				
				int magic = reader.readInt();
				if (magic != MAGIC)
					throw new CMException(CMErrors.ERROR_DATABASE_OPEN_FAILED, "invalid demo file");
				
				int version = reader.readInt();
				switch (version)
				{
					case VERSION: 
						break;
					
					default: 
						throw new CMException(CMErrors.ERROR_DATABASE_OPEN_FAILED, "unsupported demo version: " + version);
					
				}
				
				int ncode = reader.readInt();
				if (ncode < 0)
					throw new CMException(CMErrors.ERROR_DATABASE_OPEN_FAILED, "illegal code record count: " + ncode);
				
				List<byte> opcodeList = new List<byte>();
				List<int> p1List = new List<int>();
				List<int> p2List = new List<int>();
				
				for (int i = 0; i < ncode; ++i)
				{
					// Opcodes are read as ints but kept as bytes, so only the low eight bits
					// remain; for example, 300 becomes 44.
					opcodeList.Add((byte) reader.readInt());
					p1List.Add(reader.readInt());
					p2List.Add(reader.readInt());
				}
				
				byte[] code_opcode = opcodeList.ToArray();
				int[] code_p1 = p1List.ToArray();
				int[] code_p2 = p2List.ToArray();
				
				int nstring = reader.readInt();
				if (nstring < 0)
					throw new CMException(CMErrors.ERROR_DATABASE_OPEN_FAILED, "illegal string record count: " + nstring);
				
				List<string> stringList = new List<string>();
				for (int i = 0; i < nstring; ++i)
				{
					int index = reader.readInt();
					stringList.Add(reader.readString());
					// The record is read before its index is checked, and each index must equal
					// its position, so the third string must carry index 2.
					if (index != i)
						throw new CMException(CMErrors.ERROR_DATABASE_OPEN_FAILED, "bad string order at string #" + i);
				}
				string[] string_value = stringList.ToArray();
				
				int nblob = reader.readInt();
				if (nblob < 0)
					throw new CMException(CMErrors.ERROR_DATABASE_OPEN_FAILED, "illegal blob record count: " + nblob);
				
				List<byte[]> blobList = new List<byte[]>();
				for (int i = 0; i < nblob; ++i)
				{
					int index = reader.readInt();
					int length = reader.readInt();
					if (length < 0)
						throw new CMException(CMErrors.ERROR_DATABASE_OPEN_FAILED, "illegal blob length: " + length);
					
					// Lengths are checked only for sign; a length of 0 gives an empty blob.
					blobList.Add(readBlob(reader, length));
					
					if (index != i)
						throw new CMException(CMErrors.ERROR_DATABASE_OPEN_FAILED, "bad blob order at string #" + i);
				}
				byte[][] blob_value = blobList.ToArray();
				
				return new MemReader(code_opcode, code_p1, code_p2, string_value, blob_value);
			}
			catch (System.IO.IOException ex)
			{
				// I/O failures while reading are reported as ERROR_DATABASE_OPEN_FAILED.
				throw new CMException(CMErrors.ERROR_DATABASE_OPEN_FAILED, ex);
			}
		}

		private static byte[] readBlob(PlatformIndependentReader reader, int length)
		{
			MemoryStream buffer = new MemoryStream();
			// The chunk holds at most 8192 bytes, so larger blobs are copied in pieces; a zero
			// length skips the loop and returns an empty array.
			byte[] chunk = new byte[Math.Min(length, 8192)];
			int remaining = length;
			while (remaining > 0)
			{
				int n = Math.Min(remaining, chunk.Length);
				reader.readBytes(chunk, 0, n);
				buffer.Write(chunk, 0, n);
				remaining -= n;
			}
			return buffer.ToArray();
		}

		public void  dispose()
		{
			
		}
		
		public void serialize(System.IO.Stream outputStream)
		{
			PlatformIndependentWriter writer = new PlatformIndependentWriter(outputStream);
			writer.write(MAGIC);
			writer.write(VERSION);
			
			writer.write(code_opcode.Length);
			for (int i = 0; i < code_opcode.Length; ++i)
			{
				// Each opcode is widened back to an int, matching the readInt that create narrows.
				writer.write((int) code_opcode[i]);
				writer.write(code_p1[i]);
				writer.write(code_p2[i]);
			}
			
			writer.write(string_value.Length);
			for (int i = 0; i < string_value.Length; ++i)
			{
				// Each record's position is written as its index, the value create checks.
				writer.write(i);
				writer.write(string_value[i]);
			}
			
			writer.write(blob_value.Length);
			for (int i = 0; i < blob_value.Length; ++i)
			{
				writer.write(i);
				writer.write(blob_value[i].Length);
				writer.write(blob_value[i]);
			}
		}
	}
}
