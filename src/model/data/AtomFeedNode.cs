using System;
using System.Collections;
using com.prirevia.mobile.common;

namespace com.prirevia.mobile.model.data
{
	
	/// <summary>	Extends FeedNode with a FeedNode parent. </summary>
	public class AtomFeedNode
	{
		virtual public AtomFeedNode Parent
		{ 
			get
			{
				return parent;
			}
			
		}
		virtual public System.Collections.ArrayList Siblings
		{
			get
			{
				// Each call builds a new synchronized list, so changes to it never reach the
				// parent's children.
				if (Root)
				{
					// 'root' node's parent is null or itself.
					return System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(10));
				}
				else
				{
					// create array list without this node in the list
					System.Collections.ArrayList parentChildren = Parent.Children;
					System.Collections.ArrayList sync = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(10));
					for (int i = 0; i < parentChildren.Count; i++)
					{
						System.Object obj = parentChildren[i];
						// Equals is not overridden, so this node is excluded by reference identity
						// only.
						if (!obj.Equals(this))
						{
							sync.Add(obj);
						}
					}
					return sync;
				}
			}
			
		}
		virtual public bool Root
		{ 
			get
			{
				if (parent == null)
				{
					return true;
				}
				return false;
			}
			
		}
		virtual public System.Collections.ArrayList Children
		{ 
			get
			{
				return children;
			}
			
		}
		virtual public System.String AtomTitle
		{ 
			get
			{
				return atomTitle;
			}
			
			set
			{
				atomTitle = value;
			}
			
		}
		virtual public System.String AtomFullTitle
		{
			get
			{
				// The root contributes an empty string, so a child titled "Sales" gives "/Sales"
				// and its child "Q1" gives "/Sales/Q1". The root's own title never appears.
				if (parent == null)
				{
					return "";
				}
				else
				{
					return parent.AtomFullTitle + "/" + atomTitle;
				}
			}
			
		}
		virtual public System.String AtomLink
		{ 
			get
			{
				return atomLink;
			}
			
		}
		virtual public System.String CmPath
		{ 
			get
			{
				return cmPath;
			}
			
		}
		virtual public System.String CmStoreID
		{ 
			get
			{
				return cmStoreID;
			}
			
		}
		virtual public System.String CmObjectClass
		{ 
			get
			{
				return cmObjectClass;
			}
			
		}
		virtual public int Type
		{ 
			get
			{
				return type;
			}
			
			set 
			{
				type = value;
			}
			
		}
		
		private AtomFeedNode parent;
		private System.String atomID;
		private System.String atomTitle;
		private System.DateTime atomUpdated;
		private System.String atomContent;
		private System.String atomLink;
		private System.String cmPath;
		private System.String cmStoreID;
		private System.String cmObjectClass;
		private int type;

		private bool leaf;

		/// <summary>
		/// Builds a root node: no parent, title "/", cmPath "/", object class "root", and the
		/// shared static timestamp.
		/// </summary>
		public AtomFeedNode()
			: this(null, "", "/", ref tempAux, "", "", "/", "", "root")
		{
			
		}
		
		/// <summary>
		/// The field initializer runs before either constructor body, so every node starts with an
		/// empty synchronized child list.
		/// </summary>
		private System.Collections.ArrayList children = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(10));

		/// <summary>
		/// Serves use case of saving parent and children navigation paths
		/// to return the user back to level when viewing a report,
		/// analysis, or dashboard.  atomID is the cmStoreID.
		/// </summary>
		/// <param name="parent">parent node (null if root)</param>
		/// <param name="atomID">node id (i6, i7, root)</param>
		/// <param name="atomTitle">display title, '/' if root</param>
		/// <param name="atomUpdated">lastModified</param>
		/// <param name="atomContentType">undefined, type of atom representation (XML, HTML)</param>
		/// <param name="atomLink">link of the node</param>
		/// <param name="cmPath">byPath of node (/content/[folder1[/folder2[/]]])</param>
		/// <param name="cmStoreID">byID for partition (i6000)</param>
		/// <param name="cmObjectClass"></param>
		public AtomFeedNode(AtomFeedNode parent, System.String atomID, System.String atomTitle, ref System.DateTime atomUpdated, System.String atomContentType, System.String atomLink, System.String cmPath, System.String cmStoreID, System.String cmObjectClass)
		{
			this.parent = parent;
			this.atomID = atomID;
			this.atomTitle = atomTitle;
			this.atomUpdated = atomUpdated;
			this.atomContent = atomContentType;
			this.atomLink = atomLink;
			this.cmPath = cmPath;
			this.cmStoreID = cmStoreID;
			this.cmObjectClass = cmObjectClass;
			// Type is derived from the object class once here; the Type setter can replace it
			// later.
			this.type = C8Helper.crackObjectClass(cmObjectClass);
		}
		
		/// <summary>
		/// Answer true if the receiving object has child folders.
		/// </summary>
		public bool hasChildren()
		{
			return !(children.Count == 0);
		}

		/// <summary>
		/// <p>Called when this feed node is a leaf node (object).</p>
		/// <p>Wish listing object was not in same list as folders, before.</p>
		/// </summary>
		public void setLeaf()
		{
			this.leaf = true;
		}

		/// <summary>
		/// Answer true if this feed node is a terminal object.
		/// </summary>
		public bool isLeaf()
		{
			return leaf;
		}

		/// <summary>
		/// Add a child atom feed node to the receiving node when its
		/// object class does not crack to 0.
		/// </summary>
		/// <param name="atomID">dba8c106-e17b-4ac1-815a-d6a90387f5b1</param>
		/// <param name="atomTitle">Airbag Analysis</param>
		/// <param name="atomUpdated"></param>
		/// <param name="atomContentType">undefined</param>
		/// <param name="atomLink">undefined</param>
		/// <param name="cmPath">/content/folder[@name='Sample Outdoors Company']/folder[@name='Features']/report[@name='Airbag Analysis']</param>
		/// <param name="cmStoreID">i624245E4A4FC495EAD82653DE0DB0C7E</param>
		/// <param name="cmObjectClass">report</param>
		public virtual void  add(System.String atomID, System.String atomTitle, ref System.DateTime atomUpdated, System.String atomContentType, System.String atomLink, System.String cmPath, System.String cmStoreID, System.String cmObjectClass)
		{
			// Entries whose object class cracks to 0 are dropped without notice.
			if (C8Helper.crackObjectClass(cmObjectClass) != 0)
			{
				// The new child's parent is this node. atomUpdated is passed by ref, but the
				// constructor copies it into a field.
				children.Add(new AtomFeedNode(this, atomID, atomTitle, ref atomUpdated, atomContentType, atomLink, cmPath, cmStoreID, cmObjectClass));
			}
		}
		
		/// <summary>
		/// Debugging
		/// </summary>
		public override System.String ToString()
		{
			// May return null when no store ID was given.
			return CmStoreID;
		}
		
		/// <summary>
		/// Set once, when the type is initialized, and shared by every node built with the default
		/// constructor. It is passed by ref because the constructor takes a ref.
		/// </summary>
		static System.DateTime tempAux = System.DateTime.Now;
	}
}
