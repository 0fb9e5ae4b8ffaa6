/*
 * Represents one node of a tree of prompt values, holding a display string, a use string, a parent
 * link and a list of children. Identity is defined by the use value together with the parent
 * chain: Equals and GetHashCode recurse up to the root and ignore the display value, children and
 * leaf flag. Siblings relies on this equality, so any child equal to this node is left out, not
 * just this instance.
 */
using System;
using System.Collections;

namespace com.prirevia.mobile.prompts {
public class TreePromptNode
	{
        virtual public string DisplayValue {
            get {
                return displayValue;
            }

        }
        virtual public string UseValue {
            get {
                return useValue;
            }

        }
        virtual public TreePromptNode Parent {
            get {
                return parent;
            }
        }
        /// <summary>Return a list of all sibling nodes. </summary>
		virtual public ArrayList Siblings
		{
			get
			{
				// A root has no parent, so it returns a new empty list rather than null.
				if (Root)
				{
					return ArrayList.Synchronized(new ArrayList(10));
				}
				ArrayList unfiltered = Parent.Children;
				ArrayList filtered = ArrayList.Synchronized(new ArrayList(10));
				for (int i = 0; i < unfiltered.Count; i++)
				{
					Object o = unfiltered[i];
					if (!(o.Equals(this)))
					{
						filtered.Add(o);
					}
				}
				return filtered;
				
			}
			
		}
        virtual public bool Root
        {
            get {
                if (parent == null) return true;
                else return false;

            }

        }
        virtual public ArrayList Children {
            get {
                return children;
            }

        }
        private TreePromptNode parent;
		private String displayValue;
		private String useValue;
		private ArrayList children = ArrayList.Synchronized(new ArrayList(10));
		/// <summary>
		/// Set only through setLeaf and independent of whether children exist, so a node can report
		/// both leaf and children.
		/// </summary>
		private bool leaf = false;
		
		public TreePromptNode(String displayValue, String useValue)
			: this(null, displayValue, useValue)
		{
		}
		
		public TreePromptNode(TreePromptNode parent, String displayValue, String useValue)
		{
			this.parent = parent;
			this.displayValue = displayValue;
			this.useValue = useValue;
		}
		
		public bool hasChildren()
		{
			return children.Count != 0;
		}
		
		public void setLeaf()
		{
			leaf = true;
		}
		
		public bool isLeaf()
		{
			return leaf;
		}
		
		/// <summary>
		/// The first parameter becomes the child's use value and keyValue becomes its display
		/// value.
		/// </summary>
		public virtual void  add(String useValue, String keyValue)
		{
			children.Add(new TreePromptNode(this, keyValue, useValue));
		}
		
		public override String ToString()
		{
			return DisplayValue;
		}
		
		public override int GetHashCode()
		{
			int prime = 31;
			int result = 1;
			// For a root with use value u the hash is 31*(31*1+0) + hash(u) = 961 + hash(u); a
			// child then folds in its parent's hash, so the whole path affects it.
			result = prime * result + ((parent == null)?0:parent.GetHashCode());
			result = prime * result + ((useValue == null)?0:useValue.GetHashCode());
			return result;
		}
		
		public override bool Equals(System.Object obj)
		{
			if (this == obj)
				return true;
			if (obj == null)
				return false;
			if (GetType() != obj.GetType())
				return false;
			TreePromptNode other = (TreePromptNode) obj;
			if (parent == null)
			{
				if (other.parent != null)
					return false;
			}
			else if (!parent.Equals(other.parent))
				return false;
			if (useValue == null)
			{
				if (other.useValue != null)
					return false;
			}
			else if (!useValue.Equals(other.useValue))
				return false;
			return true;
		}
	}
}
