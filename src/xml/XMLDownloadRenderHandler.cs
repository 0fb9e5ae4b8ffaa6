/*
 * Turns a downloaded XML document into calls on an IVMWriter. The base response handler follows
 * the registered element transitions and calls onStateHandlerEndState as each element closes. This
 * class collects each chunk's index, type and Base64 bytes, and decodes them when the chunk
 * element ends, by type, into instructions, strings or blob pieces. Consecutive blob pieces with
 * the same ID are joined in one buffer, handed to the writer as an image blob when a different ID
 * arrives or the start state ends. Chunk indexes must count up from zero by exactly one.
 */
namespace com.prirevia.mobile.xml {
    using System;
    using System.IO;
    
    using com.prirevia.mobile.vm;
    using com.prirevia.mobile.common;
    using com.prirevia.mobile.vm.instruction;
    
    /// <summary> XMLDownloadRenderHandler</summary>
    public class XMLDownloadRenderHandler : XMLResponseHandler {
        /// <summary>
        /// States for the elements this handler registers. The count state has no case in
        /// onStateHandlerEndState, so its text is not used here.
        /// </summary>
        private const int STATE_COUNT = 8;
        private const int STATE_CHUNK = 9;
        private const int STATE_INDEX = 10;
        private const int STATE_TYPE = 11;
        private const int STATE_BYTES = 12;
        
        /// <summary>
        /// Chunk type codes taken from the type element's text. TYPE_NULL means no type or an
        /// unrecognized one, and saveChunk skips such a chunk.
        /// </summary>
        private const int TYPE_NULL = 0;
        private const int TYPE_CODE = 1;
        private const int TYPE_STRING = 2;
        private const int TYPE_BLOB = 3;
        
        /// <summary>
        /// Logging category passed to VM.wouldLog and VM.log.
        /// </summary>
        private static System.Type CLASS = typeof(XMLDownloadRenderHandler);
        
        // the instruction writer
        private IVMWriter m_writer;
        
        // the current chunk
        private int m_chunkIndex;
        /// <summary>
        /// Type and bytes belong to the chunk in progress and are cleared by saveChunk. The index
        /// is kept, so the next chunk can be checked against it.
        /// </summary>
        private int m_chunkType;
        private byte[] m_chunkBytes;
        
        // the current blob
        private int m_currentBlobID;
        /// <summary>
        /// Buffer that gathers the pieces of blob m_currentBlobID across consecutive blob chunks.
        /// An ID of -1 with a null buffer means no blob is open.
        /// </summary>
        private MemoryStream m_currentBlob;
        
        /// <summary> XMLDownloadRenderHandler</summary>
        public XMLDownloadRenderHandler(IVMWriter writer) : base() {
            // save the writer
            m_writer = writer;
            
            // initialize the chunk part of the state machine
            m_chunkIndex = -1;
            // Starting the index at -1 means the first chunk must carry index 0.
            m_chunkType = TYPE_NULL;
            m_chunkBytes = null;

            // initialize the blob part of the state machine
            m_currentBlobID = -1;
            m_currentBlob = null;
            
            // declare our state transitions
            addStateTransition("count", STATE_START, STATE_COUNT);
            // Count and chunk are children of the start state; index, type and bytes are children
            // of chunk.
            addStateTransition("chunk", STATE_START, STATE_CHUNK);
            addStateTransition("index", STATE_CHUNK, STATE_INDEX);
            addStateTransition("type", STATE_CHUNK, STATE_TYPE);
            addStateTransition("bytes", STATE_CHUNK, STATE_BYTES);
        }
        
