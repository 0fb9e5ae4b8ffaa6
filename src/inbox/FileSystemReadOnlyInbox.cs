/*
 * An inbox source that never holds or fetches renders. Every getter returns null, refresh and
 * setListener do nothing, and it reports the none sync method and no lease enforcement.
 */
using System;

using VMRender = com.prirevia.mobile.vm.VMRender;
using Render = com.prirevia.mobile.model.data.Render;
using ITaskMonitor = com.prirevia.mobile.task.ITaskMonitor;

namespace com.prirevia.mobile.inbox
{
	///<summary> An inbox source that holds no renders and never synchronizes. </summary>

	public class FileSystemReadOnlyInbox : IInboxSource
	{
		virtual public System.String SyncMethod
		{
			get
			{
				// Uses the shared none constant from CMSessionCookie_Fields rather than a literal
				// of its own.
				return com.prirevia.mobile.common.CMSessionCookie_Fields.SYNC_METHOD_NONE;
			}
		}

		public virtual VMRender getRender(int renderID)
		{
			return null;
		}

		/// <summary>
		/// Returns null rather than an empty array, so callers must check for null before
		/// iterating.
		/// </summary>
		public virtual int[] listRenders()
		{
			return null;
		}

		public virtual VMRender getRender(int renderID, ITaskMonitor taskMonitor)
		{
			return null;
		}

		public virtual VMRender getRender(int renderID, int pageIndex, ITaskMonitor taskMonitor)
		{
			return null;
		}

		public virtual Render getMetadata(int renderID)
		{
			return null;
		}

		public virtual void refresh(ITaskMonitor waitDialogUI)
		{
		}

		public virtual void setListener(Listener listener)
		{
		}

		public virtual bool enforceLeases()
		{
			return false;
		}
	}
}
