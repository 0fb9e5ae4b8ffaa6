/*
 * An insertion-ordered map kept in two parallel synchronized lists, where the key at position i
 * belongs with the value at position i. The inherited Hashtable storage is never filled, so every
 * override reads the lists instead. put replaces a value in place for a known key or appends a new
 * pair, and remove deletes from both lists at the same index. The enumerators, Keys and Values all
 * yield entries in insertion order.
 */
using System;
using System.Collections;

namespace com.prirevia.mobile.common {
    public class CMLinkedHashtable : Hashtable {
        /// <summary>
        /// Keys are matched with Contains and IndexOf, so each lookup is a linear scan using Equals
        /// rather than a hash lookup.
        /// </summary>
        private ArrayList keyList = ArrayList.Synchronized(new ArrayList(10));
        private ArrayList values = ArrayList.Synchronized(new ArrayList(10));

        public virtual Object FirstValue { get { return (values.Count == 0) ? null : values[0]; } }

        public virtual Object LastValue { get { return (values.Count == 0) ? null : values[values.Count - 1]; } }

        /// <summary>
        /// Reads and writes the ordered lists; the setter works like put.
        /// </summary>
        public override object this[object key] { get { int index = keyList.IndexOf(key); return index < 0 ? null : values[keyList.IndexOf(key)]; } set { put(key, value); } }

        public override int Count { get { return this.keyList.Count; } }

        /// <summary>
        /// Read-only wrappers over the live lists rather than snapshots, so later puts and removes
        /// show through them.
        /// </summary>
        public override ICollection Keys { get { return ArrayList.ReadOnly(this.keyList); } }

        public override ICollection Values { get { return ArrayList.ReadOnly(this.values); } }

        public override void Remove(object key) {
            remove(key);
        }

        /// <summary>
        /// Enumerates a copy of the entries, in insertion order.
        /// </summary>
        public override IDictionaryEnumerator GetEnumerator() {
            lock (this) {
                // Copying into an OrderedDictionary keeps insertion order, and the enumerator
                // walks this separate copy, so later changes to the map do not affect it.
                System.Collections.Specialized.OrderedDictionary entries = new System.Collections.Specialized.OrderedDictionary();
                for (int i = 0; i < this.keyList.Count; i++) {
                    entries.Add(this.keyList[i], this.values[i]);
                }
                return entries.GetEnumerator();
            }
        }

        public override void Clear() {
            this.keyList.Clear();
            this.values.Clear();
        }

        public override bool ContainsValue(object value) {
            return this.values.Contains(value);
        }

        public override bool ContainsKey(object key) {
            return this.keyList.Contains(key);
        }

        public IEnumerator elements() {
            lock (this) { // We lock in case of sync array list
                return this.values.GetEnumerator();
            }
        }

        public bool isEmpty() {
            lock (this) {
                return this.values.Count == 0;
            }
        }

        public IEnumerator keys() {
            lock (this) { // We lock in case of sync array list
                return this.keyList.GetEnumerator();
            }
        }

        public Object put(Object key, Object value) {
            lock (this) {
                if (this.keyList.Contains(key)) {
                    // Was existing key
                    int index = this.keyList.IndexOf(key);
                    // RemoveAt followed by Insert at the same index swaps the value while the key
                    // keeps its position, so updating an existing key does not move it to the end.
                    this.values.RemoveAt(index);
                    this.values.Insert(index, value);
                }
                else {
                    // Adding
                    this.keyList.Add(key);
                    this.values.Add(value);
                }
                // Returns null in both branches, whether or not a value was replaced.
                return null;
            }
        }

        public Object remove(Object key) {
            lock (this) {
                if (this.keyList.Contains(key)) {
                    int index = this.keyList.IndexOf(key);
                    this.keyList.RemoveAt(index);
                    // The index still points at the matching value because only the key list has
                    // shrunk; the value is read before its own removal so it can be returned.
                    Object ret = this.values[index];
                    this.values.RemoveAt(index);
                    return ret;
                }
                return null;
            }
        }
    }
}
