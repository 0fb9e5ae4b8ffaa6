using System.Collections;

namespace com.prirevia.mobile.client
{
    /// <summary>
    /// This interface is used to browse distribution lists and pages.
    /// </summary>
    public interface IResourceExplorer
    {

        string HostType
        {
            get;
        }

        /// <summary>
        /// Paths passed to these methods are those returned by listRoots and list.
        /// </summary>
        bool isCached(string path);

        string[] listRoots();

        string[] list(string path);

        string getParent(string path);

        /// <summary>
        /// Opens the resource at the given path; the returned object type depends on the host.
        /// </summary>
        object connect(string path);

        System.Collections.Hashtable describe(string path);

    }

}
