namespace com.prirevia.mobile.common
{

		/// <summary>
		/// @date 2004-07-31
		/// </summary>
		public interface IPromptPrompter
		{
				/// <summary>
				/// Returns true when the user completed the prompts.
				/// </summary>
				bool prompt(com.prirevia.mobile.prompts.Prompts prompts);

		}


		/// <summary>
		/// Results of processing the prompts the user answered.
		/// </summary>
		public struct IPromptPrompter_Fields
		{
				public const int RESULT_OK = 0;
				public const int RESULT_VALIDATIONEXCEPTION = 1;
		}

}
