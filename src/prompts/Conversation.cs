using System;
using System.Collections;
using System.Text;

namespace com.prirevia.mobile.prompts
{
	/// <summary>
	/// The prompt pages answered within one server conversation. The answers of every page go
	/// back together, in the order the pages arrived.
	/// </summary>
	public class Conversation
	{
		private String id;
		private ArrayList pages = ArrayList.Synchronized(new ArrayList(10));
		
		public Conversation(Prompts prompts)
		{
			this.id = prompts.getConversationId();
			add(prompts);
		}
		
		public virtual String Id
		{
			get
			{
				return id;
			}
		}
		
		public virtual void  add(Prompts prompts)
		{
			pages.Add(prompts);
		}
		
		/// <returns> the promptAnswers document for all pages of the conversation.
		/// </returns>
		public virtual String asPromptAnswers()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("<promptAnswers xmlns='http://developer.example/schemas/rds/types/2'>");
			if (id != null)
				sb.Append("<conversationID>" + com.prirevia.mobile.xml.XMLHelper.encodeXml(id) + "</conversationID>");
			for (int i = 0; i < pages.Count; i++)
				sb.Append(((Prompts) pages[i]).asPromptAnswers());
			sb.Append("</promptAnswers>");
			return sb.ToString();
		}
	}
}
