/*
 * A prompt with type code 7 and tag PButton that accepts any value, turns any string into true and
 * contributes an empty answer string.
 */
using System;

namespace com.prirevia.mobile.prompts
{
	
	public class PButton:Prompt
	{
		virtual public System.String BType
		{
			set
			{
				btype = value;
			}
			
			get
			{
				return btype;
			}
			
		}
		public override string Tag
		{
			get
			{
				return "PButton";
			}
			
		}
		
		private System.String btype;
		
		public override System.Object createAcceptableValueFromString(System.String s)
		{
			// Any input string, including null, becomes the boolean true.
			return true;
		}
		
		public override bool isAcceptable(System.Object value_Renamed)
		{
			return true;
		}
		
		public override System.String toPromptAnswers(System.Object value_Renamed)
		{
			return "";
		}
		
		public override int type()
		{
			return 7;
		}
	}
}
