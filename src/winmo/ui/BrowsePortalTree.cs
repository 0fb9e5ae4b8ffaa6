using System;
using System.Windows.Forms;

using com.prirevia.mobile.vm;

namespace com.prirevia.mobile.winmo.ui{
	/// <summary>
	/// TreeView class to display portal content in a tree view.
	/// </summary>
	public class BrowsePortalTree : TreeView{

		private static System.Type CLASS = typeof(BrowsePortalTree);
		/// <summary>
		/// Raised after every selection change, after the base TreeView handling.
		/// </summary>
		public EventHandler Selected;

		public BrowsePortalTree() {}
		
		//Handle item select
		protected override void OnAfterSelect(TreeViewEventArgs e) {
			base.OnAfterSelect (e);
			if (Selected != null) {
				Selected(this, e);
			}
		}
	}
}
