/*
 * Provides one shared inbox source with no renders. Every lookup returns null, listing returns an
 * empty array, and refresh and listener registration do nothing.
 */
using System;

using VMRender = com.prirevia.mobile.vm.VMRender;
using Render = com.prirevia.mobile.model.data.Render;
using ITaskMonitor = com.prirevia.mobile.task.ITaskMonitor;

namespace com.prirevia.mobile.inbox
{
	///<summary> A shared inbox source that is always empty. </summary>

	public class EmptyInbox : IInboxSource
	{
		virtual public System.String SyncMethod
		{
			get
			{
				return "E";
			}
		}

		/// <summary>
		/// Private, so the static instance is the only object and callers use EmptyInbox.instance.
		/// </summary>
		private EmptyInbox()
		{
		}

		public virtual Render getMetadata(int renderID)
		{
			return null;
		}

		public virtual VMRender getRender(int renderID)
		{
			return null;
		}

		/// <summary>
		/// Returns a zero-length array, not null, so callers can loop over it directly.
		/// </summary>
		public virtual int[] listRenders()
		{
			return new int[0];
		}

		public virtual VMRender getRender(int renderID, ITaskMonitor taskMonitor)
		{
			return null;
		}

		public virtual VMRender getRender(int renderID, int pageIndex, ITaskMonitor taskMonitor)
		{
			return null;
		}

		public virtual void refresh(ITaskMonitor waitDialogUI)
		{
		}

		public virtual void setListener(Listener listener)
		{
		}

		public virtual bool supportLeaseKey()
		{
			return false;
		}

		public virtual bool enforceLeases()
		{
			return false;
		}

		public static readonly IInboxSource instance = new EmptyInbox();
	}
}
