/*
 * Build-pass state that gives every pushed node its code address range: pushBuildNode picks a
 * start and calls onBuildBegin, while popCurrentNode calls onBuildEnd. onBuildNextLine makes the
 * next pushed node lose style bit 2097152, and either that push or any pop clears the request.
 */
namespace com.prirevia.mobile.vm.render
{
	using Node = com.prirevia.mobile.vm.Node;
	using INBase = com.prirevia.mobile.vm.instruction.INBase;
	
	public class BuildState:State
	{
		public BuildState(IVMReader reader, int rootStartAddress):base(0, reader)
		{
			this.rootStartAddress = rootStartAddress;
			nextLineNextNode = false;
		}
		
		
		public virtual void  onBuildNextLine()
		{
			nextLineNextNode = true;
		}
		
		
		public virtual void  pushBuildNode(Node node, bool isBeginNode)
		{
			Node currentNode = CurrentNode;
			pushCurrentNode(node);
			int start;
			if (currentNode == null)
			{
				start = rootStartAddress;
			}
			else if (isBeginNode)
			{
				start = CurrentCodeRecord.address;
			}
			else
			{
				// The root starts at rootStartAddress and a begin node at the current instruction.
				// Other children start after the previous sibling's end, then skip comment records
				// up to the current instruction. For example, sibling end 10, current 14 and
				// comments at 10 and 11 give a start of 12.
				int childCount = currentNode.ChildCount;
				if (childCount == 0)
				{
					start = CurrentCodeRecord.address;
				}
				else
				{
					start = currentNode.getChild(childCount - 1).EndAddress;
				}
			      	CodeRecord codeRecord = new CodeRecord();
			      	
			      	try
                    {
                        for (; start < CurrentCodeRecord.address; start++)
                        {
                            if (!reader.onReaderLoadCode(start, codeRecord) || codeRecord.opcode != INBase.INCODE_COMMENT)
                            {
                                break;
                            }
                        }
                    }
                    catch (com.prirevia.mobile.common.CMException) { }
			}
			if (nextLineNextNode)
			{
				node.setStyle(2097152, false);
				nextLineNextNode = false;
			}
			node.onBuildBegin(currentNode, start);
		}
		
		public override void  popCurrentNode(int endAddressOffset)
		{
			Node node = CurrentNode;
			// The end is one past the current instruction plus the offset: address 20 with offset
			// 0 gives 21.
			int end = CurrentCodeRecord.address;

			node.onBuildEnd(end + endAddressOffset + 1);
			nextLineNextNode = false;
			
			base.popCurrentNode(endAddressOffset);
		}
		
		private int rootStartAddress;
		private bool nextLineNextNode;
	}
}