        /// <summary> onStateHandlerEndState</summary>
        public override void onStateHandlerEndState(int state, String characters) {
            // The base handler runs first, then the case for the element that just closed uses its
            // text.
            base.onStateHandlerEndState(state, characters);
            
            switch(state) {
            case STATE_START:

                // flush the last blob
                try {
                    // The end of the start state closes the download, so the last open blob, which
                    // no later ID change would flush, is written out here.
                    flushCurrentBlob();
                }
                catch(Exception e) {
                    String message = "failed to flush last blob: " + e.ToString();
                    if(VM.wouldLog(CLASS, VMLogger_Fields.FATAL)) {
                        VM.log(CLASS, VMLogger_Fields.FATAL, message);
                    }
                    // A failure is logged at fatal level only if that level is enabled, and is
                    // always rethrown as a generic CMException.
                    throw new CMException(CMErrors.GENERIC, e.ToString());
                }
                break;
            // The child elements end before the chunk does, so its type and bytes are already set
            // when it is decoded.
            case STATE_CHUNK:
                
                // save the chunk
                saveChunk();
                break;
            case STATE_INDEX:

                // Int32.Parse throws on non-numeric text. Example: after chunk 0 only index 1 is
                // accepted, and a repeated 0 or a jump to 2 throws.
                int index = Int32.Parse(characters);
                if(index != (m_chunkIndex + 1)) {
                    throw new CMException(CMErrors.GENERIC, "index out of order");
                }
                m_chunkIndex = index;
                break;
            case STATE_TYPE:

                // Matching is exact and case-sensitive. An unknown type is logged as a warning and
                // becomes TYPE_NULL, so that chunk's bytes are skipped.
                if(characters.Equals("code")) {
                    m_chunkType = TYPE_CODE;
                }
                else if(characters.Equals("string")) {
                    m_chunkType = TYPE_STRING;
                }
                else if(characters.Equals("blob")) {
                    m_chunkType = TYPE_BLOB;
                }
                else {
                    if(VM.wouldLog(CLASS, VMLogger_Fields.WARN)) {
                        VM.log(CLASS, VMLogger_Fields.WARN, "unrecognized chunk type: " + characters);
                    }
                    m_chunkType = TYPE_NULL;
                }
                break;
            case STATE_BYTES:
                
                // The decoded bytes are held until the chunk element ends and saveChunk consumes
                // them.
                m_chunkBytes = CMBase64.decode(characters);
                break;
            }
        }
        
        // ---------------------------------------------------------------------
        // chunk processing
        // ---------------------------------------------------------------------

        /// <summary> save the current chunk</summary>
        private void saveChunk() {
            
            // valid chunk type?
            if(m_chunkType != TYPE_NULL) {
                
                // create a binary reader
                BinaryReader binReader = new BinaryReader(new MemoryStream(m_chunkBytes));
                
                // A fresh reader over the decoded bytes is handed to the decoder for this chunk's
                // type.
                switch(m_chunkType) {
                case TYPE_CODE:
                    saveCodeChunk(binReader);
                    break;
                case TYPE_STRING:
                    saveStringChunk(binReader);
                    break;
                case TYPE_BLOB:
                    saveBlobChunk(binReader);
                    break;
                }
            }

            // clean up chunk state
            m_chunkType = TYPE_NULL;
            // The reset stops a later chunk without its own type or bytes element from reusing
            // this chunk's data.
            m_chunkBytes = null;
        }
        
        /// <summary> save code chunk</summary>
        private void saveCodeChunk(BinaryReader in_Renamed) {
            
            try {
                // Records are read while unread bytes remain. Each record is 9 bytes: one
                // instruction byte, then p1 and p2 as little-endian 32-bit integers. Example: 18
                // bytes produce two onWriterWriteCode calls. A trailing partial record makes a
                // read throw, which is reported as a CMException.
                long n = in_Renamed.BaseStream.Length - in_Renamed.BaseStream.Position;
                while(n > 0) {
                    
                    // instruction
                    int instruction = (int) in_Renamed.ReadByte();
                    int p1 = in_Renamed.ReadInt32();
                    int p2 = in_Renamed.ReadInt32();

                    m_writer.onWriterWriteCode(instruction, p1, p2);
                    
                    n = in_Renamed.BaseStream.Length - in_Renamed.BaseStream.Position;
                }
            }
            catch(Exception e) {
                String message = "failed to process code chunk: " + e.ToString();
                if(VM.wouldLog(CLASS, VMLogger_Fields.FATAL)) {
                    VM.log(CLASS, VMLogger_Fields.FATAL, message);
                }
                throw new CMException(CMErrors.GENERIC, message);
            }
        }

