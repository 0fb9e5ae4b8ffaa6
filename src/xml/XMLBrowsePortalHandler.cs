/*
 * Collects portal items from a SAX-parsed response by moving through element states. The
 * constructor registers item under state 1 and four child elements under item. Starting an item
 * creates a new PortalItem, each child's end fills a field from the element text, and the item's
 * end keeps it only if it has a non-empty label and a known type. PortalItems copies the collected
 * list into an array.
 */
namespace com.prirevia.mobile.xml
{
	using com.prirevia.mobile.model.data;
	using System.Collections;
	using com.prirevia.mobile.vm;

	public class XMLBrowsePortalHandler : XMLResponseHandler
	{
		static XMLBrowsePortalHandler()
		{
			CLASS = typeof(XMLBrowsePortalHandler);
		}
		
		private static System.Type CLASS;
		public XMLBrowsePortalHandler() : base()
		{
			// Item elements are recognised only from state 1, and their fields only while inside
			// an item.
			addStateTransition("item", 1, STATE_ITEM);
			addStateTransition("label", STATE_ITEM, STATE_LABEL);
			addStateTransition("itemType", STATE_ITEM, STATE_ITEMTYPE);
			addStateTransition("cmPath", STATE_ITEM, STATE_CMPATH);
			addStateTransition("sourcePath", STATE_ITEM, STATE_SOURCEPATH);
		}
		
		private const System.Int32 STATE_ITEM = 8;
		private const System.Int32 STATE_LABEL = 9;
		private const System.Int32 STATE_ITEMTYPE = 10;
		private const System.Int32 STATE_CMPATH = 11;
		private const System.Int32 STATE_SOURCEPATH = 12;
		
		private System.Collections.ArrayList m_items = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(STATE_ITEMTYPE));
		
		private com.prirevia.mobile.model.data.PortalItem m_currentItem = null;
		
		[System.CLSCompliant(false)]
		public virtual com.prirevia.mobile.model.data.PortalItem[] PortalItems
		{
			get
			{
				// A null list gives an empty array.
				System.Int32 cnt = m_items == null?0:m_items.Count;
				com.prirevia.mobile.model.data.PortalItem[] r = new com.prirevia.mobile.model.data.PortalItem[cnt];
				for (System.Int32 i = 0; i < cnt; i++)
				{
					r[i] = (com.prirevia.mobile.model.data.PortalItem) m_items[i];
				}
				return r;
			}
			
		}
		
		[System.CLSCompliant(false)]
		public override void  onStateHandlerStartState(System.Int32 state, SaxAttributesSupport attrs)
		{
			// The base handler runs first, then a new item starts empty.
			base.onStateHandlerStartState(state, attrs);
			switch (state)
			{
				
				case STATE_ITEM: 
					m_currentItem = new com.prirevia.mobile.model.data.PortalItem();
					break;
				}
		}
		
		[System.CLSCompliant(false)]
		public override void  onStateHandlerEndState(System.Int32 state, System.String characters)
		{
			base.onStateHandlerEndState(state, characters);
			switch (state)
			{
				
				case STATE_LABEL: 
					// Child text is ignored when no item is open, such as after the item was
					// already finished.
					if (m_currentItem != null)
						m_currentItem.label = characters;
					break;
				
				case STATE_ITEMTYPE: 
					if (m_currentItem != null)
						m_currentItem.itemType = XMLHelper.crackItemType(characters);
					break;
				
				case STATE_CMPATH: 
					if (m_currentItem != null)
						m_currentItem.cmPath = characters;
					break;
				
				case STATE_SOURCEPATH: 
					if (m_currentItem != null)
						m_currentItem.sourcePath = characters;
					break;
				
				case STATE_ITEM: 
					if (m_currentItem != null)
					{
						// An item whose label is missing or empty, for example label "", is
						// dropped with a warning.
						if (m_currentItem.label == null || m_currentItem.label.Equals(""))
						{
							if (VM.wouldLog(CLASS, VM.SEVERITY_WARN))
								VM.log(CLASS, VM.SEVERITY_WARN, "skipped item without a label");
							m_currentItem = null;
						}
						else if (m_currentItem.itemType == com.prirevia.mobile.model.data.PortalItem.UNKNOWN)
						{
							if (VM.wouldLog(CLASS, VM.SEVERITY_WARN))
								VM.log(CLASS, VM.SEVERITY_WARN, "skipped unknown item type");
							m_currentItem = null;
						}

						// A kept item is appended in document order, and the current item is
						// cleared so that later child text is ignored.
						if (m_currentItem != null)
						{
							m_items.Add(m_currentItem);
							m_currentItem = null;
						}
					}
					break;
				}
		}
	}
}
