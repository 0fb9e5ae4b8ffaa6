using System;
using System.Collections;
using System.Text;
using com.prirevia.mobile.common;
using com.prirevia.mobile.xml;

namespace com.prirevia.mobile.prompts
{
	/// <summary>
	/// A list box prompt; options maps display values to use values, in arrival order. The
	/// controls answer with display values, which are sent as their use values.
	/// </summary>
	public class PListBox : Prompt
	{
		private CMLinkedHashtable options = new CMLinkedHashtable();
		
		public PListBox()
		{
		}
		
		public override String Tag
		{
			get
			{
				return "PListBox";
			}
			
		}
		public virtual Hashtable Options
		{
			get
			{
				return options;
			}
		}
		
		public override int type()
		{
			return Prompt.LIST;
		}
		
		/// <summary>
		/// A blank display value shows the use value instead.
		/// </summary>
		public virtual void  addOption(String useValue, String displayValue)
		{
			if (displayValue == null || displayValue.Length == 0)
				displayValue = useValue;
			options.put(displayValue, useValue);
		}
		
		/// <returns> the display values of the options, in arrival order.
		/// </returns>
		public virtual String[] listValues()
		{
			String[] retVal = new String[options.Count];
			int i = 0;
			IEnumerator ite = options.keys();
			while (ite.MoveNext())
				retVal[i++] = (String) ite.Current;
			return retVal;
		}
		
		/// <summary>
		/// Returns the use value of a display value; a value that is no display value is taken as a
		/// use value already.
		/// </summary>
		private String useValueOf(String value_Renamed)
		{
			String use = (String) options[value_Renamed];
			return (use == null) ? value_Renamed : use;
		}
		
		/// <summary>
		/// Takes a String or an array of Strings (one per selection, or start and end of a range).
		/// Every value given must be one of the options.
		/// </summary>
		public override bool isAcceptable(Object value_Renamed)
		{
			if (isNull(value_Renamed))
			{
				if (Required)
					throw new CMException(CMErrors.VALIDATE_REQUIRED, new String[]{Label});
				return true;
			}
			Object[] values = (value_Renamed is String) ? new Object[]{value_Renamed} : (Object[]) value_Renamed;
			String[] s = new String[values.Length];
			Array.Copy(values, s, values.Length);
			if (Required && isEmpty(s))
				throw new CMException(CMErrors.VALIDATE_REQUIRED, new String[]{Label});
			
			for (int i = 0; i < s.Length; i++)
			{
				if (!isEmpty(s[i]) && !options.ContainsKey(s[i]) && !options.ContainsValue(s[i]))
					throw new CMException(CMErrors.VALIDATE_INVALID_SELECTION, new String[]{Label});
			}
			return true;
		}
		
		public override Object createAcceptableValueFromString(String s)
		{
			return new String[]{s};
		}
		
		/// <summary>
		/// A range prompt sends its two values as one RangePValue, any other prompt one
		/// SimplePValue per value.
		/// </summary>
		public override String toPromptAnswers(Object value_Renamed)
		{
			StringBuilder retVal = new StringBuilder();
			retVal.Append("<values>");
			bool isEmpty = true;
			
			if (isNull(value_Renamed))
			{
				if (Required)
					return "";
			}
			else
			{
				Object[] values = (value_Renamed is String) ? new Object[]{value_Renamed} : (Object[]) value_Renamed;
				StringBuilder buffer = new StringBuilder();
				if (isRange() && values.Length == 2)
				{
					String s1 = (values[0] == null) ? "" : XMLHelper.encodeXml(useValueOf((String) values[0]));
					String s2 = (values[1] == null) ? "" : XMLHelper.encodeXml(useValueOf((String) values[1]));
					if (s1.Length != 0 || s2.Length != 0)
					{
						isEmpty = false;
						buffer.Append("<item>" + createPRangeValue(s1, s2, true) + "</item>");
					}
				}
				else
				{
					for (int i = 0; i < values.Length; i++)
					{
						String s = (values[i] == null) ? "" : useValueOf((String) values[i]);
						if (s.Length > 0)
							isEmpty = false;
						buffer.Append("<item>" + createPSimpleValue(s, true) + "</item>");
					}
				}
				if (!isEmpty)
					retVal.Append(buffer.ToString());
			}
			
			retVal.Append("</values>");
			retVal.Append("</promptValues>");
			retVal.Insert(0, createPromptValues(isEmpty));
			return retVal.ToString();
		}
	}
}
