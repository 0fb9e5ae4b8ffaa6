/*
 * Models a date, time, date-time or interval prompt: it checks DateTime answers, writes them as
 * prompt-answer XML and parses strings back, choosing each format by the value type. The value
 * type is compared by reference everywhere, so it matches a constant only when it is that interned
 * string. Intervals are carried as DateTime values whose ticks hold a duration scaled by
 * CMStringHelper's D, H and M; parseInterval, getTimeFromInterval and intervalToArray build and
 * split them. Before any value is shown or sent, zeroOutFields cuts off the parts that the display
 * settings hide.
 */
using System;
using System.Collections;

using com.prirevia.mobile.common;

namespace com.prirevia.mobile.prompts
{

    using Calendar = System.Globalization.Calendar;
    using GregorianCalendar = System.Globalization.GregorianCalendar;

    /**
     * Used for DateTime, time and date parameters.
     **/
    public class PDateTimeBox : Prompt
    {

        /// <summary>
        /// A value equal to ZERO_TIME counts as no interval in intervalToArray.
        /// </summary>
        private static DateTime ZERO_TIME = new DateTime(0);

        public const String DATE = "DATE";
        public const String TIME = "TIME";
        public const String DATETIME = "DATETIME";
        public const String INTERVAL = "INTERVAL";

        /// <summary>
        /// Slot indexes of the array returned by intervalToArray.
        /// </summary>
        public const int DAYS = 0;
        public const int HOURS = 1;
        public const int MINUTES = 2;
        public const int SECONDS = 3;
        public const int MILLISECONDS = 4;

        /// <summary>
        /// Equals Prompt.DATETIME; type() returns it and createPromptValues writes it into the type
        /// attribute.
        /// </summary>
        private const int PROMPT_TYPE_DATETIME = 3;

        /// <summary>
        /// Error codes that isAcceptable raises through CMException, each with Label as its first
        /// parameter.
        /// </summary>
        private const int ERROR_VALUE_OUT_OF_RANGE = 1400;
        private const int ERROR_INVALID_RANGE = 1403;
        private const int ERROR_PROMPT_REQUIRED = 1404;

        /// <summary>
        /// Field IDs passed to SupportClass.CalendarManager to read or clear one part of a
        /// calendar's time.
        /// </summary>
        private const int CALENDAR_HOUR_OF_DAY = 11;
        private const int CALENDAR_MINUTE = 12;
        private const int CALENDAR_SECOND = 13;
        private const int CALENDAR_MILLISECOND = 14;

        /// <summary>
        /// Field lists for zeroFields: seconds with milliseconds, or milliseconds alone.
        /// </summary>
        public static readonly int[] CALENDAR_FIELDS_SEC_MILLI = { CALENDAR_SECOND, CALENDAR_MILLISECOND };
        public static readonly int[] CALENDAR_FIELDS_MILLI = { CALENDAR_MILLISECOND };

        public const String GREGORIAN = "GREGORIAN";
        public const String IMPERIAL = "IMPERIAL";

        private const String DATETIMEFORMAT_USE = "yyyy-MM-ddTHH:mm:ss.SSS";
        private const String DATETIMEFORMAT2_USE = "yyyy-MM-ddTHH:mm:ss";
        private const String DATETIMEFORMAT3_USE = "yyyy-MM-ddTHH:mm:ss";
        private const String DATETIMEFORMAT2 = "yyyy-MM-dd HH:mm:ss.SSS";
        private const String DATEFORMAT = "yyyy-MM-dd";
        private const String TIMEFORMAT = "HH:mm:ss.SSS";
        private const String INTERVALFORMAT = "' 'HH:mm:ss.SSS";
        private const String INTERVALFORMAT_USE = "'DT'h'H'm'M's.SSS'S'";

        /// <summary>
        /// Null falls back to date-time handling in every formatting and parsing method.
        /// </summary>
        private String valueType;
        private String calendarType;
        private bool displaySeconds;
        private bool displayMilliSeconds;
        /// <summary>
        /// firstDate starts at DateTime's zero value and lastDate at DateTime.MaxValue, so bounds
        /// that are never set let every value through.
        /// </summary>
        private DateTime firstDate;
        private DateTime lastDate = DateTime.MaxValue;
        private String dateUI;
        private String timeUI;
        private String cmode;

