/*
 * Keeps the client-side state of an inbox on top of an IInboxSource, which supplies render IDs and
 * metadata. That state is which renders were opened, which were deleted locally, the favourite
 * source paths, a welcome source path and the sort order. Readers get the inbox through a cached
 * View that groups and sorts the source's renders. A new source, a deletion or a new sort order
 * drops that cache and posts INBOX_INVALIDATED, and the next read rebuilds it. The source reports
 * back through inboxChanged and inboxIsAccurate once set as InboxSource, and modify adds the
 * deleted IDs to outgoing server requests.
 */
using System;
using System.Collections;
using System.IO;
using com.prirevia.mobile.common;
using com.prirevia.mobile.inbox;
using com.prirevia.mobile.request;
using com.prirevia.mobile.task;
using com.prirevia.mobile.xml;
using com.prirevia.mobile.event_Renamed;

namespace com.prirevia.mobile.vm
{
	
	public sealed class VMInbox : IVMSerializable, IEventListener, Listener, MobileServiceProxy.ServerRequestModifier
	{
		
		/// <summary>
		/// Version byte written first by onSerializableSave; onSerializableLoad accepts 0 through
		/// 2, each later version being the earlier layout with fields appended.
		/// </summary>
		private const int CURRENT_VERSION = 2;
		/// <summary>Milliseconds between two looks for a render the server is still producing.</summary>
		public const int INBOX_POLLING_TIME = 1000;
		/// <summary>
		/// Type handed to VM.wouldLog and VM.log; set in the static constructor.
		/// </summary>
		private static readonly System.Type CLASS;
		/// <summary>
		/// Render IDs the user has opened; drives FLAG_ALREADY_OPENED and the unopened counts, and
		/// is saved as a string.
		/// </summary>
		private RangeList openedRendersList = new RangeList();
		/// <summary>
		/// Renders deleted on this side only: the source still lists them, so lookups here filter
		/// them out, modify sends them to the server, and inboxIsAccurate drops IDs the source no
		/// longer lists.
		/// </summary>
		private CMIntSet deletedRenderIds = new CMIntSet(16);
		/// <summary>
		/// Order applied to the view's items; getOrderedInboxItems ignores it and always sorts
		/// newest first.
		/// </summary>
		private XML.RenderComparator sortOrder;
		
		/// <summary>
		/// Favourite source paths; an ArrayList, so the same path can be held twice and
		/// removeFavourite drops only the first copy.
		/// </summary>
		private ArrayList favourites = ArrayList.Synchronized(new ArrayList(10));
		
		private IEventManager eventManager;
		private IInboxSource inboxSource;
		/// <summary>
		/// Source path of the welcome render, or null; the Welcome setter stores empty strings as
		/// null.
		/// </summary>
		private string welcome;
		private View view;
		/// <summary>
		/// The single view instance; view refers to it from construction onward.
		/// </summary>
		private CurrentView CURRENT_VIEW;
		/// <summary>
		/// Runs first in the constructor so the inbox starts on the empty source and has its view
		/// before anything reads them.
		/// </summary>
		private void  InitBlock()
		{
			inboxSource = EmptyInbox.instance;
			CURRENT_VIEW = new CurrentView(this);
		}
		
		public IInboxSource InboxSource
		{
			get
			{
				return inboxSource;
			}
			
			set
			{
				if (value == null)
				{
					throw new System.ArgumentException("inboxSource can't be null");
				}
				inboxSource = value;
				// Registers this inbox so the source can call inboxChanged and inboxIsAccurate on
				// it.
				inboxSource.setListener(this);
				if (VM.wouldLog(CLASS, VM.DEBUG))
				{
					VM.log(CLASS, VM.DEBUG, "set new inbox source " + inboxSource);
				}
				// select(0) picks the first item of the list the view holds, building it if none
				// is cached. invalidate then records that item's render ID and drops the list, so
				// the rebuild from the new source reselects that render if the source lists it.
				// The event's true argument fills the slot where inboxChanged passes
				// includesNewRenders.
				view.select(0);
				view.invalidate();
				eventManager.postEvent(new Event(this, Events.INBOX_INVALIDATED, CMBoxedHelper.newBoolean(true)));
			}
			
		}
		
		/// <summary>Returns <em>a copy of</em> the items list, or <code>null</code>.
		/// This method's return value is unrelated to
		/// {@link #getAllRenders()}.
		/// 
		/// </summary>
		public InboxItem[] Items
		{
			get
			{
				// Hands back the array the view caches, setting the flags on its items in place;
				// it is null only if the view's build returned null.
				InboxItem[] items = view.Items;
				if (items != null)
				{
					for (int i = 0; i < items.Length; i++)
					{
						// Flags are recomputed on each read, so marking a render opened shows up
						// without a rebuild. Example: a STATUS_NEW render whose ID is in
						// openedRendersList gets HAS_METADATA, ALREADY_OPENED and IS_HOME_RENDER;
						// an item without metadata gets 0.
						int flags = 0;
						if (items[i].Metadata != null)
						{
							flags |= InboxItem.FLAG_HAS_METADATA;
							if (openedRendersList.contains(items[i].Metadata.renderID))
							{
								flags |= InboxItem.FLAG_ALREADY_OPENED;
							}
							if (items[i].Metadata.status == Model_Fields.STATUS_NEW)
							{
								flags |= InboxItem.FLAG_IS_HOME_RENDER;
							}
						}
						items[i].setFlags(flags);
					}
				}
				return items;
			}
			
		}
		
