namespace com.prirevia.mobile.prompts
{
	using System;
	using System.Collections;
	using System.Text;
	using CMException = com.prirevia.mobile.common.CMException;
	using CMLinkedHashtable = com.prirevia.mobile.common.CMLinkedHashtable;
	using CMStringHelper = com.prirevia.mobile.common.CMStringHelper;
	using XMLHelper = com.prirevia.mobile.xml.XMLHelper;
	
	/// <summary> The Prompt class is the base class for all prompts that will be used by
	/// the CAP.  Most methods in the Prompt class will need to be overridden by
	/// subclass so that the prompt methods that apply to the specific type (e.g.
	/// {@link PTextBox}, {@link PDateTimeBox}) are be created.
	/// </summary>
	public abstract class Prompt
	{
		
		/// <summary> Indicated that this prompt is a {@link PTextBox}.</summary>
		public const int TEXT = 1;
		
		
		/// <summary> Indicated that this prompt is a {@link PSelectionBox}.</summary>
		public const int LIST = 2;
		
		
		/// <summary> Indicates that this prompt is a {@link PDateTimeBox}.</summary>
		public const int DATETIME = 3;
		
		
		/// <summary> Indicated that this prompt is a {@link PDataSourceBox}.</summary>
		public const int DATASOURCE = 4;
		
		
		/// <summary> Indicates that this prompt is a {@link PSearchSelectBox}.</summary>
		public const int SEARCHANDSELECT = 5;
		
		/// <summary> Indicates that this prompt is a tree prompt.</summary>
		public const int TREE = 6;
		
		/// <summary> Indicates that this prompt is a button prompt.</summary>
		public const int BUTTON = 7;
		
		/// <summary> Retrieves the tag name of the control that is used to represent
		/// this prompt.
		/// 
		/// </summary>
		/// <returns> The prompt control tag name.
		/// </returns>
		public abstract String Tag
		{
			get;
			
		}
		
		private String name;
		private String columnName;
		private bool range;
		private bool multiSelect;
		private bool required;
		private bool autosubmit;
		private bool noadorn;
		
		private String label;
		private String id;
		
		private CMLinkedHashtable selections;
		private ArrayList rangeSelections;
		
		/// <summary> Returns the type of prompt control (e.g. {@link #TEXT}, {@link
		/// #LIST}, {@link #DATETIME}) that this class represents.  As each
		/// control overrides this method, clients can simply call this method
		/// whenever they need to know what type of prompt this is.
		/// 
		/// </summary>
		/// <returns> The integer constant representing the type of prompt this
		/// is.
		/// </returns>
		/// <seealso cref="Prompt.TEXT">
		/// </seealso>
		/// <seealso cref="Prompt.LIST">
		/// </seealso>
		/// <seealso cref="Prompt.DATETIME">
		/// </seealso>
		/// <seealso cref="Prompt.DATASOURCE">
		/// </seealso>
		/// <seealso cref="Prompt.SEARCHANDSELECT">
		/// </seealso>
		/// <seealso cref="Prompt.TREE">
		/// </seealso>
		/// <seealso cref="Prompt.BUTTON">
		/// </seealso>
		public abstract int type();
		
		/// <summary> Returns the string representation of this prompt.  The answers
		/// are encoded in a format for use by the prirevia mobile service.
		/// 
		/// </summary>
		/// <returns> A string that represents the answers to this prompt.
		/// </returns>
		public abstract String toPromptAnswers(Object value_Renamed);
		
		/// <summary> Determines if the value (user answers to this prompt) are the correct
		/// type to use and answer this prompt.  The definition of acceptable
		/// differs for each type of prompt.  Most prompts are satisfied if they
		/// are given a single string value.  However, others (e.g. {@link
		/// PSearchSelectBox}, {@link PDataSourceBox}) use objects more
		/// applicable (e.g. Cell, Select).
		/// </summary>
		/// <param name="value">The object to test for acceptability.
		/// 
		/// </param>
		/// <returns> True if it is, false if not.
		/// </returns>
		public abstract bool isAcceptable(Object value_Renamed);
		
