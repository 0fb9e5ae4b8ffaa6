/*
 * Shows a list prompt as a label plus either an inline single-select list or a MultiSelectForm,
 * and reports the chosen values as a string array. The inline list puts the NONE entry at index 0
 * ahead of the prompt's values, so list index i maps to value i-1. Until the control has been
 * viewed, value_Renamed returns the prompt's default keys instead of reading the UI.
 */
using System;
using System.Windows.Forms;
using System.Collections;

using com.prirevia.mobile.task;
using com.prirevia.mobile.common;
using com.prirevia.mobile.prompts;
using Prompt_List = com.prirevia.mobile.prompts.PListBox;


namespace com.prirevia.mobile.winmo.ui 
{
	/// <summary>
	/// Summary description for ListControl.
	/// </summary>
	public class ListControl : LabeliousControl 
	{
		private IResourceManager rm;
		private ThreadPool tp;

		private MultiSelectForm multiSelectForm;
		private LinkLabel button;
		private Label fieldLabel;
		private BaseListView field;
		private PListBox item;
		/// <summary>
		/// Resource text shown as the first list entry; it is also checked when the prompt has no
		/// defaults.
		/// </summary>
		private String NONE;

		public override String Label
		{
			get
			{
				return  fieldLabel.Text;
			}

			set
			{
				fieldLabel.Text = value;
			}
		}

		/// <summary>
		/// A multi-select prompt gets its own MultiSelectForm and never creates field. Only the
		/// single-select path builds the inline list.
		/// </summary>
		public ListControl(IResourceManager rm, ThreadPool tp, Form form, PListBox item):base(form)
		{
			this.rm = rm;
			this.tp = tp;
			this.item = item;

			NONE = rm.loadString("PROMPTS_SELECT_FROM_FOLLOWING");

			fieldLabel = new Label();
			fieldLabel.Text = ((PListBox) item).Label + ": ";
			add(fieldLabel);

			if (((PListBox) item).MultiSelect)
			{
				multiSelectForm = new MultiSelectForm((ControlForm) form,rm, tp, (PListBox)item);
			}
			else
			{
				// One extra slot holds NONE at index 0. For example, three values give four
				// entries, with the values at indexes 1 to 3.
				String[] strs = new String[((PListBox) item).listValues().Length+1];

				strs[0] = NONE;

				((PListBox) item).listValues().CopyTo(strs, 1);

				field = new BaseListView(form.Width,false);
				
				field.Height = form.Height / 2;

				ArrayList stringElements = new ArrayList();

				for(int i = 0; i < strs.Length; i++)
				{
					field.Items.Add(new ListViewItem(strs[i]));
					
					stringElements.Add(strs[i]);
				}

				System.Collections.Hashtable defaults = ((PListBox)item).Defaults;
				System.Collections.Hashtable defaultKeys = new System.Collections.Hashtable();
				if(defaults != null && defaults.Count > 0)
				{
					System.Collections.ICollection defKeys = defaults.Keys;
					foreach(String key in defKeys)
					{
						
						String val = (String) defaults[key];
						// Defaults are matched by their values, not their keys; each value maps to
						// itself for checkItems.
						defaultKeys[val] = val;
					}

					field.checkItems(stringElements, defaultKeys);
				}
				else
				{
					// With no defaults, the NONE entry is the one checked.
					defaultKeys[NONE] = NONE;
					field.checkItems(stringElements,defaultKeys);
				}

				field.KeyDown += new KeyEventHandler(field_KeyDown);

				add(field);
			}
		}

		private void field_KeyDown(object sender, KeyEventArgs e)
		{
			// Key presses in the list are passed to the host form, which handles them only if it
			// is a VLayoutForm.
			handleKeyEvent(field,e);
		}

		public override void reportProblem(String message)
		{
			if (message != null) 
			{
				// Problem text replaces the label; a null message keeps the label as it is.
				fieldLabel.Text = message;
			}
		}
		
		public override System.Object value_Renamed()
		{
			if(Disposed) return null; 

			if (!isViewed())
			{
				return ((PListBox)item).DefaultsKeys;
			}
			else 
			{
				if(field != null) 
				{
					if(field.FocusedItem != null) 
					{
						// Index 0 is NONE and yields a one-element array holding null, the same as
						// when no item is focused.
						if(field.FocusedItem.Index == 0)
						{
							return new String[1]; 
						}
						else 
						{
							// The index shifts by one past NONE, so focused index 2 returns
							// listValues()[1].
							return new String[1] { ((PListBox)item).listValues()[field.FocusedItem.Index-1]};
						}
					}
					else 
					{
						return new String[1]; 
					}

				} 
				else if(multiSelectForm != null) 
				{ 
					// Each selected entry is converted to a string with ToString.
					ArrayList selected = multiSelectForm.Selected; 

					String[] sel = new String[selected.Count];    

					for(int i = 0 ; i < selected.Count;i++) 
					{
						sel[i] = selected[i].ToString();
					}

					return sel;
				}
				else 
				{	
					return null;
				}
			}
		}

		public override void  Focus()
		{
		}
	} // End of ListControl
} // End of namespace com.prirevia.mobile.winmo.ui
