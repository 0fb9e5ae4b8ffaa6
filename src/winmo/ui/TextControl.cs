using System;
using System.Windows.Forms;
using com.prirevia.mobile.prompts;

namespace com.prirevia.mobile.winmo.ui
{
	/// <summary>
	/// A labelled text box for a text prompt: several lines when the prompt is multi-line, hidden
	/// characters when it is masked. Numeric prompts take any text; the prompt itself refuses what
	/// is not a number.
	/// </summary>
	public class TextControl : LabeliousControl
	{
		private Label textLabel;
		private TextBox textField;

		public override string Label
		{
			get
			{
				return textLabel.Text;
			}

			set
			{
				textLabel.Text = value;
			}
		}

		/// <summary>
		/// def is the text shown at first; null falls back to the prompt's default value.
		/// </summary>
		public TextControl(Form form, PTextBox item, string def) : base(form)
		{
			if (def == null)
				def = item.DefaultValue;
			if (def == null)
				def = "";

			textLabel = new Label();
			textLabel.Text = createLabelText(item);
			add(textLabel);

			textField = new TextBox();
			if (item.MultiLine)
			{
				textField.Multiline = true;
				textField.ScrollBars = ScrollBars.Vertical;
				textField.Height = textField.Height * 4;
			}
			if (item.Masked)
			{
				textField.PasswordChar = '*';
			}
			textField.Text = def;
			add(textField);
		}

		public override void reportProblem(string message)
		{
			textLabel.Text = message;
		}

		public override System.Object value_Renamed()
		{
			if (Disposed)
			{
				return null;
			}
			return textField.Text;
		}

		public override void Focus()
		{
			textField.Focus();
		}
	}
}