		public string Welcome
		{
			set
			{
				if (VM.wouldLog(CLASS, VM.INFO))
				{
					VM.log(CLASS, VM.INFO, "VMInbox.setWelcome: " + value);
				}
				// Null and empty both clear the welcome; the event is posted either way, even when
				// the value did not change.
				if (value == null || value.Length == 0)
				{
					this.welcome = null;
				}
				else
				{
					this.welcome = value;
				}
				eventManager.postEvent(new Event(this, IEvent_Fields.CODE_WELCOME_CHANGED, this));
			}
			
		}
		
		public int Selected
		{
			get
			{
				return view.Selected;
			}
			
			set
			{
				view.select(value);
			}
			
		}
		
		public int SelectedByID
		{
			set
			{
				// Selects the first view item whose render ID matches; with no match the selection
				// stays as it was.
				InboxItem[] items = view.Items;
				for (int i = 0; i < items.Length; i++)
				{
					if (items[i].Metadata != null && items[i].Metadata.renderID == value)
					{
						Selected = i;
						break;
					}
				}
			}
			
		}
		
		public string[] Favourites
		{
			get
			{
				// Returns a copy, so callers cannot change the list through it.
				string[] array = new string[favourites.Count];
				favourites.CopyTo(array);
				return array;
			}
			
			set
			{
				// Replaces the whole list; null or an empty array leaves it empty. The event is
				// posted even when nothing changed.
				favourites.Clear();
				if (value != null && value.Length > 0)
				{
					for (int i = 0; i < value.Length; i++)
					{
						favourites.Add(value[i]);
					}
				}
				eventManager.postEvent(new Event(this, Events.INBOX_FAVOURITES_CHANGED_MAYBE, this));
			}
			
		}
		
		public com.prirevia.mobile.model.data.Render SelectedRender
		{
			get
			{
				// Reads through Items so the flags are fresh; Selected is -1 when nothing is
				// selected, and then null is returned.
				InboxItem[] items = Items;
				int selectedItem = view.Selected;
				if (selectedItem >= 0 && selectedItem < items.Length)
				{
					return items[selectedItem].Metadata;
				}
				return null;
			}
			
		}
		
		/// <seealso cref="#getAllRenders()">
		/// </seealso>
		public int Size
		{
			get
			{
				// Counts listed IDs not in the deleted set. Example: the source lists 5, 7 and 9,
				// and 7 is deleted, giving 2. This counts every listed render, not one per store
				// as the view does.
				int[] ids = inboxSource.listRenders();
				if (ids.Length == 0)
				{
					return 0;
				}
				int count = ids.Length;
				for (int i = 0; i < ids.Length; i++)
				{
					if (deletedRenderIds.contains(ids[i]))
					{
						count--;
					}
				}
				return count;
			}
			
		}
		
		/// <summary>Returns an array of valid render IDs.  This excludes any
		/// renders that the user has deleted.
		/// 
		/// </summary>
		/// <returns> an array of render IDs, or <code>new int[0]</code>; this
		/// method never returns <code>null</code></returns>
		public int[] AllRenders
		{
			get
			{
				// Two passes: the first overwrites deleted IDs in the listed array with -1 and
				// counts the rest, the second copies the survivors in order. Example: 5, 7, 9 with
				// 7 deleted gives 5, 9. A listed ID that is itself -1 is dropped too.
				int[] ids = inboxSource.listRenders();
				int count = 0;
				int j;
				for (j = 0; j < ids.Length; j++)
				{
					if (deletedRenderIds.contains(ids[j]))
					{
						ids[j] = - 1;
					}
					else
					{
						count++;
					}
				}
				
				int[] result = new int[count];
				for (int i = 0, j2 = 0; i < ids.Length; i++)
				{
					if (ids[i] != - 1)
					{
						result[j2++] = ids[i];
					}
				}
				return result;
			}
			
		}
		
		public XML.RenderComparator SortOrder
		{
			set
			{
				// The same comparator instance means no rebuild and no event.
				if (value == sortOrder)
				{
					return ;
				}
				this.sortOrder = value;
				view.invalidate();
				eventManager.postEvent(new Event(this, Events.INBOX_INVALIDATED));
			}
			
		}
		
		
		public VMInbox(IEventManager eventManager, VMOptions options)
		{
			InitBlock();
			this.view = CURRENT_VIEW;
			// Without options the inbox sorts newest first; the eventManager null check comes
			// after this, so a missing manager throws only once the sort order is set.
			if (options != null)
			{
				this.sortOrder = options.InboxSortOrder;
			}
			else
			{
				this.sortOrder = XML.RenderComparator.DATE_DESCENDING;
			}
			if (eventManager == null)
			{
				throw new System.ArgumentException("eventManager can't be null");
			}
			this.eventManager = eventManager;
			// Registers for events so OPTIONS_CHANGED reaches onEvent and updates the sort order.
			this.eventManager.addEventListener(this);
		}
		
