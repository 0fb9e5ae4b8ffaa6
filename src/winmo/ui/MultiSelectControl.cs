/*
 * Represents a multi-select prompt by handing the selection UI to a MultiSelectForm built for the
 * owning ControlForm, and turns that form's selected entries into a typed array when the value is
 * asked for.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using com.prirevia.mobile.common;
using com.prirevia.mobile.prompts;
using com.prirevia.mobile.task;
using com.prirevia.mobile.winmo.core;

namespace com.prirevia.mobile.winmo.ui
{
	public class MultiSelectControl : LabeliousControl
	{
		private IResourceManager rm;
		private ThreadPool tp;

		private Prompt item;

		private MultiSelectForm formField;

		public override string Label
		{
			get
			{
				return item.Label;
			}

			// The label always comes from the prompt; assignments are ignored.
			set
			{
			}
		}

		public MultiSelectControl(IResourceManager rm, ThreadPool tp, Form form, Prompt item) : base(form)
		{
			// Only multi-select prompts are accepted; anything else throws here.
			if (!item.MultiSelect)
			{
				throw new System.SystemException("Item is not a multi select!");
			}

			this.rm = rm;
			this.tp = tp;
			this.item = item;
			// The form must be a ControlForm, otherwise this cast throws.
			formField = new MultiSelectForm((ControlForm)form, rm, tp, item);
		}

		public override void reportProblem(string message)
		{
		}

		public override System.Object value_Renamed()
		{
			if (Disposed)
			{
				return null;
			}
			if (formField != null)
			{
				ArrayList selected = formField.Selected;
				// DATETIME entries are cast to DateTime and TEXT or LIST entries converted with
				// ToString; any other type falls through to an empty object array.
				switch (item.type())
				{

				case Prompt.DATETIME:
					System.DateTime[] result2 = new System.DateTime[selected.Count];
					for (int i = 0; i < selected.Count; i++)
					{
						result2[i] = (System.DateTime) selected[i];
					}
					return result2;

				case Prompt.TEXT:
				case Prompt.LIST:
					string[] result = new string[selected.Count];
					for (int i = 0; i < selected.Count; i++)
					{
						result[i] = selected[i].ToString();
					}
					return result;
				}
			}
			return new object[0];
		}

		public override void Focus()
		{
		}

	}

}
