/*
 * Collects the XML name strings used across the program, grouped by topic such as settings,
 * drill-through, rendering history and schedules, together with the markers that open and close a
 * CDATA section. Several constants share one value, such as "report", "details", "cmPath", "type"
 * and "label", so they can only be told apart by context. RenderComparator adds two fixed
 * orderings of Render objects that can be looked up by a numeric identifier.
 */
using System;
using System.Collections;

using com.prirevia.mobile.common;
using com.prirevia.mobile.model.data;

namespace com.prirevia.mobile.xml
{
    /// <summary>
    /// Summary description for XML.
    /// </summary>
    public class XML
    {
		/// <summary>
		/// Under the XML standard, a CDATA section runs from OPEN_CDATA to CLOSE_CDATA and its text
		/// is not parsed as markup, so the close marker cannot appear inside it.
		/// </summary>
		public const String OPEN_CDATA = "<![CDATA["; 
		public const String CLOSE_CDATA = "]]>";

		/* settings */
        public const String XML_ABOUT = "about";
        public const String XML_BUILD = "build";
        public const String XML_BYTES = "bytes";
        public const String XML_CHUNK = "chunk";
		public const String XML_CMPATH = "cmPath";
        public const String XML_CODE = "code";
        public const String XML_COPYRIGHT = "copyright";
		public const String XML_COUNT = "count";
		public const String XML_DESCRIPTION = "description";
        public const String XML_DETAILS = "details";
		public const String XML_DRILLPARAMS = "drillParams";
        public const String XML_ENDTIME = "endTime";
        public const String XML_ERROR = "error";
		public const String XML_IDENTIFIER = "identifier";
        public const String XML_INBOX = "inbox";
        public const String XML_INDEX = "index";
		public const String XML_ISDISABLE = "isDisable";
		public const String XML_ITEM = "item";
		public const String XML_ITEMTYPE = "itemType";
		public const String XML_JOB = "job";
		public const String XML_LABEL = "label";
		public const String XML_LOCATION_NEEDED = "location-needed";
        public const String XML_MAJOR = "major";
        public const String XML_MAXVERSIONS = "maxVersions";
		public const String XML_MESSAGE = "message";
		public const String XML_MINOR = "minor";
		public const String XML_MINOR2 = "minor2";
		public const String XML_MODIFIED = "modified";
		public const String XML_NEXTDUE = "nextDue";
		public const String XML_NEXT_CALL = "nextCall";
		public const String XML_OWNERID = "ownerID";
		public const String XML_PARAM = "param";
		public const String XML_PRODUCT = "product";
        public const String XML_RENDER = "render";
		public const String XML_RENDERID = "renderID";
        public const String XML_RENDERSTATUS = "renderStatus";
		public const String XML_RENDERTIME = "renderTime";
		public const String XML_REPORT = "report";
        public const String XML_RESPONSE = "response";
		public const String XML_S2 = "s2";
        public const String XML_SECONDS = "seconds";
        public const String XML_SOURCECODE = "sourceCode";
        public const String XML_USER = "user";
        public const String XML_SETTING = "setting";
        public const String XML_SETTINGS = "settings";
		public const String XML_SIZE = "size";
		public const String XML_SOURCEPATH = "sourcePath";
		public const String XML_STARTTIME = "startTime";
        public const String XML_STATUS = "status";
        public const String XML_STOREID = "storeId";
        public const String XML_TICKET = "ticket";
		public const String XML_TYPE = "type";
        public const String XML_VENDOR = "vendor";
        public const String XML_VERSION = "version";

		/* drill-through */
		public const String XML_DRILL_THROUGH		    = "DrillThrough";
		/// <summary>
		/// XML names are case-sensitive, so "DrillThrough" must match exactly and would not match
		/// "drillThrough".
		/// </summary>
		public const String XML_DRILL_CONTEXT			= "DrillContext";
		public const String XML_DRILL_INDEX		        = "DrillIndex";
		public const String XML_DRILL_PARAM		        = "Parameter";
		public const String XML_DRILL_PNAME		        = "name";
		public const String XML_DRILL_PVALUE		    = "value";
		public const String XML_DRILL_SELECTCHOICES     = "selectChoices";
		public const String XML_DRILL_SELECTOPTION      = "selectOption";
		public const String XML_DRILL_PMUN		        = "mun";
		public const String XML_DRILL_TARGET		    = "DrillTarget";
		public const String XML_DRILL_CMPATH		    = "cmPath";
		public const String XML_DRILL_PTYPE		        = "type";
		public const String XML_DRILL_SPATH		        = "pathObj";

		/* itemtype */
		public const String XML_ITEMTYPE_FOLDER     = "folder";
		public const String XML_ITEMTYPE_REPORT     = "report";

		/* status */
		public const String XML_STATUS_FAILURE		 =	"failure";
		public const String XML_STATUS_SUCCESS		 =	"success";
		/// <summary>
		/// This reuses XML_LOCATION_NEEDED, so both constants hold the same string and change
		/// together.
		/// </summary>
		public const String XML_STATUS_LOCATION_NEEDED = XML_LOCATION_NEEDED;

		/* chunkType */
		public const String XML_CHUNKTYPE_CODE      = "code";
		public const String XML_CHUNKTYPE_STRING    = "string";
		public const String XML_CHUNKTYPE_BLOB		 = "blob";

		/* setting.name */
		public const String XML_SETTING_NAME                        = "name";

