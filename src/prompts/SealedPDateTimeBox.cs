/*
 * Defines the date/time prompt, which holds display options, a calendar type, optional first and
 * last bounds and a default date. It also checks whether a candidate answer fits, in isAcceptable,
 * and turns an answer into prompt XML, in toPromptAnswers. DateTime.MinValue means "unset"
 * everywhere: for a bound, for a single value and for either end of a range. The shape an answer
 * must have depends on isRange() and MultiSelect together. It is a DateTime, a DateTime[] list, a
 * DateTime[] start/end pair, or a DateTime[][] list of pairs. The isEmpty overloads treat a value
 * as empty when every DateTime in it is MinValue.
 */
namespace com.prirevia.mobile.prompts
{
    using System;
	using System.Text;
	using CMException = com.prirevia.mobile.common.CMException;
	using CMLocale = com.prirevia.mobile.common.CMLocale;
	using CMStringHelper = com.prirevia.mobile.common.CMStringHelper;
	
	public sealed class PDateTimeBox : Prompt
	{
        public bool DisplaySeconds
        {
            get
            {
                return displaySeconds;
            }

            set
            {
                displaySeconds = value;
            }
        }
        public bool DisplayMilliSeconds
        {
            get
            {
                return displayMilliSeconds;
            }

            set
            {
                displayMilliSeconds = value;
            }
        }
        public String ValueType
        {
            get
            {
                return valueType;
            }

            set
            {
                valueType = value;
            }
        }
        public String CalendarType
        {
            get
            {
                return calendarType;
            }

            set
            {
                calendarType = value;
            }
        }
		public DateTime FirstDate
		{
			set
			{
				firstDate = value;
			}
        
			get
			{
				return firstDate;
			}
            
		}
		public DateTime LastDate
		{
			set
			{
				lastDate = value;
			}
        
			get
			{
				return lastDate;
			}
            
		}
		public DateTime DefaultDate
		{
			set
			{
				defaultDate = value;
			}
        
			get
			{
				return defaultDate;
			}
            
		}
        override public String Tag
        {
            get
            {
                return "PDateTimeBox";
            }

        }
        public override int type()
        {
            return Prompt.DATETIME;
        }

