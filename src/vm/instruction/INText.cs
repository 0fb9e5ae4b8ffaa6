/*
 * Instruction 84 loads a string from the reader using p1. In exec mode 0 it adds the string as a
 * text node in the tree being built, and in mode 5 it appends it to a TextState. Null strings and
 * all other modes are ignored.
 */
using System;

using com.prirevia.mobile.vm.node;
using com.prirevia.mobile.vm.render;

namespace com.prirevia.mobile.vm.instruction
{
	/// <summary>
	/// Summary description for INText.
	/// </summary>
	public class INText : INBase
	{
		public INText() : base(84, "Text")
		{
		}

		public override void execute(State state, int p1, int p2)
		{
			String str = state.reader.onReaderLoadString(p1);
			switch (state.exec) {
				case 0:
					if (str != null) {
						BuildState buildState = (BuildState) state;
						
						buildState.pushBuildNode(new TextNode(str), false);
						Node.setStyle_AllAncestors(state.CurrentNode, 16384, false);
						buildState.popCurrentNode(0);
					}
					break;
					
				case 5:
					if (str != null)
					{
						TextState textState= (TextState) state;
						textState.appendText(str);
					}
					break;
			}
		}
	}
}
