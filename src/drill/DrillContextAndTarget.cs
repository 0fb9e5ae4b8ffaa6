/*
 * Pairs a drill context with drill target info. The constructor creates both empty, and the
 * properties can replace either one. The class renders the context's parameters in several forms:
 * a parameter string taken from the context, an rds promptAnswers XML block built from each
 * parameter's own fragment, a p_name=value query string, and a DrillThrough XML element that wraps
 * the context's and the target's own XML in that order.
 */
using System;

namespace com.prirevia.mobile.drill
{
	
	/// <summary> The combination of DrillContext and DrillTargetInfo for client/server communications.
	/// 
	/// 
	/// </summary>
	public sealed class DrillContextAndTarget
	{
		public DrillContext Context
		{
			get
			{
				return context;
			}
			
			set
			{
				context = value;
			}
			
		}
		public DrillTargetInfo Target
		{
			get
			{
				return target;
			}
			
			set
			{
				target = value;
			}
			
		}
		private DrillContext context;
		private DrillTargetInfo target;
		
		public DrillContextAndTarget()
		{
			context = new DrillContext();
			target = new DrillTargetInfo();
		}

		public System.String generateParmasString()
		{
			return context.generateDrillParamsString();
		}

        public System.String toPromptAnswer()
        {
            // With no parameters this returns null rather than an empty promptAnswers element.
            // Parameters whose fragments are empty strings still produce the wrapper.
            if (context.Parameters.Count == 0)
                return null;

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("<rds:promptAnswers xmlns:rds=\"http://developer.prirevia.com/schemas/rds/types/2\">"); //$NON-NLS-1$
            for (int i = 0; i < context.Parameters.Count; i++)
            {
                DrillContextParam param = (DrillContextParam) context.Parameters[i];
                sb.Append(param.toPromptAnswers());
            }
            sb.Append("</rds:promptAnswers>"); //$NON-NLS-1$
            return sb.ToString();
        }
		
		public System.String toQueryString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for (int i = 0; i < context.Parameters.Count; i++)
			{
				DrillContextParam param = (DrillContextParam) context.Parameters[i];
				sb.Append("p_" + param.Name + "=" + param.Value);
                // Ampersands go only between pairs, so parameters a=1 and b=2 give p_a=1&p_b=2,
                // and a single parameter gives no ampersand.
                if (i != context.Parameters.Count - 1)
				{
					sb.Append("&");
				}
			}
			return sb.ToString();
		}
		
		public System.String toXML()
		{

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(com.prirevia.mobile.xml.XMLHelper.openTag("DrillThrough"));
            sb.Append(context.toXML());
            sb.Append(target.toXML());
            sb.Append(com.prirevia.mobile.xml.XMLHelper.closeTag("DrillThrough"));
            return sb.ToString();
		}
	}
}
