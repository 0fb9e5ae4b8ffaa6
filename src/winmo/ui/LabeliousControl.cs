/*
 * Abstract base for prompt input controls that place their labels and widgets on a host form.
 * Controls passed to add appear on the form only if it is a VLayoutForm, and they are tracked so
 * dispose can remove them. Key events go only to a VLayoutForm, and buttons only to a PromptForm.
 * Subclasses supply the label, the value, focus and problem reporting.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using com.prirevia.mobile.prompts;


namespace com.prirevia.mobile.winmo.ui
{
	/// <summary>
	/// This is a generic Control class that is meant to place labels directly
	/// before controls. We should NOT check for nulls and discourage users of
	/// this class from using null references.
	/// </summary>
	public abstract class LabeliousControl : Prompts.IValuable
	{
		private Form form;
		private bool disposed = false;
		/// <summary>
		/// ListControl returns the prompt's defaults until setViewed has been called.
		/// </summary>
		private bool viewed = false;
		private ArrayList items;
		public abstract String Label { get;set;}
		
		protected internal virtual Form Form
		{
			get
			{
				return form;
			}
		}

		public virtual bool Disposed 
		{
			get { return disposed; }
		}

		public LabeliousControl(Form form)
		{
			this.form = form;
			
			items = ArrayList.Synchronized(new ArrayList(10));
		}


		protected internal void add(Control item)
		{
			// On any other form type the control is neither shown nor tracked, so dispose will not
			// remove it.
			if (form is VLayoutForm)
			{
				VLayoutForm layYO = (VLayoutForm) form;
				layYO.Add(item);
				items.Add(item);
			}
		}

		protected  void handleKeyEvent(Control control, KeyEventArgs key)
		{
			if (form is VLayoutForm)
			{
				VLayoutForm layYO = (VLayoutForm) form;
				layYO.handleKeyEvent(control, key);
			}
		}

		protected internal void addButton(ListViewItem item)
		{
			if(form is PromptForm ) 
			{
				PromptForm pform = (PromptForm) form;
				pform.addButton(item);
			}
		}

		protected internal void delete(Control item)
		{
			if(form is VLayoutForm) 
			{
				VLayoutForm layYO = (VLayoutForm) form;
				layYO.Delete(item);
			}
		}

		protected internal void dispose()
		{
			System.Collections.IEnumerator ie = items.GetEnumerator();

			while(ie.MoveNext())
			{
				Control item = (Control) ie.Current;
				delete(item);
			}

			items.Clear();

			// Once this is set, Disposed reports true and ListControl returns null from
			// value_Renamed.
			disposed = true;
		}
	
		public abstract void  reportProblem(String msg);
		public abstract Object value_Renamed();


		public abstract void Focus();

		public static String createLabelText(Prompt item) 
		{
			return item.Label + ": ";
		}

		public virtual void setViewed()
		{
			viewed = true;
		}

		public bool isViewed()
		{
			return viewed;
		}
	}
}