        public override String Tag
        {
            get
            {
                if (valueType != null)
                {
                    // Reference comparison: it holds only when valueType is the same instance as
                    // the constant, which the interning in the setter provides.
                    if ((Object)this.valueType == (Object)DATE)
                    {
                        return "PDate";
                    }
                    else if ((Object)this.valueType == (Object)TIME)
                    {
                        return "PTime";
                    }
                    else if ((Object)this.valueType == (Object)DATETIME)
                    {
                        return "PDTime";
                    }
                    else if ((Object)this.valueType == (Object)INTERVAL)
                    {
                        return "PIntrvl";
                    }
                }
                // An unset or unrecognised value type gives the date-time tag.
                return "PDTime";
            }
        }

        public virtual String ValueType
        {
            set
            {
                // Interning makes equal strings share one instance, which the (Object) comparisons
                // in this class depend on; a null value makes String.Intern throw.
                this.valueType = String.Intern(value);
            }

            get
            {
                return valueType;
            }
        }
        public virtual String CalendarType
        {
            set
            {
                this.calendarType = String.Intern(value);
            }

            get
            {
                return calendarType;
            }
        }
        public virtual bool DisplaySeconds
        {
            set
            {
                this.displaySeconds = value;
            }

            get
            {
                return displaySeconds;
            }
        }
        public virtual bool DisplayMilliSeconds
        {
            set
            {
                this.displayMilliSeconds = value;
            }

            get
            {
                return displayMilliSeconds;
            }
        }
        public virtual DateTime FirstDate
        {
            set
            {
                this.firstDate = value;
            }

            get
            {
                return firstDate;
            }
        }
        public virtual DateTime LastDate
        {
            set
            {
                this.lastDate = value;
            }

            get
            {
                return lastDate;
            }
        }
        public virtual String DateUI
        {
            set
            {
                this.dateUI = value;
            }

            get
            {
                return dateUI;
            }
        }
        public virtual String TimeUI
        {
            set
            {
                this.timeUI = value;
            }

            get
            {
                return timeUI;
            }
        }
        public virtual String ClockMode
        {
            set
            {
                this.cmode = value;
            }

            get
            {
                return cmode;
            }
        }

        /// <summary>returns the default values parsed as dates</summary>
        public virtual DateTime[] DefaultsValuesAsDates
        {
            get
            {
                // Parses the keys of Defaults, which addSelection fills with display values, using
                // the parser for the value type; a CMLinkedHashtable is walked through keys(), any
                // other table through its Keys collection.
                Hashtable defaults = this.Defaults;
                if (defaults == null || defaults.Count == 0)
                    return new DateTime[0];

                DateTime[] re = new DateTime[defaults.Count];
                int count = 0;
                IEnumerator e = (defaults is CMLinkedHashtable) ? ((CMLinkedHashtable)defaults).keys() : defaults.Keys.GetEnumerator();
                while (e.MoveNext())
                {
                    String value = (String)e.Current;
                    if ((Object)ValueType == (Object)INTERVAL)
                    {
                        re[count++] = parseInterval(value);
                    }
                    else if ((Object)ValueType == (Object)TIME)
                    {
                        re[count++] = CMStringHelper.parseTime(value);
                    }
                    else
                    {
                        re[count++] = CMStringHelper.parseDateTime(value);
                    }
                }
                return re;
            }
        }

        public PDateTimeBox(String valueType)
        {
            // Stored as given, without interning, so it matches a constant only if it is that same
            // instance.
            this.valueType = valueType;
        }

        public PDateTimeBox()
        {
        }

