/*
 * Asks the user for prompt values on the UI thread. If every prompt is an empty list, each gets an
 * empty value instead and no UI is shown.
 */
namespace com.prirevia.mobile.winmo.ui
{
	
	using IPromptPrompter = com.prirevia.mobile.common.IPromptPrompter;
	using Prompts = com.prirevia.mobile.prompts.Prompts;
	
	using ThreadPool = com.prirevia.mobile.task.ThreadPool;
	using Prompt = com.prirevia.mobile.prompts.Prompt;
	using PListBox = com.prirevia.mobile.prompts.PListBox;
	using IResourceManager = com.prirevia.mobile.common.IResourceManager;
	using MobileServiceProxy = com.prirevia.mobile.common.MobileServiceProxy;
	
	public class PromptPrompter : IPromptPrompter
	{
	    private IResourceManager res;
	    private ThreadPool tp;
	    private com.prirevia.mobile.common.MobileServiceProxy mobileService;
		/// <summary>
		/// Made on the UI thread; prompting asked for from other threads is done on its thread.
		/// </summary>
		private System.Windows.Forms.Control uiThread = new System.Windows.Forms.Control();
		
		private delegate bool PromptDelegate(Prompts prompts);
		
		public PromptPrompter(IResourceManager res, ThreadPool tp, com.prirevia.mobile.common.MobileServiceProxy mobileService) 
		{
		    this.res = res;
		    this.tp = tp;
		    this.mobileService = mobileService;
		    // Reading Handle creates the control's window on the constructing thread, so
		    // InvokeRequired and Invoke later refer to that thread.
		    System.IntPtr handle = uiThread.Handle;
		}
		
		public virtual bool  prompt(Prompts prompts)
		{
			// Calls from other threads run synchronously on the UI thread through Invoke and
			// return its result.
			if (uiThread.InvokeRequired)
				return (bool) uiThread.Invoke(new PromptDelegate(prompt), prompts);
			Prompt[] prompts2 = prompts.listPromptItems();
			bool autoPrompt = true;
			for (int i = 0; i < prompts2.Length; i++)
			{
				// autoPrompt survives only if every prompt is a list with no options; it is also
				// true when there are no prompts.
				if (prompts2[i].type() != Prompt.LIST || ((PListBox) prompts2[i]).Options.Count != 0)
				{
					autoPrompt = false;
				}
			}
			if (autoPrompt)
			{
				for (int i = 0; i < prompts2.Length; i++)
				{
					prompts.setValue(prompts2[i].Name, new string[0]);
				}
				return true;
			}
			PromptController promptController = new PromptController(res, tp, prompts, mobileService);
			// Returns true when the controller gives back a non-null result.
			return !(promptController.promptPrompts() == null);
		}
	}
}
