/*
 * Builds one HTTP call from the request's arguments and headers, runs it synchronously, and
 * returns a ServerResponse for whatever status the server answers with. execute and cancel can run
 * on different threads and share webRequest and cancelled under a lock on the instance. execute
 * refuses to start once cancelled is set, and cancel aborts whichever request is live at that
 * moment. Transport failures become a CancellationException when a cancel caused them, and a
 * connection CMException otherwise.
 */
namespace com.prirevia.mobile.winmo.core
{
	using System;
	using System.Collections;
	using System.Net;
	using System.Text;
	using com.prirevia.mobile.common;
	using com.prirevia.mobile.request;
	using com.prirevia.mobile.task;
	using com.prirevia.mobile.vm;

	/// <summary> Sends a server request over HttpWebRequest. Redirects are not followed here,
	/// they go to the response handlers like every other answer.
	/// </summary>
	internal class ServerRequest : IServerRequest
	{
		private static readonly Type CLASS = typeof(ServerRequest);

		private HttpWebRequest webRequest;
		private bool cancelled;

		public ServerRequest(int requestType, URI uri) : base(requestType, uri)
		{
		}

		protected internal override IServerRequest create(int requestType, URI uri)
		{
			return new ServerRequest(requestType, uri);
		}

		/// <summary>
		/// The arguments as k=v pairs joined by '&amp;'; values are already encoded by the callers.
		/// </summary>
		private string joinArguments()
		{
			StringBuilder builder = new StringBuilder();
			// A CMLinkedHashtable is enumerated through its keys() method, and any other table
			// through Keys. For example, a=1 and b=2 give "a=1&b=2", and an empty table gives "".
			IEnumerator iter = contents is CMLinkedHashtable ? ((CMLinkedHashtable)contents).keys() : contents.Keys.GetEnumerator();
			while (iter.MoveNext())
			{
				string key = (string)iter.Current;
				if (builder.Length > 0)
					builder.Append('&');
				builder.Append(key);
				builder.Append('=');
				builder.Append((string)contents[key]);
			}
			return builder.ToString();
		}

		public override IServerResponse execute(VMOptions options, ILogger logger)
		{
			string arguments = joinArguments();
			string url = uri.ToString();
			// For GET the arguments go into the URL, after '?' or after '&' when the URI already
			// has a query, so "x?s=1" with a=1 becomes "x?s=1&a=1". A POST keeps the URL as it is
			// and sends the arguments as the body.
			if (requestType == IServerRequestFactory.REQUEST_TYPE_GET && arguments.Length > 0)
				url += (uri.Query == null || uri.Query.Length == 0 ? "?" : "&") + arguments;

			logger.next();
			logger.log(ToString());
			if (VM.wouldLog(CLASS, VM.DEBUG))
				VM.log(CLASS, VM.DEBUG, ToString());

			HttpWebRequest r;
			// Because the flag is checked and the request stored under the same lock as cancel, a
			// cancel either stops this call here or finds the request and aborts it.
			lock (this)
			{
				if (cancelled)
					throw new CancellationException();
				r = webRequest = (HttpWebRequest)WebRequest.Create(url);
			}
			r.AllowAutoRedirect = false;
			// With this off, a POST does not send its headers alone first and wait for the
			// server's go-ahead.
			r.ServicePoint.Expect100Continue = false;
			r.Method = requestType == IServerRequestFactory.REQUEST_TYPE_POST ? "POST" : "GET";

			IEnumerator iter = headers is CMLinkedHashtable ? ((CMLinkedHashtable)headers).keys() : headers.Keys.GetEnumerator();
			while (iter.MoveNext())
			{
				string header = (string)iter.Current;
				r.Headers[header] = (string)headers[header];
			}

			// Saved network credentials let the framework answer an NTLM challenge itself.
			Hashtable ntlm = options.getCredentials("HTTP-NTLM", false);
			if (ntlm != null)
				r.Credentials = new NetworkCredential((string)ntlm["u"], (string)ntlm["p"], (string)ntlm["d"]);

			HttpWebResponse response;
			try
			{
				if (requestType == IServerRequestFactory.REQUEST_TYPE_POST)
				{
					byte[] body = Encoding.UTF8.GetBytes(arguments);
					r.ContentType = "application/x-www-form-urlencoded";
					r.ContentLength = body.Length;
					using (System.IO.Stream s = r.GetRequestStream())
					{
						s.Write(body, 0, body.Length);
					}
				}
				try
				{
					response = (HttpWebResponse)r.GetResponse();
				}
				catch (WebException e)
				{
					// 4xx and 5xx answers come as an exception carrying the response.
					if (e.Response == null)
						throw;
					response = (HttpWebResponse)e.Response;
				}
				ServerResponse result = new ServerResponse(response);
				logger.log("response " + result.ResponseCode + " " + result.ContentType);
				return result;
			}
			catch (WebException e)
			{
				// An abort from cancel comes out as a WebException or IOException, and the flag
				// tells it apart from a real network failure.
				if (cancelled)
					throw new CancellationException();
				throw new CMException(CMErrors.ERROR_CONNECT_TO_MOBILE_SERVER_FAILED, e);
			}
			catch (System.IO.IOException e)
			{
				if (cancelled)
					throw new CancellationException();
				throw new CMException(CMErrors.ERROR_CONNECT_TO_MOBILE_SERVER_FAILED, e);
			}
			finally
			{
				lock (this)
				{
					// Clearing the field in finally keeps a later cancel from aborting a request
					// that has already finished.
					webRequest = null;
				}
			}
		}

		/// <summary>
		/// Aborts the request under way; a later execute throws at once.
		/// </summary>
		public override void cancel()
		{
			lock (this)
			{
				cancelled = true;
				if (webRequest != null)
					webRequest.Abort();
			}
		}
	}
}