		/// <summary> Creates an Object that is an Acceptable Value.
		/// 
		/// </summary>
		/// <param name="s">the string from which the Object is created
		/// 
		/// </param>
		/// <returns> the Object that is a Acceptable Value (an Object that can
		/// be passed to isAcceptable and return true.
		/// </returns>
		public abstract Object createAcceptableValueFromString(String s);
		
		public virtual Prompt.Range DefaultRange
		{
			get
			{
				if (rangeSelections == null || rangeSelections.Count == 0)
					return null;
				return (Prompt.Range) rangeSelections[0];
			}
		}
		
		public virtual Prompt.Range[] DefaultRanges
		{
			get
			{
				if (rangeSelections == null || rangeSelections.Count == 0)
					return new Prompt.Range[0];
				Prompt.Range[] retVal = new Prompt.Range[rangeSelections.Count];
				IEnumerator ite = rangeSelections.GetEnumerator();
				int i = 0;
				while (ite.MoveNext())
					retVal[i++] = (Prompt.Range) ite.Current;
				return retVal;
			}
			
		}
		public virtual String DefaultValue
		{
			get
			{
				if (selections == null || selections.Count == 0)
					return "";
				IEnumerator ite = selections.keys();
				ite.MoveNext();
				return (String) ite.Current;
			}
			
		}
		public virtual String[] DefaultsKeys
		{
			get
			{
				if (selections == null || selections.Count == 0)
					return new String[0];
				String[] retVal = new String[selections.Count];
				int i = 0;
				IEnumerator ite = selections.keys();
				while (ite.MoveNext())
				{
					retVal[i++] = (String) ite.Current;
				}
				return retVal;
			}
		}
		
		public virtual String[] DefaultsValues
		{
			get
			{
				if (selections == null || selections.Count == 0)
					return new String[0];
				String[] retVal = new String[selections.Count];
				int i = 0;
				IEnumerator ite = selections.keys();
				while (ite.MoveNext())
				{
					String k = (String) ite.Current;
					String v = (String) selections[k];
					retVal[i++] = v;
				}
				return retVal;
			}
		}
		public virtual System.Collections.Hashtable Defaults
		{
			get
			{
				return selections;
			}
		}
		public virtual String ColumnName
		{
			get
			{
				return columnName;
			}
			
			set
			{
				columnName = value;
			}
			
		}
		public virtual bool NoAdorn
		{
			get
			{
				return noadorn;
			}
			
			set
			{
				noadorn = value;
			}
			
		}
		public virtual String Id
		{
			get
			{
				return id;
			}
			
			set
			{
				id = value;
			}
			
		}
		public virtual String Name
		{
			get
			{
				return name;
			}
			
			set
			{
				name = value;
			}
			
		}
		public virtual bool Auto
		{
			get
			{
				return autosubmit;
			}
			
			set
			{
				autosubmit = value;
			}
			
		}
		
