/*
 * Dispatches events asynchronously to weakly held listeners. postEvent hands each event to the
 * thread pool, and the pooled task walks the listener slots, skipping cleared references and the
 * event's own source. The lock guards only the slot array, so listeners run outside it and may
 * register more listeners during dispatch.
 */
namespace com.prirevia.mobile.event_Renamed
{
	using Callable = com.prirevia.mobile.task.Callable;
	using ThreadPool = com.prirevia.mobile.task.ThreadPool;
	using VM = com.prirevia.mobile.vm.VM;
	
	public class EventManager:IEventManager
	{
		public EventManager(ThreadPool tp)
		{
			this.tp = tp;
		}

		public virtual void  postEvent(IEvent event_Renamed)
		{
			// Returns at once; the listeners run later on a pool thread.
			tp.submit(new AnonymousClassCallable(event_Renamed, this));
		}

		private void  notifyListeners(IEvent event_Renamed)
		{
			int i = 0;
			while (true)
			{
				IEventListener listener = null;
				
				// Each pass re-reads l under the lock, so an array grown by addEventListener
				// during dispatch is seen.
				System.Threading.Monitor.Enter(lock_Renamed);
				try
				{
					if (i >= l.Length)
					{
						return ;
					}
					if (l[i] != null)
					{
						listener = (IEventListener) l[i].Target;
						if (listener == null)
						{
							// A collected listener's slot is cleared so addEventListener can reuse
							// it.
							l[i] = null;
						}
						else
						{
							if (listener == event_Renamed.Source)
								listener = null;
						}
					}
				}
				finally
				{
					System.Threading.Monitor.Exit(lock_Renamed);
				}
				
				if (listener != null)
				{
					try
					{
						listener.onEvent(event_Renamed);
					}
					catch (System.Exception t)
					{
						// A failing listener is logged, and the loop goes on to the next one.
						if (VM.wouldLog(CLASS, VM.ERROR))
						{
							VM.log(CLASS, VM.ERROR, t);
						}
					}
				}
				
				i++;
			}
		}

		/// <summary>
		/// Only a weak reference is kept, so the caller must hold the listener strongly or it stops
		/// receiving events. No duplicate check is made. The first empty slot is reused before the
		/// array grows by 5.
		/// </summary>
		public virtual void  addEventListener(IEventListener listener)
		{
			if (listener == null)
				return ;
			
			System.Threading.Monitor.Enter(lock_Renamed);
			try
			{
				for (int i = 0; i < l.Length; i++)
				{
					if (l[i] == null)
					{
						l[i] = new System.WeakReference(listener);
						return ;
					}
				}
				System.WeakReference[] a = new System.WeakReference[l.Length + 5];
				System.Array.Copy((System.Array) l, 0, (System.Array) a, 0, l.Length);
				a[l.Length] = new System.WeakReference(listener);
				l = a;
			}
			finally
			{
				System.Threading.Monitor.Exit(lock_Renamed);
			}
		}
		static EventManager()
		{
			CLASS = typeof(EventManager);
		}
		private static readonly System.Type CLASS;
		private ThreadPool tp;
		
		private System.WeakReference[] l = new System.WeakReference[10];
		private System.Object lock_Renamed = new System.Object();

		private class AnonymousClassCallable:Callable
		{
			public AnonymousClassCallable(IEvent event_Renamed, EventManager enclosingInstance)
			{
				InitBlock(event_Renamed, enclosingInstance);
			}
			private void  InitBlock(IEvent event_Renamed, EventManager enclosingInstance)
			{
				this.event_Renamed = event_Renamed;
				this.enclosingInstance = enclosingInstance;
			}
			public EventManager Enclosing_Instance
			{
				get
				{
					return enclosingInstance;
				}
				
			}

			public virtual object call()
			{
				Enclosing_Instance.notifyListeners(event_Renamed);
				return null;
			}
			private IEvent event_Renamed;
			private EventManager enclosingInstance;
		}
	}
}
