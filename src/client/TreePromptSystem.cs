/*
 * Presents the nodes of a prompt tree as a slash-separated path hierarchy and loads each level
 * lazily, caching every child array under the path it was listed for. The root "/" is filled from
 * the tree's Roots. Any other path is resolved by finding its parent's cached array and matching
 * the last path segment against each node's DisplayValue; the service then browses that node, and
 * its children are cached under the path. So a path can be listed only after its parent has been
 * listed, and connect and describe depend on the same cache. A CMException raised while loading
 * reaches the caller as an IOException.
 */
using System;
using System.Collections;
using com.prirevia.mobile.client;
using com.prirevia.mobile.common;
using com.prirevia.mobile.prompts;

namespace com.prirevia.mobile.client
{
	public sealed class TreePromptSystem : IResourceExplorer
	{
        /// <summary>
        /// Supplies the root nodes for "/" and is passed to every browse call.
        /// </summary>
        private PTree tree;
		/// <summary>
		/// Passed unchanged to every browseTreeNodePrompt call.
		/// </summary>
		private System.String conversation;
        private MobileServiceProxy service;
		
		/// <summary>
		/// One shared instance, returned by describe whenever the path resolves to no node.
		/// </summary>
		private static readonly Hashtable EMPTY = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable(0));
						