		/// <summary> Retrieves the custom label for the square where the control
		/// (textbox, selection control, etc.) is placed.  The general rule is if
		/// the label is not available as part of the XML parsing to create the
		/// prompt, a label is created from the Column Name (this is the way
		/// HTMLPromptHandler did it).  This label is used only when generating
		/// the HTML prompts.
		/// 
		/// </summary>
		/// <returns> The label for this prompt.
		/// </returns>
		public virtual String Label
		{
			get
			{
				if (label == null)
				{
					// fill in the label
					String l = "";
					if (ColumnName != null && !ColumnName.Equals(""))
					{
						l = ColumnName;
					}
					else
					{
						l = (Name == null) ? "" : Name;
					}
					
					// if it is required, create it an asterisk
					if (Required)
						l = "* " + l;
					
					this.label = l;
				}
				return label;
			}
			
		}
		public virtual bool MultiSelect
		{
			get
			{
				return multiSelect;
			}
			
			set
			{
				multiSelect = value;
			}
			
		}
		public virtual bool Required
		{
			get
			{
				return required;
			}

            set
            {
                required = value;
            }
		}
		/// <summary> Adds a default selection to this prompt.  The display value is
		/// used as the key and the use value is mapped to it.
		/// 
		/// </summary>
		/// <param name="useValue">The value (as a string) that is mapped to the key.
		/// </param>
		/// <param name="displayValue">The key that the value is mapped to.
		/// </param>
		public virtual void addSelection(String useValue, String displayValue)
		{
			if (selections == null)
				selections = new CMLinkedHashtable();
			
			selections.put(displayValue, useValue);
		}
		public virtual void addRangeSelection(String startUseValue, String startDisplayValue, String endUseValue, String endDisplayValue)
		{
			if (rangeSelections == null)
				rangeSelections = ArrayList.Synchronized(new ArrayList(10));
			
			Range r = new Range(startDisplayValue, startUseValue, endUseValue, endDisplayValue);
			rangeSelections.Add(r);
		}
		
		/// <summary> Returns the string representation to use within prompt passback
		/// values (this is the special format that the USER_PARAMETERS argument
		/// uses.  It begins with
		/// <code>
		/// &lt;promptValues required="..." autosubmit="..."  range="..." multiselect="..."&gt;
        /// &lt;name&gt;...&lt;/name&gt;
        /// </code>
		/// but the other values are who is to be created by the sub-classes of
		/// the prompt @{link {@link PTextBox}, {@link PDateTimeBox} ...).
		/// 
		/// </summary>
		/// <returns> A string representing the answers to this prompt.
		/// </returns>
		public virtual String createPromptValues(bool empty)
		{
			StringBuilder buffer = new StringBuilder();
			
			buffer.Append("<promptValues");
			if (Required)
				buffer.Append(" required=\"true\"");
			else
				buffer.Append(" required=\"false\"");
			if (Auto)
				buffer.Append(" autosubmit=\"true\"");
			else
				buffer.Append(" autosubmit=\"false\"");
			if (isRange())
				buffer.Append(" range=\"true\"");
			else
				buffer.Append(" range=\"false\"");
			if (MultiSelect)
				buffer.Append(" multiselect=\"true\"");
			else
				buffer.Append(" multiselect=\"false\"");
			if (empty)
				buffer.Append(" empty=\"true\"");
			else
				buffer.Append(" empty=\"false\"");
			
			buffer.Append(" type=\"" + type() + "\"");
			
			buffer.Append(">");
			
			buffer.Append("<name>" + XMLHelper.encodeXml(Name) + "</name>");
			
			return buffer.ToString();
		}
		
		/// <summary> Sets whether the options/results of this prompt can range.  This
		/// is used by the prompt control classes to determine if they are
		/// dealing with simple or range results.
		/// </summary>
		public void setRange(bool range)
		{
			this.range = range;
		}
		
		public bool isRange()
		{
			return range;
		}
		
		/// <summary> Determines if a string can be parsed as a number.
		/// 
		/// </summary>
		/// <param name="s">The string to check.
		/// 
		/// </param>
		/// <returns> True if the string is numeric, false otherwise.
		/// </returns>
		public static bool isNumeric(String s)
		{
			try
			{
				Single.Parse(s);
				return true;
			}
			catch (FormatException e)
			{
				return false;
			}
		}
		
		/// <summary> Determines if all strings in an array are numeric.
		/// 
		/// </summary>
		/// <param name="s">The array of strings to check.
		/// 
		/// </param>
		/// <returns> True if all strings are numeric, false otherwise.
		/// </returns>
		public static bool isNumeric(String[] s)
		{
			for (int i = 0; i < s.Length; i++)
			{
				if (!isNumeric(s[i]))
					return false;
			}
			return true;
		}
		
