/*
 * Browses a remote Atom feed as a tree of slash-separated paths and caches each listed directory's
 * child nodes by path. list fetches a directory's children through the service proxy and stores
 * them. Every other lookup (getAtomFeedNode, describe, connect, listAsPortalItems) reads only that
 * cache, finding a path among its parent's cached children. A path therefore resolves only after
 * its parent has been listed, starting from "/". reset empties the cache, so everything must be
 * listed again.
 */
namespace com.prirevia.mobile.client
{
	using MobileServiceProxy = com.prirevia.mobile.common.MobileServiceProxy;
	using AtomFeedNode = com.prirevia.mobile.model.data.AtomFeedNode;
	using VM = com.prirevia.mobile.vm.VM;
	
	public sealed class AtomFeedSystem:IResourceExplorer
	{
		public string HostType
		{
			get
			{
				return "Prirevia Atom Feed";
			}
			
		}
		/// <summary>
		/// Shared result returned by describe for an unknown path, so every such caller gets this
		/// same instance.
		/// </summary>
		private static readonly System.Collections.Hashtable EMPTY = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable(0));
		
		private com.prirevia.mobile.common.MobileServiceProxy service;
		
		/// <summary>
		/// Maps a listed directory path to the AtomFeedNode array of its children, as stored by
		/// list.
		/// </summary>
		private System.Collections.Hashtable cacheSourcePath = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());
		
		public AtomFeedSystem(com.prirevia.mobile.common.MobileServiceProxy service)
		{
			this.service = service;
		}

		/// <summary>
		/// Returns null for a path that has not been listed or that was cleared by reset.
		/// </summary>
		private com.prirevia.mobile.model.data.AtomFeedNode[] getCached(string path)
		{
			return (com.prirevia.mobile.model.data.AtomFeedNode[]) cacheSourcePath[path];
		}

		public bool isCached(string path)
		{
			return cacheSourcePath.ContainsKey(path);
		}

		public void  reset()
		{
			cacheSourcePath.Clear();
		}

		public System.Object connect(string path)
		{
			return getAtomFeedNode(path);
		}

		public System.Collections.Hashtable describe(string path)
		{
			AtomFeedNode node = getAtomFeedNode(path);
			if (node == null)
			{
				return EMPTY;
			}
			System.Collections.Hashtable metadata = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());
			if ((metadata is com.prirevia.mobile.common.CMLinkedHashtable))
			{
				((com.prirevia.mobile.common.CMLinkedHashtable) metadata).put("sourcepath", node.AtomFullTitle);
			}
			else
			{
				SupportClass.PutElement(metadata, "sourcepath", node.AtomFullTitle);
			}
			if ((metadata is com.prirevia.mobile.common.CMLinkedHashtable))
			{
				((com.prirevia.mobile.common.CMLinkedHashtable) metadata).put("cmpath", node.CmPath);
			}
			else
			{
				SupportClass.PutElement(metadata, "cmpath", node.CmPath);
			}
			if ((metadata is com.prirevia.mobile.common.CMLinkedHashtable))
			{
				((com.prirevia.mobile.common.CMLinkedHashtable) metadata).put("type", node.CmObjectClass);
			}
			else
			{
				SupportClass.PutElement(metadata, "type", node.CmObjectClass);
			}
			if ((metadata is com.prirevia.mobile.common.CMLinkedHashtable))
			{
				((com.prirevia.mobile.common.CMLinkedHashtable) metadata).put("label", node.AtomTitle);
			}
			else
			{
				SupportClass.PutElement(metadata, "label", node.AtomTitle);
			}
			return metadata;
		}
		
		/// <summary>
		/// Takes the last '/'-separated segment, so "feeds/news" gives "news"; when the split
		/// yields no segments the path is returned as given.
		/// </summary>
		public static string getName(string path)
		{
			string[] sp = com.prirevia.mobile.common.CMStringHelper.split(path, '/', false);
			if (sp.Length == 0)
			{
				return path;
			}
			return sp[sp.Length - 1];
		}
		
		public string getParent(string path)
		{
			return com.prirevia.mobile.common.CMPathHelper.getParent(path);
		}
		
		private string[] render(com.prirevia.mobile.model.data.AtomFeedNode[] node)
		{
			string[] items = new string[node.Length];
			for (int i = 0; i < node.Length; i++)
			{
				string title = node[i].AtomTitle;
				// Entries of Type 3 keep the bare title and all others get a trailing '/', the
				// same form getAtomFeedNode expects when matching non-type-3 paths.
				if (node[i].Type != 3)
				{
					items[i] = title + "/";
				}
				else
				{
					items[i] = title;
				}
			}
			return items;
		}
		
		public string[] listRoots()
		{
			return list("/", false);
		}

		/// <summary>
		/// A non-file path returns its cached children, or null if it was never listed. A file path
		/// returns a one-element array whose element is null when the node is not found.
		/// </summary>
		public AtomFeedNode[] listAsPortalItems(string path)
		{
			if (!com.prirevia.mobile.common.CMPathHelper.isFile(path))
			{
				return getCached(path);
			}
			return new AtomFeedNode[] { getAtomFeedNode(path) };
		}
		
		/// <summary>
		/// Searches the parent's cached children. A non-type-3 node matches when path equals its
		/// full title plus '/', and a type-3 node when path equals its full title exactly. Returns
		/// null if the parent is uncached or nothing matches.
		/// </summary>
		public com.prirevia.mobile.model.data.AtomFeedNode getAtomFeedNode(string path)
		{
			string parent = getParent(path);
			com.prirevia.mobile.model.data.AtomFeedNode[] nodes = getCached(parent);
			if (nodes == null)
				return null;
			for (int i = 0; i < nodes.Length; i++)
			{
				if (nodes[i].Type != 3)
				{
					if (path.Equals(nodes[i].AtomFullTitle + "/"))
					{
						return nodes[i];
					}
				}
				else if (path.Equals(nodes[i].AtomFullTitle))
				{
					return nodes[i];
				}
			}
			return null;
		}
		
		public string[] list(string path)
		{
			return list(path, false);
		}
		
		/// <summary>
		/// Fetches from the service when the path is uncached or refresh is true, overwriting the
		/// cached entry; otherwise it renders the cached children. A CMException from the service
		/// is rethrown as an IOException carrying its text.
		/// </summary>
		public string[] list(string path, bool refresh)
		{
			try
			{
				if (!isCached(path) || refresh)
				{
					// The root has no node of its own in the cache, so its children are fetched
					// starting from a new, empty AtomFeedNode.
					if (path.Equals("/"))
					{
						AtomFeedNode node = new AtomFeedNode();
						node = service.browseAtomFeed(node, com.prirevia.mobile.task.ITaskMonitor_Fields.NULL);
						System.Collections.ArrayList children = node.Children;
						AtomFeedNode[] items = new AtomFeedNode[children.Count];
						for (int i = 0; i < children.Count; i++)
						{
							items[i] = (AtomFeedNode) children[i];
						}
						System.Console.Out.WriteLine("putting path: " + path);
						if ((cacheSourcePath is com.prirevia.mobile.common.CMLinkedHashtable))
						{
							((com.prirevia.mobile.common.CMLinkedHashtable) cacheSourcePath).put(path, items);
						}
						else
						{
							SupportClass.PutElement(cacheSourcePath, path, items);
						}
					}
					else
					{
						// A non-root path needs its node from the parent's cached list before it
						// can be browsed.
						com.prirevia.mobile.model.data.AtomFeedNode node = getAtomFeedNode(path);
						
						// An unknown non-root path is not fetched, and is then reported as an
						// IOException below.
						if (node != null)
						{
							node = service.browseAtomFeed(node, null);
							System.Collections.ArrayList children = node.Children;
							AtomFeedNode[] items = new AtomFeedNode[children.Count];
							for (int i = 0; i < children.Count; i++)
							{
								items[i] = (AtomFeedNode) children[i];
							}
							
							System.Console.Out.WriteLine("putting path: " + path);
							if ((cacheSourcePath is com.prirevia.mobile.common.CMLinkedHashtable))
							{
								((com.prirevia.mobile.common.CMLinkedHashtable) cacheSourcePath).put(path, items);
							}
							else
							{
								SupportClass.PutElement(cacheSourcePath, path, items);
							}
						}
					}
				}
				AtomFeedNode[] cached = getCached(path);
				if (cached == null)
				{
					throw new System.IO.IOException("Path not found: " + path);
				}
				return render(cached);
			}
			catch (com.prirevia.mobile.common.CMException e)
			{
				throw new System.IO.IOException(e.ToString());
			}
		}
	}
}
