/*
 * Collects mail link details while rendering. mailtoBegin opens a new HTMailInfo, the address,
 * copy and subject/body setters fill it, and mailtoEnd appends it to a synchronized list that
 * MailtoContexts exposes. Calls must come in that order, and any setter called with no open
 * context is ignored.
 */
using System.Collections;
using com.prirevia.mobile.html;
using com.prirevia.mobile.vm.node;

namespace com.prirevia.mobile.vm.render
{
  public class MailtoContextState : State
	{
		private HTMailInfo mailtoContext = null; //Current Mailto context

		private ArrayList mailtoContextList = ArrayList.Synchronized(new ArrayList(10));

		public virtual string Mailto
		{
			set
			{
				if(mailtoContext != null)
				{
					mailtoContext.MailTo = value;
				}
			}
		}

		public virtual string Bccto
		{
			set
			{
				if(mailtoContext != null)
				{
					mailtoContext.BccTo = value;
				}
			}
		}

		public virtual string CCto
		{
			set
			{
				if(mailtoContext != null)
				{
					mailtoContext.CcTo = value;
				}
			}
		}

		/// <summary>
		/// Returns the live list rather than a copy, so callers see contexts added later.
		/// </summary>
		public virtual ArrayList MailtoContexts
		{
			get
			{
				return mailtoContextList;
			}

		}

		public MailtoContextState(IVMReader reader) : base(8, reader)
		{
		}
		
		/// <summary>
		/// New Mailto link tag encountered.
		/// Create a new Mailto context.
		/// </summary>
		public virtual void mailtoBegin()
		{
			mailtoContext = new HTMailInfo();
		}

		/// <summary>
		/// Mailto link tag ended, add mailto context to mailto list.
		/// </summary>
		public virtual void mailtoEnd()
		{
			// Ending without a matching begin adds nothing. A second begin before end replaces the
			// earlier context, which is then never saved.
			if(mailtoContext != null)
			{
				mailtoContextList.Add(mailtoContext);
			}

			mailtoContext = null;
		}

		public virtual void setSubjectBody(string subject, string body)
		{
			if(mailtoContext != null)
			{
				mailtoContext.Subject = subject;
				mailtoContext.Body = body;
			}
		}
	}

}
