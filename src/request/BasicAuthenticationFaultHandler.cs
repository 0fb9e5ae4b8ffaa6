/*
 * Answers an HTTP 401 Basic challenge by building a credential form from the realm, the response's
 * domain and the saved answers, then letting the user fill it in. The accepted answers replace the
 * saved "HTTP-BASIC" credentials and are persisted before a copy of the original request is
 * returned for retry. canHandle decides whether handle applies; handle expects a 401 response
 * carrying the authenticate header.
 */
using System;
using System.Collections;
using com.prirevia.mobile.common;
using com.prirevia.mobile.html;
using com.prirevia.mobile.task;
using com.prirevia.mobile.vm;

namespace com.prirevia.mobile.request
{
	/// <summary>
	/// Answers an HTTP 401 Basic challenge: prompts for the network credentials, saves them as
	/// "HTTP-BASIC" and retries; the proxy then sends them in the Authorization header.
	/// </summary>
	public class BasicAuthenticationFaultHandler : IRecoverableResponseHandler
	{
		private static readonly Type CLASS = typeof(BasicAuthenticationFaultHandler);

		private const String AUTHENTICATION_TYPE_BASIC = "HTTP-BASIC";
		/// <summary>
		/// These single-letter strings serve as both the form field names and the keys of the saved
		/// credential table, because handle stores each answer under its element's name.
		/// </summary>
		private const String USER_AUTH_DOMAIN = "d";
		private const String USER_AUTH_USERNAME = "u";
		private const String USER_AUTH_PASSWORD = "p";

		private IResourceManager resourceManager;
		private VMOptions options;
		private ICredentialPrompter credentialPrompter;

		public BasicAuthenticationFaultHandler(IResourceManager resourceManager, VMOptions options, ICredentialPrompter credentialPrompter)
		{
			this.resourceManager = resourceManager;
			this.options = options;
			this.credentialPrompter = credentialPrompter;
		}

		public virtual bool canHandle(IServerResponse response)
		{
			if (response.ResponseCode != 401)
				return false;
			String header = response.getHeader(CMUrlConstants.HEADER_AUTHENTICATE);
			// ToLower makes the scheme match case-insensitive, so "BASIC realm=x" qualifies while
			// "Negotiate" does not.
			return header != null && header.ToLower().StartsWith("basic");
		}

		public virtual IServerRequest handle(IServerRequest originalRequest, IServerRequest request, IServerResponse response, ITaskMonitor taskMonitor)
		{
			Hashtable currentCredentials = options.getCredentials(AUTHENTICATION_TYPE_BASIC, false);
			// Saved answers prefill the form; with none saved, an empty table leaves every field
			// blank and therefore missing.
			if (currentCredentials == null)
				currentCredentials = Hashtable.Synchronized(new Hashtable());

			CMUrlHelper.AuthenticateHeader authHeader = CMUrlHelper.parseAuthenticateHeader(response.getHeader(CMUrlConstants.HEADER_AUTHENTICATE));
			ArrayList formFields = ArrayList.Synchronized(new ArrayList(10));
			ArrayList missing = ArrayList.Synchronized(new ArrayList(10));
			if (authHeader.realm != null && authHeader.realm.Length > 0)
				formFields.Add(new HTFormElement(HTFormElement.TYPE_STATIC_TEXT, resourceManager.formatString("LOGON_ENTER_NETWORK_CREDENTIALS", authHeader.realm), null));
			else
				formFields.Add(new HTFormElement(HTFormElement.TYPE_STATIC_TEXT, resourceManager.loadString("LOGON_ENTER_NETWORK_CREDENTIALS_2"), null));

			// The domain field appears only when the response names a domain; a saved non-empty
			// domain wins over the server's one.
			if (response.AuthenticationDomain != null)
			{
				String domain = (String)currentCredentials[USER_AUTH_DOMAIN];
				addField(formFields, missing, "LOGON_DOMAIN", HTFormElement.TYPE_INPUT_TEXT, USER_AUTH_DOMAIN, (domain == null || domain.Length == 0) ? response.AuthenticationDomain : domain);
			}
			addField(formFields, missing, "LOGON_USERNAME", HTFormElement.TYPE_INPUT_TEXT, USER_AUTH_USERNAME, (String)currentCredentials[USER_AUTH_USERNAME]);
			addField(formFields, missing, "LOGON_PASSWORD", HTFormElement.TYPE_INPUT_PASSWORD, USER_AUTH_PASSWORD, (String)currentCredentials[USER_AUTH_PASSWORD]);

			HTFormElement[] formElements = new HTFormElement[formFields.Count];
			formFields.CopyTo(formElements);
			// Without a prompter the result stays OK, so when every field already has a value, the
			// saved answers are resent unchanged.
			int dialogResult = ICredentialPrompter_Fields.RESULT_OK;
			if (credentialPrompter != null)
			{
				// Checking first means a cancelled task never opens the dialog.
				taskMonitor.throwIfCancelled();
				dialogResult = credentialPrompter.promptCredentials(resourceManager.loadString("AUTHENTICATE_TITLE"), formElements, ICredentialPrompter_Fields.DISPLAY_OPTION_DEFAULT);
			}
			else if (missing.Count > 0)
			{
				// Without a prompter the caller has to collect the empty answers.
				HTFormElement[] missingElements = new HTFormElement[missing.Count];
				missing.CopyTo(missingElements);
				throw new CMExceptionMissingCredentials(missingElements);
			}
			if (dialogResult != ICredentialPrompter_Fields.RESULT_OK)
				throw new CancellationException();

			// Clearing before refilling drops keys no longer asked for, such as a domain saved
			// earlier when the response now names none.
			currentCredentials.Clear();
			for (int i = 0; i < formElements.Length; i++)
			{
				if (formElements[i].Type == HTFormElement.TYPE_STATIC_TEXT)
					continue;
				String val = formElements[i].Value;
				// The prompter leaves the answers in the elements' Value; a null answer is stored
				// as "".
				currentCredentials[formElements[i].Name] = (val == null ? "" : val);
			}
			options.setCredentials(AUTHENTICATION_TYPE_BASIC, currentCredentials);
			options.save();
			if (VM.wouldLog(CLASS, VM.DEBUG))
				VM.log(CLASS, VM.DEBUG, "prompted and saved basic credentials");
			// The retry is a copy of the original request, not of the request that drew the 401.
			return originalRequest.copy();
		}

		/// <summary>
		/// Adds a label and its answer field; an answer without a value is also listed as missing.
		/// </summary>
		private void addField(ArrayList formFields, ArrayList missing, String labelKey, int type, String name, String value)
		{
			formFields.Add(new HTFormElement(HTFormElement.TYPE_STATIC_TEXT, resourceManager.loadString(labelKey), null));
			HTFormElement element = new HTFormElement(type, name, value);
			formFields.Add(element);
			if (value == null || value.Length == 0)
				missing.Add(element);
		}
	}
}