        public override int type()
        {
            return PROMPT_TYPE_DATETIME;
        }
        public override bool isAcceptable(Object value_Renamed)
        {
            // A null answer is accepted unless the prompt is required.
            if (isNull(value_Renamed))
            {
                if (Required)
                    throw new CMException(ERROR_PROMPT_REQUIRED, new System.String[] { Label });

                return true;
            }
            DateTime[] values;
            if (value_Renamed is DateTime[])
            {
                values = (DateTime[])value_Renamed;
            }
            else if (value_Renamed is DateTime)
            {
                values = new DateTime[] { (DateTime)value_Renamed };
            }
            else
            {
                throw new System.ArgumentException("PDateTimeBox accepts Date[] only");
            }

            if (Required)
            {
                // A required range needs exactly two values; a single DateTime fails here even
                // when it lies inside the bounds.
                if (values.Length == 0 || (isRange() && values.Length != 2))
                    throw new CMException(ERROR_PROMPT_REQUIRED, new System.String[] { Label });
            }

            if (isRange() && (Object)ValueType != (Object)INTERVAL)
            {
                // Intervals skip the order check; a start later than its end raises
                // ERROR_INVALID_RANGE naming the end value.
                if (values.Length == 2 && after(ref values[0], ref values[1]))
                    throw new CMException(ERROR_INVALID_RANGE, new System.String[] { Label, toString(ref values[1]) });
            }

            if (Required && (Object)ValueType == (Object)INTERVAL)
            {
                // For a required interval, a first value of zero ticks counts as no answer.
                if (values[0].Ticks == 0)
                {
                    throw new CMException(ERROR_PROMPT_REQUIRED, new System.String[] { Label });
                }
            }

            for (int i = 0; i < values.Length; i++)
            {
                DateTime firstDate = this.FirstDate;
                DateTime lastDate = this.LastDate;
                // Bounds are compared on raw ticks, so DateTime.Kind plays no part; with the
                // default bounds no value is out of range.
                if (before(ref values[i], ref firstDate) || after(ref values[i], ref lastDate))
                {
                    // Copies are formatted because toString writes its truncated result back
                    // through its ref argument.
                    DateTime first = FirstDate;
                    DateTime last = LastDate;
                    throw new CMException(ERROR_VALUE_OUT_OF_RANGE, new System.String[] { Label, toString(ref first), toString(ref last) });
                }
            }
            return true;
        }
        public override System.Object createAcceptableValueFromString(String s)
        {
            // Returns one boxed DateTime, which isAcceptable takes as a one-value answer.
            DateTime d = parse(s);
            return d;
        }
        public static bool after(ref DateTime d1, ref DateTime d2)
        {
            // Only ticks are compared, so values with equal ticks but different Kind are neither
            // before nor after each other.
            return d1.Ticks > d2.Ticks;
        }
        public static bool before(ref DateTime d1, ref DateTime d2)
        {
            return d1.Ticks < d2.Ticks;
        }
        public override String toPromptAnswers(System.Object value_Renamed)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("<values>");
            // single empty RP Value added to the received DPR
            bool AddEmptyRPValue = true;

