/*
 * Recovers from HTTP 401 responses whose authenticate header starts with "negotiate ntlm" by
 * collecting an NTLM domain, user name and password and storing them in the VM options. canHandle
 * filters the responses. handle loads any cached credentials and builds a form of alternating
 * label and answer elements. With no prompter, it throws a missing-credentials exception listing
 * every empty answer; otherwise it shows the form through the prompter. On OK, the answers replace
 * the cached credentials and are saved, and a copy of the original request is returned; any other
 * dialog result cancels.
 */
using com.prirevia.mobile.common;
using com.prirevia.mobile.html;
using com.prirevia.mobile.request;
using com.prirevia.mobile.task;
using com.prirevia.mobile.vm;
using System;
using System.Collections;

namespace com.prirevia.mobile.winmo.core
{
    class NTLMChallengeHandler : IRecoverableResponseHandler
    {
        private static readonly Type CLASS = typeof(NTLMChallengeHandler);

        private const String AUTHENTICATION_TYPE_NTLM = "HTTP-NTLM";
        /// <summary>
        /// These keys index the credential table and also serve as the form element names, which is
        /// how answers map back to table keys when they are saved.
        /// </summary>
        private const String USER_AUTH_DOMAIN = "d";
        private const String USER_AUTH_USERNAME = "u";
        private const String USER_AUTH_PASSWORD = "p";

        private const int LOG_DEBUG = 0;

        /// <summary>
        /// Only FIELD_ANSWER and FIELD_PASSWORD elements are written back to the credentials;
        /// FIELD_TEXT elements are labels.
        /// </summary>
        private const int FIELD_TEXT = 0;
        private const int FIELD_ANSWER = 1;
        private const int FIELD_PASSWORD = 2;

        private const int PROMPT_FOLDER = 0;
        /// <summary>
        /// Also equals the initial dialogResult, so without a prompter and with no empty fields the
        /// form's current values are saved unchanged.
        /// </summary>
        private const int DIALOG_OK = 0;

        private IResourceManager resourceManager;
        private VMOptions options;
        private ICredentialPrompter credentialPrompter;
        
        private ServerRequestFactory serverRequestFactory;

        public NTLMChallengeHandler(IResourceManager resourceManager, VMOptions options, ICredentialPrompter credentialPrompter, ServerRequestFactory serverRequestFactory)
        {
            this.resourceManager = resourceManager;
            this.options = options;
            this.credentialPrompter = credentialPrompter;
            
            this.serverRequestFactory = serverRequestFactory;
        }

        public virtual Boolean canHandle(IServerResponse response)
        {
            if (response.ResponseCode != 401)
                return false;

            String header = response.getHeader(CMUrlConstants.HEADER_AUTHENTICATE);
            // The prefix test runs on the lowercased header, so "Negotiate NTLM ..." matches, but
            // a header offering only "NTLM" or only "Negotiate" does not.
            if (header == null || !header.ToLower().StartsWith("negotiate ntlm"))
                return false;

            return true;
        }