		public void  dispose()
		{
			// Only swaps in the empty source; the cached view and the source's listener are left
			// as they are.
			inboxSource = EmptyInbox.instance;
		}
		
		public void  removeWelcome()
		{
			if (welcome == null)
				return ;
			// The welcome is cleared only while the source still lists a render with its source
			// path; otherwise the path is kept and no event is posted.
			if (findItemFromSourcePath(welcome) == null)
				return ;
			welcome = null;
			eventManager.postEvent(new Event(this, IEvent_Fields.CODE_WELCOME_CHANGED, this));
		}
		
		public InboxItem getWelcomeItem()
		{
			if (welcome == null)
				return null;
			// Builds a fresh InboxItem on each call, with no flags set.
			return findItemFromSourcePath(welcome);
		}
		
		public void  addFavourite(string sourcePath)
		{
			if (VM.wouldLog(CLASS, VM.INFO))
			{
				VM.log(CLASS, VM.INFO, "VMInbox.addFavourite: " + sourcePath);
			}
			// Added without a duplicate check.
			favourites.Add(sourcePath);
			eventManager.postEvent(new Event(this, Events.INBOX_FAVOURITES_CHANGED_MAYBE, this));
		}
		
		public void  removeFavourite(string sourcePath)
		{
			favourites.Remove(sourcePath);
			eventManager.postEvent(new Event(this, Events.INBOX_FAVOURITES_CHANGED_MAYBE, this));
		}
		
		public void  clearFavourites()
		{
			favourites.Clear();
			eventManager.postEvent(new Event(this, Events.INBOX_FAVOURITES_CHANGED_MAYBE, this));
		}
		
		public bool isFavourite(InboxItem item)
		{
			// Reads item.Metadata directly, so the item must carry metadata.
			return favourites.Contains(item.Metadata.sourcePath);
		}
		
		public bool isFavourite(com.prirevia.mobile.model.data.Render item)
		{
			return favourites.Contains(item.sourcePath);
		}
		
		public bool isFavourite(string sourcePath)
		{
			return favourites.Contains(sourcePath);
		}
		
		public ISynchronizer Synchronizer
		{
			get
			{
				// Only sources that also implement ISynchronizer have one; otherwise null.
				if (inboxSource is ISynchronizer)
				{
					return (ISynchronizer) inboxSource;
				}
				return null;
			}
			
		}
		
		public VMRender getRenderByRenderID(int renderID, ITaskMonitor taskMonitor)
		{
			// Asks for page 0 of the render.
			return getRenderByRenderID(renderID, 0, taskMonitor);
		}
		
		public VMRender getRenderByRenderID(int renderID, int pageIndex, ITaskMonitor taskMonitor)
		{
			if (VM.wouldLog(CLASS, VM.DEBUG))
			{
				VM.log(CLASS, VM.DEBUG, "getting render ID: " + renderID + " page: " + pageIndex);
			}
			// Deleted renders give null without asking the source; otherwise the source decides,
			// with the task monitor handed on to it.
			if (deletedRenderIds.contains(renderID))
			{
				return null;
			}
			VMRender r = inboxSource.getRender(renderID, pageIndex, taskMonitor);
			if (VM.wouldLog(CLASS, VM.DEBUG))
			{
				VM.log(CLASS, VM.DEBUG, "got render");
			}
			return r;
		}
		
		public void  markAllItemsAsOpened(bool isOpen)
		{
			// Covers only the items the view shows, not every listed render. One event is posted
			// for the batch, carrying the selected item's metadata, and only when something was
			// marked and an item is selected.
			bool anyItemsMarked = false;
			InboxItem[] items = view.Items;
			for (int i = 0; i < items.Length; i++)
			{
				InboxItem item = items[i];
				if (item != null && item.Metadata != null)
				{
					int renderID = item.Metadata.renderID;
					if (isOpen)
					{
						openedRendersList.add(renderID);
					}
					else
					{
						openedRendersList.remove(renderID);
					}
					anyItemsMarked = true;
				}
			}
			if (view.Selected >= 0)
			{
				if (anyItemsMarked)
				{
					eventManager.postEvent(new Event(this, Events.INBOX_ITEM_MARKED_OPENED_MAYBE, items[view.Selected].Metadata));
				}
			}
		}
		
		public void  markRenderAsOpened(int renderID, bool isOpen)
		{
			// The render must still be listed, not deleted and have metadata; otherwise nothing
			// changes and no event is posted.
			InboxItem item = findItemFromRenderID(renderID);
			if (item != null && item.Metadata != null)
			{
				if (isOpen)
				{
					openedRendersList.add(renderID);
				}
				else
				{
					openedRendersList.remove(renderID);
				}
				eventManager.postEvent(new Event(this, Events.INBOX_ITEM_MARKED_OPENED_MAYBE, item.Metadata));
			}
		}
		
