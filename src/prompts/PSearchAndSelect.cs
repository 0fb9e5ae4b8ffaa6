using System;
using System.Collections;
using com.prirevia.mobile.common;
using com.prirevia.mobile.xml;

namespace com.prirevia.mobile.prompts
{
	/// <summary>
	/// A search-and-select prompt; options maps display values to use values.
	/// </summary>
	public class PSearchAndSelect : Prompt
	{
		private bool caseInsensitive;
		private bool matchAll;
		private bool matchAnywhere;
		private Hashtable options = Hashtable.Synchronized(new Hashtable());
		private bool showOpt = true;
		private string parameter;
		private string cascadeOn;
		private bool prePopulate;
		private bool disabled;
		private string searchValue;
		
		
		public PSearchAndSelect()
		{
		}
		
		public override string Tag
		{
			get
			{
				return "PSearchAndSelect";
			}
			
		}
		public virtual string Parameter
		{
			get
			{
				return parameter;
			}

			set
			{
				this.parameter = value;
			}
			
		}
		public virtual Hashtable Options
		{
			get
			{
				return options;
			}
		}
		public virtual bool CaseInsensitive
		{
			get
			{
				return caseInsensitive;
			}

			set
			{
				caseInsensitive = value;
			}
			
		}

		public virtual bool ShowOpt
		{
			get
			{
				return showOpt;
			}
			
			set
			{
				showOpt = value;
			}
		}
		
		public virtual bool MatchAll
		{
			get
			{
				return matchAll;
			}

			set
			{
				matchAll = value;
			}
			
		}

		public virtual bool MatchAnywhere
		{
			get
			{
				return matchAnywhere;
			}

			set
			{
				matchAnywhere = value;
			}
			
		}

		public virtual string SearchValue
		{
			get
			{
				return searchValue;
			}

			set
			{
				this.searchValue = value;
			}
			
		}

		public virtual string CascadeOn
		{
			get
			{
				return cascadeOn;
			}

			set
			{
				this.cascadeOn = value;
			}
			
		}
		
		public virtual bool PrePopulate
		{
			get
			{
				return prePopulate;
			}

			set
			{
				this.prePopulate = value;
			}
			
		}

		
		public virtual bool Disabled
		{
			get
			{
				return disabled;
			}

			set
			{
				this.disabled = value;
			}
			
		}
		public virtual void  addOption(string displayValue, string useValue)
		{
			if (options is CMLinkedHashtable)
			{
				((CMLinkedHashtable)options).put(displayValue, useValue);
			}
			else
			{
				options[displayValue] = useValue;
			}
		}
		
		public virtual void  resetOptions(Hashtable options)
		{
			this.options.Clear();
			if (options == null || options.Count == 0)
			{
				return ;
			}
			
			// copy specified options to this.options
			IEnumerator i;
			if (options is CMLinkedHashtable)
			{
				i = ((CMLinkedHashtable)options).keys();
			}
			else
			{
				i = options.Keys.GetEnumerator();
			}

			while (i.MoveNext())
			{
				string displayValue = (string) i.Current;
				string useValue = (string) options[displayValue];
				addOption(displayValue, useValue);
			}
		}
		
		/// <summary>
		/// A null value, or an empty array, is accepted only when the prompt is not required;
		/// otherwise CMException 1404 is thrown with the label. Any array is accepted, while a
		/// single string must be a display key in options.
		/// </summary>
		public override bool isAcceptable(System.Object value)
		{
			if (isNull(value))
			{
				if (Required)
				{
					throw new CMException(CMErrors.VALIDATE_REQUIRED, new String[]{Label});
				}
				return true;
			}
			
			if (value is System.String[])
			{
				if (isEmpty((System.String[]) value))
				{
					if (Required)
					{
						throw new CMException(CMErrors.VALIDATE_REQUIRED, new String[]{Label});
					}
				}
				
				return true;
			}
			else if (value is System.String)
			{
				if (options.ContainsKey(value))
				{
					return true;
				}
			}
			return false;
		}
		
		
		/// <summary> Create an object suitable for passing to isAcceptable via
		/// javax.microedition.midlet.CanvasItem from a user inputed string. For
		/// example if the PromptItem is a text input, then the createAcceptableValue
		/// function would just return s as a string. When the PromptItem is of type
		/// boolean the return is a boxed boolean type etc. This function is supposed
		/// to be a utility so that each subclass of PromptItem doesn't have to
		/// extract info from the items it hosts. We don't check to see if the
		/// objec is aceptable before returning from this method. If esoteric objects
		/// are being used (such as the multi-select values as a hashtable) then this
		/// method won't work and the subclasses should roll their own.
		/// 
		/// </summary>
		/// <Exception cref = "com.prirevia.mobile.common.CMException"> <code> PromptException
		/// </code> could be thrown.
		/// 
		/// 
		/// </Exception>
		public override object createAcceptableValueFromString(System.String s)
		{
			return s;
		}
		
		public virtual string toSearchPromptAnswers(string value)
		{
			return toSearchPromptAnswers(value, CaseInsensitive, MatchAll, MatchAnywhere);
		}

		/// <summary>
		/// caseInsensitive is written only when false, while matchAll and matchAnywhere are always
		/// written.
		/// </summary>
		public virtual string toSearchPromptAnswers(string value, bool caseInsensitive, bool matchAll, bool matchAnywhere)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("<searchPValue>");
			sb.Append("<value>" + XMLHelper.encodeXml(value) + "</value>");
			sb.Append("<parameterName>" + XMLHelper.encodeXml(Name) + "</parameterName>");
			sb.Append("<id>" + XMLHelper.encodeXml(Id) + "</id>");
			if (!caseInsensitive)
			{
				sb.Append("<caseInsensitive>false</caseInsensitive>");
			}
			sb.Append("<matchAll>" + (matchAll ? "true" : "false") + "</matchAll>");
			sb.Append("<matchAnywhere>" + (matchAnywhere ? "true" : "false") + "</matchAnywhere>");
			sb.Append("</searchPValue>");
			return sb.ToString();
		}
		
