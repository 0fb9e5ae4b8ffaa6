/*
 * Models a tree prompt with type code 6 and tag PTree. Callers fill in root nodes through add and
 * selected use values through addSelectionsAncestry, and isPreSelected checks a use value against
 * the base defaults and those selections. Answers are string arrays:
 * createAcceptableValueFromString builds them and isAcceptable checks them. toPromptAnswers turns
 * an answer into promptValues XML, and toExpandPromptAnswers does the same for a single node.
 */
using System;
using System.Collections;
using System.Text;
using com.prirevia.mobile.common;
using com.prirevia.mobile.xml;

namespace com.prirevia.mobile.prompts
{
	
	public class PTree : Prompt
	{
		virtual public bool MoreData
		{
			set
			{
				moreData = value;
			}
			
			get
			{
				return moreData;
			}
			
		}
		virtual public string CascadeOn
		{
			set
			{
				cascadeOn = value;
			}
			
			get
			{
				return cascadeOn;
			}
			
		}
		virtual public bool PrePopulate
		{
			set
			{
				prePopulate = value;
			}
			
			get
			{
				return prePopulate;
			}
			
		}
		virtual public bool Disabled
		{
			set
			{
				disabled = value;
			}
			
			get
			{
				return disabled;
			}
			
		}
		virtual public int PrePopulateLevels
		{
			set
			{
				prePopulateLevels = value;
			}
			
			get
			{
				return prePopulateLevels;
			}
			
		}
		virtual public bool CanExpand
		{
			set
			{
				canExpand = value;
			}
			
			get
			{
				return canExpand;
			}
			
		}
		public override string Tag
		{
			get
			{
				return "PTree";
			}			
		}
		virtual public string TreeUI
		{
			set
			{
				treeUI = value;
			}
			
			get
			{
				return treeUI;
			}
			
		}
		virtual public ArrayList Roots
		{
			get
			{
				return roots;
			}
			
		}
		/// <summary>
		/// Returns a new synchronized list of the stored values, so editing it leaves the table
		/// untouched; because each use value is stored as its own value, the list holds use values,
		/// not display values.
		/// </summary>
		virtual public ArrayList SelectionsAncestry
		{
			get
			{
				ArrayList list = (ArrayList) ArrayList.Synchronized(new ArrayList(10));
				IEnumerator enumerator;
				if (this.selectionsAncestry is CMLinkedHashtable)
				{
					enumerator = ((CMLinkedHashtable) this.selectionsAncestry).elements();
				}
				else
				{
					enumerator = this.selectionsAncestry.Values.GetEnumerator();
				}
				while (enumerator.MoveNext())
				{
					list.Add(enumerator.Current);
				}
				return list;
			}
			
		}


        private string treeUI;
        private string cascadeOn;
        /// <summary>
        /// Expansion is allowed unless turned off; the other flags start false and the level count
        /// starts at zero.
        /// </summary>
        private bool canExpand = true;
        private bool prePopulate;
        private bool disabled;
        private int prePopulateLevels = 0;
        //record if there are more data available to retrieve
        private bool moreData = false;
        //store all the root nodes in the tree
        private ArrayList roots = (ArrayList)System.Collections.ArrayList.Synchronized(new ArrayList(10));
        //store all the default selections
        private Hashtable selectionsAncestry = System.Collections.Hashtable.Synchronized(new Hashtable());
		/// <summary>
		/// Checks the base Defaults table first, then the selections; useValue must not be null,
		/// because a Hashtable lookup with a null key throws.
		/// </summary>
		virtual public bool isPreSelected(string useValue)
		{
			Hashtable ht = Defaults;
			// this is only checks for default selections
			if (ht != null && ht[useValue] != null)
			{
				return true;

			}

			// this checks for default selections plus the currently selected values when doing partial prepopulates
			if(selectionsAncestry[useValue] != null)
			{
				return true;
			}

			return false;

		}
		/// <summary>
		/// Each call appends a new root node with null as its first constructor argument; duplicate
		/// values are not checked.
		/// </summary>
		virtual public void add(string displayValue, string useValue)
		{
			this.roots.Add(new TreePromptNode(null, displayValue, useValue));
		}

		/// <summary>
		/// The use value is both key and value, and displayValue is not stored; with a plain
		/// Hashtable, adding the same use value again overwrites the entry.
		/// </summary>
		virtual public void addSelectionsAncestry(string displayValue, string useValue)
		{
			if (this.selectionsAncestry is CMLinkedHashtable)
			{
				((CMLinkedHashtable) this.selectionsAncestry).put(useValue, useValue);
			}
			else
			{
                this.selectionsAncestry[useValue] = useValue;
			}			
		}