		public InboxItem findItemFromSourcePath(string sourcePath)
		{
			if (VM.wouldLog(CLASS, VM.INFO))
			{
				VM.log(CLASS, VM.INFO, "VMInbox.findItemFromSourcePath: " + sourcePath);
			}
			
			// Scans every listed render in source order, deleted ones included, and wraps the
			// first with a matching source path in a new unflagged InboxItem.
			int[] ids = inboxSource.listRenders();
			if (VM.wouldLog(CLASS, VM.INFO))
			{
				VM.log(CLASS, VM.INFO, "VMInbox.findItemFromSourcePath: length: " + ids.Length);
			}
			
			for (int i = 0; i < ids.Length; i++)
			{
				com.prirevia.mobile.model.data.Render r = inboxSource.getMetadata(ids[i]);
				if (r != null && r.sourcePath != null && r.sourcePath.Equals(sourcePath))
				{
					return new InboxItem(r);
				}
			}
			
			if (VM.wouldLog(CLASS, VM.INFO))
			{
				VM.log(CLASS, VM.INFO, "VMInbox.findItemFromSourcePath: done!");
			}
			return null;
		}
		
		public InboxItem findItemFromRenderID(int renderID)
		{
			// Deleted IDs are refused before the source is asked. The item's metadata can still be
			// null if the source has none for a listed ID.
			if (deletedRenderIds.contains(renderID))
			{
				return null;
			}
			
			int[] ids = inboxSource.listRenders();
			for (int i = 0; i < ids.Length; i++)
			{
				if (ids[i] == renderID)
				{
					return new InboxItem(inboxSource.getMetadata(ids[i]));
				}
			}
			return null;
		}
		
		public bool hasUnopenedRenders()
		{
			// Works over every listed render, not the view, so older renders of a store that the
			// view hides also count. Returns on the first hit.
			int[] ids = inboxSource.listRenders();
			for (int i = 0; i < ids.Length; i++)
			{
				if (!deletedRenderIds.contains(ids[i]) && !openedRendersList.contains(ids[i]))
				{
					return true;
				}
			}
			return false;
		}
		
		public int countUnopenedRenders()
		{
			// Same test as hasUnopenedRenders, counted. Example: listed 1, 2, 3 and 4, with 2
			// deleted and 3 opened, gives 2 (IDs 1 and 4).
			int[] ids = inboxSource.listRenders();
			int result = 0;
			for (int i = 0; i < ids.Length; i++)
			{
				if (!deletedRenderIds.contains(ids[i]) && !openedRendersList.contains(ids[i]))
				{
					result++;
				}
			}
			return result;
		}
		
		/// <summary>
		/// Search the inbox for a siutable render with matching drill parameters
		/// </summary>
		/// <param name="storeID">The store ID to match</param>
		/// <param name="params_Renamed">The normalizeParameterCollectionToString parameters string to match</param>
		/// <returns>the renderID of the first matching render, or -1 if there is no matching render</returns>
		public int findRenderByStoreIDParams(string storeID, string params_Renamed)
		{
			// Candidates come newest first, so the newest render with this store ID and parameter
			// string wins. A null storeID matches nothing and gives -1.
			InboxItem[] items = getOrderedInboxItems(null, storeID);
			for (int j = 0; j < items.Length; j++)
			{
				InboxItem item = items[j];
				com.prirevia.mobile.model.data.Render m = item.Metadata;
				if (m.storeID != null && m.drillParamsStr != null)
				{
					if (m.storeID.Equals(storeID) && m.drillParamsStr.Equals(params_Renamed))
					{
						return m.renderID;
					}
				}
			}
			return - 1;
		}
		
		/// <summary>
		/// Search the inbox for a siutable render with matching drill parameters
		/// </summary>
		/// <param name="cmpath">The cm path to match that is generate by the chrome browser or an empty string if not available</param>
		/// <param name="params_Renamed">The normalizeParameterCollectionToString parameters string to match</param>
		/// <returns>the renderID of the first matching render, or -1 if there is no matching render</returns>
		public int findRenderByCMPathParams(string cmpath, string params_Renamed)
		{
			// Same search keyed on cm path. The candidate list also holds renders lacking a source
			// path or cm path, which the null check below skips. A null cmpath gives -1.
			InboxItem[] items = getOrderedInboxItems(cmpath, null);
			for (int j = 0; j < items.Length; j++)
			{
				InboxItem item = items[j];
				com.prirevia.mobile.model.data.Render m = item.Metadata;
				if (m.cmPath != null && m.drillParamsStr != null)
				{
					if (m.cmPath.Equals(cmpath) && m.drillParamsStr.Equals(params_Renamed))
					{
						return m.renderID;
					}
				}
			}
			return - 1;
		}
		
		/// <summary>
		/// build a sorted list of renders.
		/// can restrict by cmpath or by storeID, or none.
		/// </summary>
		public InboxItem[] getOrderedInboxItems(string cmpath, string storeID)
		{
			// Deleted renders and IDs without metadata are skipped.
			int[] ids = inboxSource.listRenders();
			ArrayList renders = ArrayList.Synchronized(new ArrayList(10));
			for (int i = 0; i < ids.Length; i++)
			{
				com.prirevia.mobile.model.data.Render r = inboxSource.getMetadata(ids[i]);
				if (r != null && !deletedRenderIds.contains(r.renderID))
				{
					bool include = false;
					// A cm path is compared only on renders having both a source path and a cm
					// path. A render lacking the field being filtered on falls through to the last
					// branch and is included, so callers re-check that field themselves. With both
					// filters null, every render is kept.
					if (cmpath != null && r.sourcePath != null && r.cmPath != null)
					{
						//cannot be used as id - back is waiting for cm_path
						if (r.cmPath.Equals(cmpath))
						{
							include = true;
						}
					}
					else if (storeID != null && r.storeID != null)
					{
						if (r.storeID.Equals(storeID))
						{
							include = true;
						}
					}
					else
					{
						include = true;
					}
					if (include)
					{
						renders.Add(new InboxItem(r));
					}
				}
			}
			InboxItem[] list = new InboxItem[renders.Count];
			renders.CopyTo(list);
			// Always newest first, whatever the user's sort order; the finders rely on this to
			// return the newest match.
			Array.Sort(list, new VMInboxRenderComparator(XML.RenderComparator.DATE_DESCENDING));
			return list;
		}
		
		
		public com.prirevia.mobile.model.data.Render getRenderMetaByID(int renderID)
		{
			// Not filtered by the deleted set.
			return inboxSource.getMetadata(renderID);
		}
		
