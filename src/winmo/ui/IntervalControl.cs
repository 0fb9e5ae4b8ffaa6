using System;
using System.Windows.Forms;

using com.prirevia.mobile.common;
using com.prirevia.mobile.prompts;

namespace com.prirevia.mobile.winmo.ui
{
	/// <summary>
	/// An interval prompt entered as days, hours, minutes, seconds and milliseconds. The interval
	/// is held the way PDateTimeBox keeps it: a DateTime whose ticks count the whole duration in
	/// the units of CMStringHelper.D, H and M, with 1000 to a second.
	/// </summary>
	public class IntervalControl : LabeliousControl
	{
		private PDateTimeBox item;
		private Label textLabel;
		private NumericUpDown[] fields = new NumericUpDown[5];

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
		/// The prompt's first default wins; without defaults or a default range the interval starts
		/// at zero. d is passed by ref so the caller gets back the interval actually shown.
		/// </summary>
		public IntervalControl(Form form, PDateTimeBox item, IResourceManager rm, ref System.DateTime d) : base(form)
		{
			this.item = item;
			System.DateTime[] def = item.DefaultsValuesAsDates;
			if (def != null && def.Length >= 1)
			{
				d = def[0];
			}
			else if (item.DefaultRange == null)
			{
				d = new System.DateTime(0);
			}

			textLabel = new Label();
			textLabel.Text = createLabelText(item);
			add(textLabel);

			long rest = d.Ticks;
			long[] units = new long[] { CMStringHelper.D, CMStringHelper.H, CMStringHelper.M, 1000, 1 };
			string[] names = new string[] { "PROMPTS_DAYS", "PROMPTS_HOURS", "PROMPTS_MINUTES", "PROMPTS_SECONDS", "PROMPTS_MILLISECONDS" };
			for (int i = 0; i < fields.Length; i++)
			{
				Label unitLabel = new Label();
				unitLabel.Text = rm.loadString(names[i]);
				add(unitLabel);

				fields[i] = new NumericUpDown();
				fields[i].Minimum = 0;
				// Days have no upper bound of their own; the others stop below the next unit up.
				fields[i].Maximum = i == 0 ? long.MaxValue : (units[i - 1] / units[i]) - 1;
				fields[i].Value = rest / units[i];
				rest = rest % units[i];
				add(fields[i]);
			}
		}

		public override void reportProblem(string message)
		{
			textLabel.Text = message;
		}

		/// <summary>
		/// A one-element array holding the interval, as PDateTimeBox and RangeControl read it. Until
		/// the prompt has been viewed, its defaults, so an interval left untouched sends none.
		/// </summary>
		public override System.Object value_Renamed()
		{
			if (Disposed)
			{
				return null;
			}
			if (!isViewed())
			{
				return item.DefaultsValuesAsDates;
			}
			long ticks = fieldValue(0) * CMStringHelper.D
				+ fieldValue(1) * CMStringHelper.H
				+ fieldValue(2) * CMStringHelper.M
				+ fieldValue(3) * 1000
				+ fieldValue(4);
			return new System.DateTime[] { new System.DateTime(ticks) };
		}

		/// <summary>
		/// The number the field shows, kept within its bounds. Read from the text: under Mono a
		/// field's Value misses the first edit typed into it.
		/// </summary>
		private long fieldValue(int i)
		{
			decimal value;
			if (!decimal.TryParse(fields[i].Text, out value))
				value = fields[i].Value;
			return (long) System.Math.Min(fields[i].Maximum, System.Math.Max(fields[i].Minimum, System.Math.Floor(value)));
		}

		public override void Focus()
		{
			fields[0].Focus();
		}
	}
}
