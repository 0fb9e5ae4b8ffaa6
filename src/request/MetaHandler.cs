/*
 * Combines several response handlers into one: canHandle asks them in array order and remembers
 * the first that accepts the response, and handle passes the call to that remembered handler.
 * canHandle must return true before handle is called, because handle uses whatever canHandle chose
 * last.
 */
using System;
namespace com.prirevia.mobile.request
{
	using com.prirevia.mobile.task;
	using com.prirevia.mobile.vm;
	public class MetaHandler : IRecoverableResponseHandler
	{
		private static readonly Type CLASS = typeof(MetaHandler);
		private IRecoverableResponseHandler[] handlers;
		private IRecoverableResponseHandler active;
		public MetaHandler(IRecoverableResponseHandler[] handlers)
		{
			this.handlers = handlers;
		}
		/// <summary>
		/// Later handlers are not asked once one accepts; an empty array gives false and leaves
		/// active as it was.
		/// </summary>
		public virtual bool canHandle(IServerResponse response)
		{
			for (int i = 0; i < this.handlers.Length; i++)
			{
				if (this.handlers[i].canHandle(response))
				{
					this.active = this.handlers[i];
					if (VM.wouldLog(MetaHandler.CLASS, VM.DEBUG))
					{
						VM.log(MetaHandler.CLASS, VM.DEBUG, "Active response handler: " + this.active.GetType());
					}
					return true;
				}
			}
			return false;
		}
		public virtual IServerRequest handle(IServerRequest originalRequest, IServerRequest request, IServerResponse response, ITaskMonitor taskMonitor)
		{
			if (VM.wouldLog(MetaHandler.CLASS, VM.DEBUG))
			{
				VM.log(MetaHandler.CLASS, VM.DEBUG, "Handling resonse with " + this.active.GetType());
			}
			return this.active.handle(originalRequest, request, response, taskMonitor);
		}
	}
}
