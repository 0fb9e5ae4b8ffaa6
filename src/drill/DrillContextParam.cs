/*
 * Holds one drill parameter and writes it as an rds promptValues XML fragment. The parameter has a
 * name, a value, an optional Mun and an optional table of selections. addSelection creates the
 * selection table on first use. Once the table exists, toPromptAnswers writes each selection's use
 * value and ignores Value and Mun. Otherwise it writes a single item that prefers Mun over Value,
 * or it returns an empty string when both are null or empty.
 */
using System;
using System.Text;

using com.prirevia.mobile.common;
using com.prirevia.mobile.xml;

namespace com.prirevia.mobile.drill
{
	public class DrillContextParam
	{
		virtual public System.String Name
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
		virtual public System.String Value
		{ 
			get
			{
				return value_Renamed;
			}
			
			set
			{
				value_Renamed = value;
			}
			
		}
		virtual public CMLinkedHashtable Selections
		{ 
			get
			{
				return selections;
			}
			
		}
		private System.String name;
		private System.String value_Renamed;
		private System.String mun;
		
		/// <summary>
		/// Stays null until the first addSelection call, and toPromptAnswers tests this null to
		/// choose its output form.
		/// </summary>
		private CMLinkedHashtable selections;
		
		public DrillContextParam()
		{
			// This constructor leaves name, value, Mun and selections all null, so toPromptAnswers
			// returns an empty string until one of them is set.
			this.name = null;
			this.value_Renamed = null;
		}
		
		public DrillContextParam(System.String name, System.String value_Renamed)
		{
			this.name = name;
			this.value_Renamed = value_Renamed;
		}

		virtual public void  addSelection(System.String useValue, System.String displayValue)
		{
			if (selections == null)
			{
				selections = new CMLinkedHashtable();
			}
			
			// Stored with the use value as the key and the display value as the value.
			selections.put(useValue, displayValue);
		}
		
		public virtual System.String toPromptAnswers()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			
			if (selections != null)
			{
				sb.Append("<rds:promptValues>"); //$NON-NLS-1$
				sb.Append("<rds:name>"); //$NON-NLS-1$
				sb.Append(XMLHelper.encodeXml(Name));
				sb.Append("</rds:name>"); //$NON-NLS-1$
				sb.Append("<rds:values>"); //$NON-NLS-1$
				
				// keys() yields the use values stored by addSelection, so those are what is
				// written into each useValue element.
				System.Collections.IEnumerator elements = selections.keys();
				while (elements.MoveNext())
				{
					System.String useValue = (System.String) elements.Current;
					sb.Append("<rds:item>"); //$NON-NLS-1$
					sb.Append("<rds:SimplePValue>"); //$NON-NLS-1$
					// Every item is marked inclusive. The display values stored with the
					// selections never appear in this output.
					sb.Append("<rds:inclusive>true</rds:inclusive>"); //$NON-NLS-1$
					sb.Append("<rds:useValue>"); //$NON-NLS-1$
					sb.Append(XMLHelper.encodeXml(useValue));
					sb.Append("</rds:useValue>"); //$NON-NLS-1$
					sb.Append("</rds:SimplePValue>"); //$NON-NLS-1$
					sb.Append("</rds:item>"); //$NON-NLS-1$
				}
				
				sb.Append("</rds:values>"); //$NON-NLS-1$
				sb.Append("</rds:promptValues>"); //$NON-NLS-1$
			}
			else if (!(!(Value == null || Value.Length == 0) || !(Mun == null || Mun.Length == 0)))
			{
				// Reached when both Value and Mun are null or empty, so this parameter adds
				// nothing to the enclosing promptAnswers block.
				return ""; //$NON-NLS-1$
			}
			else
			{
				sb.Append("<rds:promptValues>"); //$NON-NLS-1$
				sb.Append("<rds:name>"); //$NON-NLS-1$
				sb.Append(XMLHelper.encodeXml(Name));
				sb.Append("</rds:name>"); //$NON-NLS-1$
				sb.Append("<rds:values>"); //$NON-NLS-1$
				sb.Append("<rds:item>"); //$NON-NLS-1$
				sb.Append("<rds:SimplePValue>"); //$NON-NLS-1$
				sb.Append("<rds:inclusive>true</rds:inclusive>"); //$NON-NLS-1$
				sb.Append("<rds:useValue>"); //$NON-NLS-1$
				// A non-empty Mun wins: with Value "2004" and Mun set, the Mun is written, while
				// with an empty Mun, "2004" is written.
				if (!(Mun == null || Mun.Length == 0))
				{
					sb.Append(XMLHelper.encodeXml(Mun));
				}
				else
				{
					sb.Append(XMLHelper.encodeXml(Value));
				}
				sb.Append("</rds:useValue>"); //$NON-NLS-1$
				sb.Append("</rds:SimplePValue>"); //$NON-NLS-1$
				sb.Append("</rds:item>"); //$NON-NLS-1$
				sb.Append("</rds:values>"); //$NON-NLS-1$
				sb.Append("</rds:promptValues>"); //$NON-NLS-1$
			}
			
			return sb.ToString();
		}
		
		virtual public System.String Mun
		{
			get
			{
				return mun;
			}
			
			set
			{
				mun = value;
			}
			
		}
	}
}
