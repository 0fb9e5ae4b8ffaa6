using System;

namespace com.prirevia.mobile.common
{
	
	/// <summary>
	/// @date 2003-12-23
	/// </summary>
	public interface ICredentialPrompter
	{
		/// <summary>
		/// Receives the failure from the previous attempt so the prompt can explain why a new URL
		/// is needed.
		/// </summary>
		string promptServerUrl(string serverUrl, Exception lastException);

		/// <summary>
		/// prompts the user for credentials.
		/// </summary>
		/// <param name="pageTitle"> the title for the page </param>
		/// <param name="formElements"> the form elements to display </param>
		/// <param name="displayOptions"> display options in bitwise OR (|) format </param>
		int promptCredentials(string pageTitle, com.prirevia.mobile.html.HTFormElement[] formElements, int displayOptions);

	}

	/// <summary>
	/// Display options are bit flags and may be combined; result codes are plain values compared
	/// for equality, not masks.
	/// </summary>
	public struct ICredentialPrompter_Fields
	{
		// display option bitmap values

		/// <summary>
		/// display options in bitwise OR (|) format </summary>
		public const int DISPLAY_OPTION_DEFAULT = 0x0000;

		/// <summary>
		/// prompter should display option to offer anonymous login </summary>
		public const int DISPLAY_OPTION_OFFER_ANONYMOUS = 0x0001;

		// bit masks for the user prompt's response codes

		/// <summary>
		/// the user said ok, and gave the magic cookie value </summary>
		public const int RESULT_OK = 0;

		/// <summary>
		/// the user hit cancel </summary>
		public const int RESULT_CANCELLED = 1;

		/// <summary>
		/// the user hit the second button, which should request access to resources, anonymously </summary>
		public const int RESULT_WANTS_ANONYMOUS = 2;
	}

}
