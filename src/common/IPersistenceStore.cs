/*
 * Path-based storage: make temp paths, create or open streams, test existence, list every path and
 * delete.
 */
using System.IO;

namespace com.prirevia.mobile.common
{
		public interface IPersistenceStore
		{
			string createTempPath(string prefix, string suffix, string basePath, bool overwrite);

			Stream create(string path, bool overwrite);

			Stream get_Renamed(string path);

			bool exists(string path);

			string[] findAllPaths();

			bool remove(string path);
		}
}
