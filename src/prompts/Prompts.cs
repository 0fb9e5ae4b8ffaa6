using System;
using System.Collections;
using System.IO;

using xml = com.prirevia.mobile.xml;
using common = com.prirevia.mobile.common;

namespace com.prirevia.mobile.prompts
{
	/// <summary>
	/// A Prompts object contains a set of placeholders (Prompt objects) that need to be initialized in
	/// order to run a report, view a Prirevia dashboard, or navigate to a Prirevia report view.  This object
	/// functions similarly to an HTML form.  In an HTML form, a set of named widgets constitute the
	/// placeholders.  Similarly, some prompt items are named and need to be initialized by the client
	/// prior to report execution or other endeavour.  In addition, some prompt items are decorative, and
	/// need only be displayed to the user.  (For instance, labels or titles.)
	/// 
	/// The original intention of this class was to provide a wrapper for the placeholders used for
	/// parametrizing a report.  However, its scope has been broadened to provide the same functionality
	/// for Prirevia dashboards and Prirevia user views.  It's all part of the prompting infrastructure as far
	/// as the mobile client is concerned.  There are three facets of the prompting idiom supported by this
	/// class:
	/// 
	/// 1) The Prompts can accumulate either the parameter names and values for a report, or the report
	///     view name (a.k.a. view store ID) for a Prirevia dashboard or user view.
	///     
	/// 2) The Prompts can be rendered more or less directly as an XML document.  If they are, they conform
	///     to the requirements of the promptAnswers or promptViewAnswers parameter.
	///     
	/// 3) The Prompts can be constructed out of an XML document which conforms to the requirements of the
	///     describePrompts XSP.
	/// 
	/// Most users of this class can use (2) and (3).  (2) converts a prompt collection into a describePrompt
	/// document.  (3) makes the inverse conversion.
	/// 
	/// Users who need more flexibility or have merged Prompt-style collections (e.g. for a Prirevia user view
	/// with multiple lists -- each with their own set of parameters), will need to use mechanism (1).
	/// 
	/// There is some function overlap between this class, and the Prompt and PrireviaView classes defined
	/// elsewhere.  The division of labour should be discernable from the comments.
	/// </summary>
    public class Prompts
    {
        /// <summary>
        /// IValuable provides an abstraction for prompt values which need to be pulled from the application
		/// or the user.  This interface contains the four methods used to access and store these values.
        /// </summary>
		/// <seealso cref="setViewed()"/>
		/// <seealso cref="isViewed()"/>
		/// <seealso cref="value_Renamed()"/>
		/// <seealso cref="reportProblem(string)"/>
        public interface IValuable
        {
            object value_Renamed();
            /// <summary>
            /// Inform this IValuable object that the user has had an opportunity to see its current
            /// value.  This method mainly concerns prompt controls defined to be "automated".  This is
            /// a value of the Prompt/@auto attribute, meaning that these prompt controls should have been
            /// automatically defaulted by the XML parser, if no explicit default was defined.  If no value
            /// was defined for this prompt, a first:* option should have been chosen by the XML parser.  In that
            /// case, if the client determines that the user has had an opportunity to see it, and it is then
            /// saved off during a bookmarking operation, the implication is that the bookmark should reflect
            /// that the user has seen it, and thus will never re-prompt for it using auto==true semantics
            /// later, even if the value is erased or blank.
            /// </summary>
			/// <seealso cref="PListBox.first(System.String)"/>
            void setViewed();
            /// <summary>
            /// Determine whether the user has been informed of the default value of this prompt control.
            /// <see cref="setViewed()"/>
            /// </summary>
            bool isViewed();
            /// <summary>
            /// Interface method for reporting a problem with this IValuable prompt control.
            /// If the value is not present at the time this method is called, Status will be thrown.
            /// Otherwise, the user may have been invited to fill in the complaint, and is permitted to send
            ///  an error email report to the Prirevia server by whatever mechanism is appropriate to the client
            ///  platform.
            /// </summary>
            /// <param name="message">The message to be sent to the server.  It may be empty,
            /// if the client platform allows the user to edit the report problem email before sending,
            /// in which case, the client will probably enforce the construction of boilerplate text for
            /// the request.</param>
            void reportProblem(System.String message);
        }

        /// <summary>
        /// Return an IValuable object for a particular prompt item.  Each prompt item need not necessarily be
        /// a separate Java class.  The case in point is ListBoxes, some of which will have more complicated
        /// behavior than others.  This class makes it possible to create appropriately complex objects for
		/// IValuable interfaces.
        /// </summary>
        public interface IValuableFactory
        {
			/// <seealso cref="create(Prompt)"/>
			IValuable create(Prompt item);
        }

