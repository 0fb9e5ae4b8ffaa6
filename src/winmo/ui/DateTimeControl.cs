/*
 * Shows a date or time prompt as a label plus one or two DateTimePicker controls, chosen by the
 * prompt's value type, and reads them back as one DateTime. The constructor may first replace the
 * caller's date with the prompt's first default, or clamp it into the prompt's first and last
 * dates, and writes the result back through the ref parameter. value_Renamed then joins the date
 * part of one picker with the time of day of the other, according to the same value type.
 */
using System;
using System.Windows.Forms;

using com.prirevia.mobile.common;
using com.prirevia.mobile.prompts;
using com.prirevia.mobile.task;

namespace com.prirevia.mobile.winmo.ui
{
	public class DateTimeControl : LabeliousControl
	{
		private DateTimePicker dateField = null;
		private DateTimePicker timeField = null;
		private Label textLabel;
		private string valueType;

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

		public virtual System.DateTime Date
		{
			set
			{
				if (dateField != null)
				{
					dateField.Value = value;
				}
				if (timeField != null)
				{
					timeField.Value = value;
				}
			}
		}

		public DateTimeControl(Form form, PDateTimeBox item, ref System.DateTime d, bool setDefault) : base(form)
		{
			// A default, when present, wins and is not clamped; clamping to the first and last
			// dates applies only when the prompt has no defaults.
			if (setDefault)
			{
				System.DateTime[] def = item.DefaultsValuesAsDates;
				if (def != null && def.Length >= 1)
				{
					d = def[0];
				}

				if (def == null || def.Length == 0)
				{
					System.DateTime max = item.LastDate;
					System.DateTime min = item.FirstDate;

					if (PDateTimeBox.after(ref d, ref max))
					{
						d = item.LastDate;
					}
					else if (PDateTimeBox.before(ref d, ref min))
					{
						d = item.FirstDate;
					}
				}
			}


			// The value type is kept because value_Renamed dispatches on it; an unknown type
			// creates no pickers, so only the label is shown and value_Renamed returns null.
			valueType = item.ValueType;

			if (item.ValueType == "DATE")
			{
				dateField = new DateTimePicker();
			}
			else if (item.ValueType == "DATETIME")
			{
				dateField = new DateTimePicker();
				dateField.Format = DateTimePickerFormat.Short;

				timeField = new DateTimePicker();
				timeField.Format = DateTimePickerFormat.Time;
			}
			else if (item.ValueType == "TIME")
			{
				if (item.DisplaySeconds)
				{
					timeField = new DateTimePicker();
					timeField.Format = DateTimePickerFormat.Time;
				}
				else
				{
					timeField = new DateTimePicker();
					timeField.Format = DateTimePickerFormat.Custom;
					// Without seconds the picker shows 12-hour hours and minutes with an AM/PM
					// marker.
					timeField.CustomFormat = "hh:mm tt";
				}
			}
			else if (item.ValueType == "INTERVAL")
			{
				dateField = new DateTimePicker();
				dateField.Format = DateTimePickerFormat.Short;

				timeField = new DateTimePicker();
				timeField.Format = DateTimePickerFormat.Time;
			}

			textLabel = new Label();
			textLabel.Text = createLabelText(item);

			// Setting a picker value outside its allowed range throws, so the date picker falls
			// back to the current moment.
			try
			{
				if (dateField != null)
				{
					dateField.Value = d;
				}
			}
			catch (Exception)
			{
				dateField.Value = System.DateTime.Now;
			}
			try
			{
				if (timeField != null)
				{
					timeField.Value = d;
				}
			}
			catch (Exception)
			{
				// time only dates are 0001/01/01
				System.DateTime newDate = new System.DateTime(System.DateTime.Now.Date.Ticks + d.TimeOfDay.Ticks);
				// For example, d at 0001-01-01 14:30 becomes today's date at 14:30, keeping the
				// time of day.
				timeField.Value = newDate;
			}

			add(textLabel);
			if (dateField != null)
			{
				add(dateField);
			}
			if (timeField != null)
			{
				add(timeField);
			}
		}

		public override void reportProblem(string message)
		{
			textLabel.Text = message;
		}

		/// <summary>
		/// Returns null once the control is disposed; the type of the result follows the value type
		/// chosen in the constructor.
		/// </summary>
		public override System.Object value_Renamed()
		{
			if (Disposed)
			{
				return null;
			}
			if (valueType == "DATE")
			{
				System.DateTime date = dateField.Value.Date;
				return new System.DateTime(date.Ticks);
			}
			else if (valueType == "DATETIME")
			{
				System.DateTime date = dateField.Value.Date;
				// Milliseconds are stripped by removing 10000 ticks per millisecond: a time of
				// 09:15:42.250 loses 2,500,000 ticks and yields 09:15:42.000 on the picked date.
				// INTERVAL keeps the milliseconds.
				return new System.DateTime(date.Ticks + timeField.Value.TimeOfDay.Ticks - 10000 * timeField.Value.TimeOfDay.Milliseconds);
			}
			else if (valueType == "TIME")
			{
				// Only time-of-day ticks are used, so a TIME result always lies on 0001-01-01.
				return new System.DateTime(timeField.Value.TimeOfDay.Ticks);
			}
			else if (valueType == "INTERVAL")
			{
				System.DateTime date = dateField.Value.Date;
				return new System.DateTime(date.Ticks + timeField.Value.TimeOfDay.Ticks);
			}
			return null;
		}

		public override void Focus()
		{
			// The date picker takes focus when present, otherwise the time picker.
			if (dateField != null)
			{
				dateField.Focus();
			}
			else if (timeField != null)
			{
				timeField.Focus();
			}
		}

	}


}