		/* Rendering History */
		public const String XML_HISTORY_HISTORIES		           = "histories";
		public const String XML_HISTORY_HISTORY		               = "history";
		public const String XML_HISTORY_ID		                   = "historyID"; 
		public const String XML_HISTORY_LABEL			           = "renderLabel";
		/// <summary>
		/// The history and schedule groups use "storeID", while XML_STOREID is "storeId" with a
		/// lower-case d; since XML names are case-sensitive, the two spellings never match each
		/// other.
		/// </summary>
		public const String XML_HISTORY_STOREID		               = "storeID";
		public const String XML_HISTORY_RENDER_ID		           = "renderID";
		public const String XML_HISTORY_TIMESTAMP	               = "timestamp";
		public const String XML_HISTORY_DETAILS			           = "details";

		/* schedule, scheduling*/
		public const String XML_SCHEDULE_SCHEDULES                 = "schedules";
		public const String XML_SCHEDULE_SCHEDULE                  = "schedule";
		public const String XML_SCHEDULE_ID                        = "scheduleID";
		public const String XML_SCHEDULE_REPORT_LABEL              = "label";
		public const String XML_SCHEDULE_REPORT_STOREID            = "storeID";
		public const String XML_SCHEDULE_TIMESTAMP                 = "timestamp"; 


		/// <summary>
		/// Enum-like base class: each concrete subclass is created once as a static instance with a
		/// fixed identifier, and fromIdentifier maps 1 and 2 back to those instances. Both
		/// orderings compare only Render objects; if either argument is not a Render, Compare
		/// returns 0 and treats the pair as equal.
		/// </summary>
		public abstract class RenderComparator : IComparer
		{
			/// <summary>
			/// Access to the enum constant for use by Actions.
			/// </summary>

			private int identifier;
	

			/// <summary>
			/// Identifier 1 is the label ordering and identifier 2 is the newest-first ordering.
			/// </summary>
			public static RenderComparator NAME_ASCENDING =
				new AnonymousClassRenderComparator(1);
			public static RenderComparator DATE_DESCENDING = 
				new AnonymousClassRenderComparator1(2);

			public abstract int Compare(Object x, Object y);
			public virtual int Identifier
			{
				get
				{
					return identifier;
				}
			}
			
			/// <summary>
			/// Ensure final element of enum
			/// </summary>
			internal RenderComparator(int identifier)
			{
				this.identifier = identifier;
			}
	
			
			/// <summary>
			/// Unknown identifiers such as 0 or 3 return null, so callers must handle a missing
			/// comparator.
			/// </summary>
			public static RenderComparator fromIdentifier(int identifier)
			{
				switch (identifier)
				{
					case 1:
						return NAME_ASCENDING;
					case 2:
						return DATE_DESCENDING;
					default:
						return null;
				}
			}


			/// <summary>
			/// Compares with &lt; and &gt; instead of subtracting, so extreme pairs such as
			/// int.MinValue and 1 cannot overflow into the wrong sign.
			/// </summary>
			private static int intCompare(int lhs, int rhs)
			{
				if (lhs < rhs)
				{
					return -1;
				}
				else if (lhs > rhs)
				{
					return 1;
				}
				return 0;
			}

			public class AnonymousClassRenderComparator : RenderComparator
			{
				internal AnonymousClassRenderComparator(int Param1)
					: base(Param1)
				{
				}
				/// <summary>
				/// Orders by label ascending using an ordinal, case-sensitive comparison, so "Zeta"
				/// sorts before "alpha".
				/// </summary>
				public override int Compare(Object lhsO, Object rhsO)
				{
					if (lhsO is Render && rhsO is Render)
					{
						Render lhs = (Render) lhsO;
						Render rhs = (Render) rhsO;
						// A null label sorts before any non-null label, and two null labels are
						// equal without checking renderID.
						if (lhs.label == null)
						{
							if (rhs.label == null)
								return 0;
							else
								return -1;
						}
						else
						{
							if (rhs.label == null)
								return 1;
						
							int result = String.CompareOrdinal(lhs.label, rhs.label);
							// Equal labels fall back to renderID ascending; for example, ids 5 and
							// 9 both labelled "Sales" put 5 first.
							if (result == 0)
							{
								return intCompare(lhs.renderID, rhs.renderID);
							}
							else
							{
								return result;
							}
						}
					}
					else
					{
						return 0;
					}
				}
			}
        
			public class AnonymousClassRenderComparator1 : RenderComparator
			{
				internal AnonymousClassRenderComparator1(int Param1)
					: base(Param1)
				{
				}
				/// <summary>
				/// Orders by renderTime descending, comparing raw ticks, so the newest render comes
				/// first.
				/// </summary>
				public override int Compare(Object lhsO, Object rhsO)
				{
					if (lhsO is Render && rhsO is Render)
					{
						Render lhs = (Render) lhsO;
						Render rhs = (Render) rhsO;
						// A smaller tick count means lhs is older, so this returns 1 and places
						// lhs after rhs.
						if (lhs.renderTime.Ticks < rhs.renderTime.Ticks)
						{
							return 1;
						}
						else if (lhs.renderTime.Ticks > rhs.renderTime.Ticks)
						{
							return -1;
						}
						else
						{
							// Equal times fall back to renderID descending by swapping the
							// arguments, so ids 5 and 9 put 9 first.
							return intCompare(rhs.renderID, lhs.renderID);
						}
					}
					else
					{
						return 0;
					}
				}
			}
		}
    }
}
