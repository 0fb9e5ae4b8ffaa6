using System;
using System.IO;
using com.prirevia.mobile.task;
using com.prirevia.mobile.common;
using com.prirevia.mobile.jzlib;

namespace com.prirevia.mobile.request
{
	/// <summary>
	/// Reads an AES key from a 200 response; the key length comes from the key-type header.
	/// </summary>
	public class KeyResponseHandler : IRecoverableResponseHandler
	{
		private string keyType;
		private byte[] key;

		public KeyResponseHandler()
		{
		}
		
		public virtual bool canHandle(IServerResponse response)
		{
			return (response.ResponseCode == 200)
				&& response.ContentType.Equals(CMUrlConstants.CONTENT_TYPE_MOB_KEY);
		}
		
		public virtual string KeyType
		{
			get
			{
				return keyType;
			}
			
		}
		public virtual byte[] Key
		{
			get
			{
				return key;
			}
			
		}

		/// <summary> Called by the server in response to a subset of non-200 responses, indicating
		/// that the server has recovered and the original request should be
		/// resubmitted. If reinitialize returns a non-null value, that is a new
		/// request that should be sent to the server instead of the original
		/// request.
		/// 
		/// </summary>
		/// <seealso cref="IResponseHandler.handle(ServerRequest,ServerRequest, ResponseMessage, ITaskMonitor)">
		/// </seealso>
		public virtual IServerRequest handle(IServerRequest originalRequest, IServerRequest request, IServerResponse response, ITaskMonitor taskMonitor)
		{
			
			keyType = response.getHeader(CMUrlConstants.HEADER_KEY_TYPE);
			if (keyType != null)
			{
				if (keyType.StartsWith(CMUrlConstants.KEY_AES_128))
				{
					key = new byte[16];
				}
				else if (keyType.StartsWith(CMUrlConstants.KEY_AES_192))
				{
					key = new byte[24];
				}
				else if (keyType.StartsWith(CMUrlConstants.KEY_AES_256))
				{
					key = new byte[32];
				}
				else
				{
					// Any unknown key type, or a missing header, gives an empty key, and the read
					// below is then skipped.
					key = new byte[0];
				}
			}
			else
			{
				key = new byte[0];
			}
			
			if (key.Length > 0)
			{
				Stream inStream = response.InputStream;
				int offset = 0;
				try
				{
					// A single Read may return fewer bytes than asked for, so the loop keeps
					// reading until the key is full or the stream ends; if the stream ends early,
					// the tail of the key stays zero.
					while (true)
					{
						int moreBytes = (inStream is ZInputStream)?((ZInputStream) inStream).read(key, offset, key.Length - offset):inStream.Read(key, offset, key.Length - offset);
						
						if (moreBytes <= 0)
							break;
						
						offset += moreBytes;
						
						if (offset >= key.Length)
							break;
					}
				}
				catch (IOException e)
				{
					// I/O failures are rethrown as CMException 2003.
					throw new CMException(CMErrors.ERROR_CONNECT_TO_MOBILE_SERVER_FAILED, e);
				}
			}
			return null;
		}
	}
}
