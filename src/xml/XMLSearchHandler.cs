using System;
using System.Collections;
using System.Windows.Forms;

using com.prirevia.mobile.common;
using com.prirevia.mobile.model.data;




namespace com.prirevia.mobile.xml
{
	/// <summary>
	/// Handles the response containing search results. Specifically, this handles
	/// the SAX events that occur when parsing the XML document.
	/// </summary>
	public class XMLSearchHandler : XMLResponseHandler
	{
		/// <summary>
		/// Holds finished reports in document order, wrapped as synchronized.
		/// </summary>
		ArrayList m_reports;
		/// <summary>
		/// The current report that is being parsed that will ultimately be added to
		/// the m_reports list.
		/// </summary>
		Report m_currentReport;
		
		/// <summary>
		/// Get the full list of reports from the response.
		/// </summary>
		public virtual Report[] ReportList
		{
			get
			{
				// copy the array list over into an array
				int len = m_reports == null ? 0 : m_reports.Count;
				// Returns a fresh array on every call, empty when nothing has been parsed yet, so
				// callers never receive null.
				Report[] reportList = new Report[len];
				for(int i = 0; i < len; i++)
				{
					reportList[i] = (Report)m_reports[i];
				}
				
				return reportList;
			}
		}

		/// <summary>
		/// Default constructor sets up the parsing state machine and
		/// also gets the underlying report list ready for usage.
		/// </summary>
		public XMLSearchHandler() : base()
		{			
			// The state 1 parent makes count and report valid only directly under the state base
			// handler assigns 1; label and path tags are recognised only inside a report.
			addStateTransition("count", 1, STATE_COUNT);
			addStateTransition("report", 1, STATE_REPORT);
			addStateTransition("label", STATE_REPORT, STATE_LABEL);
			addStateTransition("cmPath", STATE_REPORT, STATE_CMPATH);
			addStateTransition("sourcePath", STATE_REPORT, STATE_SOURCEPATH);
			
			// create the array list with an initial capacity
			m_reports = ArrayList.Synchronized(new ArrayList(10));
			m_currentReport = null;		
		}

		/// <summary>
		/// This is the SAX visitor pattern callback that is used to invoke parsing
		/// operations or state updates when the given SAX state is entered.
		/// </summary>
		/// <param name="state">The SAX state of the item being entered.</param>
		/// <param name="attrs">The SAX attributes of the given tag being entered.</param>
		public override void onStateHandlerStartState (int state, SaxAttributesSupport attrs)
		{
			base.onStateHandlerStartState(state, attrs);
			
			switch(state)
			{
					
				case STATE_REPORT:					
					// A new report element starts a fresh object, so a report left unfinished
					// before this point is dropped.
					m_currentReport = new Report();
					break;
					
								
			}
		}

		/// <summary>
		/// This is the SAX visitor pattern callback that is used to invoke parsing
		/// operations or state updates when the given SAX state is left/finished.
		/// The character data parsed inside the state is also passed for inspection.
		/// </summary>
		/// <param name="state">The SAX state of the item being finished.</param>
		/// <param name="characters">The SAX character data parsed inside the current item.</param>
		public override void  onStateHandlerEndState (int state, System.String characters)
		{
			base.onStateHandlerEndState(state, characters);
			int count;
			
			switch(state)
			{
								
				case STATE_COUNT:
					// A missing or non-numeric count parses to -1 and fails here, so a reply
					// without a usable count aborts the parse. A count of zero is accepted.
					count = CMStringHelper.parseInteger(characters, -1);
					if(count < 0)
					{
						throw new CMException(0, "invalid count: " + characters, null);
					}
					if(m_reports == null)
					{
						m_reports = ArrayList.Synchronized(new ArrayList(count));
					}
					else
					{
						// The announced count only presizes the list; it is never checked against
						// the number of reports actually added.
						SupportClass.IListSupport.EnsureCapacity(m_reports, count);
					}
					break;
					
				case STATE_LABEL:
					// Fields arriving outside an open report are ignored instead of failing.
					if(m_currentReport != null)
					{
						m_currentReport.label = characters;
					}
					break;
					
				case STATE_CMPATH:
					if(m_currentReport != null)
					{
						m_currentReport.cmPath = characters;
					}
					break;
					
				case STATE_SOURCEPATH:
					if(m_currentReport != null)
					{
						m_currentReport.sourcePath = characters;
					}
					break;
					
				case STATE_REPORT:
					if(m_currentReport != null)
					{
						m_reports.Add(m_currentReport);
						// Clearing the current report means a stray report end tag cannot add the
						// same object twice.
						m_currentReport = null;
					}
					break;

			}
		}
		
		// the numeric ids for the SAX state transition operations		
		private const int STATE_COUNT = 8;
		private const int STATE_REPORT = 9;
		private const int STATE_LABEL = 10;
		private const int STATE_CMPATH = 11;
		private const int STATE_SOURCEPATH = 12;		
	}	
}