		/// <summary> Determines if all strings in an array of arrays are numeric.
		/// 
		/// </summary>
		/// <param name="s">The arrays of strings to check.
		/// 
		/// </param>
		/// <returns> True if all strings are numeric, false otherwise.
		/// </returns>
		public static bool isNumeric(String[][] s)
		{
			for (int i = 0; i < s.Length; i++)
			{
				if (!isNumeric(s[i]))
					return false;
			}
			return true;
		}
		
		/// <summary> Determines if a string is empty or not.  A string is empty
		/// if it is null or zero length.
		/// 
		/// </summary>
		/// <param name="s">The string to check.
		/// 
		/// </param>
		/// <returns> True if the string is null or zero length, false otherwise.
		/// </returns>
		public static bool isEmpty(String s)
		{
			if (s == null || s.Length == 0)
				return true;
			return false;
		}
		
		/// <summary> Determines if an array of Strings is empty or not.  An array is empty
		/// if all strings are null or zero length.
		/// 
		/// </summary>
		/// <param name="s">The array of strings to check.
		/// 
		/// </param>
		/// <returns> True if all strings are null or zero length, false otherwise.
		/// </returns>
		public static bool isEmpty(String[] s)
		{
			for (int i = 0; i < s.Length; i++)
			{
				if (!isEmpty(s[i]))
					return false;
			}
			return true;
		}
		
		/// <summary> Determines if an array of arrays of Strings is empty or not.  It
		/// is empty if all interior arrays are empty.
		/// 
		/// </summary>
		/// <param name="s">The arrays of strings to check.
		/// 
		/// </param>
		/// <returns> True if all strings are null or zero length, false otherwise.
		/// </returns>
		public static bool isEmpty(String[][] s)
		{
			for (int i = 0; i < s.Length; i++)
			{
				if (!isEmpty(s[i]))
					return false;
			}
			return true;
		}

        private static bool _isNull(Object s)
        {
            if (s == null)
                return true;
            return false;
        }

        public static bool isNull(Object s)
        {
            if (s is Object[])
                return isNull((Object[])s);
            else if (s is Object[][])
                return isNull((Object[])(Object[][])s);
            else
                return _isNull(s);
        }

        public static bool isNull(Object[] s)
        {
            for (int i = 0; i < s.Length; i++)
            {
                if (!_isNull(s[i]))
                    return false;
            }
            return true;
        }


        /// <summary> Determines if all interior arrays of an array of arrays of
        /// Strings are null.
        /// 
        /// </summary>
        /// <param name="s">The arrays of strings to check.
        /// 
        /// </param>
        /// <returns> True if all interior arrays are null, false otherwise.
        /// </returns>
        public static bool isNull(String[][] s)
        {
            for (int i = 0; i < s.Length; i++)
            {
                if (!_isNull(s[i]))
                    return false;
            }
            return true;
        }
		
		/// <summary> Determines if an array of Strings are a range or not.  An array is a
		/// range if its length is 2.
		/// 
		/// </summary>
		/// <param name="s">The array of strings to check.
		/// 
		/// </param>
		/// <returns> True if the array of strings has length 2, false otherwise.
		/// </returns>
		public static bool isRange(String[] s)
		{
			if (s.Length == 2)
				return true;
			return false;
		}
		