            if (isNull(value_Renamed))
            {
                // A required prompt with no answer yields an empty string instead of XML.
                if (Required)
                    return "";
            }
            else
            {
                DateTime[] values;
                if (value_Renamed is DateTime)
                {
                    values = new DateTime[] { (DateTime)value_Renamed };
                }
                else
                {
                    values = (DateTime[])value_Renamed;
                }

                System.Text.StringBuilder answers = new System.Text.StringBuilder();
                for (int i = 0; i < values.Length; i++)
                {
                    answers.Append("<item>");
                    PDateTimeBox dateBox = this;
                    // In range mode values pair up and i also advances inside the body; for
                    // example three values give one RangePValue from values 0 and 1, then value 2
                    // becomes a SimplePValue because no partner follows it.
                    if (dateBox.isRange() && values.Length > i + 1)
                    {
                        answers.Append("<RangePValue>");
                        answers.Append("<inclusive>true</inclusive>");
                        DateTime value1 = values[i++];
                        if (value1.Ticks > System.Int64.MinValue)
                        {

                            answers.Append("<start>");
                            if(value1.ToString("r").Length != 0)
                            {
                                AddEmptyRPValue = false;
                            }
                            // toLongString truncates value1 according to the display settings
                            // before formatting it.
                            answers.Append("<inclusive>true</inclusive><useValue>" + toLongString(ref value1) + "</useValue>");
                            answers.Append("</start>");
                        }
                        //else ignored.

                        DateTime value2 = values[i];
                        if (value2.Ticks > System.Int64.MinValue)
                        {
                            if (value2.ToString("r").Length != 0)
                            {
                                AddEmptyRPValue = false;
                            }
                            answers.Append("<end>");
                            answers.Append("<inclusive>true</inclusive><useValue>" + toLongString(ref value2) + "</useValue>");
                            answers.Append("</end>");
                            answers.Append("</RangePValue>");
                        }
                        //else ignored.
                    }
                    else
                    {
                        DateTime value = values[i];
                        if (value.Ticks > System.Int64.MinValue)
                        {
                            if (value.ToString("r").Length != 0)
                            {
                                AddEmptyRPValue = false;
                            }
                            answers.Append("<SimplePValue>");
                            answers.Append("<inclusive>true</inclusive><useValue>" + toLongString(ref value) + "</useValue>");
                            answers.Append("</SimplePValue>");
                        }
                    }
                    answers.Append("</item>");
                }
                // Required prompts keep the items in every case; optional prompts keep them only
                // when some value was written.
                if (Required == true)
                {
                    sb.Append(answers.ToString());
                }
                else if (AddEmptyRPValue != true)
                {
                    sb.Append(answers.ToString());
                }
            }
            sb.Append("</values>");
            // Closes the promptValues element whose opening tag is inserted at position 0 next,
            // after the loop has settled the empty flag that tag carries.
            sb.Append("</promptValues>");
            sb.Insert(0, createPromptValues(AddEmptyRPValue));
            return sb.ToString();
        }
        public static DateTime toDate(String s)
        {
            // Always parses as a full date-time, whatever the value type.
            return CMStringHelper.parseDateTime(s);
        }
        public virtual String toLongString(ref DateTime date)
        {
            // The truncated value is written back through ref, so the caller's variable changes as
            // well.
            date = zeroOutFields(ref date);
            if ((Object)this.ValueType == (Object)INTERVAL)
            {
                return CMStringHelper.durationToUseString(date.Ticks);
            }
            else if ((Object)this.ValueType == (Object)TIME)
            {
                return date.ToString("HH:mm:ss.fff");
            }
            else if ((Object)this.ValueType == (Object)DATE)
            {
                // Dates get a fixed midnight time suffix after the day.
                return date.ToString(DATEFORMAT) + "T00:00:00";
            }
            if (displayMilliSeconds)
            {
                // For example a time part of 14:05:09.250 is written as T14:05:09.250 when
                // milliseconds are shown.
                return date.ToString("yyyy-MM-ddTHH:mm:ss.fff");
            }
            else if (displaySeconds)
            {
                // Both remaining cases print to the second; when seconds are hidden, zeroOutFields
                // has already set them to zero, so 14:05:09 is written as 14:05:00.
                return date.ToString(DATETIMEFORMAT2_USE);
            }
            else
            {
                return date.ToString(DATETIMEFORMAT3_USE);
            }
        }
        public virtual String toString(ref DateTime date)
        {
            date = zeroOutFields(ref date);
            if ((Object)this.ValueType == (Object)INTERVAL)
            {
                // Display forms differ from toLongString: intervals go through durationToString,
                // and date-times use a space before the time and always show milliseconds.
                return CMStringHelper.durationToString(date.Ticks);
            }
            if ((Object)this.ValueType == (Object)DATE)
            {
                return date.ToString(DATEFORMAT);
            }
            if ((Object)this.ValueType == (Object)TIME)
            {
                return date.ToString("HH:mm:ss.fff");
            }
            else
            {
                return date.ToString("yyyy-MM-dd HH:mm:ss.fff");
            }
        }