		public void  deleteRender(int renderID)
		{
			// A soft delete: the source keeps the render. The view is rebuilt and the event posted
			// only when the set takes the ID as new.
			if (deletedRenderIds.add(renderID))
			{
				view.invalidate();
				eventManager.postEvent(new Event(this, Events.INBOX_INVALIDATED));
			}
		}
		
		public void  deleteAllVersions(com.prirevia.mobile.model.data.Render r)
		{
			// getAllVersions already leaves out deleted IDs, so only live versions are passed on.
			int[] renderIds = getAllVersions(r.sourcePath);
			deleteRenders(renderIds);
		}
		
		public void  deleteAll()
		{
			// Every ID the source lists now is hidden; renders it lists later are not covered.
			int[] renderIds = inboxSource.listRenders();
			deleteRenders(renderIds);
		}
		
		public void  deleteRendersPriorToSelected(com.prirevia.mobile.model.data.Render r)
		{
			InboxItem[] items = Items;
			// Scans the view items after the selected index, which under a newest-first order are
			// the older ones, and collects those sharing r's source path. Example: with five items
			// and index 1 selected, indices 2 to 4 go into a three-slot array, and only the filled
			// part is copied out. With no selection, Selected is -1 and the scan starts at 0.
			int startIndex = Selected + 1;
			int endIndex = items.Length;
			int[] renderIds = new int[endIndex - startIndex];
			int resultIndex = 0;
			for (int i = startIndex; i < endIndex; i++)
			{
				if (items[i].Metadata != null && items[i].Metadata.sourcePath != null)
				{
					if (items[i].Metadata.sourcePath.Equals(r.sourcePath))
						renderIds[resultIndex++] = items[i].Metadata.renderID;
				}
			}
			int[] deleteRenderIds = new int[resultIndex];
			Array.Copy(renderIds, 0, deleteRenderIds, 0, resultIndex);
			deleteRenders(deleteRenderIds);
		}
		
		/// <summary>
		/// delete all the renders with the given renderIDs
		/// </summary>
		/// <param name="renderIDs">list of render IDs to delete</param>
		public void  deleteRenders(int[] renderIDs)
		{
			bool anythingDeleted = false;
			// Adds every ID and posts one event for the whole batch, only if at least one was new;
			// an empty array changes nothing.
			for (int n = 0; n < renderIDs.Length; n++)
			{
				if (deletedRenderIds.add(renderIDs[n]))
				{
					anythingDeleted = true;
				}
			}
			if (anythingDeleted)
			{
				view.invalidate();
				eventManager.postEvent(new Event(this, Events.INBOX_INVALIDATED));
			}
		}
		
		public int[] getAllVersions(string sourcePath)
		{
			// The scratch array is sized for every listed ID and then trimmed to the count found.
			// Results follow source order and exclude deleted renders.
			int[] ids = inboxSource.listRenders();
			int[] versions;
			int count = 0;
			versions = new int[ids.Length];
			for (int i = 0; i < ids.Length; i++)
			{
				com.prirevia.mobile.model.data.Render r = inboxSource.getMetadata(ids[i]);
				if (r != null && r.sourcePath != null)
				{
					if (r.sourcePath.Equals(sourcePath))
					{
						if (!deletedRenderIds.contains(r.renderID))
						{
							versions[count++] = r.renderID;
						}
					}
				}
			}
			int[] result = new int[count];
			Array.Copy(versions, 0, result, 0, count);
			return result;
		}
		
		public int findUnopened(int start)
		{
			// Works on view indexes, so the result can be handed to Selected. Negative starts
			// clamp to 0.
			InboxItem[] items = Items;
			if (start < 0)
			{
				start = 0;
			}
			for (int index = start; index < items.Length; index++)
			{
				int flags = items[index].getFlags();
				// The mask keeps both bits, and an item qualifies only when exactly HAS_METADATA
				// is set. HAS_METADATA alone passes; HAS_METADATA with ALREADY_OPENED, or 0, does
				// not.
				if ((flags & (InboxItem.FLAG_ALREADY_OPENED | InboxItem.FLAG_HAS_METADATA)) == InboxItem.FLAG_HAS_METADATA)
				{
					return index;
				}
			}
			return - 1;
		}
		
		/// <summary>
		/// Switches to the "current" view of the inbox.  This is
		/// the default view.
		/// </summary>
		public void  switchToCurrentView()
		{
			// Rebuilds and posts only when another view was active.
			if (view != CURRENT_VIEW)
			{
				view = CURRENT_VIEW;
				view.invalidate();
				eventManager.postEvent(new Event(this, Events.INBOX_INVALIDATED));
			}
		}
		
