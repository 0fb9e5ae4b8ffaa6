/*
 * Holds the text a find pass searches for, lowercased once in the constructor. Matching nodes are
 * collected in a synchronized list that callers read through FoundNodes.
 */
using System;
using System.Collections;

using com.prirevia.mobile.vm.node;
using com.prirevia.mobile.vm.render;

namespace com.prirevia.mobile.vm.render
{
	public class FindState : State
	{
		private static readonly Type  CLASS = typeof(FindState);
		private String stringToFind;
		private ArrayList nodesFound;

		public virtual String StringToFind
		{
			get
			{
				return stringToFind;
			}
		}
	
		public virtual ArrayList FoundNodes
		{
			get
			{
				return nodesFound;
			}
		}

		public FindState(IVMReader reader, String stringToFind) : base(4, reader)
		{
			// The search text is stored lowercased, so comparisons are case-insensitive only if
			// the other side is lowercased too; a null string throws here.
			this.stringToFind = stringToFind.ToLower();
			nodesFound = ArrayList.Synchronized(new ArrayList(10));
		}

		public virtual void addFoundNode(Node node)
		{
			if (VM.wouldLog(CLASS,  VM.INFO))
			{
				VM.log(CLASS,  VM.INFO, "found node: " + node.ToString());
			}
			nodesFound.Add(node);
		}
	}
}
