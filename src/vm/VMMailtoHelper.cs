using System;
using System.Collections;
using com.prirevia.mobile.vm.node;

namespace com.prirevia.mobile.vm
{
    /// <summary>Collects the mailto contexts of the node selected in a scene</summary>
    ///
    public class VMMailtoHelper
    {
        /// <summary>The style flag of nodes which have a mailto context</summary>
        /// 
        private const int MAILTO_STYLE = 0x00800000;

        /// <summary>The class which defines the logger</summary>
        /// 
        private static System.Type CLASS;

        /// <summary>The associated scene</summary>
        /// 
        private VMScene scene;

        /// <summary>The mailto contexts of the selected node</summary>
        /// 
        private System.Collections.ArrayList contexts;

        /// <summary>The mailto contexts of the selected node, empty if none</summary>
        /// 
        public virtual System.Collections.ArrayList Contexts
        {
            get
            {
                return contexts;
            }
        }

        public VMMailtoHelper(VMScene scene)
        {
            this.scene = scene;
            Node selectedNode = scene.Selection.SelectedNode;
            // Starts empty so Contexts is never null when no node or no mailto style is present.
            contexts = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(10));
            if (selectedNode != null && selectedNode.checkStyle(MAILTO_STYLE))
            {
                // The list from the selected node replaces the empty one.
                contexts = selectedNode.getMailtoContext(scene);
            }
        }

        static VMMailtoHelper()
        {
            CLASS = typeof(VMMailtoHelper);
        }
    }
}