		public InboxItem getWelcomeItem(VMOptions options)
		{
			InboxItem ret = null;
			// The dashboard ID comes from the session cookie. A missing or unparsable value leaves
			// 0, which means no welcome item. Example: " 42 " trims and parses to 42.
			string sdash = options.getSessionCookieProperty(CMSessionCookie_Fields.DASHBOARD_ID);
			int ddash = 0;
			if (sdash != null)
			{
				try
				{
					ddash = int.Parse(sdash.Trim());
				}
				catch (System.Exception)
				{
				}
			}
			if (ddash != 0)
			{
				InboxItem[] items = Items;
				if (items != null)
				{
					for (int i = 0; i < items.Length; i++)
					{
						// Only items with metadata are compared; the flag is fresh because the
						// list came through Items.
						if ((items[i].getFlags() & InboxItem.FLAG_HAS_METADATA) != 0)
						{
							if (items[i].Metadata.renderID == ddash)
							{
								ret = items[i];
								break;
							}
						}
					}
				}
			}
			return ret;
		}

        public void onEvent(IEvent event_Renamed)
		{
			switch (event_Renamed.Code)
			{
				
				case Events.OPTIONS_CHANGED:  {
					// The event argument must be a VMOptions. The SortOrder setter ignores a
					// comparator that is the same instance as the current one.
					VMOptions ev = (VMOptions) event_Renamed.Argument;
					SortOrder = ev.InboxSortOrder;
					break;
				}
				
			}
		}
		
		public void  onSerializableSave(BinaryWriter out_Renamed)
		{
			if (VM.wouldLog(CLASS, VM.WARN))
			{
				VM.log(CLASS, VM.WARN, "Saving inbox - version: " + CURRENT_VERSION);
			}
			// Record layout: version byte, opened list, deleted set, favourites joined by
			// newlines, then the welcome path or an empty string for none. BinaryWriter prefixes
			// each string with its length, and readVersion0, readVersion1 and readVersion2 read
			// them back in this order.
			out_Renamed.Write((System.Byte) CURRENT_VERSION);
			out_Renamed.Write(openedRendersList.String);
			out_Renamed.Write(deletedRenderIds.ToString());
			out_Renamed.Write(CMStringHelper.join(Favourites, "\n"));
			out_Renamed.Write(welcome == null?"":welcome);
		}
		
		public void  onSerializableLoad(BinaryReader in_Renamed)
		{
			// Both run before reading and post their events first; removeWelcome keeps a welcome
			// whose render the source no longer lists. Only version 2 records carry favourites and
			// a welcome.
			clearFavourites();
			removeWelcome();
			int type = in_Renamed.ReadByte();
			if (VM.wouldLog(CLASS, VM.WARN))
			{
				VM.log(CLASS, VM.WARN, "Loading inbox - version: " + type);
			}
			switch (type)
			{
				
				case 2:
					readVersion2(in_Renamed);
					break;
				
				case 1:
					readVersion1(in_Renamed);
					break;
				
				case 0:
					readVersion0(in_Renamed);
					break;
				
				// Any other version byte is logged and becomes an IOException; by then the
				// favourites have already been cleared.
				default: 
					if (VM.wouldLog(CLASS, VM.ERROR))
					{
						VM.log(CLASS, VM.ERROR, "invalid or unsupported version: " + type);
					}
					throw new System.IO.IOException("invalid version");
				
			}
		}
		
		private void  readVersion2(BinaryReader in_Renamed)
		{
			// Reads the version 1 fields first, then the two strings version 2 appended. Setting
			// them through the properties posts the favourites and welcome events, and an empty
			// welcome string becomes null.
			readVersion1(in_Renamed);
			string favStr = in_Renamed.ReadString();
			string welcomeStr = in_Renamed.ReadString();
			if (VM.wouldLog(CLASS, VM.ERROR))
			{
				VM.log(CLASS, VM.ERROR, "VMInbox.readVersion2: setting favs: " + favStr + " welcome: " + welcomeStr);
			}
			Favourites = CMStringHelper.split(favStr, '\n', false);
			this.Welcome = welcomeStr;
		}
		
		private void  readVersion1(BinaryReader in_Renamed)
		{
			readVersion0(in_Renamed);
			// Replaces the deleted set with a new instance parsed from the record, after the
			// opened list has been read.
			this.deletedRenderIds = CMIntSet.fromString(in_Renamed.ReadString());
		}
		
		private void  readVersion0(BinaryReader in_Renamed)
		{
			try
			{
				// A malformed list surfaces as an IOException, the same failure type as an unknown
				// version.
				openedRendersList.parseString(in_Renamed.ReadString());
			}
			catch (System.FormatException fe)
			{
				if (VM.wouldLog(CLASS, VM.ERROR))
				{
					VM.log(CLASS, VM.ERROR, "invalid renders list", fe);
				}
				throw new System.IO.IOException("invalid open renders list");
			}
		}
		