        public virtual DateTime parse(String key)
        {
            // DATE and unset types use the date-time parser.
            if ((Object)this.ValueType == (Object)INTERVAL)
            {
                return parseInterval(key);
            }
            if ((Object)this.ValueType == (Object)TIME)
            {
                return CMStringHelper.parseTime(key);
            }
            else
            {
                return CMStringHelper.parseDateTime(key);
            }
        }
        /// <summary>
        /// DATE values, and values shown without seconds, lose their seconds and milliseconds.
        /// Values shown with seconds but without milliseconds lose only milliseconds. An interval
        /// holds milliseconds in its ticks, so its parts are cut in those units.
        /// </summary>
        public virtual DateTime zeroOutFields(ref DateTime d)
        {
            if ((Object)this.ValueType == (Object)INTERVAL)
            {
                // For example, with seconds shown but not milliseconds the unit is 1000 and ticks
                // 90,500 become 90,000; with both shown the unit is 1 and nothing changes.
                long unit = !displaySeconds ? CMStringHelper.M : !displayMilliSeconds ? 1000 : 1;
                return new DateTime(d.Ticks - d.Ticks % unit);
            }
            if ((Object)this.ValueType == (Object)DATE)
            {
                // DATE values lose seconds and milliseconds whatever the display flags say.
                return zeroFields(ref d, CALENDAR_FIELDS_SEC_MILLI);
            }

            if (!displaySeconds)
            {
                return zeroFields(ref d, CALENDAR_FIELDS_SEC_MILLI);
            }
            if (!displayMilliSeconds)
            {
                return zeroFields(ref d, CALENDAR_FIELDS_MILLI);
            }
            // With seconds and milliseconds both shown the value is returned unchanged.
            return d;
        }

        /// <summary>
        /// Accepts "&lt;days&gt; &lt;time&gt;" or a bare time. The day count is scaled by
        /// CMStringHelper.D and added to the time of day from getTimeInMillis; a bare time gives
        /// its milliseconds alone.
        /// </summary>
        public static DateTime parseInterval(String key)
        {

            DateTime d;
            int index = key.IndexOf(' ');

            // A space at position 0, or none at all, means a bare time; "2 01:30:00.000" gives 2
            // times CMStringHelper.D plus getTimeInMillis of 01:30:00.000.
            if (index > 0)
            {
                String time = key.Substring(index).Trim();
                d = CMStringHelper.parseTime(time);
                // A non-numeric day part makes Int32.Parse throw.
                long dayValue = System.Int32.Parse(key.Substring(0, index).Trim());
                long millis = getTimeInMillis(ref d);
                d = new DateTime(((dayValue * CMStringHelper.D) + millis));
            }
            else
            {
                d = CMStringHelper.parseTime(key);
                d = new DateTime(getTimeInMillis(ref d));
            }
            return d;
        }
        public static DateTime getTimeFromInterval(ref DateTime d)
        {
            // Separate into days and hours
            long days = getDaysFromInterval(ref d);
            // Removes whole days, then takes hours, minutes and seconds in turn, padding each to
            // two digits and the rest to three; a remainder of H + 2*M + 3*1000 + 45 becomes
            // "01:02:03.045".
            long d2 = d.Ticks - (days * CMStringHelper.D);
            long h = d2 / CMStringHelper.H;
            String hStr = "" + h;
            if (h < 10)
                hStr = "0" + h;
            d2 -= (h * CMStringHelper.H);
            long min = d2 / CMStringHelper.M;
            String minStr = "" + min;
            if (min < 10)
                minStr = "0" + min;
            d2 -= (min * CMStringHelper.M);
            long sec = d2 / 1000;
            String secStr = "" + sec;
            if (sec < 10)
                secStr = "0" + sec;
            d2 -= (sec * 1000);
            String msStr = "" + d2;
            if (d2 < 10)
                msStr = "00" + d2;
            else if (d2 < 100)
                msStr = "0" + d2;
            // Parsing the rebuilt text puts the interval's time part into the clock fields of the
            // result.
            return CMStringHelper.parseTime(hStr + ":" + minStr + ":" + secStr + "." + msStr);
        }
        public static String formatInterval(ref DateTime d, String timeFormat)
        {
            int days = (int)getDaysFromInterval(ref d);
            // Non-gregorian calendars are not supported
            Calendar c = new GregorianCalendar();
            SupportClass.CalendarManager.manager.SetDateTime(c, d);
            DateTime d2 = getTimeFromInterval(ref d);
            // The day count is written first with no separator, so any spacing has to come from
            // timeFormat.
            return "" + days + CMStringHelper.format(ref d2, timeFormat);
        }
        /// <summary>
        /// Integer division drops any part of a day.
        /// </summary>
        public static long getDaysFromInterval(ref DateTime d)
        {
            return d.Ticks / CMStringHelper.D;
        }

