namespace com.prirevia.mobile.inbox
{
    using Render = com.prirevia.mobile.model.data.Render;
	using ITaskMonitor = com.prirevia.mobile.task.ITaskMonitor;
	using VM = com.prirevia.mobile.vm.VM;
	using VMRender = com.prirevia.mobile.vm.VMRender;
	
	/// <summary> This is a temporary hack until we get the real server-side inbox finished.
	/// It just keeps stuff in RAM that users have added.
	/// </summary>
	public class DemoInbox : IInboxSource
	{
		virtual public System.String SyncMethod
		{
			get
			{
				return com.prirevia.mobile.common.CMSessionCookie_Fields.SYNC_METHOD_NONE;
			}
		}
		private static readonly System.Type CLASS = typeof(DemoInbox);
		
		private sealed class Entry
		{
			public Entry(Render meta, VMRender object_Renamed)
			{
				this.meta = meta;
				this.object_Renamed = object_Renamed;
			}
			public Render meta;
			public VMRender object_Renamed;
		}
		
		/// <summary>
		/// Synchronized wrapper so adds and lookups from several threads do not corrupt the list;
		/// the enumerations below hold its SyncRoot for their whole length.
		/// </summary>
		private System.Collections.ArrayList entries = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(10));
		
		public DemoInbox()
		{
		}
		
		/// <summary>
		/// Returns null when no entry has this ID. The task monitor, if given, only gets its
		/// descriptions set.
		/// </summary>
		public virtual VMRender getRender(int renderID, ITaskMonitor taskMonitor)
		{
			if (VM.wouldLog(CLASS, VM.LEVEL_DEBUG))
			{
				VM.log(CLASS, VM.LEVEL_DEBUG, "get render ID " + renderID);
			}
			if (taskMonitor != null)
			{
				taskMonitor.setDescriptions("OPEN_1", "OPEN_2", "OPEN_BUTTON");
			}
			Entry entry = find(renderID);
			if (entry != null)
			{
				return entry.object_Renamed;
			}
			return null;
		}
		
		/// <summary>
		/// Pages are not stored separately, so the page index is ignored and the whole render is
		/// returned.
		/// </summary>
		public virtual VMRender getRender(int renderID, int pageIndex, ITaskMonitor taskMonitor)
		{
			return getRender(renderID, taskMonitor);
		}

		public virtual com.prirevia.mobile.model.data.Render getMetadata(int renderID)
		{
			if (VM.wouldLog(CLASS, VM.LEVEL_DEBUG))
			{
				VM.log(CLASS, VM.LEVEL_DEBUG, "get metadata " + renderID);
			}
			Entry e = find(renderID);
			if (e != null)
			{
				return e.meta;
			}
			return null;
		}
		
		public virtual int[] listRenders()
		{
			if (VM.wouldLog(CLASS, VM.LEVEL_DEBUG))
			{
				VM.log(CLASS, VM.LEVEL_DEBUG, "list renders");
			}
			// Sized from Count and enumerated under the same lock, so no add can come between.
			lock (entries.SyncRoot)
			{
				int[] ids = new int[entries.Count];
				int i = 0;
				for (System.Collections.IEnumerator it = entries.GetEnumerator(); it.MoveNext(); )
				{
					Entry e = (Entry) it.Current;
					ids[i++] = e.meta.renderID;
				}
				return ids;
			}
		}
		
		public virtual void  refresh(ITaskMonitor waitDialogUI)
		{
			if (VM.wouldLog(CLASS, VM.LEVEL_DEBUG))
			{
				VM.log(CLASS, VM.LEVEL_DEBUG, "refresh");
			}
		}

		public virtual void  setListener(Listener listener)
		{
		}
		
		/// <summary>
		/// Duplicate IDs are not rejected; find returns the first one added.
		/// </summary>
		public virtual void  addRender(Render meta, VMRender object_Renamed)
		{
			entries.Add(new Entry(meta, object_Renamed));
		}
		
		private Entry find(int renderID)
		{
			lock (entries.SyncRoot)
			{
				for (System.Collections.IEnumerator it = entries.GetEnumerator(); it.MoveNext(); )
				{
					Entry e = (Entry) it.Current;
					if (e.meta.renderID == renderID)
					{
						return e;
					}
				}
			}
			return null;
		}
		
		public virtual bool enforceLeases()
		{
			return false;
		}
	}
}
