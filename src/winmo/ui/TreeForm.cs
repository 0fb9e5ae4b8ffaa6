/*
 * Builds a browsable tree for a tree prompt inside a ControlForm, loading each node's children
 * from the mobile service only when the node is first expanded. Each real TreeNode carries an
 * Entry in its Tag holding its load state, selection cookie and cancel monitor, and nodesTable
 * maps prompt nodes to TreeNodes so cookie callbacks through getNodeCookie and nodeChanged can
 * find them. Expanding queues a background fetch whose results are applied on the UI thread
 * through BeginInvoke, while a timer cycles progress icons over placeholder nodes listed in
 * populatingNodes. OK validates the parent form, then cancels pending fetches and stops the
 * animation.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using com.prirevia.mobile.common;
using com.prirevia.mobile.prompts;
using com.prirevia.mobile.task;
using com.prirevia.mobile.vm;
using com.prirevia.mobile.winmo.core;
using com.prirevia.mobile.winmo.Properties;

namespace com.prirevia.mobile.winmo.ui
{
	public class TreeForm : TreePromptNodeCookie.ITreeNodeHost
	{
		/// <summary>
		/// Image indexes 0 to 18 are the progress frames; the icon constants are the indexes of the
		/// four images InitAsync adds after them.
		/// </summary>
		private const int NUMBER_HOURGLASS_IMAGES = 19;
		private const int ICON_CLOSED = 19;
		private const int ICON_OPEN = 20;
		private const int ICON_REPORT = 21;
		private const int ICON_INFER_CHECKED = 22;

		private static Type CLASS = typeof(TreeForm);

		private static ImageList imageList = new ImageList();

		/// <summary>
		/// The order of these Add calls defines the image indexes the constants rely on, so
		/// reordering them changes every icon shown.
		/// </summary>
		static public void InitAsync()
		{
			imageList.ImageSize = new Size(16, 16);
			imageList.Images.Add(Resources.progress01_16);
			imageList.Images.Add(Resources.progress02_16);
			imageList.Images.Add(Resources.progress03_16);
			imageList.Images.Add(Resources.progress04_16);
			imageList.Images.Add(Resources.progress05_16);
			imageList.Images.Add(Resources.progress06_16);
			imageList.Images.Add(Resources.progress07_16);
			imageList.Images.Add(Resources.progress08_16);
			imageList.Images.Add(Resources.progress09_16);
			imageList.Images.Add(Resources.progress10_16);
			imageList.Images.Add(Resources.progress11_16);
			imageList.Images.Add(Resources.progress12_16);
			imageList.Images.Add(Resources.progress13_16);
			imageList.Images.Add(Resources.progress14_16);
			imageList.Images.Add(Resources.progress15_16);
			imageList.Images.Add(Resources.progress16_16);
			imageList.Images.Add(Resources.progress17_16);
			imageList.Images.Add(Resources.progress18_16);
			imageList.Images.Add(Resources.progress19_16);
			imageList.Images.Add(Resources.icon_tree_folder_closed);
			imageList.Images.Add(Resources.icon_tree_folder_open);
			imageList.Images.Add(Resources.inboxListOpened);
			imageList.Images.Add(Resources.icon_tree_folder_open_checked);
		}

		/// <summary>
		/// A node goes from UNPOPULATED to POPULATING on its first expand, then to POPULATED on
		/// success, or back to UNPOPULATED on failure so a later expand tries again.
		/// </summary>
		private enum NodeState { UNPOPULATED, POPULATING, POPULATED };

		private class Entry
		{
			public NodeState state;
			public TreePromptNodeCookie cookie;
			public CancellableTaskMonitor cancellableTaskMonitor;
		}

		private BrowsePortalTree tree;
		private PTree root;
		private Prompts p;
		private IResourceManager rm;
		private MobileServiceProxy mobileService;
		private Hashtable nodesTable;
		private bool isSmartPhone;
		private ControlForm parent;
		private TreeNode selectedNode;

		public virtual TreePromptNode[] SelectedNode
		{
			// With working checkboxes every checked or inferred node in the whole tree is
			// collected; otherwise the last node remembered by the Selected handler is returned,
			// or null if none was selected.
			get
			{
				if (root.MultiSelect && isSmartPhone == false)
				{
					ArrayList selectedNodes = new ArrayList();
					getSelectedNodes(selectedNodes, tree.Nodes);
					TreePromptNode[] selected = new TreePromptNode[selectedNodes.Count];
					selectedNodes.CopyTo(selected);
					return selected;
				}
				else if (selectedNode != null)
				{
					TreePromptNode[] retnode = new TreePromptNode[1];
					Entry tag = (Entry)selectedNode.Tag;
					retnode[0] = tag.cookie.Item;				
					return retnode;
				}
                return null;
			}

		}

		/// <summary>
		/// Walks the tree depth first; loading placeholders carry no Entry and are skipped, but
		/// their child collections are still visited.
		/// </summary>
		private void getSelectedNodes(ArrayList selectedNodes, TreeNodeCollection nodes)
		{
			if (nodes.Count == 0)
			{
				return;
			}

			foreach (TreeNode n in nodes)
			{
				Entry ce = (Entry)n.Tag;
				if (ce != null)
				{
					TreePromptNodeCookie cookie = ce.cookie;
					if (cookie != null && cookie.Infered || cookie.Checked)
					{
						selectedNodes.Add(cookie.Item);
					}
				}
				getSelectedNodes(selectedNodes, n.Nodes);
			}
		}

		/// <summary>
		/// Used as a set of placeholder nodes, with null values, whose icons the timer animates.
		/// </summary>
		private Hashtable populatingNodes = new Hashtable();
		/// <summary>
		/// The timer stays enabled only while placeholders are waiting to be replaced.
		/// </summary>
		private System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

		public TreeForm(ControlForm parent, Prompts prompts, MobileServiceProxy serverManager, IResourceManager rm, ThreadPool tp, PTree roots)
		{
			this.parent = parent;
			// Set up Menu
			parent.Menu = new MainMenu();
			MenuItem m = new MenuItem();
			parent.Menu.MenuItems.Add(m);
			m.Text = rm.loadString("MENU_OK");
			m.Click += new EventHandler(this.OnClickOK);

			//Set up header Text
			Label t = new Label();
			t.Text = rm.loadString("PROMPTS_SELECT_FROM_FOLLOWING");
			parent.Add(t);

			//Save stuff for later
			this.root = roots;
			this.rm = rm;
			this.p = prompts;
			this.mobileService = serverManager;
			this.nodesTable = new Hashtable();

			// Initialize Tree
			tree = new BrowsePortalTree();
			// The tree forgets its selection when the page closes and drops its window, so the
			// last node selected is kept.
			tree.Selected += new EventHandler( 
				(o, a) => { selectedNode = tree.SelectedNode; } 
			);
			
			tree.Location = new Point(0, 0);
		    tree.TabIndex = 0;
		    tree.ShowLines = true;
		    tree.ShowPlusMinus = true;
		    tree.ShowRootLines = true;
			tree.ImageList = imageList;

			if (root.MultiSelect)
			{
				// If enabling checkboxes throws, the form is treated as a smartphone and
				// SelectedNode uses the single remembered node instead of checked ones.
				try
				{
					tree.CheckBoxes = true;
				}
				catch (Exception)
                {
					isSmartPhone = true;
				}
			}

			tree.AfterExpand += new TreeViewEventHandler(this.portalTree_AfterExpand);
			tree.AfterCollapse += new TreeViewEventHandler(this.portalTree_AfterCollapse);
			tree.AfterCheck += new TreeViewEventHandler(tree_AfterCheck);

			// The tree takes the parent's height minus the header label.
			tree.Height = parent.Height - t.Height;
			parent.Add(tree);


			// Initialize timer
			timer.Interval = 300;
			// Each tick, every 300 ms, advances the progress animation by one frame.
			timer.Tick += new EventHandler(this.timer_Tick);
			timer.Enabled = false;

			// Add roots
			ArrayList tmp = root.Roots;
			for (IEnumerator it = tmp.GetEnumerator(); it.MoveNext(); )
			{
				TreePromptNode item = (TreePromptNode) it.Current;
				// Each root is added collapsed with a loading placeholder child, so it can be
				// expanded before its children are known; pre-selected roots are tinted light
				// blue.
				TreeNode node = new TreeNode(item.DisplayValue);

				Entry entry = new Entry();
				entry.cookie = new TreePromptNodeCookie(this, item, null, false);
				entry.cookie.PreSelected = root.isPreSelected(item.UseValue);

				Color orig = node.BackColor;
				node.BackColor = entry.cookie.PreSelected ? Color.LightBlue : orig;

				entry.state = NodeState.UNPOPULATED;
				node.Tag = entry;
				node.ImageIndex = ICON_CLOSED;
                node.SelectedImageIndex = ICON_CLOSED;
				node.Nodes.Add(rm.loadString("BROWSE_LOADING"));
				tree.Nodes.Add(node);
			
				// Hashtable.Add throws if the same prompt node is added twice.
				this.nodesTable.Add(item, node);
			}
		}

		private void tree_AfterCheck(object sender, TreeViewEventArgs e)
		{
			// Placeholders have no Entry, so checking them changes nothing; for real nodes the
			// cookie's check state is flipped and the tree redrawn.
			Entry entry = (Entry)e.Node.Tag;
			if (entry != null)
			{
				entry.cookie.flipCheck();
				tree.Refresh();
			}
		}

		/// <summary>
		/// If the form is closable, do so!
		/// </summary>
		private void OnClickOK(Object sender, EventArgs args)
		{
			// OnClosing here only cancels pending fetches and stops the timer, and runs only if
			// the parent form passes validation.
			if (parent.OnValidation())
			{
				OnClosing();
			}
		}

		/// <summary>
		/// Populate the given list of child nodes.
		/// </summary>
		private void populateNode(TreeNodeCollection nodes, TreePromptNode items)
		{
			// Children are set up like the roots: tinted if pre-selected, unpopulated, with a
			// loading placeholder, and registered in nodesTable.
			foreach (TreePromptNode item in items.Children)
			{
				TreeNode node = new TreeNode(item.DisplayValue);

				Entry entry = new Entry();
				entry.cookie = new TreePromptNodeCookie(this, item, null, false);
				entry.cookie.PreSelected = root.isPreSelected(item.UseValue);

				Color orig = node.BackColor;
				node.BackColor = entry.cookie.PreSelected ? Color.LightBlue : orig;

				node.Tag = entry;
				entry.state = NodeState.UNPOPULATED;
				node.ImageIndex = ICON_CLOSED;
                node.SelectedImageIndex = ICON_CLOSED;
				node.Nodes.Add(rm.loadString("BROWSE_LOADING"));
				nodes.Add(node);

				this.nodesTable.Add(item, node);
			}
		}

		/// <summary>
		/// AfterExpand event
		/// </summary>
		private void portalTree_AfterExpand(Object sender, TreeViewEventArgs e)
		{
			// Placeholders carry no Entry, so expanding them is ignored.
			Entry entry = (Entry) e.Node.Tag;
			if (entry == null)
				return;
			switch (entry.state)
			{
				case NodeState.UNPOPULATED:
					// Add the node to the list of populating nodes, reset it's container to
					// hold the loading icon
					e.Node.ImageIndex = ICON_OPEN;
					e.Node.SelectedImageIndex = ICON_OPEN;
					entry.state = NodeState.POPULATING;
					entry.cancellableTaskMonitor = new CancellableTaskMonitor();
					// The existing placeholder children are what get animated while the fetch
					// runs.
					foreach (TreeNode n in e.Node.Nodes)
					{
						populatingNodes[n] = null;
					}
					timer.Enabled = true;

					// Add a backround thread to get the real nodes for this portal entry
					System.Threading.ThreadPool.QueueUserWorkItem(
						new System.Threading.WaitCallback(
						delegate(object state)
						{
							try
							{
								// This call blocks on a pool thread; the monitor lets OnClosing
								// cancel it, and cancelled results are not applied.
								TreePromptNode items = mobileService.browseTreeNodePrompt(root, entry.cookie.Item, p.getConversationId(), entry.cancellableTaskMonitor);
								if (!entry.cancellableTaskMonitor.Cancelled)
								{
									// Runs on the UI thread: removes the placeholders from the
									// animation set, clears them and marks the node populated.
									VoidVoidDelegate goodResultsReceived = delegate()
									{
										foreach (TreeNode n in e.Node.Nodes)
										{
											populatingNodes.Remove(n);
										}
										e.Node.Nodes.Clear();
										// The timer keeps running only if other nodes are still
										// loading.
										timer.Enabled = populatingNodes.Count > 0;
										entry.state = NodeState.POPULATED;
										entry.cancellableTaskMonitor = null;

										// A node with no children gets the report icon, and a
										// pre-selected leaf becomes the tree's selection.
										if (items.Children.Count == 0)
										{
											e.Node.ImageIndex = ICON_REPORT;
											e.Node.SelectedImageIndex = ICON_REPORT;
											if (entry.cookie.PreSelected)
											{
												tree.SelectedNode = e.Node;
											}
										}
										else
										{
											populateNode(e.Node.Nodes, items);
										}
									};
									parent.BeginInvoke(goodResultsReceived);
								}
							}
							catch (Exception e1)
							{
								VM.log(CLASS, VM.ERROR, e1);
								timer.Enabled = false;
								VoidVoidDelegate badResultsReceived = delegate()
								{
									// The node returns to UNPOPULATED with the closed icon, so
									// expanding it again retries the fetch.
									entry.state = NodeState.UNPOPULATED;
									entry.cancellableTaskMonitor = null;
									e.Node.ImageIndex = ICON_CLOSED;
									e.Node.SelectedImageIndex = ICON_CLOSED;
								};
								parent.BeginInvoke(badResultsReceived);
							}
						}
					));
					break;
				// We're populating, or have already populated this node...
				// Just adjust the icon
				case NodeState.POPULATING:
				case NodeState.POPULATED:
					e.Node.ImageIndex = ICON_OPEN;
                    e.Node.SelectedImageIndex = ICON_OPEN;
					break;
			}
		}

		private delegate void VoidVoidDelegate();

		/// <summary>
		/// AfterCollapse event
		/// </summary>
		private void portalTree_AfterCollapse(Object sender, TreeViewEventArgs e)
		{
			e.Node.ImageIndex = ICON_CLOSED;
			e.Node.SelectedImageIndex = ICON_CLOSED;
		}

		/// <summary>
		/// Update the animation
		/// </summary>
		private void timer_Tick(Object sender, EventArgs e)
		{
			foreach (TreeNode node in populatingNodes.Keys)
			{
				// Frames cycle through 0 to 18: at frame 18 the next index is (18 + 1) % 19 = 0,
				// so the animation never reaches the folder icons at 19 and above.
				node.ImageIndex = (node.ImageIndex + 1) % NUMBER_HOURGLASS_IMAGES;
				node.SelectedImageIndex = node.ImageIndex;
			}
		}

		protected void OnClosing()
		{
			// Cancels the fetch of every node still registered as loading.
			foreach (TreeNode node in populatingNodes.Keys)
			{
				Entry entry = (Entry)node.Tag;
				if (entry !=null && entry.cancellableTaskMonitor != null)
				{
					entry.cancellableTaskMonitor.cancel();
				}
			}
			timer.Enabled = false;
		}

		public virtual TreePromptNodeCookie getNodeCookie(TreePromptNode node)
		{
			// Returns null for prompt nodes that were never added to this tree.
			if (nodesTable.ContainsKey(node))
			{
				TreeNode treenode = (TreeNode)nodesTable[node];
				Entry prev = (Entry)treenode.Tag;
				return prev.cookie;
			}
			return null;
		}

		public virtual void nodeChanged(TreePromptNode node)
		{
			// Picks the icon from the cookie and load state: inferred shows the checked folder,
			// not yet loaded shows closed, a loaded leaf shows the report icon, and a loaded node
			// with children shows open.
			if (nodesTable.ContainsKey(node))
			{
				TreeNode treenode = (TreeNode)nodesTable[node];
				TreePromptNodeCookie cookie = getNodeCookie(node);
				if (cookie.Infered)
				{
					treenode.SelectedImageIndex = ICON_INFER_CHECKED;
					treenode.ImageIndex = ICON_INFER_CHECKED;
				}
				else
				{
					Entry prev = (Entry)treenode.Tag;
                    if (prev.state != NodeState.POPULATED)
                    {
                        treenode.ImageIndex = ICON_CLOSED;
                        treenode.SelectedImageIndex = ICON_CLOSED;
                        return;
                    }

                    if (cookie.Item.Children.Count == 0)
                    {
                        treenode.ImageIndex = ICON_REPORT;
                        treenode.SelectedImageIndex = ICON_REPORT;
                    }
                    else
                    {
                        treenode.ImageIndex = ICON_OPEN;
                        treenode.SelectedImageIndex = ICON_OPEN;
                    }
				}
			}
		}
	}

}
