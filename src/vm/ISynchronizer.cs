namespace com.prirevia.mobile.vm
{
	/// <summary>
	/// Basic definition of service APIs to mediate interaction with the
	/// Synchronizer.
	/// </summary>
	public interface ISynchronizer
	{
		/// <summary>
		/// Identifies the current synchronization.
		/// </summary>
		string SyncID {get;}
		
		
		/// <summary>
		/// Holds one of the SYNCSTATE_ values from ISynchronizer_Fields.
		/// </summary>
		int SyncState {get;}

		/// <summary>
		/// request that the the synchronizer prepare to rebuild the inbox
		/// from a post-sync state.
		/// </summary>
		void rebuildInbox();
		
	}

	/// <summary>
	/// sync states
	/// @date 2003-11-05
	/// </summary>
	public struct ISynchronizer_Fields
	{
		/// <summary>
		/// Distinct values describing the synchronizer's state.
		/// </summary>
		public const int SYNCSTATE_NOT_AVAILABLE = 0;
		public const int SYNCSTATE_NOT_SYNCING = 1;
		public const int SYNCSTATE_SYNCING = 2;
	}


}