		public void  modify(IServerRequest request)
		{
			// An empty set adds nothing. Otherwise the deleted IDs go out as a string under the
			// first name in PARAM_DELETED_IDS.
			if (deletedRenderIds.Count > 0)
			{
				request.setArgument(CMUrlConstants.PARAM_DELETED_IDS[0], deletedRenderIds.ToString());
			}
		}
		
		/// <summary>Called by the inbox source when loading the inbox succeeds, or
		/// when a new inbox is available in memory. 
		/// </summary>
		public void  inboxChanged(bool includesNewRenders)
		{
			// The argument tells listeners whether the new inbox brought new renders.
			view.invalidate();
			eventManager.postEvent(new Event(this, Events.INBOX_INVALIDATED, CMBoxedHelper.newBoolean(includesNewRenders)));
		}
		
		/// <summary>responds to an previously executed load() call; we should get rid
		/// of our entire pending list since it's no longer correct.
		/// </summary>
		public void  inboxIsAccurate()
		{
			if (VM.wouldLog(CLASS, VM.DEBUG))
			{
				VM.log(CLASS, VM.DEBUG, "updating deleted render IDs; current list is '" + deletedRenderIds.ToString() + "'");
			}
			int[] inboxRenders = inboxSource.listRenders();
			
			//we'll eliminate all the renders on which we want to keep
			// the result is what we need to do
			com.prirevia.mobile.common.CMIntSet tempDeletedRenderIds = new com.prirevia.mobile.common.CMIntSet(deletedRenderIds);
			// The copy starts as the full deleted set and loses every listed ID, leaving the IDs
			// to drop. Removing them from the real set while walking the copy keeps the walk's
			// indexes stable. Example: deleted 3, 8 and 12 with 8 and 15 listed leaves 3 and 12 in
			// the copy, and 8 alone in the deleted set.
			for (int i = 0; i < inboxRenders.Length; i++)
			{
				tempDeletedRenderIds.remove(inboxRenders[i]);
			}
			for (int i = 0; i < tempDeletedRenderIds.Count; i++)
			{
				if (VM.wouldLog(CLASS, VM.DEBUG))
				{
					VM.log(CLASS, VM.DEBUG, "removing render ID " + tempDeletedRenderIds.get_Renamed(i) + " from soft list b/c it's no longer present in the inbox source");
				}
				deletedRenderIds.remove(tempDeletedRenderIds.get_Renamed(i));
			}
		}
		static VMInbox()
		{
			CLASS = typeof(VMInbox);
		}
		
		/// <summary>Encapsulates a particular view of the inbox. </summary>
		private abstract class View
		{
			/// <summary>
			/// Returns the stored index without rebuilding, so right after invalidate it reads -1
			/// until something rebuilds the list.
			/// </summary>
			public int Selected
			{
				get
				{
					return selectedIndex;
				}
				
			}
			public InboxItem[] Items
			{
				get
				{
					// Builds the list on first use after an invalidate; the lock makes the build
					// and the return one step.
					lock (this)
					{
						ensureItemListIsBuilt();
						return items;
					}
				}
				
			}
			
			internal VMInbox inbox;
			private InboxItem[] items;
			/// <summary>
			/// -1 means no selection; it is set to another value only while a list exists.
			/// </summary>
			private int selectedIndex = - 1;
			
			/// <summary>
			/// Render ID to reselect after a rebuild, or -1.
			/// </summary>
			private int previouslySelectedRenderID = - 1;
			
			public View(VMInbox inbox)
			{
				this.inbox = inbox;
			}
			
			/// <summary>Selects an item in this view.  Cannot be &lt; 0 or &gt;= items.length.
			/// 
			/// </summary>
			public void  select(int i)
			{
				lock (this)
				{
					ensureItemListIsBuilt();
					// Out-of-range indexes are ignored and the old selection stays.
					if (i >= 0 && i < size())
						selectedIndex = i;
				}
			}
			
			/// <summary>Returns the length of the item list.  </summary>
			public int size()
			{
				lock (this)
				{
					ensureItemListIsBuilt();
					return items.Length;
				}
			}
			
			/// <summary>Removes the cached item list, so that the next call to getItems()
			/// or size() will rebuild it.  
			/// </summary>
			public void  invalidate()
			{
				// The selected render ID is remembered before the list is dropped, so the rebuild
				// can reselect the same render even if it lands at another index. If that render
				// is gone after the rebuild, nothing is selected and the remembered ID is kept for
				// a later rebuild. The inbox source calls this from its own threads, so it waits
				// for a rebuild under way, which would otherwise cache the list it replaces.
				lock (this)
				{
					// selectedIndex is -1 whenever the list has been dropped, so this test also
					// keeps items.Length from being read on a null list.
					if (selectedIndex >= 0 && selectedIndex < items.Length)
					{
						previouslySelectedRenderID = (items[selectedIndex]).Metadata.renderID;
					}
					this.items = null;
					this.selectedIndex = - 1;
				}
			}
			
			protected internal abstract InboxItem[] buildItemList();
			
