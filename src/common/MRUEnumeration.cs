/*
 * Walks a doubly linked cache entry list from the given tail back through Previous links, yielding
 * each entry's key, so keys come newest first when the tail holds the most recently used entry;
 * MoveNext stores the next key in a field that Current returns.
 */
namespace com.prirevia.mobile.common
{
    class MRUEnumeration : System.Collections.IEnumerator
    {
        object tempAuxObj;
        public virtual bool MoveNext()
        {
            bool ret = hasMoreElements();
            if (true == ret)
            {
                tempAuxObj = nextElement();
            }
            return ret;
        }

        public virtual void Reset()
        {
            tempAuxObj = null;
        }

        public virtual object Current
        {
            get
            {
                return tempAuxObj;
            }
        }

        internal CacheObject head;
        internal CacheObject current;

        internal MRUEnumeration(CacheObject tail)
            : base()
        {
            current = tail;
            head = tail;
        }

        public virtual bool hasMoreElements()
        {
            return !(current == null);
        }

        /// <summary>
        /// Reads the key and then steps to Previous; callers must check hasMoreElements first,
        /// because current becomes null once the walk passes the first entry.
        /// </summary>
        public virtual object nextElement()
        {
            object ret = current.Key;
            current = current.Previous;
            return ret;
        }
    }
}
