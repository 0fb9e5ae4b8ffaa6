namespace com.prirevia.mobile.common {
	
	using System;
	using System.Collections;

	/// <summary>*
	/// This is an implementation of a Most Recently Used cache. This cache
	/// can have a given capacity. After the capacity is reached, the
	/// least recently used element will be eliminated from the cache.
	/// </summary>
	public class CMMRUCache : ICMCache 
	{
		///
		/// <summary> *
		/// Creates a MRU cache of a given size.
		/// </summary>
		/// <param name="size">size of the cache</param>
		///
		public CMMRUCache(int size):base() {
			// Zero is rejected because a full cache with size 0 would have no head for purgeEntry
			// to evict.
			if (size <= 0) {
				throw new System.ArgumentException("MRU cache must contain at least one entry");
			}
			cacheSize = size;
		}
		
		///
		/// <summary> *
		/// returns the number of elements currently in the cache
		/// </summary>
		/// <returns> the number of elements currently in the cache
		/// </returns>
		///
		public virtual int size() {
			return hashtable.Count;
		}
		
		/// * returns the capacity of this cache.
		/// <summary> *
		/// </summary>
		/// <returns> the capacity of this cache.
		/// </returns>
		///
		public virtual int capacity() {
			return cacheSize;
		}
		
		/// <summary> *
		/// NOTE: since null values are not permitted for the key or 
		/// value of the mapping, it can be safely assumed that 
		/// if this method returns null, the object did not 
		/// exist in the cache.
		/// </summary>
		/// <param name="key">the key of the object to be returned</param>
		/// <returns> the object with the given key or null
		///
		/// the object with the given key or null</returns>
		///
		public virtual object get_Renamed(object key) {
			CacheObject entry = (CacheObject) hashtable[key];
			if (entry != null) {
				return entry.Value;
			} else {
				return null;
			}
			
		}
		
		/// <summary> *
		/// Add a new key to the cache. It will overwrite the value of
		/// a key if already in the cache.
		/// </summary>
		/// <param name="key">key of the object to add</param>
		/// <param name="value">value of the object to add</param>
		///
		public virtual void put(object key, object value_Renamed) {
			
			// Updating an existing key moves it to the tail but never evicts anything.
			CacheObject entry = (CacheObject) hashtable[key];
            if (entry != null) {
				entry.Value = value_Renamed;
				touchEntry(entry);
			}
			else {
				// Reaching capacity evicts the head (least recent) before adding. For example,
				// with capacity 2 holding A and B, putting C drops A and leaves B and C.
				if (hashtable.Count == cacheSize) {
					entry = purgeEntry();
					// Reuse the entry to reduce GC impact.
					entry.Key = key;
					entry.Value = value_Renamed;
				} else {
					entry = new CacheObject(key, value_Renamed);
				}
				addEntry(entry);
				if (hashtable is CMLinkedHashtable) {
					((CMLinkedHashtable) hashtable).put(entry.Key, entry);
				} else {
					hashtable[entry.Key]= entry;
				}
			}
		}
		
		///* remove an entry from the cache
		/// <summary> *
		/// </summary>
		/// <param name="key">key of the object to remove</param>
		///
		public virtual void remove(object key) {
			CacheObject entry = (CacheObject) hashtable[key];
			if (entry != null) {
				removeEntry(entry);
				if (hashtable is CMLinkedHashtable) {
					((CMLinkedHashtable) hashtable).remove(entry.Key);
				} else {
					hashtable.Remove(entry.Key);
				}
			}
		}
		
		/// <summary> 
		/// Removes all entries of the cache.
		/// </summary>
		///
		public virtual void cleanAll() {
			// Replaces the table instead of clearing it, so enumerators over the old list keep
			// their own links.
			hashtable = System.Collections.Hashtable.Synchronized(new Hashtable());
			head = null;
			tail = null;
		}
		
		///* get an enumeration of all keys in the cache, listed in order
		/// of freshness 
		/// <summary> *
		/// </summary>
		/// <returns> an Enumeration of the objects in the cache</returns>
		///
		public virtual System.Collections.IEnumerator elements() {
			// Walks from the tail backwards, so the most recent entry comes first.
			return new MRUEnumeration(tail);
		}
		
		/// <summary> A convenience method to add an entry to the cache.</summary>
		protected internal virtual void addEntry(CacheObject entry) {
			if (head == null) {
				head = entry;
				tail = entry;
				return;
			}
			
			tail.Next=entry;
			entry.Previous = tail;
			tail = entry;
		}
		
		/// <summary> A convenience method to remove an entry from the cache.</summary>
		protected internal virtual void removeEntry(CacheObject entry) {
			// A single entry is both head and tail, so both may become null here.
			if (entry == head) {
				head = entry.Next;
			}
			if (tail == entry) {
				tail = entry.Previous;
			}
			
			CacheObject previous = entry.Previous;
			CacheObject next = entry.Next;
			
			if (previous != null) {
				previous.Next = next;
			}
			if (next != null) {
				next.Previous = previous;
			}
			// Links are cleared so the entry can be reused by put or relinked by addEntry.
			entry.Previous = null;
			entry.Next = null;
		}
		
		/// <summary> A convenience method to update an entry's status in the
		/// list.</summary>
		protected internal virtual void touchEntry(CacheObject entry) {
			// The tail is already most recent, so nothing moves.
			if (tail == entry) {
				return ;
			}
			
			// Unlinked entry from its position in the list.
			removeEntry(entry);
			
			// Add entry to the tail which is the most recently used one.
			addEntry(entry);
		}
		
		/// <summary> A convenience method to remove the least recently used
		/// entry from the cache. If subclassing this class, make sure
		/// this method is called when there is a need to remove the
		/// least recently used element from the cache.
		/// </summary>
		/// <returns> the CacheObject instance that is removed from the cache.</returns>
		protected internal virtual CacheObject purgeEntry() {
			CacheObject entryToRemove = head;
			
			removeEntry(entryToRemove);
			if (hashtable is CMLinkedHashtable) {
				((CMLinkedHashtable) hashtable).remove(entryToRemove.Key);
			} else {
				hashtable.Remove(entryToRemove.Key);
			}
			
			// The value is cleared so it is not kept alive while the entry object is reused.
			entryToRemove.Value = null;
			return entryToRemove;
		}
		
		internal Hashtable hashtable = System.Collections.Hashtable.Synchronized(new Hashtable());
		/// <summary> * the size of the cache</summary>
		internal int cacheSize;
		/// <summary> * head and tail of the list. All entries are linked from head to tail</summary>
		internal CacheObject head;
		internal CacheObject tail;
	}
}