        public static System.String[] intervalToArray(System.String s)
        {
            DateTime date = ZERO_TIME;
            String[] re = new String[5];
            // Every slot starts empty, which is also the result for null, empty or zero-length
            // input.
            for (int i = 0; i < re.Length; i++)
            {
                re[i] = "";
            }
            if (s == null)
            {
                return re;
            }

            if (s != null && s.Length > 0)
            {
                date = parseInterval(s);
            }
            // A parsed interval of zero ticks also leaves every slot empty.
            if (!date.Equals(ZERO_TIME))
            {
                // Days come from the full interval and the other parts from the clock fields of
                // its time part; "1 02:03:04.005" gives "1", "2", "3", "4", "5".
                DateTime d2 = getTimeFromInterval(ref date);
                Calendar c = new GregorianCalendar();
                SupportClass.CalendarManager.manager.SetDateTime(c, d2);
                for (int i = 0; i < re.Length; i++)
                {
                    int value = 0;
                    switch (i)
                    {

                        case DAYS:
                            value = (int)getDaysFromInterval(ref date);
                            break;
                        case HOURS:
                            value = SupportClass.CalendarManager.manager.Get(c, CALENDAR_HOUR_OF_DAY);
                            break;
                        case MINUTES:
                            value = SupportClass.CalendarManager.manager.Get(c, CALENDAR_MINUTE);
                            break;
                        case SECONDS:
                            value = SupportClass.CalendarManager.manager.Get(c, CALENDAR_SECOND);
                            break;
                        case MILLISECONDS:
                            value = SupportClass.CalendarManager.manager.Get(c, CALENDAR_MILLISECOND);
                            break;
                    }

                    re[i] = System.Convert.ToString(value);
                }
            }
            return re;
        }
        public static long getTimeInMillis(ref DateTime d)
        {
            Calendar tmp = new GregorianCalendar();
            SupportClass.CalendarManager.manager.SetDateTime(tmp, d);
            // Combines clock fields as hour * H + minute * M + second * 1000 + millisecond; the
            // date part is not used.
            return (SupportClass.CalendarManager.manager.Get(tmp, CALENDAR_HOUR_OF_DAY) * CMStringHelper.H) + (SupportClass.CalendarManager.manager.Get(tmp, CALENDAR_MINUTE) * CMStringHelper.M) + ((SupportClass.CalendarManager.manager.Get(tmp, CALENDAR_SECOND) * 1000) + (SupportClass.CalendarManager.manager.Get(tmp, CALENDAR_MILLISECOND)));
        }

        public static DateTime zeroFields(ref DateTime d, int[] fields)
        {
            // A null field list means seconds and milliseconds.
            if (fields == null)
                fields = CALENDAR_FIELDS_SEC_MILLI;
            Calendar tmp = new GregorianCalendar();
            SupportClass.CalendarManager.manager.SetDateTime(tmp, d);
            for (int i = 0; i < fields.Length; i++)
            {
                SupportClass.CalendarManager.manager.Set(tmp, fields[i], 0);
            }
            // Fields not in the list keep their values.
            return SupportClass.CalendarManager.manager.GetDateTime(tmp);
        }
        public override System.String ToString()
        {
            // cmode is written only for TIME prompts, and the object overload of toStringEntry
            // writes nothing for a null value.
            return base.ToString() + toStringEntry("displayseconds", DisplaySeconds) + toStringEntry("displaymilliseconds", DisplayMilliSeconds) + toStringEntry("clndr", CalendarType) + toStringEntry("dateui", DateUI) + toStringEntry("dvalue", DefaultValue) + ((Object)this.ValueType == (Object)TIME ? toStringEntry("cmode", ClockMode) : "");
        }
    }
}
