/*
 * Holds a report program as three in-memory tables (code records, string records and blob records)
 * and moves it between IVMReader sources, a binary stream and IVMWriter callers. A database is
 * filled in one of three ways: fromReader pulls records from any IVMReader until it runs out,
 * fromInputStream parses the stream layout that serialize writes, or a caller uses onWriterOpen
 * followed by the onWriterWrite methods. Once filled, it serves the same records back through its
 * own IVMReader methods, which look strings and blobs up by ID. In every path that fills the
 * tables here, string and blob IDs equal their table positions, and the lookups' fast path relies
 * on that. A running size estimate and the positions of the thumbnail and dashboard meta records
 * are kept only while writing.
 */
using System;
using sc = System.Collections;
using System.Windows.Forms;
using System.IO;
using com.prirevia.mobile.vm.instruction;
using Microsoft.WindowsMobile.Status;
using com.prirevia.mobile.vm.node;

namespace com.prirevia.mobile.vm
{
    /// <summary>
    /// This class provides a implementation of the in-memory database, which holds the dynamic report program (DRP).
    /// </summary>
    public class VMMemDatabase : IVMReader, IVMWriter {

        /// <summary>
        /// Used as the logging category passed to VM.wouldLog and VM.log.
        /// </summary>
        private static Type CLASS = typeof(VMMemDatabase);

        /// <summary>
        /// Expected first int of a serialized database; fromInputStream rejects any stream that
        /// starts with another value.
        /// </summary>
        private const int MAGIC = 0xded0;
        /// <summary>
        /// The only format version fromInputStream accepts, and the one serialize writes.
        /// </summary>
        private const int VERSION = 1;

        /// <summary>
        /// Code records in address order; a record's address equals its list index when it is
        /// written through onWriterWriteCode or read by fromInputStream.
        /// </summary>
        private sc.ArrayList codeRecords;
        private sc.ArrayList stringRecords;
        private sc.ArrayList blobRecords;

        /// <summary>
        /// Estimated size, grown only by the onWriterWrite methods: 3 per code record, plus 1 and
        /// the length for each string or blob. Databases built by the factory methods keep 0.
        /// </summary>
        private int m_reportSize;
        /// <summary>
        /// List index of the last INT_META record written with P1_META_THUMBNAIL_SMALL; the
        /// SmallThumbnail setter patches that record's p2.
        /// </summary>
        private int m_smallThumbnailIndex;
        /// <summary>
        /// List index of the last INT_META record written with P1_META_DASHBOARD; the Dashboard
        /// setter patches that record's p2.
        /// </summary>
        private int m_dashboardIndex;

        /// <summary>
        /// Both caches are created on first access through their properties; serialize,
        /// onWriterOpen and dispose do not touch them.
        /// </summary>
        private sc.Hashtable m_blobCache;
        private sc.Hashtable m_tmpCache;

        /// <summary>
        /// The estimated size of DRP.
        /// </summary>
        public virtual int Size
        {
            get { return m_reportSize; }
        }

        /// <summary>
        /// Stores a blob ID in p2 of the small-thumbnail meta record. That record must be written
        /// before the blob, because only onWriterWriteCode sets m_smallThumbnailIndex.
        /// </summary>
        private int SmallThumbnail
        {
            set {
                CodeRecord tmp = (CodeRecord)codeRecords[m_smallThumbnailIndex];
                tmp.p2 = value;
                codeRecords[m_smallThumbnailIndex] = tmp; //assignment back to the vector
            }
        }

        /// <summary>
        /// Works like SmallThumbnail, but for the dashboard meta record found through
        /// m_dashboardIndex.
        /// </summary>
        private int Dashboard
        {
            set
            {
                CodeRecord tmp = (CodeRecord)codeRecords[m_dashboardIndex];
                tmp.p2 = value;
                codeRecords[m_dashboardIndex] = tmp; //assignment back to the vector
            }
        }

