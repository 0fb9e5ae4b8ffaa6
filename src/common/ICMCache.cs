/*
 * Key-value cache contract reporting current size and capacity separately; elements enumerates its
 * contents.
 */
using System.Collections;

namespace com.prirevia.mobile.common
{
		public interface ICMCache
		{
				void put(object key, object value_Renamed);
				object get_Renamed(object key);
				void remove(object key);
				void cleanAll();
				IEnumerator elements();
				int size();
				int capacity();
		}
}