        /// <summary> save string chunk</summary>
        private void saveStringChunk(BinaryReader in_Renamed) {
            
            try {
                // BinaryReader.ReadString reads a 7-bit encoded length prefix followed by that
                // many UTF-8 bytes. The chunk is therefore a run of such strings, passed to the
                // writer in order.
                long n = in_Renamed.BaseStream.Length - in_Renamed.BaseStream.Position;
                while(n > 0) {
                    
                    // string
                    String s = in_Renamed.ReadString();

                    m_writer.onWriterWriteString(s);
                    
                    n = in_Renamed.BaseStream.Length - in_Renamed.BaseStream.Position;
                }
            }
            catch(Exception e) {
                String message = "failed to process string chunk: " + e.ToString();
                if(VM.wouldLog(CLASS, VMLogger_Fields.FATAL)) {
                    VM.log(CLASS, VMLogger_Fields.FATAL, message);
                }
                throw new CMException(CMErrors.GENERIC, message);
            }
        }

        /// <summary> saveBlobChunk</summary>
        private void saveBlobChunk(BinaryReader in_Renamed) {
            
            // Layout: a 32-bit blob ID, then width and height (read and discarded), then a 32-bit
            // byte count, then that many bytes of data.
            try {
                
                // blob ID
                int blobID = in_Renamed.ReadInt32();

                // width and height
                in_Renamed.ReadInt32();
                in_Renamed.ReadInt32();
                
                // how many bytes
                int blobBytes = in_Renamed.ReadInt32();
                // A negative count is rejected before it can be used as a buffer size.
                if(blobBytes < 0) {
                    
                    // log it
                    String s = "invalid blob length: " + blobBytes;
                    if(VM.wouldLog(CLASS, VMLogger_Fields.FATAL)) {
                        VM.log(CLASS, VMLogger_Fields.FATAL, s);
                    }
                    throw new CMException(CMErrors.GENERIC, s);
                }
                
                // new ID?
                if(blobID != m_currentBlobID) {

                    // flush the current
                    flushCurrentBlob();

                    // now switch to the new blob
                    m_currentBlobID = blobID;
                    // A new ID flushes the open blob first, so the pieces of one blob must arrive
                    // in consecutive chunks. The first piece's count only sets the initial
                    // capacity, and the stream grows as pieces are appended. Example: ID 5 with
                    // 100 bytes, then ID 5 with 50, then ID 6 sends one 150-byte blob.
                    m_currentBlob = new MemoryStream(blobBytes);
                }
                
                // read the bytes
                byte[] blobTempBytes = new byte[blobBytes];
                in_Renamed.BaseStream.Read(blobTempBytes, 0, blobTempBytes.Length);
                byte[] bytes = blobTempBytes;

                // save into the current blob
                m_currentBlob.Write(bytes, 0, bytes.Length);
            }
            catch(Exception e) {
                // Any failure is wrapped again with this message, including the CMException thrown
                // above for a negative length.
                String message = "failed to process blob chunk: " + e.ToString();
                if(VM.wouldLog(CLASS, VMLogger_Fields.FATAL)) {
                    VM.log(CLASS, VMLogger_Fields.FATAL, message);
                }
                throw new CMException(CMErrors.GENERIC, message);
            }
        }
        
        // ---------------------------------------------------------------------
        // Blob processing
        // ---------------------------------------------------------------------
        
        /// <summary> flushCurrentBlob</summary>
        private void flushCurrentBlob() {
            
            // is there a valid blob?
            if(m_currentBlobID == -1 || m_currentBlob == null) {
                // With no open blob there is nothing to send, so a download with no blob chunks
                // makes no blob call.
                return;
            }
            
            // write it into the instruction stream
            m_writer.onWriterWriteBlob(m_currentBlob.ToArray(), IVMWriter_Fields.BLOBFORMAT_IMAGE);

            // forget
            m_currentBlobID = -1;
            // With both fields cleared, the next blob chunk opens a new buffer, even if it has the
            // ID that was just flushed.
            m_currentBlob = null;
        }
    }
}
