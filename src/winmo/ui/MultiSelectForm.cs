using System;
using System.Collections;
using System.Windows.Forms;

using com.prirevia.mobile.common;
using com.prirevia.mobile.prompts;
using com.prirevia.mobile.task;

namespace com.prirevia.mobile.winmo.ui
{
	/// <summary>
	/// Fills the prompt's page with a checked list of values. A list prompt checks among its own
	/// values; a text or date prompt enters values above the list and inserts them with the menu.
	/// Selected holds the checked values: strings, or DateTime for a date prompt.
	/// </summary>
	public class MultiSelectForm
	{
		private ControlForm parent;
		private Prompt item;
		private BaseListView list;
		private ArrayList options = new ArrayList();
		private TextBox textField;
		private LabeliousControl dateField;

		public virtual ArrayList Selected
		{
			get
			{
				ArrayList selected = new ArrayList();
				foreach (ListViewItem row in list.Items)
				{
					if (row.Checked)
					{
						selected.Add(options[row.Index]);
					}
				}
				return selected;
			}
		}

		public MultiSelectForm(ControlForm parent, IResourceManager rm, ThreadPool tp, Prompt item)
		{
			this.parent = parent;
			this.item = item;

			Label label = new Label();
			label.Text = rm.loadString("PROMPTS_SELECT_FROM_FOLLOWING");

			Hashtable checkedValues = new Hashtable();
			if (item is PListBox)
			{
				options.AddRange(((PListBox) item).listValues());
				// The rows show display values; a default is matched by its display or its use value.
				if (item.Defaults != null)
				{
					foreach (DictionaryEntry entry in item.Defaults)
					{
						checkedValues[entry.Key] = entry.Key;
						checkedValues[entry.Value] = entry.Value;
					}
				}
			}
			else
			{
				// Values are entered above the list and inserted through the menu.
				if (item is PDateTimeBox)
				{
					PDateTimeBox dt = (PDateTimeBox) item;
					DateTime d = DateTime.Now;
					if (dt.ValueType == "INTERVAL")
						dateField = new IntervalControl(parent, dt, rm, ref d);
					else
						dateField = new DateTimeControl(parent, dt, ref d, true);
					// the field is read only when its value is inserted
					dateField.setViewed();
					foreach (DateTime value in dt.DefaultsValuesAsDates)
					{
						options.Add(value);
						checkedValues[value] = value;
					}
				}
				else
				{
					textField = new TextBox();
					parent.Add(textField);
					foreach (string value in item.DefaultsValues)
					{
						options.Add(value);
						checkedValues[value] = value;
					}
				}

				MenuItem insert = new MenuItem();
				insert.Text = rm.loadString("PROMPTS_INSERT");
				insert.Click += new EventHandler(this.OnClickInsert);
				parent.Menu.MenuItems.Add(insert);

				MenuItem remove = new MenuItem();
				remove.Text = rm.loadString("PROMPTS_REMOVE");
				remove.Click += new EventHandler(this.OnClickRemove);
				parent.Menu.MenuItems.Add(remove);
			}
			parent.Add(label);

			list = new BaseListView(parent.Width, true);
			if (item is PDateTimeBox)
			{
				list.setFormatProvider((PDateTimeBox) item);
			}
			list.Height = parent.Height / 2;
			list.updateItems(options);
			list.checkItems(options, checkedValues);
			parent.Add(list);
		}

		/// <summary>
		/// Adds the entered value to the list, checked; an empty text is not added.
		/// </summary>
		private void OnClickInsert(Object sender, EventArgs args)
		{
			object value;
			if (dateField != null)
			{
				value = dateField.value_Renamed();
				if (value is DateTime[])
					value = ((DateTime[]) value)[0];
			}
			else
			{
				value = textField.Text;
				if (textField.Text.Length == 0)
					return;
				textField.Text = "";
			}
			options.Add(value);
			ArrayList selected = Selected;
			selected.Add(value);
			refill(selected);
		}

		/// <summary>
		/// Removes the highlighted values from the list.
		/// </summary>
		private void OnClickRemove(Object sender, EventArgs args)
		{
			ArrayList selected = Selected;
			for (int i = list.SelectedIndices.Count - 1; i >= 0; i--)
			{
				object value = options[list.SelectedIndices[i]];
				options.RemoveAt(list.SelectedIndices[i]);
				selected.Remove(value);
			}
			refill(selected);
		}

		private void refill(ArrayList selected)
		{
			Hashtable checkedValues = new Hashtable();
			foreach (object value in selected)
			{
				checkedValues[value] = value;
			}
			list.updateItems(options);
			list.checkItems(options, checkedValues);
		}
	}
}
