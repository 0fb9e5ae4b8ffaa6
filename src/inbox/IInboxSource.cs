using com.prirevia.mobile.vm;

namespace com.prirevia.mobile.inbox
{
	using Render = com.prirevia.mobile.model.data.Render;
	using ITaskMonitor = com.prirevia.mobile.task.ITaskMonitor;

	public interface IInboxSource
	{
			string SyncMethod {get;}

			void refresh(ITaskMonitor taskMonitor);

			/// <summary>
			/// Returns IDs usable with getMetadata and getRender.
			/// </summary>
			int[] listRenders();

			Render getMetadata(int renderID);

			VMRender getRender(int renderID, ITaskMonitor taskMonitor);

			/// <summary>
			/// Fetches a single page of a render; the monitor allows the fetch to be cancelled.
			/// </summary>
			VMRender getRender(int renderID, int pageIndex, ITaskMonitor taskMonitor);

			/// <summary>
			/// sets the listener for async reloading.  Clients of the IInboxSource should call setListener(null) or else
			/// the inbox might holld on to a client after it has detached from intereseted events. 
			/// @since V2R1
			/// </summary>
			/// <param name="listener"> the listener or null </param>
			void setListener(Listener listener);

			/// <summary>
			/// Returns whether the inbox applies lease limits to its renders.
			/// </summary>
			bool enforceLeases();

		}

            /// <summary>
            /// used for asynchronous reloading.  an inbox can notify the owner (which is the inboxlist)
            /// because it doesn't keep a reference.
            /// @since V2R1
            /// </summary>
            public interface Listener
            {
                /// <summary>
                /// The flag is true when the change brought in renders that were not there before.
                /// </summary>
                void inboxChanged(bool includesNewRenders);

                /// <summary>
                /// Raised when the inbox content matches the server.
                /// </summary>
                void inboxIsAccurate();
            }

}
