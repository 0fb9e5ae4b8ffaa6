namespace com.prirevia.mobile.winmo.core
{
	using System;
	using IServerResponse = com.prirevia.mobile.request.IServerResponse;
	using IServerResponse_Fields = com.prirevia.mobile.request.IServerResponse_Fields;
	using VM = com.prirevia.mobile.vm.VM;

	/// <summary> This class is a container for the web response received from a
	/// server.
	/// 
	/// </summary>
	/// <seealso cref="com.prirevia.mobile.request.IServerResponse">
	/// </seealso>
	internal class ServerResponse:IServerResponse
	{
		public ServerResponse(System.Net.HttpWebResponse response)
		{
			this.response = response;
			// The whole body is copied into memory here, so InputStream can be read after the
			// network stream is closed and responseBodyContains works from construction on.
			ensureInputStreamIsPopulated();
		}
		public virtual int ResponseCode
		{
			get
			{
				return (int) response.StatusCode;
			}
			
		}
		public virtual bool responseBodyContains(System.String target)
		{
			return responsePeek.IndexOf(target) > - 1;
		}
		public virtual System.IO.Stream InputStream
		{
			get
			{
				return this.responseInputStream;
			}
			
		}
		public virtual System.String[] Cookies
		{
			get
			{
				System.String[] array = response.Headers.GetValues("set-cookie");
				if (array == null)
				{
					// return an empty array instead of null
					array = new System.String[0];
				}
				return array;
			}
			
		}
		public virtual System.String ContentType
		{
			get
			{
				return response.ContentType;
			}
			
		}
		public virtual int ContentLength
		{
			get
			{
				// HttpWebResponse reports -1 when no length header was sent, and the cast to int
				// truncates lengths beyond the int range.
				return (int) response.ContentLength;
			}
			
		}
		public virtual System.String AuthenticationDomain
		{
			get
			{
				System.String[] realms = response.Headers.GetValues("realm"); // $NON-NLS-1$
				if (realms != null)
					return System.String.Join(" ", realms); // $NON-NLS-1$
				else
					return null;
			}
			
		}
		public virtual System.String getHeader(System.String header)
		{
			System.String[] array = response.Headers.GetValues(header);
			if (array != null)
				return System.String.Join(" ", array); // $NON-NLS-1$
			else
				return null;
		}
		public virtual void  close()
		{
			response.Close();
		}
		
		/// <summary>
		/// propagate the web content into memory for later re-use.
		/// </summary>
		private void  ensureInputStreamIsPopulated()
		{
			responseInputStream = new System.IO.MemoryStream();
			byte[] buffer = new byte[1024];
			int done = - 1;

			// Disposing the reader also closes the network response stream, so after this loop
			// only the in-memory copy exists.
			using (System.IO.BinaryReader reader = new System.IO.BinaryReader(this.response.GetResponseStream()))
			{
				// Read returns 0 at end of stream, which ends the loop; each chunk is at most 1024
				// bytes.
				while ((done = reader.Read(buffer, 0, buffer.Length)) > 0)
				{
					responseInputStream.Write(buffer, 0, done);
				}
			}
			// The peek holds the first NUMBER_OF_BYTES_TO_PEEK_IN_RESPONSE bytes of the body, however
			// the reads were split; an empty body gives an empty peek.
			byte[] body = ((System.IO.MemoryStream) responseInputStream).ToArray();
			System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
			responsePeek = encoding.GetString(body, 0, System.Math.Min(body.Length, IServerResponse_Fields.NUMBER_OF_BYTES_TO_PEEK_IN_RESPONSE));
			// Rewind so callers of InputStream start reading at the first byte.
			responseInputStream.Seek(0, System.IO.SeekOrigin.Begin);
		}

		/// <summary> An InputStream with the content of the response </summary>
		 private System.IO.Stream responseInputStream;
		/// <summary> A portion of the response content, for quick peeking at start of response
		/// content
		/// </summary>
		 private System.String responsePeek;
		/// <summary> The Web response object from .NET Compact Framework </summary>
		 private System.Net.HttpWebResponse response;

	}
}
