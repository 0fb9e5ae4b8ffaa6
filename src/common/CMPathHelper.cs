namespace com.prirevia.mobile.common
{
	/// <summary>
	/// Paths of the '/' scheme: folders end in '/', entries don't; "/" is the root.
	/// </summary>
	public class CMPathHelper
	{
		/// <summary>
		/// The folder holding the path, with its trailing '/': "/a/b" and "/a/b/" give "/a/",
		/// "/a" and "/" give "/".
		/// </summary>
		public static string getParent(string path)
		{
			if (path.Length <= 1)
				return "/";
			int i = path.LastIndexOf('/', path.Length - 2);
			return i < 0 ? "/" : path.Substring(0, i + 1);
		}

		/// <summary>
		/// The name after the last '/': "/a/b.png" gives "b.png".
		/// </summary>
		public static string getPathFname(string path)
		{
			return path.Substring(path.LastIndexOf('/') + 1);
		}

		/// <summary>
		/// The extension of the file name with its dot, e.g. ".png"; "" when it has none.
		/// </summary>
		public static string getPathExt(string path)
		{
			string fname = getPathFname(path);
			int i = fname.LastIndexOf('.');
			return i < 0 ? "" : fname.Substring(i);
		}

		public static bool isFile(string path)
		{
			return !path.EndsWith("/");
		}
	}
}