        /// <summary>
        /// Failures are reported in three ways. A value of the wrong runtime type throws
        /// ArgumentException. An empty answer to a Required prompt, or a range whose start is after
        /// its end, throws CMException with Label. A value outside firstDate or lastDate returns
        /// false. Null or "" is handled before the calendar check, so an empty answer never reaches
        /// it.
        /// </summary>
        public override bool isAcceptable(Object value_Renamed)
        {
            if (value_Renamed == null || value_Renamed.Equals(""))
            {
                if (Required)
                    throw new CMException(1404, new String[]{Label});
                return true;
            }
			
            // Any calendar type other than "gregorian" throws here, before the value's shape is
            // looked at.
            if (!CalendarType.Equals("gregorian"))
                throw new System.Exception("code not updated for hijri calendar.");
			
			if (isRange())
            {
                // multiselect is a list of ranges
                if (MultiSelect) 
				{
                    if (!(value_Renamed is DateTime[][]))
                        throw new System.ArgumentException("must be a DateTime[][]");
                    
                    // verify this is not an empty array
                    DateTime[][] s = (DateTime[][]) value_Renamed;
                    
                    // An empty answer that is not Required falls through to return true.
                    if (isEmpty(s)) 
					{
                        if (Required)
                            throw new CMException(1404, new String[]{Label});
                    }
                    else 
					{
                        // Bounds are checked only when at least one bound is set. In this
                        // multi-range branch the start-after-end check also sits inside this
                        // block, so it runs only when a bound exists. A MinValue start skips the
                        // firstDate test. A MinValue end always passes the lastDate test, because
                        // nothing compares below MinValue, so either end can be open.
                        if (firstDate != DateTime.MinValue || lastDate != DateTime.MinValue)
                        {
                            // make sure everything in the list is within the range of the first
                            // and last date as est
                            for (int i = 0; i < s.Length; i++) 
							{
								// verify that the start is before the end
								if (!s[i][0].Equals(DateTime.MinValue) && !s[i][1].Equals(DateTime.MinValue) && s[i][0].CompareTo(s[i][1]) > 0)
									throw new CMException(CMException.ERROR_INVALID_DATERANGE, new String[]{Label});
                                
								// Example: firstDate is day 10 and a pair starts on day 5;
								// firstDate.CompareTo(start) is positive, so the whole answer is
								// rejected. One bad pair is enough.
								if ((firstDate != DateTime.MinValue && !s[i][0].Equals(DateTime.MinValue) && firstDate.CompareTo(s[i][0]) > 0) || (lastDate != DateTime.MinValue && lastDate.CompareTo(s[i][1]) < 0))
								{
									return false;
								}
							}
                        }
                    }
                }
                // otherwise it is a range of dates (or just dates)
                else
                {
                    // A single range is one DateTime[] with the start at index 0 and the end at
                    // index 1.
                    if (!(value_Renamed is DateTime[])) 
                        throw new System.ArgumentException("must be a  DateTime[]");
                    
                    // verify this is not an empty array
                    DateTime[] s = (DateTime[]) value_Renamed;
                    
                    if (isEmpty(s)) 
					{
                        if (Required)
                            throw new CMException(1404, new String[]{Label});
                    }
                    else
                    {
					
						// verify that the start is before the end
						if (!s[0].Equals(DateTime.MinValue) && !s[1].Equals(DateTime.MinValue) && s[0].CompareTo(s[1]) > 0)
							throw new CMException(CMException.ERROR_INVALID_DATERANGE, new String[]{Label});
						
                        if (firstDate != DateTime.MinValue || lastDate != DateTime.MinValue)
                        {

                            // make sure everything in the list is within the range of the first
                            // and last date as est
                            if ((firstDate != DateTime.MinValue && !s[0].Equals(DateTime.MinValue) && firstDate.CompareTo(s[0]) > 0) || (lastDate != DateTime.MinValue && lastDate.CompareTo(s[1]) < 0))
                            {
                                return false;
                            }
                        }
                    }
                }
            }
			else
            {
                // MultiSelect is a set of values
                // this is what happens with select tie values
                if (MultiSelect) 
				{
                    if (!(value_Renamed is DateTime[])) 
                        throw new System.ArgumentException("must be an DateTime[]");
                    
                    DateTime[] s = (DateTime[]) value_Renamed;
                    
                    if (isEmpty(s)) 
					{
                        if (Required)
                            throw new CMException(1404, new String[]{Label});
                    }
                    else 
					{
                        if (firstDate != DateTime.MinValue || lastDate != DateTime.MinValue)
                        {
                            // make sure everything in the list is within the range of the first
                            // and last date as est
                            for (int i = 0; i < s.Length; i++) 
							{
								// Each selected date is tested on its own against both bounds. The
								// first one outside either bound makes the answer unacceptable.
								if ((firstDate != DateTime.MinValue && firstDate.CompareTo(s[i]) > 0) || (lastDate != DateTime.MinValue && lastDate.CompareTo(s[i]) < 0))
                                {
                                    return false;
                                }
							}
                        }
                    }
                }
                // otherwise it is a simple date value 
                else
                {
                    if (!(value_Renamed is DateTime)) 
                        throw new System.ArgumentException("must be an DateTime");
                    
                    DateTime s = (DateTime) value_Renamed;
                    
                    // A plain DateTime equal to MinValue counts as no answer.
                    if (isEmpty(s)) 
					{
                        if (Required)
                            throw new CMException(1404, new String[]{Label});
                    }
                    else
                    {
                        if (firstDate != DateTime.MinValue || lastDate != DateTime.MinValue)
                        {
                            // make sure everything in the list is within the range of the first
                            // and last date as est
                            if ((firstDate != DateTime.MinValue && firstDate.CompareTo(s) > 0) || (lastDate != DateTime.MinValue && lastDate.CompareTo(s) < 0))
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }
		
        /// <summary>
        /// The string is returned unchanged; nothing here parses it into a DateTime.
        /// </summary>
        public override Object createAcceptableValueFromString(String s)
        {
            return s;
        }
		
        public bool isEmpty(DateTime s)
        {
            if (s.Equals(DateTime.MinValue))
                return true;
            return false;
        }
		
        /// <summary>
        /// A zero-length array has no element to disprove emptiness, so it counts as empty.
        /// </summary>
        public bool isEmpty(DateTime[] s)
        {
            for (int i = 0; i < s.Length; i++) 
			{
                if (!isEmpty(s[i]))
                    return false;
            }
            return true;
        }
		
        /// <summary>
        /// A list of pairs is empty only when every pair is empty by the DateTime[] overload. An
        /// empty outer array is also empty.
        /// </summary>
        public bool isEmpty(DateTime[][] s)
        {
            for (int i = 0; i < s.Length; i++) 
			{
                if (!isEmpty(s[i]))
                    return false;
            }
            return true;
        }
		/// <summary> Creates the prompt answers for the given value, which is either a
        /// DateTime or a DateTime array.
        /// 
        /// </summary>
        /// <returns> the prompt values of this prompt.
        /// </returns>
        public override String toPromptAnswers(Object value_Renamed)
        {
            // The body is built first, and the header from createPromptValues is inserted in front
            // at the end. This order is needed because the header depends on isEmpty, which is
            // only known after every value has been scanned.
            StringBuilder retVal = new StringBuilder();

            // create the values part
            retVal.Append("<values>");

            bool isEmpty = true;
            
            // create the value part
            if (isNull(value_Renamed))
            {
                // A null answer to a Required prompt yields "" instead of XML. A null answer to an
                // optional prompt yields an empty values element with the empty header.
                if (Required)
                    return "";
            }
            else
            {
                StringBuilder buffer = new StringBuilder();

                if (this.isRange())
                {
                    // The casts below assume the shapes that isAcceptable enforces.
                    if (MultiSelect)
                    {
                        DateTime[][] s = (DateTime[][])value_Renamed;
                        foreach (DateTime[] ds in s)
                        {
                            // create a set of DateTimes and loop through them
                            DateTime s1 = ds[0];
                            DateTime s2 = ds[1];

                            // if there is a value, wrap in range tags
                            if (!s1.Equals(DateTime.MinValue) || !s2.Equals(DateTime.MinValue))
                            {
                                isEmpty = false;
                                // A reversed pair is swapped here, where isAcceptable would have
                                // thrown. For example, the pair (day 5, day 1) is written as the
                                // range day 1 to day 5.
                                if
                                (
                                    !s1.Equals(DateTime.MinValue)
                                    && !s2.Equals(DateTime.MinValue)
                                    && s1.CompareTo(s2) > 0
                                )
                                {
                                    DateTime tmp = s1;
                                    s1 = s2;
                                    s2 = tmp;
                                }
                                buffer.Append("<item>" + createPRangeValue("" + CMStringHelper.parseDateTime(s1), "" + CMStringHelper.parseDateTime(s2), true) + "</item>");
                            }
                        }
                    }
                    else
                    {
                        DateTime[] s = (DateTime[])value_Renamed;
                        DateTime s1 = s[0];
                        DateTime s2 = s[1];
                        // A single range follows the same rules as each pair above: it is skipped
                        // when both ends are unset and swapped when its ends are reversed.
                        if (!s1.Equals(DateTime.MinValue)||!s2.Equals(DateTime.MinValue))
                        {
                            isEmpty = false;
							if
							(
                            !s1.Equals(DateTime.MinValue)
							&& !s2.Equals(DateTime.MinValue)
							&& s1.CompareTo(s2) > 0
							)
                            {
                                DateTime tmp = s1;
                                s1 = s2;
                                s2 = tmp;
                            }
                            buffer.Append("<item>" + createPRangeValue("" + CMStringHelper.parseDateTime(s1), "" + CMStringHelper.parseDateTime(s2), true) + "</item>");
                        }
                    }
                }
                else if (this.MultiSelect)
                {
                    DateTime[] s = (DateTime[])value_Renamed;
                    for (int i = 0; i < s.Length; i++)
                    {
                        // Every element is written, MinValue ones included. isEmpty is cleared as
                        // soon as any element is set, so an all-MinValue list leaves the buffer
                        // unused.
                        if (!s[i].Equals(DateTime.MinValue))
                            isEmpty = false;
                        buffer.Append("<item>" + createPSimpleValue("" + CMStringHelper.parseDateTime(s[i]), true) + "</item>");
                    }
                }
                else
                {
                    DateTime s = (DateTime)value_Renamed;
                    // A single MinValue date is still written to the buffer, but with isEmpty left
                    // true it is dropped at the check below.
                    if (!s.Equals(DateTime.MinValue))
                        isEmpty = false;
                    buffer.Append("<item>" + createPSimpleValue("" + CMStringHelper.parseDateTime(s), true) + "</item>");
                }
                // The item buffer is kept only when some value was set. An answer made only of
                // unset dates produces an empty values element, just like null.
                if (!isEmpty)
                    retVal.Append(buffer.ToString());
            }

            retVal.Append("</values>");
            retVal.Append("</promptValues>");
            // createPromptValues receives the final emptiness, so the header matches whether any
            // item was written.
            retVal.Insert(0, createPromptValues(isEmpty));
			
            return retVal.ToString();
        }
        public override String ToString()
        {
            // Each local setting and date is appended as a toStringEntry after the base prompt's
            // text. Unset dates show as MinValue.
            return base.ToString() + toStringEntry("disSeconds", DisplaySeconds) + toStringEntry("disMillis", DisplayMilliSeconds) + toStringEntry("valueType", ValueType) + toStringEntry("calType", CalendarType) + toStringEntry("firstDate", firstDate) + toStringEntry("lastDate", lastDate) + toStringEntry("defaultDate", defaultDate);
        }
        /// <summary>
        /// MinValue means there is no lower bound. isAcceptable then skips the firstDate
        /// comparison.
        /// </summary>
        private DateTime firstDate = DateTime.MinValue;

        /// <summary>
        /// MinValue means there is no upper bound. isAcceptable then skips the lastDate comparison.
        /// </summary>
        private DateTime lastDate = DateTime.MinValue;

        /// <summary>
        /// MinValue means there is no default date. Only ToString and the property read it here.
        /// </summary>
        private DateTime defaultDate = DateTime.MinValue;

        private String valueType;

        /// <summary>
        /// This is compared with "gregorian" in isAcceptable, and any other value throws there.
        /// </summary>
        private String calendarType;

        private bool displaySeconds;

        private bool displayMilliSeconds;
	}
}