        /// <summary>
        /// Holds the page count of the report.
        /// </summary>
        public virtual int PageCount
        {
            // Patches p2 of the first INT_META record whose p1 is P1_META_PAGECOUNT and then
            // stops. If no such record exists, the setter changes nothing.
            set {
                int i;
                CodeRecord rec;
                for (i = 0; i < codeRecords.Count; i++) {
                    rec = (CodeRecord)codeRecords[i];
                    if (rec.opcode == VM.INT_META) {
                        if (rec.p1 == VM.P1_META_PAGECOUNT) {
                            rec.p2 = value;
                            codeRecords[i] = rec;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get a caching map to store the image blob.
        /// </summary>
        public virtual sc.Hashtable BlobCache
        {
            // Created lazily as a synchronized Hashtable, and later reads return that same map.
            get {
                if (m_blobCache == null) {
                    m_blobCache = sc.Hashtable.Synchronized(new sc.Hashtable());
                }
                return m_blobCache;
            }
        }

        /// <summary>
        /// Get a caching map to store some temporary objects.
        /// </summary>
        public virtual sc.Hashtable TempCache
        {
            // Created lazily in the same way as BlobCache, but as a separate map.
            get {
                if (m_tmpCache == null) {
                    m_tmpCache = sc.Hashtable.Synchronized(new sc.Hashtable());
                }
                return m_tmpCache;
            }
        }

        /// <summary>
        /// Indicates if we need to shinkd the image for displaying.
        /// </summary>
        public virtual bool ShinkImages
        {
            // Always true for this database.
            get { return true; }
        }

        /// <summary>
        /// Constructs a new in-memory database.
        /// </summary>
        public VMMemDatabase()
        {
            // Each table is a synchronized ArrayList wrapper with an initial capacity of 10.
            codeRecords = sc.ArrayList.Synchronized(new sc.ArrayList(10));
            stringRecords = sc.ArrayList.Synchronized(new sc.ArrayList(10));
            blobRecords = sc.ArrayList.Synchronized(new sc.ArrayList(10));
        }

        /// <summary>
        /// Factory method for creating an VMMemDatabase from a VM code generator.
        /// </summary>
        public static VMMemDatabase fromReader(IVMReader reader) {

            VMMemDatabase db = new VMMemDatabase();

            // Read all VM code
            int addr;
            CodeRecord code;
            // Addresses start where the reader says and rise by one. The loop ends when the reader
            // reports no code at an address, or once an INT_END record has been added, so the END
            // record stays as the last entry.
            for (addr = reader.onReaderOpen(); addr >= 0; ++addr) {
                code = new CodeRecord();
                if (!reader.onReaderLoadCode(addr, code)) {
                    break;
                }
                com.prirevia.mobile.common.CMVectorHelper.growBeforeAppend(db.codeRecords);
                db.codeRecords.Add(code);
                if (code.opcode == VM.INT_END) {
                    break;
                }
            }

            // Read all strings
            int id = 0;
            // Strings are requested by rising IDs from 0 until the reader returns null or throws
            // CMException, which this class's own onReaderLoadString does for an unknown ID.
            // Either outcome ends the table without an error.
            while (true) {
                StringRecord rec = new StringRecord();
                rec.id = id;
                try {
                    rec.string_Renamed = reader.onReaderLoadString(id);
                    if (rec.string_Renamed == null) {
                        break;
                    }
                }
                catch (com.prirevia.mobile.common.CMException) {
                    break;
                }
                if (rec.id != db.stringRecords.Count) {
                    throw new com.prirevia.mobile.common.CMException(com.prirevia.mobile.common.CMErrors.VM_DEMO_LOAD_FAILED, "bad string order at string #" + rec.id);
                }
                com.prirevia.mobile.common.CMVectorHelper.growBeforeAppend(db.stringRecords);
                db.stringRecords.Add(rec);
                ++id;
            }

            // Read all blobs
            id = 0;
            // Blobs are read the same way as strings: by rising IDs from 0 until the reader
            // returns null or throws CMException.
            while (true) {
                BlobRecord rec = new BlobRecord();
                rec.id = id;
                try {
                    rec.blob = reader.onReaderLoadBlob(id);
                    if (rec.blob == null) {
                        break;
                    }
                }
                catch (com.prirevia.mobile.common.CMException) {
                    break;
                }
                if (rec.id != db.blobRecords.Count) {
                    throw new com.prirevia.mobile.common.CMException(com.prirevia.mobile.common.CMErrors.VM_DEMO_LOAD_FAILED, "bad blob order at blob #" + rec.id);
                }
                com.prirevia.mobile.common.CMVectorHelper.growBeforeAppend(db.blobRecords);
                db.blobRecords.Add(rec);
                ++id;
            }

            // Called only after all three tables have been read.
            reader.onReaderClose();

            //in the WI case, the DRP is embedded in one blob
            if (db.numCodeRecords() == 0 && db.numBlobRecords() == 1) {

                //the drp should in the first blob if we stored it
                byte[] blob = db.getBlob(0);
                MemoryStream inputStream = new MemoryStream(blob);
                db = fromInputStream(inputStream);
            }


            // The message string is built only when INFO logging is enabled.
            if (VM.wouldLog(CLASS, VM.INFO)) {
                VM.log(CLASS, VM.INFO, "loaded: code records=" + Convert.ToString(db.codeRecords.Count)
                        + ", string records=" + Convert.ToString(db.stringRecords.Count)
                        + ", blob records=" + Convert.ToString(db.blobRecords.Count));
            }

            return db;
        }

        /// <summary>
        /// Factory method for creating an VMMemDatabase from DRP serialized to a stream.
        /// </summary>
        public static VMMemDatabase fromInputStream(Stream inputStream) {

            try {

                // All reads go through PlatformIndependentReader. An IOException raised anywhere
                // below is logged and rethrown by the catch as CMException with
                // VM_DEMO_LOAD_FAILED.
                PlatformIndependentReader stream = new PlatformIndependentReader(inputStream);
                VMMemDatabase db = new VMMemDatabase();

                // Read the magic number
                int magic = stream.readInt();
                if (magic != MAGIC) {
                    throw new com.prirevia.mobile.common.CMException(com.prirevia.mobile.common.CMErrors.VM_DEMO_LOAD_FAILED, "invalid demo file");
                }

                // Read the version number
                int version = stream.readInt();
                switch (version) {
                    case VERSION:
                        break;
                    default:
                        throw new com.prirevia.mobile.common.CMException(com.prirevia.mobile.common.CMErrors.VM_DEMO_LOAD_FAILED, "unsupported demo version: " + version);
                }

                // Read the code table
                version = stream.readInt();
                // At this point the version variable holds the code record count; a negative count
                // is rejected before any record is read.
                if (version < 0) {
                    throw new com.prirevia.mobile.common.CMException(com.prirevia.mobile.common.CMErrors.VM_DEMO_LOAD_FAILED, "illegal code record count: " + version);
                }
                // Addresses are not stored in the stream, so each record's address is its position
                // i. Each record is three ints: opcode, p1, p2.
                for (int i = 0; i < version; ++i) {
                    CodeRecord codeRecord = new CodeRecord();
                    codeRecord.address = i;
                    codeRecord.opcode = stream.readInt();
                    codeRecord.p1 = stream.readInt();
                    codeRecord.p2 = stream.readInt();
                    com.prirevia.mobile.common.CMVectorHelper.growBeforeAppend(db.codeRecords);
                    db.codeRecords.Add(codeRecord);
                }

                // Read the string table
                version = stream.readInt();
                if (version < 0) {
                    throw new com.prirevia.mobile.common.CMException(com.prirevia.mobile.common.CMErrors.VM_DEMO_LOAD_FAILED, "illegal string record count: " + version);
                }
                // Each string is stored as its ID followed by the text. The ID must equal its
                // position i, or loading fails with VM_DEMO_LOAD_FAILED.
                for (int i = 0; i < version; ++i) {
                    StringRecord stringRecord = new StringRecord();
                    stringRecord.id = stream.readInt();
                    stringRecord.string_Renamed = stream.readString();
                    if (stringRecord.id != i) {
                        throw new com.prirevia.mobile.common.CMException(com.prirevia.mobile.common.CMErrors.VM_DEMO_LOAD_FAILED,
                            "bad string order at string #" + i);
                    }
                    com.prirevia.mobile.common.CMVectorHelper.growBeforeAppend(db.stringRecords);
                    db.stringRecords.Add(stringRecord);
                }

                // Read the blob table
                version = stream.readInt();
                if (version < 0) {
                    throw new com.prirevia.mobile.common.CMException(com.prirevia.mobile.common.CMErrors.VM_DEMO_LOAD_FAILED, "illegal blob record count: " + version);
                }
                // Each blob is stored as its ID, its byte length, then the bytes. A negative
                // length is rejected before any bytes are read.
                for (int i = 0; i < version; ++i) {
                    BlobRecord blobRecord = new BlobRecord();
                    blobRecord.id = stream.readInt();
                    int lenBlob = stream.readInt();
                    if (lenBlob < 0) {
                        throw new com.prirevia.mobile.common.CMException(com.prirevia.mobile.common.CMErrors.VM_DEMO_LOAD_FAILED, "illegal blob length: " + lenBlob);
                    }
                    // readBlob grows its buffer as data arrives instead of allocating lenBlob
                    // bytes up front.
                    blobRecord.blob = readBlob(stream, lenBlob);
                    if (blobRecord.id != i) {
                        throw new com.prirevia.mobile.common.CMException(com.prirevia.mobile.common.CMErrors.VM_DEMO_LOAD_FAILED,
                            "bad blob order at string #" + i);
                    }
                    com.prirevia.mobile.common.CMVectorHelper.growBeforeAppend(db.blobRecords);
                    db.blobRecords.Add(blobRecord);
                }

                if (VM.wouldLog(CLASS, VM.INFO)) {
                    VM.log(CLASS, VM.INFO, "loaded: code records=" + Convert.ToString(db.codeRecords.Count)
                            + ", string records=" + Convert.ToString(db.stringRecords.Count) + ", blob records=" + Convert.ToString(db.blobRecords.Count));
                }

                return db;

            }
            catch (IOException e) {
                // Logs the exception at ERROR level when enabled, then wraps it in a CMException
                // with VM_DEMO_LOAD_FAILED.
                if (VM.wouldLog(CLASS, VM.ERROR)) {
                    VM.log(CLASS, VM.ERROR, e);
                }
                throw new com.prirevia.mobile.common.CMException(com.prirevia.mobile.common.CMErrors.VM_DEMO_LOAD_FAILED, e);
            }
        }

        /// <summary>
        /// Reads a blob of the given length in pieces, so that memory grows only with the data actually present.
        /// </summary>
        private static byte[] readBlob(PlatformIndependentReader stream, int length) {
            // Example: a length of 20000 is read as chunks of 8192, 8192 and 3616 bytes. A length
            // of 0 makes an empty chunk, skips the loop and returns an empty array.
            MemoryStream buffer = new MemoryStream();
            // The chunk is capped at 8192 bytes, so a large declared length allocates no more than
            // that until data has been read.
            byte[] chunk = new byte[Math.Min(length, 8192)];
            int remaining = length;
            while (remaining > 0) {
                int n = Math.Min(remaining, chunk.Length);
                stream.readBytes(chunk, 0, n);
                buffer.Write(chunk, 0, n);
                remaining -= n;
            }
            return buffer.ToArray();
        }

        /// <summary>
        /// Serializes a VMMemDatabase to an output stream.
        /// </summary>
        public virtual void serialize(Stream outputStream) {

            // Writes exactly the layout fromInputStream reads: magic, version, then each table as
            // a count followed by its records. Code addresses are left out because they are
            // implied by order.
            PlatformIndependentWriter stream = new PlatformIndependentWriter(outputStream);

            // Write the magic number
            stream.write(MAGIC);

            // Write the version number
            stream.write(VERSION);

            // Write the code table
            stream.write(codeRecords.Count);
            for (int i = 0; i < codeRecords.Count; ++i) {
                CodeRecord codeRecord = (CodeRecord)codeRecords[i];
                stream.write(codeRecord.opcode);
                stream.write(codeRecord.p1);
                stream.write(codeRecord.p2);
            }

            // Write the string table
            stream.write(stringRecords.Count);
            for (int i = 0; i < stringRecords.Count; ++i) {
                StringRecord stringRecord = (StringRecord)stringRecords[i];
                stream.write(stringRecord.id);
                stream.write(stringRecord.string_Renamed);
            }

            // Write the blob table
            stream.write(blobRecords.Count);
            for (int i = 0; i < blobRecords.Count; ++i) {
                BlobRecord blobRecord = (BlobRecord)blobRecords[i];
                stream.write(blobRecord.id);
                // The length goes before the bytes so the reader knows how many bytes to read for
                // this blob.
                stream.write(blobRecord.blob.Length);
                stream.write(blobRecord.blob);
            }
        }

        /// <summary>
        /// Returns the number of code records in the database.
        /// </summary>
        public virtual int numCodeRecords() {
            return codeRecords.Count;
        }

        /// <summary>
        /// Returns the number of string records in the database.
        /// </summary>
        public virtual int numStringRecords() {
            return stringRecords.Count;
        }

        /// <summary>
        /// Returns the number of blob records in the database.
        /// </summary>
        public virtual int numBlobRecords() {
            return blobRecords.Count;
        }

        /// <summary>
        /// Returns a blob from table.
        /// </summary>
        /// <param name="index">The index of the blob.</param>
        public virtual byte[] getBlob(int index) {
            // An index outside the table makes ArrayList throw ArgumentOutOfRangeException; the
            // null check only covers a null entry in the list.
            BlobRecord rec = (BlobRecord)blobRecords[index];
            if (rec != null) {
                return rec.blob;
            }
            return null;
        }

        ////////////////////////////////////////////////////////
        // IVMReader Implementation
        ////////////////////////////////////////////////////////

        /// <summary>
        /// See IVMReader.onReaderOpen()
        /// </summary>
        /// <returns>0 as the first code record address.</returns>
        public virtual int onReaderOpen() {
            // Code addresses start at 0, matching list indices.
            return 0;
        }

        /// <summary>
        /// See IVMReader.onReaderClose().
        /// </summary>
        public virtual void onReaderClose() {
        }

        /// <summary>
        /// See IVMReader.onReaderLoadCode()
        /// </summary>
        public virtual bool onReaderLoadCode(int address, CodeRecord code) {
            // Returning false past the last address is what ends fromReader's code loop when this
            // database is itself the reader.
            if (address < 0 || address >= codeRecords.Count) {
                return false;
            }
            CodeRecord rec = (CodeRecord)codeRecords[address];
            // The caller's record is filled from the stored one through copy, and the stored
            // object is not handed out.
            code.copy(rec);
            return true;
        }

        /// <summary>
        /// See IVMReader.onReaderLoadString()
        /// </summary>
        public virtual String onReaderLoadString(int stringID) {

            StringRecord rec;
            // Fast path: when IDs equal positions, as every fill path here arranges, the record at
            // index stringID is the match. Otherwise a linear scan looks for the ID. An unknown
            // ID, including a negative one, ends in CMException with VM_BAD_PARAMETER.
            if (stringID >= 0 && stringID < stringRecords.Count) {
                rec = (StringRecord)stringRecords[stringID];
                if (rec.id == stringID) {
                    return rec.string_Renamed;
                }
            }
            for (int index = 0; index < stringRecords.Count; index++) {
                rec = (StringRecord)stringRecords[index];
                if (rec.id == stringID) {
                    return rec.string_Renamed;
                }
            }

            throw new com.prirevia.mobile.common.CMException(com.prirevia.mobile.common.CMErrors.VM_BAD_PARAMETER, "bad string ID: " + stringID);
        }

        /// <summary>
        /// See IVMReader.onReaderLoadBlob()
        /// </summary>
        public virtual byte[] onReaderLoadBlob(int blobID) {

            try {
                BlobRecord rec;

                // Same lookup as onReaderLoadString: direct index first, then a scan of all
                // records. An unknown ID falls through to the CMException below.
                if (blobID >= 0 && blobID < blobRecords.Count) {
                    rec = (BlobRecord)blobRecords[blobID];
                    if (rec.id == blobID) {
                        return rec.blob;
                    }
                }

                for (int idx = 0; idx < blobRecords.Count; idx++) {
                    rec = (BlobRecord)blobRecords[idx];
                    if (rec.id == blobID) {
                        return rec.blob;
                    }
                }
            } catch (IndexOutOfRangeException) {

            }
            throw new com.prirevia.mobile.common.CMException(com.prirevia.mobile.common.CMErrors.VM_BAD_PARAMETER, "bad blob ID: " + blobID);
        }

        /// <summary>
        /// See IVMReader.onWriterOpen()
        /// </summary>
        public virtual int onWriterOpen() {
            // Starts a fresh program by replacing all three tables with empty lists and resetting
            // the size estimate. The caches and meta-record indices are left as they are.
            codeRecords = sc.ArrayList.Synchronized(new sc.ArrayList(10));
            stringRecords = sc.ArrayList.Synchronized(new sc.ArrayList(10));
            blobRecords = sc.ArrayList.Synchronized(new sc.ArrayList(10));

            m_reportSize = 0;

            // The first code address is 0.
            return 0;
        }

        /// <summary>
        /// See IVMReader.onWriterClose()
        /// </summary>
        public virtual void onWriterClose() {
        }

        /// <summary>
        /// See IVMReader.onWriterGetCodeAddress()
        /// </summary>
        public virtual int onWriterGetCodeAddress() {
            // The address the next code record will receive.
            return codeRecords.Count;
        }

        /// <summary>
        /// See IVMReader.onWriterWriteCode()
        /// </summary>
        public virtual int onWriterWriteCode(int opcode, int p1, int p2) {

            CodeRecord rec = new CodeRecord();
            rec.address = codeRecords.Count;
            rec.opcode = opcode;
            rec.p1 = p1;
            rec.p2 = p2;

            com.prirevia.mobile.common.CMVectorHelper.growBeforeAppend(codeRecords);
            codeRecords.Add(rec);

            // Remembers where the thumbnail and dashboard meta records sit, so onWriterWriteBlob
            // can later store the matching blob IDs in their p2.
            if (opcode == VM.INT_META) {
                if (p1 == VM.P1_META_THUMBNAIL_SMALL) {
                    m_smallThumbnailIndex = codeRecords.Count - 1;
                } else if (p1 == VM.P1_META_DASHBOARD) {
                    m_dashboardIndex = codeRecords.Count - 1;
                }
            }

            m_reportSize += 3; //code record
            // Returns the count after the append, which is the next free address. Example: on an
            // empty table the record gets address 0 and the method returns 1.
            return codeRecords.Count;
        }

        /// <summary>
        /// See IVMReader.onWriterWriteString()
        /// </summary>
        public virtual int onWriterWriteString(String literal) {

            StringRecord rec = new StringRecord();
            // The ID is the list position, which the lookup fast path in onReaderLoadString relies
            // on.
            rec.id = stringRecords.Count;
            rec.string_Renamed = literal;

            com.prirevia.mobile.common.CMVectorHelper.growBeforeAppend(stringRecords);
            stringRecords.Add(rec);

            // Example: writing "abc" adds 1 + 3 = 4 to the estimate.
            m_reportSize += 1; //string record
            m_reportSize += literal.Length;
            return rec.id;
        }

        /// <summary>
        /// See IVMReader.onWriterWriteBlob()
        /// </summary>
        public virtual int onWriterWriteBlob(byte[] bytes, int format) {

            // The blob is appended first so that its ID exists before it is written into the
            // matching meta record.
            int blobID = onWriterWriteBlob(bytes, format, -1, -1);

            // Other formats are stored without patching any code record.
            if (format == IVMWriter_Fields.BLOBFORMAT_RENDER_THUMBNAIL_SMALL) {
                SmallThumbnail = blobID; //set code record to point to this new blob after created.
            } else if (format == IVMWriter_Fields.BLOBFORMAT_DASHBOARD) {
                Dashboard = blobID;
            }
            return blobID;
        }

        public virtual int onWriterWriteBlob(byte[] bytes, int format, int objectIndex, int page) {

            // Appends the blob under an ID equal to its position and adds 1 plus its byte count to
            // the size estimate. Example: a 10-byte blob written first gets ID 0 and adds 11.
            BlobRecord rec = new BlobRecord();
            rec.id = blobRecords.Count;
            rec.blob = bytes;

            com.prirevia.mobile.common.CMVectorHelper.growBeforeAppend(blobRecords);
            blobRecords.Add(rec);

            m_reportSize += 1; //blob record
            m_reportSize += bytes.Length;
            return rec.id;
        }

        /// <summary>
        /// Writes the code, string and blob tables in that order, each under a heading, with one
        /// formatter line per record.
        /// </summary>
        public virtual void print(StreamWriter out_Renamed, Formatter formatter) {

            out_Renamed.WriteLine();
            out_Renamed.WriteLine("Code Table");
            out_Renamed.WriteLine("----------");
            for (int i = 0; i < codeRecords.Count; ++i) {
                CodeRecord rec = (CodeRecord)codeRecords[i];
                out_Renamed.WriteLine(formatter.format(rec));
            }
            out_Renamed.WriteLine();
            out_Renamed.WriteLine("String Table");
            out_Renamed.WriteLine("------------");
            for (int i = 0; i < stringRecords.Count; ++i) {
                StringRecord rec = (StringRecord)stringRecords[i];
                out_Renamed.WriteLine(formatter.format(rec));
            }
            out_Renamed.WriteLine();
            out_Renamed.WriteLine("Blob Table");
            out_Renamed.WriteLine("----------");
            for (int i = 0; i < blobRecords.Count; ++i) {
                BlobRecord rec = (BlobRecord)blobRecords[i];
                out_Renamed.WriteLine(formatter.format(rec));
            }
        }

        /// <summary>
        /// Free all resources hold by this database.
        /// </summary>
        public virtual void dispose() {

            // Clears and then drops the tables. Afterwards, any method that touches a table throws
            // NullReferenceException until onWriterOpen creates new ones.
            blobRecords.Clear();
            codeRecords.Clear();
            stringRecords.Clear();

            blobRecords = null;
            codeRecords = null;
            stringRecords = null;
        }
    }
}