		/// <summary> Convert the value generated from the selections in an PItem into a
		/// prompt answers entry thats ready for sending back to server.
		/// 
		/// </summary>
		/// <param name="value">the Object to be converted into a prompt answer, it is
		/// expected to be of the type described in the
		/// 
		/// </param>
		/// <seealso cref="createAcceptableValueFromString">
		/// </seealso>
		public override string toPromptAnswers(object value)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("<values>");
			bool isNull = true;
			// A null value on a required prompt returns an empty string rather than an XML
			// fragment.
			if (Prompt.isNull(value))
			{
				if (Required)
				{
					return "";
				}
			}
			else
			{
				string[] values = (string[]) value;
				System.Text.StringBuilder valuesSB = new System.Text.StringBuilder();
				for (int i = 0; i < values.Length; i++)
				{
					string v = values[i];
					
					valuesSB.Append("<item>");
					PSearchAndSelect p = this;
					// For range prompts, each pair of unequal neighbours becomes one range and i
					// is advanced past both; equal neighbours fall through to a simple value.
					if (p.isRange() && values.Length > (i + 1) && (!values[i].Equals(values[i + 1])))
					{
						valuesSB.Append("<RangePValue>");
						valuesSB.Append("<inclusive>true</inclusive>"); // always true according to lri-demoenc.html
						valuesSB.Append("<start>");
						string start = values[i++];
						if (start.Length != 0)
						{
							isNull = false;
						}
						valuesSB.Append("<inclusive>true</inclusive><useValue>" + XMLHelper.encodeXml(start) + "</useValue>");
						valuesSB.Append("</start>");
						string end = values[i];
						if (end.ToString().Length != 0)
						{
							isNull = false;
						}
						
						valuesSB.Append("<end>");
						valuesSB.Append("<inclusive>true</inclusive><useValue>" + XMLHelper.encodeXml(end) + "</useValue>");
						valuesSB.Append("</end>");
						valuesSB.Append("</RangePValue>");
					}
					else
					{
						valuesSB.Append("<SimplePValue>");
						if (v.Length == 0)
						{
							// Some folks in our report engine team recommended using "empty" instead of an "empty string" for submitting multiple select values
							valuesSB.Append("<inclusive>true</inclusive><useValue/>");
						}
						else
						{
							isNull = false;
							valuesSB.Append("<inclusive>true</inclusive><useValue>" + XMLHelper.encodeXml(v) + "</useValue>");
						}
						valuesSB.Append("</SimplePValue>");
					}
					valuesSB.Append("</item>");
				}
				// If every value was empty, the items are left out and createPromptValues receives
				// isNull as true.
				if (!isNull)
				{
					sb.Append(valuesSB.ToString());
				}
			}
			sb.Append("</values>");
			// The closing tag is balanced by the opening fragment that createPromptValues inserts
			// at the front.
			sb.Append("</promptValues>");
			sb.Insert(0, createPromptValues(isNull));
			return sb.ToString();
		}
		
		public override int type()
		{
			return 5;
		}

		public override System.String ToString()
		{
			return base.ToString() + toStringEntry("cascadeon", CascadeOn) + toStringEntry("disable", Disabled) + toStringEntry("caseinsensitive", CaseInsensitive) + toStringEntry("matchall", MatchAll) + toStringEntry("matchanywhere", MatchAnywhere) + toStringEntry("prepopulate", PrePopulate) + toStringEntry("showopt", ShowOpt) + toStringEntry("searchvalue", SearchValue) + toStringEntry("parameter", Parameter);
		}

		public class Search
		{
			public bool matchAll;
			public bool matchAny;
			public bool caseInsensitive;
			public System.String value_Renamed;

			public Search(bool caseInsensitive, bool matchAll, bool matchAny, System.String value_Renamed)
			{
				this.caseInsensitive = caseInsensitive;
				this.matchAll = matchAll;
				this.matchAny = matchAny;
				this.value_Renamed = value_Renamed;
			}

			/// <summary>
			/// The prime and the 1231/1237 constants follow the usual 31-based hash pattern; it
			/// uses the same fields as Equals, so equal searches hash the same.
			/// </summary>
			public override int GetHashCode()
			{
				int prime = 31;
				int result = 1;
				result = prime * result + (caseInsensitive ? 1231 : 1237);
				result = prime * result + (matchAll ? 1231 : 1237);
				result = prime * result + (matchAny ? 1231 : 1237);
				result = prime * result + ((value_Renamed == null)?0:value_Renamed.GetHashCode());
				return result;
			}

			public override bool Equals(System.Object obj)
			{
				if (this == obj)
					return true;
				if (obj == null)
					return false;
				if (GetType() != obj.GetType())
					return false;
				Search other = (Search) obj;
				if (caseInsensitive != other.caseInsensitive)
					return false;
				if (matchAll != other.matchAll)
					return false;
				if (matchAny != other.matchAny)
					return false;
				if (value_Renamed == null)
				{
					if (other.value_Renamed != null)
						return false;
				}
				else if (!value_Renamed.Equals(other.value_Renamed))
					return false;
				return true;
			}
		}
	}
}
