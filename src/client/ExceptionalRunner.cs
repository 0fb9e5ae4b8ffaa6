/*
 * Runs a wrapped IExceptionalRunner on the calling thread and passes any exception it throws to
 * the client application's onException, together with this runner's ToString text, instead of
 * letting it propagate.
 */
using System;
using System.Security;
using com.prirevia.mobile.client.tasks;
using com.prirevia.mobile.common;
using com.prirevia.mobile.prompts;
using com.prirevia.mobile.task;

namespace com.prirevia.mobile.client
{
	public sealed class ExceptionalRunner : IThreadRunnable
	{
		private IClientApplication app;
		private IExceptionalRunner r;
		
		public ExceptionalRunner(IClientApplication app, IExceptionalRunner r)
		{
			this.r = r;
			this.app = app;
		}
		public void  Run()
		{
			try
			{
				r.run();
			}
			catch (System.Exception t)
			{
				app.onException(ToString(), t);
			}
		}
	}
}
