namespace com.prirevia.mobile.common {
	/// <summary>*
	/// This class represents an entry in the cache. key and value are 
	/// as the the key-value pair in the hashtable. prev/next are the
	///  pointer to the previous and next entry of this CacheObject.
	/// They form a doubly linked list used in CMMRUCache to determine 
	/// which entry to remove if the cache is full.
	/// </summary>
	public class CacheObject 
	{
		internal virtual object Key {
			get {
				return key;
			}
			
			set {
				key = value;
			}
			
		}
		internal virtual object Value {
			get {
				return value_Renamed;
			}
			
			set {
				value_Renamed = value;
			}
			
		}
		/// <summary>
		/// Points toward the head, the older end of the list.
		/// </summary>
		internal virtual CacheObject Previous {
			get {
				return prev;
			}

            set
            {
				prev = value;
			}
		}
		
		/// <summary>
		/// Points toward the tail, the newer end of the list.
		/// </summary>
		internal virtual CacheObject Next {
			get {
				return next;
			}
			
			set {
				next = value;
			}
			
		}

        internal CacheObject(object key, object value_Renamed):base()
        {
            this.key = key;
			this.value_Renamed = value_Renamed;
		}
		private object key;
		private object value_Renamed;
		private CacheObject prev;
		private CacheObject next;
	}
}
