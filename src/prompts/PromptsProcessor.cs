/*
 * Collects the values entered into prompt controls and writes them into a Prompts object. The
 * constructor wraps every prompt item for which the factory yields a valuable in a PromptControl.
 * processPrompts then reads each control's value, lets its prompt accept it, stores accepted
 * values by prompt name, and gathers CMExceptions with an error code of 1400 or above, tagged with
 * their control. Those exceptions become ValidationResults and decide the returned status code.
 */
using System;
using System.Collections;
using com.prirevia.mobile.common;
using com.prirevia.mobile.vm;

namespace com.prirevia.mobile.prompts
{
    /// <summary> A gadget for bundling things from the prompts collector (and PromptsView) into
	/// the prompts object.<br></br>
	/// 
	/// It obtains, validates, and stores in the object each control's string value.
	/// </summary>
	public sealed class PromptsProcessor
	{
        /// <summary>
        /// Never returns null: it gives an empty array before any run, or after a run with no
        /// collected exceptions, since processPrompts resets the field first.
        /// </summary>
        public CMException[] ValidationResults
		{
			get
			{
				if (results == null)
				{
					return new CMException[0];
				}
				return results;
			}
			
		}
        private static readonly System.Type CLASS = typeof(PromptsProcessor);
		private Prompts prompts;
		private Prompts.IValuableFactory valuableFactory;
		private ArrayList controls = ArrayList.Synchronized(new ArrayList(10));
		private CMException[] results = null;
		
		/// <summary> Create a Processor for this Prompts object.<br></br>
		/// This Processor knows how to bundle the control for each prompt item into this prompts object.
		/// </summary>
		public PromptsProcessor(Prompts prompts, Prompts.IValuableFactory valuableFactory)
		{
			this.prompts = prompts;
			this.valuableFactory = valuableFactory;
			Prompt[] ppitems = prompts.listPromptItems();
			
			for (int i = 0; i < ppitems.Length; i++)
			{
				add(ppitems[i]);
			}
		}
		
		public int processPrompts()
		{
			results = null;
			ArrayList exceptionsList = ArrayList.Synchronized(new ArrayList(10));
			IEnumerator iter = controls.GetEnumerator();
			for (; iter.MoveNext(); )
			{
				PromptControl control = (PromptControl) iter.Current;
				if (VM.wouldLog(CLASS, VM.DEBUG))
				{
					VM.log(CLASS, VM.DEBUG, "control: " + control);
				}
				try
				{
					if (VM.wouldLog(CLASS, VM.DEBUG))
					{
						VM.log(CLASS, VM.DEBUG, "control prompt: " + control.Prompt);
					}
					if (VM.wouldLog(CLASS, VM.DEBUG))
					{
						VM.log(CLASS, VM.DEBUG, "control name: " + control.Prompt.Name);
					}
					if (VM.wouldLog(CLASS, VM.DEBUG))
					{
						VM.log(CLASS, VM.DEBUG, "control value: " + control.value_Renamed());
					}
					// A value the prompt does not accept, without throwing, is skipped silently
					// and does not count as a failure.
					if (control.Prompt.isAcceptable(control.value_Renamed()))
					{
						this.prompts.setValue(control.Prompt.Name, control.value_Renamed());
					}
				}
				catch (CMException e)
				{
					// Exceptions below code 1400 are swallowed, so the prompt keeps its old value
					// and the run can still report OK.
					if (e.ErrorCode >= 1400)
					{
						e.AttachedArgument = control;
						exceptionsList.Add(e);
					}
				}
			}
			if (exceptionsList.Count > 0)
			{
				reportExceptions(exceptionsList);
				results = new CMException[exceptionsList.Count];
				IEnumerator x = exceptionsList.GetEnumerator();
				int y = 0;
				for (; x.MoveNext(); )
				{
					results[y++] = (CMException) x.Current;
				}
				return com.prirevia.mobile.common.IPromptPrompter_Fields.RESULT_VALIDATIONEXCEPTION;
			}
			return com.prirevia.mobile.common.IPromptPrompter_Fields.RESULT_OK;
		}
		
		private void  reportExceptions(ArrayList e)
		{
		}
		
		private void  add(Prompt item)
		{
			Prompts.IValuable valuable = valuableFactory.create(item);
			// Prompts with no valuable get no control and are never validated or updated.
			if (valuable != null)
			{
				controls.Add(new PromptControl(item, valuable));
			}
		}
	}
}
