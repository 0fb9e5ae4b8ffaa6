/*
 * A hash map from int keys to objects that uses separate chaining over a fixed array of 20
 * buckets, which never grows. Each key goes to bucket |key| mod 20; put updates a matching entry
 * in place or pushes a new entry at the head of the chain, and remove unlinks it. _size counts
 * entries for size(). IntEnumeration walks the buckets in index order and each chain from front to
 * back, and copy builds a new map with the same layout.
 */
namespace com.prirevia.mobile.common {

	using System;


	/// <summary> * This is a hashtable with int keys, <br />
	/// * The hashtable will have a fixed number of buckets, to save computing time
	/// </summary>
	public class IntMap {

        private class Entry {
            internal int key;
            public Object val;
            public Entry next;

            public Entry(int key, Object val, Entry next) {
                this.key = key;
                this.val = val;
                this.next = next;
            }
        }


		private Entry[] _buckets;
        private int _size = 0;

		private int BUCKETS = 20;


		public IntMap() {
			_buckets = new Entry[BUCKETS];
		}

		public virtual Object get_Renamed(int key) {
			int bucket = getBucket(key);
			for(Entry e = _buckets[bucket]; e != null; e = e.next)
				if(e.key == key)
					return e.val;
			return null;
		}
		public virtual bool contains(int key) {
			// A key stored with a null value counts as absent here, since get_Renamed returns null
			// in both cases.
			return get_Renamed(key) != null;
		}

		public virtual void put(int key, Object val) {
			int bucket = getBucket(key);
			Entry e = _buckets[bucket];
			if(e == null)
            {
				_buckets[bucket] = new Entry(key, val,null);
                _size++;
				return;
			}
			
			for(; e != null; e = e.next)
			{
				if(e.key == key)
				{
					// replace the previous value
					e.val = val;
					return;
				}
			}

			// we did not find a match, create a new one
			e = new Entry(key, val, _buckets[bucket]);
			_buckets[bucket] = e;
            _size++;
		}

		public virtual Object remove(int key) {
			int bucket = getBucket(key);
			Entry e = _buckets[bucket];
			if(e == null)
				return null;
			
			if(e.key == key)
			{
				_buckets[bucket] = e.next;
                _size--;
				return e.val;
			}
			while (true) {
				Entry prev = e;
				e = e.next;
				if(e == null)
					break;
				if(e.key == key) {
					prev.next = e.next;
                    _size--;
					return e.val;
				}
			}
			return null;
		}

		public virtual IntMap copy() {
            IntMap newMap = new IntMap();
			newMap._size = _size;
			newMap._buckets = new Entry[_buckets.Length];
			for(int i=0; i<_buckets.Length; i++) {
				if(_buckets[i] != null) {
					Entry oldEntry = _buckets[i];
					// Each chain is rebuilt node by node in the same order; the entries are new
					// objects, but the values they hold are the same references as in the source
					// map.
					Entry newEntry = new Entry(oldEntry.key, oldEntry.val, null);
					newMap._buckets[i] = newEntry;
					while (true) {
						oldEntry = oldEntry.next;
						if(oldEntry == null)
							break;
						newEntry.next = new Entry(oldEntry.key, oldEntry.val, null);
						newEntry = newEntry.next;
					}
				}
			}
			return newMap;
		}
		public virtual int size() {
			return _size;
		}

		public virtual void clear() {
			for(int i=0; i<BUCKETS; i++)
				_buckets[i] = null;
			_size = 0;
		}

		private int getBucket(int key) {
			if(key < 0)
				return (-key) % BUCKETS;
			return key % BUCKETS;
		}

		public virtual IntEnumeration keys() {
			return new IntEnumeration(this);
		}
		/// <summary>
		///* Enumerator for keys
		/// </summary>
		public class IntEnumeration {
			public IntMap Enclosing_Instance {
				get {
					return this.__enclosing;
				}
			}
			
			private void  InitBlock(IntMap enclosingInstance) {
				this.__enclosing = enclosingInstance;
			}
			private IntMap __enclosing;
			private int _bucket;
			private Entry _next;

			internal IntEnumeration(IntMap enclosingInstance) {
				InitBlock(enclosingInstance);
				// Places _next on the first entry right away, so hasMoreElements is correct before
				// the first call to nextElement.
				findNext();
			}

			public virtual bool hasMoreElements() {
				return _next != null;
			}

			public virtual int nextElement() {
				// Call only after hasMoreElements has returned true; when _next is null, reading
				// e.key throws.
				Entry e = _next;
				findNext();
				return e.key;
			}

			public virtual Object nextValue() {
				Entry e = _next;
				findNext();
				return e.val;
			}

			private void  findNext() {
				if(_next != null)
					_next = _next.next;
				if(_next == null) {
					while(_bucket < Enclosing_Instance.BUCKETS) {
						_next = Enclosing_Instance._buckets[_bucket++];
						if(_next != null)
							return;
					}
				}
			}
		}
	}
}
