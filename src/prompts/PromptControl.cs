/*
 * Pairs a Prompt with an IValuable, forwarding value requests and problem reports to that
 * IValuable and recording whether the prompt has been viewed, a flag that setViewed sets and
 * nothing here clears.
 */
using System;
using Prompts = com.prirevia.mobile.prompts.Prompts;

namespace com.prirevia.mobile.prompts
{
	
	public sealed class PromptControl : Prompts.IValuable
	{
		public Prompt Prompt
		{
			get
			{
				return this.item;
			}
			
		}
		private Prompt item;
		private bool viewed;
		private Prompts.IValuable valuable;
		public PromptControl(Prompt item, Prompts.IValuable value_Renamed)
		{
			this.item = item;
			valuable = value_Renamed;
		}
		public void  reportProblem(System.String msg)
		{
			valuable.reportProblem(msg);
		}
		public object value_Renamed()
		{
			return valuable.value_Renamed();
		}
		public bool isViewed()
		{
			return viewed;
		}
		public void  setViewed()
		{
			this.viewed = true;
		}
	}
}
