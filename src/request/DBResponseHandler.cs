/*
 * Copies the body of a server response into a byte buffer for a binary download. handle checks the
 * optional total-length and offset headers against the buffer and the expected offset, and rejects
 * a chunk that would run past the total. It then allocates the buffer if none was given and reads
 * the stream into it. After handle, offset points past the last byte written, and Bytes and
 * BytesReceived expose the result. handle always returns null, so no replacement request is
 * issued.
 */
using System.IO;
using com.prirevia.mobile.task;
using com.prirevia.mobile.common;
using com.prirevia.mobile.vm;
using com.prirevia.mobile.jzlib;

namespace com.prirevia.mobile.request
{
	public class DBResponseHandler : IRecoverableResponseHandler
    {
        private static readonly System.Type CLASS = typeof(DBResponseHandler);

        /// <summary>
        /// Stays -1 until a parsable length header is received.
        /// </summary>
        private int totalLength = -1;

        private byte[] bytes;
		
		private int offset;
		
		private int bytesReceived;

		public DBResponseHandler()
		{
		}

		/// <summary>
		/// Passing an existing buffer lets a chunk land inside a larger array. Its length must then
		/// equal the length header, or handle throws.
		/// </summary>
		public DBResponseHandler(byte[] bytes, int offset)
		{
			this.bytes = bytes;
			this.offset = offset;
		}

        public virtual bool canHandle(IServerResponse response)
        {
            // Accepts only HTTP 200 responses whose content type equals the download constant.
            return (response.ResponseCode == 200)
                && response.ContentType.Equals(CMUrlConstants.CONTENT_TYPE_MOB_DB);
        }

        public virtual int TotalLength
		{
			get
			{
				return totalLength;
			}
		}

        public virtual byte[] Bytes
		{
			get
			{
				return bytes;
			}
		}

        public virtual int BytesReceived
        {
            get { return bytesReceived; }
        }


        /// <summary> Called by the server in response to a subset of non-200 responses, indicating
        /// that the server has recovered and the original request should be
        /// resubmitted. If reinitialize returns a non-null value, that is a new
        /// request that should be sent to the server instead of the original
        /// request.
        /// 
        /// </summary>
        /// <seealso cref="IResponseHandler#handle">
        /// </seealso>
        public virtual IServerRequest handle(IServerRequest originalRequest, IServerRequest request, IServerResponse response, ITaskMonitor taskMonitor)
        {
            string totalLengthHeader = response.getHeader(CMUrlConstants.HEADER_DB_LENGTH);
            if (totalLengthHeader != null)
            {
                try
                {
                    totalLength = System.Int32.Parse(totalLengthHeader);
                    // This CMException is not caught by the FormatException handler below, so it
                    // reaches the caller.
                    if (bytes != null && bytes.Length != totalLength)
                    {
                        throw new CMException(CMErrors.ERROR_RENDER_READ_FAILED, "internal error while downloading render; total length is " + totalLength + " bytes but provided buffer is " + bytes.Length + " bytes");
                    }
                }
                catch (System.FormatException)
                {
                    // A malformed header is only logged. totalLength keeps its previous value and
                    // processing continues.
                    if (VM.wouldLog(CLASS, VM.WARN))
                    {
                        VM.log(CLASS, VM.WARN, "invalid length header '" + totalLengthHeader + "'");
                    }
                }
            }

            string offsetHeader = response.getHeader(CMUrlConstants.HEADER_OFFSET);
            if (offsetHeader != null)
            {
                try
                {
                    int actualOffset = System.Int32.Parse(offsetHeader);
                    // Example: a handler built with offset 4096 throws if the response reports
                    // offset 0.
                    if (actualOffset != offset)
                    {
                        throw new CMException(CMErrors.ERROR_RENDER_READ_FAILED, "couldn't download render; requested offset " + offset + " but received offset " + actualOffset);
                    }
                }
                catch (System.FormatException)
                {
                    if (VM.wouldLog(CLASS, VM.WARN))
                    {
                        VM.log(CLASS, VM.WARN, "invalid offset header '" + offsetHeader + "'");
                    }
                }
            }

            int length = response.ContentLength;
            // Example: offset 4096, length 1024 and total 5000 give 5120 > 5000, so the chunk is
            // rejected before any bytes are read.
            if (offset + length > totalLength)
            {
                throw new CMException(CMErrors.ERROR_RENDER_READ_FAILED, "couldn't download render; too many bytes returned (offset " + offset + ", length " + length + ", total length " + totalLength);
            }

            if (bytes == null)
            {
                bytes = new byte[length];
            }

            Stream inStream = response.InputStream;

            try
            {
                for (int i = 0; i < length; )
                {
                    // Both branches write at the running offset and ask for the bytes still
                    // missing from this chunk.
                    int moreBytes = (inStream is ZInputStream) ? ((ZInputStream)inStream).read(bytes, offset, length - i)
                        : inStream.Read(bytes, offset, length - i);

                    // A count of zero or less ends the loop early, so fewer than length bytes may
                    // be stored. BytesReceived shows how many actually arrived.
                    if (moreBytes <= 0)
                        break;

                    // offset advances on the handler itself, so it stays moved after handle
                    // returns.
                    offset += moreBytes;
                    i += moreBytes;
                    bytesReceived += moreBytes;
                }
            }
            catch (System.IO.IOException e)
            {
                throw new CMException(CMErrors.ERROR_CONNECT_TO_MOBILE_SERVER_FAILED, e);
            }
            return null;
        }
    }
}
