/*
 * Stands in for prompt types that have no dedicated control. A read-only multiline box shows
 * default text, the label is always empty, and the value is always null.
 */
using System;
using System.Windows.Forms;
using com.prirevia.mobile.prompts;
namespace com.prirevia.mobile.winmo.ui
{
	public class UnsupportedPromptControl:LabeliousControl
	{
		private System.Windows.Forms.TextBox textField;
		
		override public System.String Label
		{
			get
			{
				return "";
			}
			
			set
			{
			}
			
		}
		public UnsupportedPromptControl(System.Windows.Forms.Form parent, com.prirevia.mobile.prompts.Prompt item, System.String def):base(parent)
		{
			// The passed default wins, then the prompt's DefaultValue, then an empty string.
			if (def == null)
				def = item.DefaultValue;
			if (def == null)
				def = "";
			textField = new System.Windows.Forms.TextBox();
			textField.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			textField.Location = new System.Drawing.Point(3, 3);
			textField.Multiline = true;
			textField.Name = "textField";
			textField.ReadOnly = true;
			textField.Size = new System.Drawing.Size(234, 262);
			textField.TabIndex = 0;
			textField.Text = def;
			add(textField);
		}
		
		override public void  reportProblem(System.String msg)
		{
			// A problem message replaces the shown text outright, since this control has no
			// separate label to hold it.
			textField.Text = msg;
		}
		
		override public System.Object value_Renamed()
		{
			return null;
		}
		
		override public void Focus()
		{
		}
	}
}