        public virtual IServerRequest handle(IServerRequest originalRequest, IServerRequest request, IServerResponse response, ITaskMonitor taskMonitor)
        {
            String authenticateHeader = response.getHeader(CMUrlConstants.HEADER_AUTHENTICATE);

            Hashtable currentCredentials = options.getCredentials(AUTHENTICATION_TYPE_NTLM, false);
            if (currentCredentials == null)
            {
                // An empty table makes every lookup below return null, so each answer field starts
                // out empty.
                currentCredentials = Hashtable.Synchronized(new Hashtable());
                if (VM.wouldLog(CLASS, LOG_DEBUG))
                    VM.log(CLASS, LOG_DEBUG, "no cached ntlm credentials");
            }
            else
            {
                if (VM.wouldLog(CLASS, LOG_DEBUG))
                    VM.log(CLASS, LOG_DEBUG, "retrieved cached ntlm credentials creds are " + currentCredentials[USER_AUTH_DOMAIN] + ", " + currentCredentials[USER_AUTH_USERNAME]);
            }

            if (VM.wouldLog(CLASS, LOG_DEBUG))
                VM.log(CLASS, LOG_DEBUG, "prompting");
            
            HTFormElement[] formElements = null;
            CMUrlHelper.AuthenticateHeader authHeader = CMUrlHelper.parseAuthenticateHeader(authenticateHeader);

            ArrayList dialogFields = null;
            // The list exists only when there is no prompter; it gathers the answer elements that
            // still lack a value so they can be reported rather than asked for.
            if (credentialPrompter == null)
                dialogFields = System.Collections.ArrayList.Synchronized(new ArrayList(10));
            ArrayList formFields = System.Collections.ArrayList.Synchronized(new ArrayList(10));


            // A non-empty realm is formatted into the heading; otherwise a generic heading is
            // used.
            if (authHeader.realm != null && authHeader.realm.Length > 0)
            {
                formFields.Add(new HTFormElement(FIELD_TEXT, resourceManager.formatString("LOGON_ENTER_NETWORK_CREDENTIALS", authHeader.realm), null));
            }
            else
            {
                formFields.Add(new HTFormElement(FIELD_TEXT, resourceManager.loadString("LOGON_ENTER_NETWORK_CREDENTIALS_2"), null));
            }

            // The domain field appears only when the response supplies a domain. A non-empty
            // cached domain wins, and otherwise the server's value pre-fills the field.
            if (response.AuthenticationDomain != null)
            {
                formFields.Add(new HTFormElement(FIELD_TEXT, resourceManager.loadString("LOGON_DOMAIN"), null));
                String val = (String)currentCredentials[USER_AUTH_DOMAIN];
                if ((val == null) || (val.Length == 0))
                    val = response.AuthenticationDomain;
                HTFormElement elem = new HTFormElement(FIELD_ANSWER, USER_AUTH_DOMAIN, val);
                formFields.Add(elem);
                if (dialogFields != null && (val == null || val.Length == 0))
                    dialogFields.Add(elem);
            }

            formFields.Add(new HTFormElement(FIELD_TEXT, resourceManager.loadString("LOGON_USERNAME"), null));
            String username = (String)currentCredentials[USER_AUTH_USERNAME];
            HTFormElement userElem = new HTFormElement(FIELD_ANSWER, USER_AUTH_USERNAME, username);
            formFields.Add(userElem);
            if (dialogFields != null && (username == null || username.Length == 0))
                dialogFields.Add(userElem);

            formFields.Add(new HTFormElement(FIELD_TEXT, resourceManager.loadString("LOGON_PASSWORD"), null));
            String password = (String)currentCredentials[USER_AUTH_PASSWORD];
            HTFormElement passElem = new HTFormElement(FIELD_PASSWORD, USER_AUTH_PASSWORD, password);
            formFields.Add(passElem);
            if (dialogFields != null && (password == null || password.Length == 0))
                dialogFields.Add(passElem);

            // Even one empty answer without a prompter aborts by throwing, so the caller sees
            // exactly which fields are missing.
            if (dialogFields != null && dialogFields.Count > 0)
            {
                HTFormElement[] dialogElems = new HTFormElement[dialogFields.Count];
                dialogFields.CopyTo(dialogElems);
                CMExceptionMissingCredentials mce = new CMExceptionMissingCredentials(dialogElems);
                if (VM.wouldLog(CLASS, LOG_DEBUG))
                    VM.log(CLASS, LOG_DEBUG, mce.ToString());
                throw mce;
            }
            else
            {
                formElements = new HTFormElement[formFields.Count];
                formFields.CopyTo(formElements);
                int dialogResult = 0;
                if (credentialPrompter != null)
                {
                    // Cancellation is checked before the prompt, which may block waiting for the
                    // user.
                    taskMonitor.throwIfCancelled();
                    dialogResult = credentialPrompter.promptCredentials(resourceManager.loadString("AUTHENTICATE_TITLE"), formElements, PROMPT_FOLDER);
                }
                
                switch (dialogResult)
                {
                    case DIALOG_OK:
                    {
                        // Clearing first means any key not present in this form, such as a cached
                        // domain when the response gave none, is dropped from the saved
                        // credentials.
                        currentCredentials.Clear();
                        for (int i = 0; i < formElements.Length; i++)
                        {
                            switch (formElements[i].Type)
                            {
                                case FIELD_ANSWER:
                                case FIELD_PASSWORD:
                                    break;
                                default:
                                    continue;
                            }

                            String val = formElements[i].Value;
                            // A null answer is stored as an empty string, so a later pass reads it
                            // as missing and, without a prompter, reports it.
                            currentCredentials[formElements[i].Name] = (val == null ? "" : val);
                        }

                        options.setCredentials(AUTHENTICATION_TYPE_NTLM, currentCredentials);
                        options.save();

                        if (VM.wouldLog(CLASS, LOG_DEBUG))
                            VM.log(CLASS, LOG_DEBUG, "prompted and saved");

                        // The copy comes from originalRequest, not from the request that received
                        // the 401.
                        return originalRequest.copy();
                    }

                    default:
                        // Any non-OK prompter result, for example a user dismissal returning 1,
                        // ends handling by cancelling instead of retrying.
                        throw new CancellationException();
                }
            }
        }

    }
}