		/// <summary>
		/// A null value passes unless the prompt is Required, in which case CMException is thrown
		/// with VALIDATE_REQUIRED and the label.
		/// </summary>
		public override bool isAcceptable(object value_Renamed)
		{
			if (Prompt.isNull(value_Renamed))
			{
				if (Required)
				{
					throw new CMException(CMErrors.VALIDATE_REQUIRED, new System.String[]{Label});
					
				}
				return true;
			}
			
			// A string array passes unless the prompt is Required and Prompt.isEmpty reports it
			// empty; any other type throws ArgumentException.
			if (value_Renamed is System.String[])
			{
				if (this.Required)
				{
					System.String[] s = (System.String[]) value_Renamed;
					if (this.Required && Prompt.isEmpty(s))
					{
						throw new CMException(CMErrors.VALIDATE_REQUIRED, new System.String[]{Label});
					}
				}
				return true;
			}
			else
			{
				throw new System.ArgumentException("Must be instance of String[]");
			}
		}
		/// <summary>
		/// Wraps a non-null string in a one-element array, the form isAcceptable accepts.
		/// </summary>
		public override System.Object createAcceptableValueFromString(string s)
		{
			if (s == null)
			{
				return null;
			}
			return new System.String[]{s};
		}
		/// <summary>
		/// Writes the whole promptValues element itself, with one non-inclusive item holding the
		/// node's encoded use value, whereas toPromptAnswers takes its opening from
		/// createPromptValues.
		/// </summary>
		public virtual string toExpandPromptAnswers(TreePromptNode node)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("<promptValues xmlns='http://developer.prirevia.com/schemas/rds/types/2'><name>" + XMLHelper.encodeXml(Name) + "</name>");
			sb.Append("<values><item><SimplePValue>");
			sb.Append("<inclusive>false</inclusive><useValue>" + XMLHelper.encodeXml(node.UseValue) + "</useValue></SimplePValue></item></values></promptValues>");
			return sb.ToString();
		}

		/// <summary>
		/// A null value on a Required prompt returns an empty string with no XML at all; every
		/// other case wraps the items in values and a closing promptValues tag.
		/// </summary>
		public override string toPromptAnswers(System.Object value_Renamed)
		{
			System.Text.StringBuilder values = new System.Text.StringBuilder();
			values.Append("<values>");
			bool allEmpty = true;
			if (Prompt.isNull(value_Renamed))
			{
				if (Required) 
					return "";

				// Don't add any item elements
			}
			else if (value_Renamed is System.String[])
			{
				System.String[] s = (System.String[]) value_Renamed;
				System.Text.StringBuilder tmp = new System.Text.StringBuilder();
				for (int i = 0; i < s.Length; i++)
				{
					System.String s_i = s[i];
					tmp.Append("<item>");

					tmp.Append("<SimplePValue>");

					// An empty element gives an empty useValue but leaves allEmpty true; e.g. {"",
					// "A"} yields two items, while {""} or an empty array yields no items at all.
					if (s_i.Length == 0)
					{
						tmp.Append("<inclusive>true</inclusive><useValue/>");
					}
					else
					{
						allEmpty = false;
						tmp.Append("<inclusive>true</inclusive><useValue>" + XMLHelper.encodeXml(s_i) + "</useValue>");
					}
					tmp.Append("</SimplePValue>");

					tmp.Append("</item>");
				}
				if (!allEmpty)
				{
					values.Append(tmp.ToString());
				}
			}
			else
			{
				// Any other value is cast to string, which throws InvalidCastException if it is
				// not one; an empty string emits no item.
				System.String s = (System.String) value_Renamed;
				//If the string was empty we still provide a useValue to indicate
				//an empty value was provided vs. no value.
				System.Text.StringBuilder tmp = new System.Text.StringBuilder();
				tmp.Append("<item>");

				tmp.Append("<SimplePValue>");

				if (s.Length == 0)
				{
					tmp.Append("<inclusive>true</inclusive><useValue/>");
				}
				else
				{
					allEmpty = false;
					tmp.Append("<inclusive>true</inclusive><useValue>" + XMLHelper.encodeXml(s) + "</useValue>");
				}
				tmp.Append("</SimplePValue>");

				tmp.Append("</item>");
				if (!allEmpty)
				{
					values.Append(tmp.ToString());
				}
			}
			values.Append("</values>");
			values.Append("</promptValues>");

			// Prepended last so its output comes before the values element; allEmpty stays true
			// for null, empty-array and empty-string input.
			values.Insert(0, createPromptValues(allEmpty));

			return values.ToString();
		}
		public override int type()
		{
			return 6;
		}
		public override System.String ToString()
		{
			return base.ToString() + Prompt.toStringEntry("moredate", MoreData) + Prompt.toStringEntry("prepopulate", PrePopulate) + Prompt.toStringEntry("canexpand", CanExpand) + Prompt.toStringEntry("cascadeon", CascadeOn) + Prompt.toStringEntry("disable", Disabled) + Prompt.toStringEntry("prepopulatelevels", PrePopulateLevels);
		}
	}
}
