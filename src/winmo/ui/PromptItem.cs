/*
 * Pairs one prompt with its input control and form, and tracks the two status icons shown for it,
 * taken from PromptList. The right icon marks the prompt as required or optional and is fixed at
 * construction. The left icon starts blank, or as attention or warning for a required or optional
 * multi-select range prompt. evaluate then updates it from the control's value.
 */
namespace com.prirevia.mobile.winmo.ui
{
	
	using System;
	using System.Windows.Forms;
	using IValuable = com.prirevia.mobile.prompts.Prompts.IValuable;
	 using CMException = com.prirevia.mobile.common.CMException;
	using Prompt = com.prirevia.mobile.prompts.Prompt;
	using IResourceManager = com.prirevia.mobile.common.IResourceManager;
	
	
	public sealed class PromptItem
	{
		private void  InitBlock(PromptValuableFactory enclosingInstance)
		{
			this.enclosingInstance = enclosingInstance;
		}
		
		public int LeftIcon
		{
			get
			{
				return leftIcon;
			}
			
		}
		public int RightIcon
		{
			get
			{
				return rightIcon;
			}
			
		}
		public IResourceManager resourceManager
		{
			get
			{
				return rm;
			}
			
		}
		public PromptValuableFactory Enclosing_Instance
		{
			get
			{
				return enclosingInstance;
			}
			
		}
		private PromptValuableFactory enclosingInstance;
		private System.Windows.Forms.Form form;
		private com.prirevia.mobile.prompts.Prompts.IValuable control;
		private Prompt prompt;
		private int leftIcon;
		private int rightIcon;
		private IResourceManager rm;
		public PromptItem(PromptValuableFactory enclosingInstance, IValuable control, Prompt item, System.Windows.Forms.Form form, IResourceManager rm)
		{
			InitBlock(enclosingInstance);
			this.control = control;
			prompt = item;
			this.form = form;
			this.rm = rm;
			
			if (item.Required)
			{
				rightIcon = PromptList.requiredIcon;
			}
			else
			{
				rightIcon = PromptList.optionalIcon;
			}
			if (prompt.MultiSelect && prompt.isRange())
			{
				if (prompt.Required)
				{
					leftIcon = PromptList.attentionIcon;
				}
				else
				{
					leftIcon = PromptList.warningIcon;
				}
			}
			else
			{
				leftIcon = PromptList.blankIcon;
			}
		}
		
		public IValuable Control
		{
			get
			{
				return control;
			}
			
		}
		
		public Prompt Prompt
		{
			get
			{
				return prompt;
			}
			
		}
		
		public System.Windows.Forms.Form Form
		{
			get
			{
				return form;
			}
			
		}
		
		/// <summary> Only runs evaluation when the prompt has been viewed or when evaluating silently.
		/// 
		/// </summary>
		/// <param name="silently">when true, the prompt is evaluated even if it has not been viewed
		/// and no error dialog is shown
		/// </param>
		/// <returns> false only if a validation error was shown and its dialog was not closed with OK.
		/// 
		/// </returns>
		public bool evaluate(bool silently)
		{
			//assume valuable has been updated
			
			if (prompt.MultiSelect && prompt.isRange())
			{
				// Multi-select range prompts are never checked against a value; they keep the
				// attention or warning icon set at construction.
				if (prompt.Required)
				{
					leftIcon = PromptList.attentionIcon;
				}
				else
				{
					leftIcon = PromptList.warningIcon;
				}
			}
			else if ((control).isViewed() || silently)
			{
				// Other prompts are checked only once viewed or when evaluated silently. An
				// acceptable value sets the OK icon, while a value that is simply not accepted
				// leaves the left icon as it was.
				System.Object value_Renamed = control.value_Renamed();
				try
				{
					if (prompt.isAcceptable(value_Renamed))
					{
						leftIcon = PromptList.okIcon;
					}
				}
				catch (CMException e)
				{
					// A value whose check throws marks the prompt for attention. Outside silent
					// mode a modal error dialog is shown, and its result decides the return value.
					leftIcon = PromptList.attentionIcon;
					
					if (!silently)
					{
						System.Windows.Forms.Form validationError = new PromptValidationError(e, rm);
						System.Windows.Forms.DialogResult value = validationError.ShowDialog();
						return value == System.Windows.Forms.DialogResult.OK;
					}
				}
			}
			// Unchecked, accepted and silently rejected prompts all return true.
			return true;
		}
		
		
		/// <summary>
		/// Lists show the prompt by its label.
		/// </summary>
		public override System.String ToString()
		{
			return prompt.Label;
		}
		
		
		/// <summary>
		/// Holds a validation exception and the owning item; Run loads the close and fix strings
		/// through the item's resource manager.
		/// </summary>
		private class AnonymousClassRunnable : IThreadRunnable
		{
			public AnonymousClassRunnable(CMException e, PromptItem enclosingInstance)
			{
				InitBlock(e, enclosingInstance);
			}
			private void  InitBlock(CMException e, PromptItem enclosingInstance)
			{
				this.e = e;
				this.enclosingInstance = enclosingInstance;
			}
			private CMException e;
			private PromptItem enclosingInstance;
			public PromptItem Enclosing_Instance
			{
				get
				{
					return enclosingInstance;
				}
				
			}
			
			public void  Run()
			{
				string close = enclosingInstance.resourceManager.loadString("MENU_CLOSE");
				string fix = enclosingInstance.resourceManager.loadString("PROMPTS_FIX");
			}
		}
	}
}