        /// <summary>
        /// Maps a listed path to the TreePromptNode array of its children; "/" maps to the tree's
        /// roots.
        /// </summary>
        private Hashtable cacheSourcePath = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());

        public TreePromptSystem(MobileServiceProxy service, PTree tree, string conversation)
		{
			this.service = service;
            this.tree = tree;
			this.conversation = conversation;
		}

        public string HostType
        {
            get { return "Tree Prompt"; }
        }

        /// <summary>
        /// The Hashtable indexer yields null for a missing key, so a path that has not been listed
        /// gives null.
        /// </summary>
        private TreePromptNode[] getCached(string path)
        {
            return (TreePromptNode[])cacheSourcePath[path];
		}

		public bool isCached(System.String path)
		{
			return cacheSourcePath.ContainsKey(path);
		}

		/// <summary>
		/// Drops every cached level, so the next listing of any path, the root included, loads it
		/// again.
		/// </summary>
		public void  reset()
		{
            cacheSourcePath.Clear();
		}
		
		/// <summary>
		/// Returns the node found through the parent's cached children, or null.
		/// </summary>
		public object connect(System.String path)
		{
            return getTreePromptNode(path);
		}

		/// <summary>
		/// Gives a table with displayValue and useValue for the node at the path, or the shared
		/// EMPTY table when no node is found.
		/// </summary>
		public System.Collections.Hashtable describe(System.String path)
		{
            TreePromptNode pi = getTreePromptNode(path);
			if (pi == null)
				return EMPTY;

            System.Collections.Hashtable h = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());

            if (h is CMLinkedHashtable)
                ((CMLinkedHashtable)h).put("displayValue", pi.DisplayValue);
            else
                h["displayValue"] = pi.DisplayValue;

            if (h is CMLinkedHashtable)
                ((CMLinkedHashtable)h).put("useValue", pi.UseValue);
            else
                h["useValue"] = pi.UseValue;

			return h;
		}
		
		/// <summary>
		/// Returns the last chunk after splitting on '/'; if splitting yields no chunks, the path
		/// itself is returned.
		/// </summary>
		public static System.String getName(System.String path)
		{
			System.String[] chunks = CMStringHelper.split(path, '/', false);
			if (chunks.Length == 0)
				return path;
            return chunks[chunks.Length - 1];
		}

        /// <summary>
        /// Cache keys carry no trailing slash, so one is stripped from the helper's result; a
        /// result of length 1 is kept, which leaves "/" as the root key.
        /// </summary>
        public string getParent(System.String path)
        {
            string parent = CMPathHelper.getParent(path);
            if (parent.Length > 1 && parent.EndsWith("/"))
                return parent.Substring(0, parent.Length - 1);
            return parent;
        }

        private string render(TreePromptNode pi)
        {
            return  pi.DisplayValue; 
		}
        /// <summary>
        /// Null passes through as null, so listing an unknown path gives null rather than an empty
        /// array; otherwise the order of the nodes is kept.
        /// </summary>
        private string[] render(TreePromptNode[] pi)
		{
            if (pi == null)
                return null;
            string[] n = new System.String[pi.Length];
			for (int i = 0; i < pi.Length; i++)
				n[i] = render(pi[i]);
			return n;
		}

		public System.String[] listRoots()
		{
			return list("/", false);
		}

		/// <summary>
		/// Never forces a reload; a path that is already cached is served from the cache.
		/// </summary>
		public System.String[] list(System.String path)
		{
            System.Console.Out.WriteLine("listing path: " + path);
			return list(path, false);
		}
		
        /// <summary>
        /// Only reads the cache and never calls the service. It returns null when the parent has
        /// not been listed or when no child matches; if several children share a display value, the
        /// first one wins.
        /// </summary>
        public TreePromptNode getTreePromptNode(string path)
        {
            string parent = getParent(path);
            System.Console.Out.WriteLine("parent: " + parent);
            //Find item from children of parent.
            TreePromptNode[] pis = getCached(parent);
            if (pis == null)
                return null;
            // Matching is against DisplayValue, not UseValue, so paths are built from display
            // text.
            string pFName = CMPathHelper.getPathFname(path);
            for (int i = 0; i < pis.Length; i++)
            {
                if (pFName.Equals(pis[i].DisplayValue))
                    return pis[i];
            }
            return null;
        }
		
		/// <summary>
		/// Loads and caches the children of the path when they are missing or when refresh is true,
		/// then returns the cached array, which may be null.
		/// </summary>
		public TreePromptNode[] listAsNodes(System.String path, bool refresh)
		{
            try
            {
                if (!isCached(path) || refresh)
                {
                    // The root level comes straight from the tree and needs no service call.
                    if (path.Equals("/"))
                    {
                        ArrayList roots = tree.Roots;
                        TreePromptNode[] items = new TreePromptNode[roots.Count];
                        for (int i = 0; i < roots.Count; i++)
                            items[i] = (TreePromptNode)roots[i];
                        System.Console.Out.WriteLine("putting path: " + path);

                        if (cacheSourcePath is CMLinkedHashtable)
                            ((CMLinkedHashtable)cacheSourcePath).put(path, items);
                        else
                            cacheSourcePath[path] = items;
                    }
                    else
                    {
                        // For a path whose parent has not been listed, pi is null and nothing is
                        // stored; with refresh set on a path that is already cached, the old array
                        // is then returned unchanged.
                        TreePromptNode pi = getTreePromptNode(path);
                        if (pi != null)
                        {
                            // The node returned by the service carries the children that are
                            // cached under this path.
                            pi = service.browseTreeNodePrompt(tree, pi, conversation, null);

                            ArrayList children = pi.Children;
                            // Each child is cast to TreePromptNode, so an element of any other
                            // type throws InvalidCastException.
                            TreePromptNode[] items = new TreePromptNode[children.Count];

                            for (int i = 0; i < children.Count; i++)
                                items[i] = (TreePromptNode)children[i];

                            System.Console.Out.WriteLine("putting path: " + path);

                            if (cacheSourcePath is CMLinkedHashtable)
                                ((CMLinkedHashtable)cacheSourcePath).put(path, items);
                            else
                                cacheSourcePath[path] = items;
                        }
                    }
                }
                return getCached(path);
            }
            catch (CMException c)
            {
                // Only the text of the CMException is carried over into the IOException; no inner
                // exception is attached.
                throw new System.IO.IOException(c.ToString());
            }
		}
		
		/// <summary>
		/// Does the same as listAsNodes but returns display values. If the node is not found,
		/// the result is null, as listAsNodes returns.
		/// </summary>
		public System.String[] list(System.String path, bool refresh)
		{
            // The loading steps are the same as in listAsNodes, so a change to one must be made in
            // the other to keep both views of the cache consistent.
            try
            {
                if (!isCached(path) || refresh)
                {
                    if (path.Equals("/"))
                    {
                        ArrayList roots = tree.Roots;
                        TreePromptNode[] items = new TreePromptNode[roots.Count];

                        for (int i = 0; i < roots.Count; i++)
                            items[i] = (TreePromptNode)roots[i];
                        System.Console.Out.WriteLine("putting path: " + path);

                        if (cacheSourcePath is CMLinkedHashtable)
                            ((CMLinkedHashtable)cacheSourcePath).put(path, items);
                        else
                            cacheSourcePath[path] = items;
                    }
                    else
                    {
                        TreePromptNode pi = getTreePromptNode(path);
                        if (pi != null)
                        {
                            pi = service.browseTreeNodePrompt(tree, pi, conversation, null);

                            ArrayList children = pi.Children;
                            TreePromptNode[] items = new TreePromptNode[children.Count];

                            for (int i = 0; i < children.Count; i++)
                                items[i] = (TreePromptNode)children[i];

                            System.Console.Out.WriteLine("putting path: " + path);

                            if (cacheSourcePath is CMLinkedHashtable)
                                ((CMLinkedHashtable)cacheSourcePath).put(path, items);
                            else
                                cacheSourcePath[path] = items;
                        }
                    }
                }
                // Renders whatever is cached; a path that could not be resolved yields null.
                return render(getCached(path));
            }
            catch (CMException c)
            {
                throw new System.IO.IOException(c.ToString());
            }
		}
	}	
}
