namespace com.prirevia.mobile.vm{
    using System;
    using System.Collections;
    using System.IO;
	
    using com.prirevia.mobile.common;
    
	/**
	 * A in memory page database suitable for small payloads.
	 */
	public sealed class ClientMemDatabase : IVMWriter, IVMReader {
		//
		// PageWriter
		//
		private ByteVector opcode;
		/// <summary>
		/// Parallel arrays during writing: entry i of opcode, p1 and p2 together make instruction
		/// i.
		/// </summary>
		private IntVector p1;
		private IntVector p2;
		private ArrayList string_value;
		private ArrayList  blob_value;

		//
		// PageReader
		//
		private MemReader reader;
		
		/// <summary>
		/// -1 is returned, with no size reported.
		/// </summary>
		public int Size {
			get {
				return -1;
			}
		}

	    private Hashtable m_blobCache;
	    
		public Hashtable BlobCache {
			get {
				if (m_blobCache == null) {
					m_blobCache = Hashtable.Synchronized(new Hashtable());
				}
				return m_blobCache;
			}
		}
        
        private Hashtable m_tmpCache;

		public Hashtable TempCache {
			get {
				if (m_tmpCache == null) {
					m_tmpCache = Hashtable.Synchronized(new Hashtable());
				}
				return m_tmpCache;
			}
		}
		
		public bool ShinkImages {
			get {
				return true;
			}
		}

		/// <summary>
		/// Freezes the written data into a MemReader and drops the write buffers, so writing again
		/// needs onWriterOpen first. Reader calls before this close fail because reader is null.
		/// </summary>
		public void onWriterClose(){
			byte[] _opcode = opcode.toArrayAndFlush();
			int[] _p1 = p1.toArrayAndFlush();
			int[] _p2 = p2.toArrayAndFlush();
			String[] _string = new String[string_value.Count];
			for (int i = 0; i < string_value.Count; i++) {
				_string[i] = (String)string_value[i];
			}
			byte[][] _blob = new byte[blob_value.Count][];
			for (int i = 0; i < blob_value.Count; i++){
				_blob[i] = (byte[])blob_value[i];
			}
			
			opcode = null;
			p1 = null;
			p2 = null;
			string_value = null;
			blob_value = null;

			
            // From here on every reader method delegates to this MemReader.
            reader = new MemReader(_opcode,_p1,_p2,_string,_blob);		    
		}
		
		public int onWriterOpen(){
			opcode = new ByteVector();
			p1 = new IntVector();
			p2 = new IntVector();
			string_value = ArrayList.Synchronized(new ArrayList(10));
			blob_value = ArrayList.Synchronized(new ArrayList(10));		
			return 0;
		}
		
		/// <summary>
		/// The opcode is cut to a byte, so values above 255 wrap. Returns the count of codes
		/// written, one more than the new code's index.
		/// </summary>
		public  int onWriterWriteCode (int _opcode, int _p1, int _p2) {
			opcode.add((byte)_opcode);
			p1.add(_p1);
			p2.add(_p2);
			return opcode.length();
		}

		/// <summary>
		/// Returns the count after adding, so the first string gives 1.
		/// </summary>
		public  int onWriterWriteString(String literal) {
			string_value.Add(literal);
			return string_value.Count;
		}
		
		public int onWriterWriteBlob(byte[] bytes, int format) {
			return onWriterWriteBlob(bytes, format, -1, -1);
		}

		/// <summary>
		/// Format, object index and page are not stored. Returns the blob count after adding.
		/// </summary>
		public int onWriterWriteBlob(byte[] bytes, int format, int objectIndex, int page) {
			blob_value.Add(bytes);
			return blob_value.Count;
		}

		public void dispose() {
			opcode = null;
			p1 = null;
			p2 = null;
			string_value = null;
			blob_value = null;
			reader = null;
		}

		/// <summary>
		/// Equality and hash code come from the reader, so both throw before onWriterClose or after
		/// dispose.
		/// </summary>
		public override  bool Equals(Object obj) {
			return reader.Equals(obj);
		}
		
		public override int GetHashCode() {
			return reader.GetHashCode();
		}		
		
		/**
		 * Release any resources used by this Reader.
		 */
		public void onReaderClose() {
			reader.onReaderClose();
		}

		/**
		 * Load the BLOB content given a BLOB ID.<p>
		 *
		 * @param blobID
		 * @return The blob bytes.
		 */
		public byte[] onReaderLoadBlob(int blobID) {
		    return reader.onReaderLoadBlob(blobID);
		}

		/**
		 * Load the opcode/register pair from memory.<p>
		 *
		 * Implementors of this interface can expect <strong>code</strong> and 
		 * <strong>string</string> arguments to be preallocated by callers and 
		 * be passed between function calls.  This allows for object reuse to 
		 * increase performance.
		 *
		 * @param address 
		 * @param code [out param, not null]
		 * @return true if the bytecode[address] represents a paintable instruction, false otherwise.
		 */
		public bool onReaderLoadCode(int address, CodeRecord code) {
		    return reader.onReaderLoadCode(address, code);
		}

		/**
		 * Load the string content from a constant pool by its index.<p>
		 *
		 * @param stringID the string index.
		 * @return value from the constant pool.
		 */
		public String onReaderLoadString(int stringID) {
		    return reader.onReaderLoadString(stringID);
		}
		
		/**
		 * Initialize any resources that need to be setup before the first pages can be served.<p>
		 *
		 * @return server status
		 */
		public int onReaderOpen() {
		    return reader.onReaderOpen();
		}
		
		public override  String ToString() {
			return reader.ToString();
		}
		
		public void serialize(Stream outputStream){
			reader.serialize(outputStream);
		}
		
		/// <summary>
		/// Builds a reader straight from a stream, with no writer step.
		/// </summary>
		public static IVMReader fromInputStream(Stream inputStream){
			return MemReader.create(inputStream);
		}
		
		public static IVMReader fromData(byte[] code_opcode, int[] code_p1, int[] code_p2, String[] string_value, byte[][] blob_value){
			return new MemReader(code_opcode, code_p1, code_p2, string_value, blob_value);
		}
	}
}
