namespace com.prirevia.mobile.client
{
	using System;
	using com.prirevia.mobile.common;
	using com.prirevia.mobile.model.data;
	using ITaskMonitor_Fields = com.prirevia.mobile.task.ITaskMonitor_Fields;
	
	using CMPathHelper = com.prirevia.mobile.common.CMPathHelper;
	using CMStringHelper = com.prirevia.mobile.common.CMStringHelper;
	using CMLinkedHashtable = com.prirevia.mobile.common.CMLinkedHashtable;
	
	/// <summary> The object that can list and allow to browse the items in the portal.
	/// 
	/// </summary>
	public sealed class PortalSystem:IResourceExplorer
	{
		public System.String HostType
		{
			get
			{
				return "Prirevia Portal";
			}
			
		}
		
		/// <summary>
		/// Portal item is a concept that is combined from a sourcePath, cmPath and itemType
		/// and it can only be obtained through browsing the portal. This cache uses the
		/// sourcePath as the key to find the portal item.
		/// </summary>
		private System.Collections.Hashtable cacheSourcePath = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());
		
		// The list to be used for empty describe call
		private static readonly System.Collections.Hashtable EMPTY = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable(0));
		
		private MobileServiceProxy service;
		
		public PortalSystem(MobileServiceProxy service)
		{
			this.service = service;
		}
		
		/// <param name="path">
		/// </param>
		/// <returns> portal item
		/// </returns>
		private PortalItem[] getCached(System.String path)
		{
			// Returns null when the path has not been listed yet.
			return (PortalItem[]) cacheSourcePath[path];
		}
		
		public bool isCached(System.String path)
		{
			return cacheSourcePath.ContainsKey(path);
		}
		
		/// <summary> reset portal system's knowledge of resources
		/// </summary>
		public void  reset()
		{
			cacheSourcePath.Clear();
		}
		
		/// <summary> Returns the cached portal item at path
		/// </summary>
		/// <param name="path">object to look up
		/// </param>
		public System.Object connect(System.String path)
		{
			return getPortalItem(path);
		}
		
		/// <summary> Returns description of object at path (including HostType-specific data)
		/// 
		/// </summary>
		/// <param name="path">object to describe
		/// </param>
		/// <returns> the description
		/// </returns>
		public System.Collections.Hashtable describe(System.String path)
		{
			PortalItem item = getPortalItem(path);
			if (item == null)
				return EMPTY;
			
			// A synchronized Hashtable is never a CMLinkedHashtable, so the plain indexer branches
			// are the ones that run.
			System.Collections.Hashtable h = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());
			
			if (h is CMLinkedHashtable)
				((CMLinkedHashtable) h).put("sourcepath", item.sourcePath);
			else
				h["sourcepath"] = item.sourcePath;
			if (h is CMLinkedHashtable)
				((CMLinkedHashtable) h).put("cmpath", item.cmPath);
			else
				h["cmpath"] = item.cmPath;
			if (h is CMLinkedHashtable)
				((CMLinkedHashtable) h).put("type", item.itemType);
			else
				h["type"] = item.itemType;
			if (h is CMLinkedHashtable)
				((CMLinkedHashtable) h).put("label", item.label);
			else
				h["label"] = item.label;
			
			return h;
		}
		
		// Make the PortalSystem follow the rest of the Mobile Resource scheme.
		/// <param name="path">a folder or an entry
		/// </param>
		/// <returns> the entry name only
		/// </returns>
		public static System.String getName(System.String path)
		{
			// Empty segments are dropped, so a folder path with a trailing slash still yields its
			// last name.
			System.String[] items = CMStringHelper.split(path, '/', false);
			if (items.Length == 0)
				return path;
			return items[items.Length - 1];
		}
		
		/// <summary> parse the path to return the parent
		/// 
		/// </summary>
		/// <param name="path">path to get parent of
		/// </param>
		/// <returns> parent directory
		/// </returns>
		public System.String getParent(System.String path)
		{
			return CMPathHelper.getParent(path);
		}
		
		/// <param name="pi">array of portal items
		/// </param>
		/// <returns> array of names with the '/' as needed
		/// </returns>
		private System.String[] render(PortalItem[] pi)
		{
			System.String[] names = new System.String[pi.Length];
			for (int i = 0; i < pi.Length; i++)
			{
				System.String name = getName(pi[i].sourcePath);
				// item type 3 is a leaf entry and gets no trailing '/'
				if (pi[i].itemType == 3)
					names[i] = name;
				else
					names[i] = name + '/';
			}
			return names;
		}
		
		/// <summary> List the root elements
		/// 
		/// </summary>
		/// <returns> the list of root elements
		/// </returns>
		public System.String[] listRoots()
		{
			return list("/", false);
		}
		
		public PortalItem[] listAsPortalItems(System.String path)
		{
			// A file path gives a single-item array; a folder path gives the cached children or
			// null if not yet listed.
			if (CMPathHelper.isFile(path))
			{
				return new PortalItem[]{getPortalItem(path)};
			}
			else
			{
				return getCached(path);
			}
		}
		
		/// <summary> Return a portal item object from a path
		/// 
		/// </summary>
		/// <param name="path">path to get portal item for
		/// </param>
		/// <returns> portal item obtained from path
		/// </returns>
		public PortalItem getPortalItem(System.String path)
		{
			// An item is found only through its parent's cached listing, so the parent must have
			// been listed first.
			System.String parentPath = getParent(path);
			
			PortalItem[] items = getCached(parentPath);
			if (items == null)
			{
				// the parent is not in the list, so either this is the child of the root,
				// or something went wrong in the cache.
				return null;
			}
			
			for (int i = 0; i < items.Length; i++)
			{
				if (items[i].itemType != 3)
				{
					// Non-leaf paths are looked up with a trailing slash because folder source
					// paths are stored without one.
					if (path.Equals(items[i].sourcePath + '/'))
						return items[i];
				}
				else
				{
					//if its a report, we should not check against the last /
					if (path.Equals(items[i].sourcePath))
						return items[i];
				}
			}
			return null;
		}
		
		/// <summary> Lists the entries of the resource's child like entities if it has any
		/// 
		/// path/ ---> list files in path base on HostType path semantics
		/// path  ---> list the refresh status of object at path base on HostType path semantics
		/// </summary>
		/// <param name="path">List the resources under the given path
		/// </param>
		/// <exception cref="IOException">if the portal cannot be browsed
		/// </exception>
		public System.String[] list(System.String path)
		{
			return list(path, false);
		}
		
		/// <param name="path">
		/// </param>
		/// <param name="refresh">load the data from transformer
		/// </param>
		/// <returns> the list of resources
		/// </returns>
		/// <exception cref="IOException">
		/// </exception>
		public System.String[] list(System.String path, bool refresh)
		{
			try
			{
				// The server is asked only on a cache miss or an explicit refresh; otherwise the
				// cached children are rendered.
				if (!isCached(path) || refresh)
				{
					// The root is browsed with an empty path but cached under "/".
					if (path.Equals("/"))
					{
						PortalItem[] items = service.browsePortal("", ITaskMonitor_Fields.NULL);
						if (cacheSourcePath is CMLinkedHashtable)
							((CMLinkedHashtable) cacheSourcePath).put(path, items);
						else
							cacheSourcePath[path] = items;
					}
					else
					{
						if (cacheSourcePath is CMLinkedHashtable)
							((CMLinkedHashtable) cacheSourcePath).put(path, service.browsePortal(path, ITaskMonitor_Fields.NULL));
						else
							cacheSourcePath[path] = service.browsePortal(path, ITaskMonitor_Fields.NULL);
					}
				}
				return render(getCached(path));
			}
			catch (CMException e)
			{
				// Server errors reach callers as IOException, with only the text of the original
				// kept.
				throw new System.IO.IOException(e.ToString());
			}
		}
	}
}
