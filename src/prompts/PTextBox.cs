namespace com.prirevia.mobile.prompts
{
	using System;
	using System.Text;
	using CMException = com.prirevia.mobile.common.CMException;
	using CMErrors = com.prirevia.mobile.common.CMErrors;
	using CMLinkedHashtable = com.prirevia.mobile.common.CMLinkedHashtable;
	using CMStringHelper = com.prirevia.mobile.common.CMStringHelper;
	using XMLHelper = com.prirevia.mobile.xml.XMLHelper;
	
	/// <summary> The PTextBox class represents a prompt for getting one or more text values
	/// from the user.  If this class is in its single mode, both textboxes will
	/// always be shown.  If it is in multiple mode, only the first textbox is
	/// rendered until the user clicks the plus button, which adds a new pair of
	/// textboxes (hidden prior to that).  It is up to the calling presentation
	/// layer to handle this.
	/// </summary>
	public class PTextBox : Prompt
	{
		
		/// <summary> Checks to this prompting control is in numeric mode.  <code>true</code>
		/// means that only numeric data is to be used.  If the textboxes
		/// receive data that is not numeric, an exception is thrown (see
		/// isAcceptable).
		/// 
		/// 
		/// </summary>
		/// <returns> True if the prompt is in numeric-only mode, false otherwise.
		/// </returns>
		public virtual bool NumericOnly
		{
			get
			{
				return numericOnly;
			}
			
			set
			{
				numericOnly = value;
			}
			
		}
		override public String Tag
		{
			get
			{
				return "PTextBox";
			}
			
		}
		public virtual bool MultiLine
		{
			get
			{
				return multiLine;
			}
			
			set
			{
				multiLine = value;
			}
			
		}
		public virtual bool Masked
		{
			get
			{
				return masked;
			}
			
			set
			{
				masked = value;
			}
			
		}
		
		/// <summary> Returns the type of this prompt.
		/// 
		/// </summary>
		/// <returns> The constant integer representing the TEXT type.
		/// 
		/// </returns>
		/// <seealso cref="Prompt.TEXT">
		/// </seealso>
		public override int type()
		{
			return Prompt.TEXT;
		}
		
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
		public override bool isAcceptable(Object value_Renamed)
		{
            // make sure it is not null if required
            if (isNull(value_Renamed))
            {
                if (Required)
                    throw new CMException(CMErrors.VALIDATE_REQUIRED, new String[]{Label});
                return true;
            }

            if (isRange())
            {
				// check multi select stuff
				if (MultiSelect)
				{
					// In range and multi-select mode each inner array holds one start and end
					// pair.
					if (!(value_Renamed is String[][]))
						throw new System.ArgumentException("Must be instance of String[][]");
					String[][] s = (String[][]) value_Renamed;
					if (Required && isEmpty(s))
						throw new CMException(CMErrors.VALIDATE_REQUIRED, new String[]{Label});
					
					// This check is not guarded by isEmpty, so in numeric mode every box must hold
					// a number, and a blank box fails Single.Parse.
					if (NumericOnly && ! isNumeric(s))
						throw new CMException(CMErrors.VALIDATE_NUMERIC_ONLY, new String[]{Label});
				}
				else
				{
					if (!(value_Renamed is String[]))
						throw new System.ArgumentException("Must be instance of String[]");
					
					String[] s = (String[]) value_Renamed;
					if (Required && isEmpty(s))
						throw new CMException(CMErrors.VALIDATE_REQUIRED, new String[]{Label});
					
					// isEmpty is true only when every box is blank. Once one box is filled, a
					// blank partner also fails isNumeric.
					if ( ! isEmpty(s) && NumericOnly && ! isNumeric(s))
						throw new CMException(CMErrors.VALIDATE_NUMERIC_ONLY, new String[]{Label});
				}
			}
			else
			{
				if (MultiSelect)
				{
					if (!(value_Renamed is String[]))
						throw new System.ArgumentException("Must be instance of String[]");
					
					String[] s = (String[]) value_Renamed;
					if (Required && isEmpty(s))
						throw new CMException(CMErrors.VALIDATE_REQUIRED, new String[]{Label});
					
					if (! isEmpty(s) && NumericOnly && !isNumeric(s))
						throw new CMException(CMErrors.VALIDATE_NUMERIC_ONLY, new String[]{Label});
				}
				else
				{
					// Single mode expects a plain String. An empty String[] or String[][] in the
					// other modes has already passed as null above.
					if (!(value_Renamed is String))
						throw new System.ArgumentException("Must be instance of String");
					
					String s = (String) value_Renamed;
					if (Required && isEmpty(s))
						throw new CMException(CMErrors.VALIDATE_REQUIRED, new String[]{Label});
					
					if (! isEmpty(s) && NumericOnly && !isNumeric(s))
						throw new CMException(CMErrors.VALIDATE_NUMERIC_ONLY, new String[]{Label});
				}
			}
			return true;
		}
		
		/// <summary> Creates an Object that is an Acceptable Value.
		/// 
		/// </summary>
		/// <param name="s">the string from which the Object is created
		/// 
		/// </param>
		/// <returns> the Object that is a Acceptable Value (an Object that can
		/// be passed to isAcceptable and return true.
		/// </returns>
		public override Object createAcceptableValueFromString(String s)
		{
			// Wraps the string in the same shape that isAcceptable expects for the current range
			// and multi-select settings.
			if (isRange() && MultiSelect)
				return new String[][]{new String[]{s}};
			else if (isRange() || MultiSelect)
				return new String[]{s};
			else
				return s;
		}
		
		/// <summary> Creates the prompt answers for the given value, which is either a
		/// String, a String[][] (if the prompt is in MultiSelect and Range mode), or
		/// a String[] (if the prompt is in MultiSelect or Range mode).
		/// 
		/// </summary>
		/// <returns> the prompt values of this prompt.
		/// </returns>
		public override String toPromptAnswers(Object value_Renamed)
		{
			StringBuilder retVal = new StringBuilder();

			// create the values part
			retVal.Append("<values>");
			
			// Stays true until some box holds text. It decides both whether items are written and
			// the empty attribute in the header.
			bool isEmpty = true;
			
			if (isNull(value_Renamed))
			{
				// A required prompt with no value yields an empty string, not a document.
				if (Required)
					return "";
			}
			else
			{
				StringBuilder buffer = new StringBuilder();
				
				// for each element, create the correct string, and add it to the
				// buffer
				if (isRange())
				{
					if (MultiSelect)
					{
						String[][] s = (String[][]) value_Renamed;
                        foreach (String[] vals in s)
						{
                            // Each inner array needs at least two entries. Entries past the second
                            // are ignored.
                            String s1 = vals[0];
                            String s2 = vals[1];
                            if (s1.Length != 0 || s2.Length != 0)
							{
								isEmpty = false;
								// Start and end are swapped only when both are filled. Numeric
								// mode compares as Single and otherwise ordinal text is compared,
								// so "10" and "9" are swapped numerically but not as text.
								if (s1.Length > 0 && s2.Length > 0)
								{
									if (NumericOnly)
									{
                                        // isAcceptable is expected to have rejected non-numeric
                                        // text already. Here Single.Parse would throw
                                        // FormatException.
                                        Single tmp1 = Single.Parse(s1);
                                        Single tmp2 = Single.Parse(s2);
										if (tmp1 > tmp2)
										{
											String tmp = s1;
											s1 = s2;
											s2 = tmp;
										}
									}
									else
									{
										if (String.CompareOrdinal(s1, s2) > 0)
										{
											String tmp = s1;
											s1 = s2;
											s2 = tmp;
										}
									}
								}
                                buffer.Append("<item>" + createPRangeValue(s1, s2, true) + "</item>");
							}
						}
					}
					else
					{
						String[] s = (String[]) value_Renamed;
                        String s1 = s[0];
                        String s2 = s[1];
                        if (s1.Length != 0 || s2.Length != 0)
						{
							isEmpty = false;
							if (s1.Length > 0 && s2.Length > 0)
							{
								if (NumericOnly)
								{
                                    Single tmp1 = Single.Parse(s1);
                                    Single tmp2 = Single.Parse(s2);
									if (tmp1 > tmp2)
									{
                                        String tmp = s1;
                                        s1 = s2;
                                        s2 = tmp;
									}
								}
								else
								{
									if (String.CompareOrdinal(s1, s2) > 0)
									{
                                        String tmp = s1;
                                        s1 = s2;
                                        s2 = tmp;
									}
								}
							}
							buffer.Append("<item>" + createPRangeValue(s1, s2, true) + "</item>");
						}
					}
				}
				else if (MultiSelect)
				{
					String[] s = (String[]) value_Renamed;
					for (int i = 0; i < s.Length; i++)
					{
						// Blank entries still get an item, but when every entry is blank the whole
						// buffer is dropped below.
						if (s[i].Length > 0)
							isEmpty = false;
                        buffer.Append("<item>" + createPSimpleValue(s[i], true) + "</item>");
					}
				}
				else
				{
					String s = (String) value_Renamed;
					if (s.Length > 0)
						isEmpty = false;
                    buffer.Append("<item>" + createPSimpleValue(s, true) + "</item>");
				}
				if (!isEmpty)
					retVal.Append(buffer.ToString());
			}
			
			retVal.Append("</values>");

			retVal.Append("</promptValues>");
			// The header goes in last so its empty flag reflects whether any value was written.
			retVal.Insert(0, createPromptValues(isEmpty));
			
			return retVal.ToString();
		}
		public override String ToString()
		{
			return base.ToString() + toStringEntry("multiline", MultiLine) + toStringEntry("masked", Masked) + toStringEntry("numeric", NumericOnly);
		}
		
		private bool numericOnly;
		private bool multiLine;
		private bool masked;
	}
}