			private void  ensureItemListIsBuilt()
			{
				// Callers hold the view's lock. A null result is logged and left null, so the next
				// read tries the build again.
				if (items == null)
				{
					items = buildItemList();
					
					if (inbox == null || items == null)
					{
						if (VM.wouldLog(CLASS, VM.ERROR))
						{
							VM.log(CLASS, VM.ERROR, "internal error; inbox is null (" + (inbox == null) + "); items is null (" + (items == null) + ")");
						}
						return ;
					}
					
					// Sorted by the inbox's current order; items whose metadata is null compare
					// equal to everything.
					if (inbox.sortOrder != null && items != null)
					{
						Array.Sort(items, new VMInboxRenderComparator(inbox.sortOrder));
					}
					// Linear search for the remembered render; on a hit its new index becomes the
					// selection.
					if (previouslySelectedRenderID != - 1)
					{
						for (int i = 0; i < items.Length; i++)
						{
							if (items[i] != null && items[i].Metadata != null && items[i].Metadata.renderID == previouslySelectedRenderID)
							{
								selectedIndex = i;
								previouslySelectedRenderID = - 1;
								break;
							}
						}
					}
				}
			}
		}
		
		private class CurrentView:View
		{
			/// <summary>
			/// Keeps one render per store ID, the newest. Renders with no metadata or store ID,
			/// deleted ones, and XDE reporting or analysis sources are skipped. The hashtable
			/// yields keys in no set order, so the view's order comes from the sort applied after
			/// the build.
			/// </summary>
			override protected internal InboxItem[] buildItemList()
			{
				Hashtable hashMap = Hashtable.Synchronized(new Hashtable());
				int[] renders = this.Enclosing_Instance.inboxSource.listRenders();
				
				for (int i = 0; i < renders.Length; i++)
				{
					com.prirevia.mobile.model.data.Render r = this.Enclosing_Instance.inboxSource.getMetadata(renders[i]);
					if (r != null && r.storeID != null)
					{
						if (!this.Enclosing_Instance.deletedRenderIds.contains(r.renderID))
						{
							// Only the source bits of sourceCode decide the exclusion.
							int source = r.sourceCode & (int)Model_Fields.SOURCE_MASK;
							if (source != Model_Fields.SOURCE_XDE_REPORTING && source != Model_Fields.SOURCE_XDE_ANALYSIS)
							{
								com.prirevia.mobile.model.data.Render listItem = (com.prirevia.mobile.model.data.Render) hashMap[r.storeID];
								// Under the newest-first comparator, a positive result means the
								// stored render sorts after r, so r is newer and replaces it.
								// Example: store A is seen first with a Monday render, then a
								// Wednesday one, and the Wednesday one is kept. When the
								// comparison gives 0 the first one seen stays.
								if (listItem == null || XML.RenderComparator.DATE_DESCENDING.Compare(listItem, r) > 0)
								{
									//if its null or the current list item ie most recent date compared to the new item
									//store in it this new render as most recent!
									if (hashMap is CMLinkedHashtable)
									{
										((CMLinkedHashtable) hashMap).put(r.storeID, r);
									}
									else
									{
										hashMap[r.storeID] = r;
									}
								}
							}
						}
					}
				}
				
				IEnumerator iter;
				// Sized from the table, which holds one entry per kept store ID.
				InboxItem[] inboxItems = new InboxItem[hashMap.Count];
				
				int count = 0;
				if (hashMap is CMLinkedHashtable)
				{
					iter = ((CMLinkedHashtable) hashMap).keys();
				}
				else
				{
					iter = hashMap.Keys.GetEnumerator();
				}
				while (iter.MoveNext())
				{
					com.prirevia.mobile.model.data.Render r = (com.prirevia.mobile.model.data.Render) hashMap[(System.String) iter.Current];
					inboxItems[count++] = new InboxItem(r);
				}
				return inboxItems;
			}
			private void  InitBlock(VMInbox enclosingInstance)
			{
				this.enclosingInstance = enclosingInstance;
			}
			/// <summary>
			/// The same instance as the base class's inbox field.
			/// </summary>
			public VMInbox Enclosing_Instance
			{
				get
				{
					return enclosingInstance;
				}
				
			}
			private VMInbox enclosingInstance;
			public CurrentView(VMInbox enclosingInstance):base(enclosingInstance)
			{
				InitBlock(enclosingInstance);
			}
		}
		
		/// <summary>
		/// reomves the need for special sorting cases.
		/// </summary>
		private class VMInboxRenderComparator : System.Collections.IComparer
		{
			virtual public System.Collections.IComparer WrappedComparator
			{
				get
				{
					return xmlRenderComparator;
				}
				
			}
			/// <summary>
			/// Comparator over Render metadata that this class applies to InboxItem pairs.
			/// </summary>
			private System.Collections.IComparer xmlRenderComparator;
			
			public VMInboxRenderComparator(System.Collections.IComparer xmlRenderComparator)
			{
				this.xmlRenderComparator = xmlRenderComparator;
			}
			
			public int Compare(System.Object lhsO, System.Object rhsO)
			{
				// Pairs that are not both InboxItems with metadata compare as 0 instead of
				// reaching the wrapped comparator with null.
				if (lhsO is InboxItem && rhsO is InboxItem)
				{
					
					InboxItem lhs = (InboxItem) lhsO;
					InboxItem rhs = (InboxItem) rhsO;
					
					if (lhs.Metadata != null && rhs.Metadata != null)
					{
						return xmlRenderComparator.Compare(lhs.Metadata, rhs.Metadata);
					}
				}
				return 0;
			}
		}
	}
}
