/*
 * Reads a PTreePrompt element from a SAX stream into a PTree and sets it as the handler's prompt.
 * Start tags for the tree's own children switch on text capture, and the matching end tags store
 * the captured text. A useValue and displayValue pair is buffered and added to the tree when its
 * options element closes. Tags handled while CapturingOptions is set, and any other tags, go to
 * the base handler.
 */
namespace com.prirevia.mobile.prompts
{
	internal class PTreeHandler : BasePromptHandler
	{
		public const string ELEMENT = "PTreePrompt"; //$NON-NLS-1$

		internal PTreeHandler(PromptsContentHandler conversationHandler) : base(conversationHandler)
		{
		}

		private PTree tree;
		private string optionKey;
		private string optionValue;
		/// <summary>
		/// True between the start and end of a selectionsAncestry element, so that options closing
		/// inside it are added to the ancestry list instead of the normal choices.
		/// </summary>
		private bool selectionsAncestry = false;

		public override void startElement(string uri, string localName, string name, SaxAttributesSupport attributes)
		{
			if (localName.Equals(ELEMENT))
			{
				tree = new PTree();
				this.Prompt = tree;
			}
			else if (localName.Equals("treeUI") || localName.Equals("canExpand")) //$NON-NLS-1$ //$NON-NLS-2$
			{
				captureText(true);
			}
			else if (localName.Equals("selectionsAncestry")) //$NON-NLS-1$
			{
				captureText(true);
				selectionsAncestry = true;
			}
			else if (!CapturingOptions && (localName.Equals("useValue") || localName.Equals("displayValue"))) //$NON-NLS-1$ //$NON-NLS-2$
			{
				captureText(true);
			}
			else
			{
				base.startElement(uri, localName, name, attributes);
			}
		}

		public override void endElement(string uri, string localName, string qname)
		{
			if (localName.Equals(ELEMENT))
			{
				commitPrompt();
			}
			else if (localName.Equals("canExpand")) //$NON-NLS-1$
			{
				// Any captured text starting with a lowercase "t", such as "true", enables
				// expansion; all other text disables it.
				tree.CanExpand = (Text.StartsWith("t")); //$NON-NLS-1$
			}
			else if (localName.Equals("treeUI")) //$NON-NLS-1$
			{
				tree.TreeUI = Text;
			}
			else if (localName.Equals("selectionsAncestry")) //$NON-NLS-1$
			{
				selectionsAncestry = false;
			}
			else if (!CapturingOptions && localName.Equals("useValue")) //$NON-NLS-1$
			{
				optionKey = Text;
			}
			else if (!CapturingOptions && localName.Equals("displayValue")) //$NON-NLS-1$
			{
				optionValue = Text;
			}
			else if (!CapturingOptions && localName.Equals("options")) //$NON-NLS-1$
			{
				// The option is committed only when options closes, so its useValue and
				// displayValue must have closed first; if one is missing, null is passed in its
				// place.
				if (selectionsAncestry)
				{
					tree.addSelectionsAncestry(optionValue, optionKey);
				}
				else
				{
					tree.add(optionValue, optionKey);
				}
				// Cleared so a value cannot carry over into the next option.
				optionKey = null;
				optionValue = null;
			}
			else
			{
				base.endElement(uri, localName, qname);
			}
		}

	}
}
