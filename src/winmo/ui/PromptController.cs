/*
 * Runs the modal prompt loop. It builds a PromptForm and a PromptsProcessor tied to it, then shows
 * that same form again and again until the user cancels or processing succeeds. Cancel yields null
 * and success yields the boxed RESULT_OK code. Any other result reshows the form, after a message
 * box when validation results are present.
 */
using System;
using System.Windows.Forms;
using com.prirevia.mobile.common;
using com.prirevia.mobile.prompts;
using com.prirevia.mobile.task;
namespace com.prirevia.mobile.winmo.ui
{
	public class PromptController
	{
		private static readonly System.Type CLASS;
		private ThreadPool tp;
		
		private IResourceManager res;
		private Prompts prompts;
		
		private MobileServiceProxy mobileService;
		
		private System.Object result;
		
		private PromptsProcessor processor;
		
		/* called by waiting UI thread */
		private System.Object Result
		{
			set
			{
				this.result = value;
			}
			
		}
	
		public PromptController(IResourceManager res, ThreadPool tp, Prompts prompts, MobileServiceProxy mobileService)
		{
			this.tp = tp;
			this.res = res;
			this.prompts = prompts;
			this.mobileService = mobileService;
		}
		
		private System.Windows.Forms.Form buildForm(Prompts prompts)
		{
			System.Windows.Forms.Form form = new PromptForm(res, prompts.Label);
			
			// buildForm sets processor as a side effect, so promptPrompts has to build the form
			// before it calls processPrompts.
			this.processor = new PromptsProcessor(prompts, new PromptValuableFactory(res, tp, form, prompts, this.mobileService));
			
			return form;
		}
		
		public virtual System.Object promptPrompts()
		{
			System.Windows.Forms.Form promptForm = this.buildForm(this.prompts);
			int rval;
			while (true)
			{	
				DialogResult dResult = promptForm.ShowDialog();
				if (DialogResult.Cancel == dResult)
					return null;
				
				try
				{
					rval = this.processor.processPrompts();
					if (rval == IPromptPrompter_Fields.RESULT_OK)
					{
						return rval;
					}
					else if (rval == IPromptPrompter_Fields.RESULT_VALIDATIONEXCEPTION && this.processor.ValidationResults != null)
					{
						// The loaded text keeps only what follows its first space, and each
						// validation message is appended straight after it with no separator.
						System.String msg = res.loadString(1420 + "");
						int firstspace = msg.IndexOf(" "); // we're using the statuses from PromptPrompter (interface) hence the funny character conversion because parameterized enums are impossible
						msg = msg.Substring(firstspace + 1);
						for ( int loop = 0; loop < this.processor.ValidationResults.Length; loop++ )
						{
							CMException validation = this.processor.ValidationResults[loop];
							msg += validation.Message;
						}
						MessageBox.Show(msg, "", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1 );
					}
				}
				catch (System.Exception)
				{
					// Any exception from processing is swallowed and the dialog is simply shown
					// again.
					continue;
				}
			}
		}
		
		static PromptController()
		{
			CLASS = typeof(PromptController);
		}
	}
}
