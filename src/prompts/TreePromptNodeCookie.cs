/*
 * Keeps the tick state of one node in a prompt tree and keeps ancestors in step. A node that is
 * not checked itself but has a checked or inferred descendant is flagged inferred. The cookie
 * holds no other cookies: it asks the host for a parent's or child's cookie and reports each
 * visible change through nodeChanged. check walks up through infer, uncheck walks up by recursion,
 * and flipCheck picks between the two.
 */
using System;
using System.Collections;

namespace com.prirevia.mobile.prompts {
	public class TreePromptNodeCookie {
		private String path;
		private TreePromptNode item;
		private Exception exception;
		private ITreeNodeHost host;
		private bool checked_Renamed;
		private bool infered;
		private bool preSelected;
		public interface ITreeNodeHost {
			TreePromptNodeCookie getNodeCookie(TreePromptNode node);
			void nodeChanged(TreePromptNode node);
		}
		public virtual String Path {
			get {
				return path;
			}
		}
		public virtual TreePromptNode Item {
			get {
				return item;
			}
		}
		public virtual Exception Exception {
			get {
				return exception;
			}
			set {
				exception = value;
			}
		}
		public virtual bool Checked {
			get {
				return checked_Renamed;
			}
		}
		public virtual bool Infered {
			get {
				return infered;
			}
		}
		public virtual bool PreSelected {
			get {
				return preSelected;
			}
			set {
				this.preSelected = value;
			}
		}
		public virtual bool Placeholder {
			get {
				if (path == null) {
					return true;
				}
				return false;
			}
		}
		/// <summary>
		/// The checked flag is set without telling the host or any ancestor, so a node built as
		/// checked leaves its parents' inferred flags untouched.
		/// </summary>
		public TreePromptNodeCookie(ITreeNodeHost host, TreePromptNode item, String path, bool checked_Renamed) {
			this.item = item;
			this.path = path;
			this.host = host;
			this.checked_Renamed = checked_Renamed;
		}
		public virtual bool flipCheck() {
			if (!checked_Renamed) {
				check();
			} else {
				uncheck();
			}
			return checked_Renamed;
		}
		/// <summary>
		/// Marks this node inferred unless it is checked, then continues to the root, even past
		/// checked ancestors.
		/// </summary>
		private void infer() {
			if (!checked_Renamed) {
				infered = true;
				host.nodeChanged(item);
			}
			if (!item.Root) {
				host.getNodeCookie(item.Parent).infer();
			}
		}
		public virtual void check() {
			checked_Renamed = true;
			infered = false;
			if (item != null) {
				host.nodeChanged(item);
				if (!item.Root) {
					host.getNodeCookie(item.Parent).infer();
				}
			}
		}
		private bool hasChecked(ArrayList v) {
			for (int i = 0; i < v.Count; i++) {
				TreePromptNodeCookie cookie = host.getNodeCookie((TreePromptNode)v[i]);
				if (cookie.Checked) {
					return true;
				}
			}
			return false;
		}
		private bool hasInfered(ArrayList v) {
			for (int i = 0; i < v.Count; i++) {
				TreePromptNodeCookie cookie = host.getNodeCookie((TreePromptNode)v[i]);
				if (cookie.Infered) {
					return true;
				}
			}
			return false;
		}
		private bool hasCheckedChildren() {
			if (item == null) {
				return false;
			}
			return hasChecked(item.Children);
		}
		private bool hasInferedChildren() {
			if (item == null) {
				return false;
			}
			return hasInfered(item.Children);
		}
		public override String ToString() {
			return item.DisplayValue;
		}
		/// <summary>
		/// The parent is revisited only after this node's flags change, since its test reads them.
		/// Example: root R, child A, grandchild B checked. Unchecking B clears B; A and R then find
		/// no checked or inferred child and drop inferred.
		/// </summary>
		public virtual void uncheck() {
			if (!checked_Renamed && infered) {
				if (!hasCheckedChildren() && !hasInferedChildren()) {
					infered = false;
				}
			} else {
				checked_Renamed = false;
				if (hasCheckedChildren() || hasInferedChildren()) {
					infered = true;
				}
			}
			host.nodeChanged(item);
			if (item != null && !item.Root) {
				TreePromptNodeCookie parent = host.getNodeCookie(item.Parent);
				if (!parent.Checked) {
					parent.uncheck();
				}
			}
		}
	}
}