		// Special value to represent the absence of a value for an IValuable prompt item.
		private static readonly System.Object NIL = new System.Object();

		// Class to be used for localization.
		private static readonly System.Type CLASS = typeof(Prompts);

		/// <summary>
		/// The conversation id is set internally and read through getConversationId.
		/// </summary>
		private System.String id;
		private bool hasNextPage_Renamed_Field;

		private System.String label;

		private System.String storeId;

		private System.String tid;

		private System.String wid;

		private System.String buxStoreIDs;
		/// <summary>
		/// Prompt items are kept in arrival order, and asPromptAnswers writes answers in this
		/// order.
		/// </summary>
		private System.Collections.ArrayList pitems = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(10));
		private System.Collections.Hashtable values = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());

		/// <summary>
		/// Creates an empty prompts object.  The items will subsequently be created by an XML parser.
		/// </summary>
		public Prompts(System.String label, System.String storeId)
		{
			this.label = label;
			this.storeId = storeId;
		}

		virtual public System.String Tid
		{
			get
			{
				return tid;
			}
			set
			{
				tid = value;
			}
		}

		virtual public string Wid
		{
			get
			{
				return wid;
			}
			set
			{
				wid = value;
			}
		}

		virtual internal Prompt[] PromptItems
		{
			set
			{
				// Replaces the whole item list. Values already stored in the values table are
				// kept, and a null array throws.
				pitems = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(10));
				for (int i = 0; i < value.Length; i++)
					pitems.Add(value[i]);
			}
		}

		public virtual System.String StoreId
		{
			get
			{
				return storeId;
			}
		}

        /// <summary>
        /// Set the BUX Store IDs for Bux Answerset Views
        /// </summary>
        public virtual System.String BuxStoreIDs
        {
            get
            {
                return buxStoreIDs;
            }
            set
            {
                buxStoreIDs = value;
            }
        }


		/// <summary>
		/// The label value is the prompt title for a user view, upon which this Prompts
		/// object was built.  It is an artifact saved from the Prirevia server, allowing us
		/// to give the user context for selecting report views, primarily.
		/// </summary>
		public virtual System.String Label
		{
			get
			{
				return label;
			}
		}

		internal virtual System.String HasNextPage
		{
			set
			{
				System.Boolean tmp;
				// Only the exact, case-sensitive string "true" turns pagination on. Null or "TRUE"
				// means no next page.
				if (value == null || !value.Equals("true"))
				{
					tmp = false;
				}
				else
				{
					tmp = true;
				}

				hasNextPage_Renamed_Field = tmp;
			}
		}

		internal void  setConversationId(System.String id)
		{
			this.id = id;
		}

        /// <summary>
        /// The conversation ID
        /// </summary>
        /// <returns> the current conversation ID </returns>
		public System.String getConversationId()
		{
			return id;
		}

		/// <returns> true if pagination continues, false if all pages have been received.
		/// </returns>
		public bool hasNextPage()
		{
			return hasNextPage_Renamed_Field;
		}

        /// <summary>
		/// In the event that all of the prompt values are 'automated', i.e. the default values
		/// were assigned by the server, we should check...just in case the report is part of a
		/// dashboard and the answers we need are actually on the dashboard itself ie. the Dashboard Variables
        /// </summary>
        /// <returns>true if the prompt list is incomplete and another run needs to ensue, false if no
        /// user interaction is required in order to proceed.</returns>
		public virtual bool reprompt()
		{
			// Required-and-empty values only force a new run when at least one item is automated.
			Prompt[] plist = listPromptItems();

			bool somethingIsAuto = false;
			for (int i = 0; i < plist.Length; i++)
			{
				Prompt curpitem = (Prompt) plist[i];
				if (curpitem.Auto)
				{
					somethingIsAuto = true;
					break;
				}
			}

			if (somethingIsAuto)
			{
				for (int i = 0; i < plist.Length; i++)
				{
					Prompt curpitem = (Prompt) plist[i];
					// A prompt that was never given a value reads back as null here, so it counts
					// as empty.
					System.Object valueObject = values[curpitem.Name];

					if (curpitem.Required)
					{
						// A string of only whitespace also counts as empty.
						if (valueObject == null || valueObject == NIL || ((valueObject != null) && (valueObject is System.String) && ((System.String) valueObject).Trim().Length == 0))
						{
							return true; //if something is both required and empty, do another prompt run.
						}
					}
				}
			}

			// Independently of the automated check, any list box with no list values always forces
			// another run.
			for (int j = 0; j < pitems.Count; j++)
			{
				Prompt p = (Prompt) pitems[j];
				if (p.type() == Prompt.LIST) // list box
				{
					PListBox lb = (PListBox) p;
					if (lb.listValues().Length == 0)
					{
						return true;
					}
				}
			}

			return false; //we've done all the checking we know how to do on boring prompt input fields, so we're done.
		}

        /// <summary>
        /// Set the parameter value for a named prompt controller.
        /// </summary>
        /// <param name="pItemName">item name to choose parameter</param>
        /// <param name="value">String representing the value of the parameter.  As with describePrompt,
        /// it can be anything at all.  (But note that an empty string and a null have a different meaning.)</param>
        public void setValue(System.String pItemName, System.Object value)
        {
            // Remove the pItemName first, this way the parameters sent to the Server will be in the same order as our 
            // It is possible for a value to be updated more than once, e.g. User selects a date from the calendar, but then
            // selects a different date from the keyboard
            if (values is common.CMLinkedHashtable) 
            {
                ((common.CMLinkedHashtable)values).remove(pItemName);
            } 
            else 
            {
                values.Remove(pItemName);
            }
            // A null value is stored as the NIL marker rather than removed, so the name keeps its
            // place among the answers. asPromptAnswers turns NIL back into null.
            if (value == null) 
            {
                // Using remove will cause the prompt values to go out of sync with our expectations on the server... sometimes
                if (values is common.CMLinkedHashtable) 
                {
                    ((common.CMLinkedHashtable)values).put(pItemName, NIL);
                } 
                else 
                {
                    values[pItemName] = NIL;
                }
            } 
            else 
            {
                if (values is common.CMLinkedHashtable) 
                {
                    ((common.CMLinkedHashtable)values).put(pItemName, value);
                } 
                else 
                {
                    values[pItemName] = value;
                }
			}
		}

		/// <summary>
		/// List the unanswered prompt items.
		/// </summary>
		/// <returns> an array of the unanswered prompt items.
		///         </returns>
		public Prompt[] listPromptItems()
		{
			// Builds a new array on each call, in list order, so callers may change it without
			// touching pitems.
			Prompt[] result = new Prompt[pitems.Count];
			System.Collections.IEnumerator itor = pitems.GetEnumerator();
			int idx = 0;
			while (itor.MoveNext())
			{
				result[idx++] = (Prompt) itor.Current;
			}
			return result;
		}

		/// <param name="item">Removes a prompt item from the list of answered prompts.</param>
		public virtual void  remove(Prompt item)
		{
			// Drops both the stored value and the item. A prompt not present in either is ignored.
			if (values.ContainsKey(item.Name))
			{
                if (values is common.CMLinkedHashtable) 
                {
                    ((common.CMLinkedHashtable)values).remove(item.Name);
                } 
                else {
                    values.Remove(item.Name);
                }
            }
			if (pitems.Contains(item))
				pitems.Remove(item);
		}

		/// <returns> return a string in the form required for the promptAnswers parameter.
		///         </returns>
		internal System.String asPromptAnswers()
		{
			// Answers are concatenated in the order of pitems. An item with no stored value passes
			// null, the same as NIL.
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			//loop on pitems
			for (int i = 0; i < pitems.Count; i++)
			{
				Prompt p = (Prompt) pitems[i];
				System.Object val = values[p.Name];
				if (val == NIL)
				{
					sb.Append(p.toPromptAnswers(null));
				}
				else if (p.type() == Prompt.LIST) // list box
				{
					PListBox pLB = (PListBox) p;
                    IList sarr = pLB.listValues();
                    // A list box with no list values sends an empty array instead of whatever
                    // value was stored for it.
                    if (sarr.Count == 0)
					{
						sb.Append(p.toPromptAnswers(new object[0]));
					} else {
						sb.Append(p.toPromptAnswers(val));
					}
				}
				else
				{
					sb.Append(p.toPromptAnswers(val));
				}
			}
			return sb.ToString();
		}

        /// <summary>
        /// Create a Prompts object from a promptAnswers parameter and a describePrompts response.
        /// </summary>
        /// <param name="promptAnswers">The report parameters, if non-null, the promptAnswers XSP
		/// in effect says "don't bother parsing the describePrompts." </param>
        public static Prompts create(System.String promptAnswers, System.String describePrompts, xml.IXMLParser parser)
		{
            PromptsContentHandler contentHandler = new PromptsContentHandler();
            // describePrompts is parsed as UTF-8 before promptAnswers is examined, so the parse
            // runs even when promptAnswers is given. A null describePrompts throws in GetBytes.
            parser.parse(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(describePrompts)), contentHandler);
            Prompts result = contentHandler.Prompts;

		    if (promptAnswers != null) {
                return null;
            }
            return result;
        }

	}
}
