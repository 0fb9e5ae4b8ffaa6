/*
 * Queues formatted log lines and posts them in batches to a URL from a background thread. log
 * filters by minimum severity and ignored class-name prefixes, then appends under lock_Renamed.
 * The worker takes the whole list under the same lock, joins the URL-encoded messages with "|" and
 * POSTs them. terminate stops both queuing and the worker loop.
 */
namespace com.prirevia.mobile.winmo.core
{
	using System.Text;
	using System.Collections;
	using System.Threading;
	using System.Net;
	using com.prirevia.mobile.logging;
	using System.IO;
	using System;
	using com.prirevia.mobile.common;
	using com.prirevia.mobile.vm;

	public class HttpLogger : ILGLogger
	{
		
		/// <summary>
		/// Each pass takes ownership of the pending list by swapping in null, so the batch is sent
		/// outside the lock and log starts a fresh list; with nothing pending the worker sleeps one
		/// second.
		/// </summary>
		private void _worker()
		{
			while (running)
			{
				try
				{
					ArrayList q2 = null;
					lock (lock_Renamed)
					{
						q2 = q;
						q = null;
					}
					if (q2 == null)
					{
						Thread.Sleep(1000);
					}
					else
					{
						StringBuilder sb = new StringBuilder();
						System.String sep = "";
						foreach (System.String msg in q2)
						{
							sb.Append(sep);
							sb.Append(CMUrlHelper.encodeUrl(msg));
							sep = "|";
						}
						
						string bytes = sb.ToString();
						// Up to three attempts, stopping after the first response; after three
						// failures this batch is not sent again.
						for (int i = 0; i < 3; i++)
						{
							try
							{
								WebRequest r = WebRequest.Create(_url);
								r.Method = "POST";
								r.ContentType = "application/octet-stream";
								
								Stream requestStream = r.GetRequestStream();
								
								StreamWriter bw = new StreamWriter(requestStream);
								bw.Write(bytes);
								
								bw.Close();
								requestStream.Close();
								WebResponse resp = r.GetResponse();
								resp.Close();
								break;
							}
							catch (System.Exception t)
							{
								// Failures go through log itself, so the error text is queued into
								// the next batch.
								log(GetType(), VM.SEVERITY_ERROR, "error while posting log msgs", t);
							}
						}
					}
				}
				catch (System.Exception t2)
				{
					log(GetType(), VM.SEVERITY_ERROR, "error in consumer thread", t2);
				}
			}
		}

		
		/// <summary> String to be logged</summary>
		private ArrayList q = ArrayList.Synchronized(new ArrayList(10));
		private bool running = true;

		private int severity;
		private string[] prefixesToIgnore;
		private object lock_Renamed = new System.Object();
		
		public HttpLogger(string url, int severity, string[] prefixesToIgnore)
		{
			this.severity = severity;
			this.prefixesToIgnore = prefixesToIgnore;
			_url = url;

			// Queued before the worker starts, so it goes out in the first batch.
			q.Add("Starting HttpLogger\n");
			
			// With no URL, log drops everything and the worker thread leaves its loop at once.
			if (url == null || url.Length == 0)
			{
				running = false;
			}
			
			Thread workerThread = new Thread(new ThreadStart(_worker));
			workerThread.Start();
		}

		protected internal virtual string createMessage(string className, int severity, string message, System.Exception t)
		{
			StringBuilder sb = new StringBuilder();
			System.DateTime now = System.DateTime.Now;
			sb.Append(CMStringHelper.formatTime(ref now));
			
			if (className != null)
			{
				sb.Append(" [");
				sb.Append(className);
				sb.Append("]");
			}
			
			sb.Append(" ");
			// Severity indexes a four-entry table, so only 0 to 3 are valid; for example, 3 gives
			// "ERROR".
			sb.Append(SEVERITY_NAME[severity]);
			sb.Append(" ");
			
			if (message != null)
			{
				sb.Append(" ");
				sb.Append(message);
			}
			
			if (t != null)
			{
				sb.Append(" ");
				sb.Append(t.ToString());
			}
			
			sb.Append("\n");
			
			return sb.ToString();
		}
		
		public virtual void  log(System.Type clazz, int severity, System.String message, System.Exception t)
		{
			if (!running || !wouldLog(clazz, severity))
				return ;
			lock (lock_Renamed)
			{
				// The list is null after the worker has taken the last batch.
				if (q == null)
				{
					q = ArrayList.Synchronized(new ArrayList(10));
				}
			
				q.Add(createMessage(clazz.FullName, severity, message, t));
			}		
		}

		public virtual bool wouldLog(Type clazz, int severity)
		{
			// Messages below the threshold are rejected; a threshold of 2 rejects 0 and 1.
			if (severity < this.severity)
				return false;
			
			String name = clazz.FullName;

			if (prefixesToIgnore != null)
			{
				for (int i = 0; i < prefixesToIgnore.Length; i++)
				{
					// Any prefix match on the full type name suppresses the message.
					if (name.StartsWith(prefixesToIgnore[i]))
						return false;
				}
			}
			
			return true;
		}

		public virtual void  terminate()
		{
			running = false;
		}


		public virtual void  dispose()
		{
			terminate();
		}

		private string _url;
		private static System.String[] SEVERITY_NAME = new System.String[]{"DEBUG", "INFO", "WARN", "ERROR"};

	}
}