		/// <summary> Determines if an array of arrays of Strings are a range or not.  An
		/// array of arrays is a range if all the interior arrays are ranges
		/// themselves.  That is, all interior arrays must have length 2.
		/// 
		/// </summary>
		/// <param name="s">The array of strings to check.
		/// 
		/// </param>
		/// <returns> True if all internal arrays have length 2, false otherwise.
		/// </returns>
		public static bool isRange(String[][] s)
		{
			for (int i = 0; i < s.Length; i++)
			{
				if (!isRange(s[i]))
					return false;
			}
			return true;
		}
		public static String createPRangeValue(String start, String end, bool inclusive)
		{
			StringBuilder buffer = new StringBuilder();
			
			String temp = "" + inclusive;
			temp = temp.ToLower();
			
			buffer.Append("<RangePValue><inclusive>" + temp + "</inclusive>");

			if (start != null && start.Trim().Length != 0)
				buffer.Append("<start><inclusive>" + temp + "</inclusive><useValue>" + XMLHelper.encodeXml(start) + "</useValue></start>");
			
			if (end != null && end.Trim().Length != 0)
				buffer.Append("<end><inclusive>" + temp + "</inclusive><useValue>" + XMLHelper.encodeXml(end) + "</useValue></end>");
			
			buffer.Append("</RangePValue>");
			
			return buffer.ToString();
		}
		public static String createPSimpleValue(String value_Renamed, bool inclusive)
		{
			StringBuilder buffer = new StringBuilder();
			
			String temp = "" + inclusive;
			temp = temp.ToLower();
			
			buffer.Append("<SimplePValue>");

			if (value_Renamed.Length > 0)
				buffer.Append("<inclusive>" + temp + "</inclusive><useValue>" + XMLHelper.encodeXml(value_Renamed) + "</useValue>");
			else
				buffer.Append("<inclusive>" + temp + "</inclusive><useValue/>");
			
			buffer.Append("</SimplePValue>");
			
			return buffer.ToString();
		}
		public override int GetHashCode()
		{
			int prime = 31;
			int result = 1;
			result = prime * result + ((columnName == null)?0:columnName.GetHashCode());
			result = prime * result + (multiSelect?1231:1237);
			result = prime * result + ((name == null)?0:name.GetHashCode());
			return result;
		}
		public override bool Equals(Object obj)
		{
			if (this == obj)
				return true;
			if (obj == null)
				return false;
			if (GetType() != obj.GetType())
				return false;
			Prompt other = (Prompt) obj;
			if (type() != other.type())
				return false;
			if (columnName == null)
			{
				if (other.columnName != null)
					return false;
			}
			else if (!columnName.Equals(other.columnName))
				return false;
			if (multiSelect != other.multiSelect)
				return false;
			if (name == null)
			{
				if (other.name != null)
					return false;
			}
			else if (!name.Equals(other.name))
				return false;
			return true;
		}
		public static String toStringEntry(String key, Object value_Renamed)
		{
			if (value_Renamed != null)
			{
				value_Renamed = XMLHelper.encodeXml("" + value_Renamed);
				return key + "=\"" + value_Renamed + "\" ";
			}
			return "";
		}
		public static String toStringEntry(String key, bool value_Renamed)
		{
			return key + "=\"" + value_Renamed + "\" ";
		}
		public static String toStringEntry(String key, int value_Renamed)
		{
			return key + "=\"" + value_Renamed + "\" ";
		}
		public override String ToString()
		{
			return toStringEntry("id", Id) + toStringEntry("auto", Auto) + toStringEntry("req", Required) + toStringEntry("multiselect", MultiSelect) + toStringEntry("range", isRange()) + toStringEntry("label", Label) + toStringEntry("name", (Name == null) ? null : ("p_" + Name)) + toStringEntry("type", Tag) + toStringEntry("noadorn", NoAdorn) + toStringEntry("columnname", ColumnName);
		}
		
		public class Range
		{
			virtual public String StartUseValue
			{
				get
				{
					return startUseValue;
				}
				
			}
			virtual public String StartDisplayValue
			{
				get
				{
					return startDisplayValue;
				}
				
			}
			virtual public String EndUseValue
			{
				get
				{
					return endUseValue;
				}
				
			}
			virtual public String EndDisplayValue
			{
				get
				{
					return endDisplayValue;
				}
				
			}

            public Range(String startDisplayValue, String startUseValue, String endUseValue, String endDisplayValue)
            {
                this.startDisplayValue = startDisplayValue;
                this.startUseValue = startUseValue;
                this.endUseValue = endUseValue;
                this.endDisplayValue = endDisplayValue;

            }
			private String startUseValue;
			private String startDisplayValue;
			private String endUseValue;
			private String endDisplayValue;
		}
	}
}
