/*
 * Turns a successful HTML response from the server into the next request to send, or into an
 * exception. After parsing the page as a form, handle tries in order: a refresh redirect, a
 * credential form filled from a cache or by prompting the user, known error codes in the page, a
 * form of hidden fields to resubmit, and two recognized failure texts. Anything else is a parse
 * error. Cached credentials live in the VMOptions, keyed by a signature of the form's fields, and
 * are saved after the user supplies them.
 */
using System;
using System.Collections;
using System.Text;
using com.prirevia.mobile.client;
using com.prirevia.mobile.common;
using com.prirevia.mobile.html;
using com.prirevia.mobile.task;
using com.prirevia.mobile.vm;
using com.prirevia.mobile.xml;

namespace com.prirevia.mobile.request
{
	/// <summary> Handles an HTML ServerResponse.
	/// If the response has a redirect INSTRUCTION, we do that.
	/// If the response parses correctly, we attach the parsed
	/// content to the response.
	/// If the response contains an error, then we take the appropriate
	/// action (which might mean promping for credentials.)
	/// </summary>
	public class HtmlResponseHandler : IRecoverableResponseHandler
	{
		/// <summary>
		/// Needed before handle reaches the logoff paths; the field starts null.
		/// </summary>
		virtual public Controller Controller
		{
			set
			{
				this.controller = value;
			}
		}
        private static readonly System.Type CLASS = typeof(HtmlResponseHandler);
		private VMOptions options;
        private ICredentialPrompter credentialPrompter;
        private Controller controller = null;
		
		public HtmlResponseHandler(VMOptions options, ICredentialPrompter credentialPrompter)
		{
			this.options = options;
            this.credentialPrompter = credentialPrompter;
		}
		
		public virtual bool canHandle(IServerResponse response)
		{
			// Accepts only status 200 with a content type starting with "text/html", compared in
			// lower case so "Text/HTML; charset=utf-8" also qualifies.
			if (response.ResponseCode == 200 && response.ContentType.ToLower().StartsWith("text/html"))
			{
				return true;
			}
			return false;
		}
		
		public virtual IServerRequest handle(IServerRequest originalRequest, IServerRequest request, IServerResponse response, ITaskMonitor taskMonitor)
		{
			HTFormHandler parseHandler = new HTFormHandler();
            IXMLParser parser = new com.prirevia.mobile.tagsoup.Parser();
			// Both XML and I/O failures are logged and rethrown as SERVER_RESPONSE_PARSE_ERROR, so
			// callers see a single error type.
			try
			{
				parseHandler.doParse(parser, response.InputStream);
			}
			catch (System.Xml.XmlException xe)
			{
				if (VM.wouldLog(CLASS, VM.ERROR))
				{
					VM.log(CLASS, VM.ERROR, xe);
				}
				throw new CMException(CMErrors.SERVER_RESPONSE_PARSE_ERROR, xe);
			}
			catch (System.IO.IOException ioe)
			{
				if (VM.wouldLog(CLASS, VM.ERROR))
				{
					VM.log(CLASS, VM.ERROR, ioe);
				}
				throw new CMException(CMErrors.SERVER_RESPONSE_PARSE_ERROR, ioe);
			}
			
			string redirectString = parseHandler.RefreshUrl;
			// A refresh URL wins over every other branch, even if the page also has a form or
			// error code.
			if (redirectString != null)
			{
				IServerRequest nextRequest;
				
				if (parseHandler.RefreshUrl.IndexOf("b_action=xts.run") > - 1)
				{
					// When the current request already carries both CAMUsername and CAMPassword, a
					// redirect to xts.run yields null instead of a follow-up request.
					if (request.getArgument("CAMUsername") != null && request.getArgument("CAMPassword") != null)
					{
                        return null;                    
					}
					
					// The query string is dropped: everything before the first '?' is resolved
					// into the new server URL, so "/gw?b_action=xts.run" becomes "/gw".
					int at = redirectString.IndexOf('?');
					URI serverUrl = options.effectiveServerUrlFollowRedirect(redirectString.Substring(0, (at) - (0)));
					nextRequest = originalRequest.copy(serverUrl, IServerRequest.COPY_HEADERS_AND_BODY);
				}
				else
				{
					URI redirectServerURL = options.effectiveServerUrlFollowRedirect(redirectString);
					nextRequest = originalRequest.copy(redirectServerURL, IServerRequest.COPY_HEADERS_AND_BODY);
				}
				
				// Both redirect forms are issued as GET copies of the original request, with its
				// headers and body.
				nextRequest.RequestMethod = IServerRequestFactory.REQUEST_TYPE_GET;
				return nextRequest;
			}
			
			bool skipToPageText = false;
			// Credential form branch: each field is first filled from cached values.
			if (parseHandler.hasUpdatableElements())
			{
				HTFormElement[] formElements = parseHandler.FormElements;
				ArrayList badCreds = null;
				
				// badCreds exists only when there is no prompter; with a prompter, missing cached
				// values are left for the user to enter.
				if (credentialPrompter == null)
				{
					badCreds = ArrayList.Synchronized(new ArrayList(10));
				}
				
				// generateSignature keys the cache, so the same login form maps to the same saved
				// values.
				string signature = generateSignature(formElements);
				Hashtable previous = options.getCredentials(signature, true);
				for (int i = 0; i < formElements.Length; i++)
				{
					string prev = null;
					bool badValue = false;
					prev = (previous == null || formElements[i].Name == null ? null : (String) previous[formElements[i].Name]);
					switch (formElements[i].Type)
					{
						// Text and password fields need a cached value, even an empty one, while a
						// select needs a non-empty one.
						case HTFormElement_Fields.INPUT:
						case HTFormElement_Fields.PASSWORD:
							if (prev == null)
							{
								badValue = true;
							}
							else
							{
								formElements[i].Value = prev;
							}
							break;
						
						case HTFormElement_Fields.SELECT:
							HTFormElement.DisplayValuePair[] dvp = formElements[i].DisplayValues;
							if (prev == null || prev.Length == 0)
							{
								badValue = true;
							}
							else
							{
								// A select is positioned on the option whose value equals the
								// cached one; if none matches, its selection is unchanged and it
								// is not flagged.
								for (int j = 0; j < dvp.Length; j++)
								{
									if (dvp[j].value_Renamed.Equals(prev))
									{
										formElements[i].SelectedDisplayValue = j;
										break;
									}
								}
							}
							break;
					}
					if (badValue && badCreds != null)
					{
						badCreds.Add(formElements[i]);
					}
				}
				
				if (badCreds != null && badCreds.Count != 0)
				{
                    HTFormElement[] badFormElements = new HTFormElement[badCreds.Count];
                    badCreds.CopyTo(badFormElements);
                    CMExceptionMissingCredentials missing = new CMExceptionMissingCredentials(badFormElements);
					if (VM.wouldLog(CLASS, VM.DEBUG))
					{
						VM.log(CLASS, VM.DEBUG, missing.ToString());
					}
					throw missing;
				}
				// An empty table stands in for a cache miss, so the later update and
				// buildResponseUrlForForm can use it.
				if (previous == null)
				{
					previous = Hashtable.Synchronized(new Hashtable());
					if (VM.wouldLog(CLASS, VM.DEBUG))
					{
						VM.log(CLASS, VM.DEBUG, "no cached credentials for signature \'" + signature + "\'");
					}
				}
				else if (VM.wouldLog(CLASS, VM.DEBUG))
				{
					VM.log(CLASS, VM.DEBUG, "retrieved cached credentials for signature \'" + signature + "\'");
				}
				
				// Without a prompter the status stays 0, so the cached values filled above are
				// submitted directly.
				int PromptStatus = 0;
				if (credentialPrompter != null)
				{
                    // Cancellation is checked before the prompt, which can block while the user
                    // answers.
                    taskMonitor.throwIfCancelled();
                    // The third argument is 1 when the request allows anonymous access, else 0.
                    PromptStatus = credentialPrompter.promptCredentials(parseHandler.PageTitle, parseHandler.FormElements, request.AnonymousEnabled ? 1 : 0);
					if (VM.wouldLog(CLASS, VM.DEBUG))
					{
						VM.log(CLASS, VM.DEBUG, "finished prompting for credentials");
					}
				}
				
				switch (PromptStatus)
				{
					
					case 0: 
						//  user supplied credentials; update the cache
						if (credentialPrompter != null)
						{
							// The cache entry is rebuilt from what the form now holds. Null text
							// becomes "", and a select stores the value of its selected option
							// only when the index is in range.
							previous.Clear();
							for (int i = 0; i < formElements.Length; i++)
							{
                                switch (formElements[i].Type)
                                {
                                    case HTFormElement_Fields.INPUT:
                                    case HTFormElement_Fields.PASSWORD:
                                        String val = formElements[i].Value;
                                        if (previous is CMLinkedHashtable)
                                            ((CMLinkedHashtable)previous).put(formElements[i].Name, val == null ? "" : val);
                                        else
                                            previous[formElements[i].Name] = (val == null ? "" : val);
                                        break;

                                    case HTFormElement_Fields.SELECT:
                                        int which = formElements[i].SelectedDisplayValue;
                                        HTFormElement.DisplayValuePair[] dvp = formElements[i].DisplayValues;
                                        if (which >= 0 && which < dvp.Length)
                                        {
                                            if (previous is CMLinkedHashtable)
                                                ((CMLinkedHashtable)previous).put(formElements[i].Name, dvp[which].value_Renamed == null ? "" : dvp[which].value_Renamed);
                                            else
                                                previous[formElements[i].Name] = (dvp[which].value_Renamed == null ? "" : dvp[which].value_Renamed);
                                        }
                                        break;
                                }
							}
							options.setCredentials(signature, previous);
							// Saved right away, so the values outlive this request.
							options.save();
						}
						// The resubmission copies the original request but targets the current
						// request's URI, with form arguments added by buildResponseUrlForForm.
						IServerRequest anotherRequest = originalRequest.copy(request.Uri, IServerRequest.COPY_HEADERS_AND_BODY);
                        HTFormElement[] badFormElements = buildResponseUrlForForm(parseHandler.FormElements, previous, anotherRequest);
                        // Any field still without a cached value aborts with
                        // CMExceptionMissingCredentials listing those fields.
                        if (badFormElements != null && badFormElements.Length > 0)
                        {
                            CMExceptionMissingCredentials missing = new CMExceptionMissingCredentials(badFormElements);
                            if (VM.wouldLog(CLASS, VM.ERROR))
                            {
                                VM.log(CLASS, VM.ERROR, missing.ToString());
                            }
                            throw missing;
                        }
                        
						anotherRequest.RequestMethod = IServerRequestFactory.REQUEST_TYPE_POST;
						if (VM.wouldLog(CLASS, VM.DEBUG))
						{
							VM.log(CLASS, VM.DEBUG, "processed form; supplied credentials");
						}
						return anotherRequest;
					
					
					case 1: 
						// user cancelled
						if (VM.wouldLog(CLASS, VM.INFO))
						{
							VM.log(CLASS, VM.INFO, "HtmlResponseHandler.handle: throwing CancellationException");
						}
						throw new CancellationException();
					
					
					case 2: 
						// user wants to try anonymous mode
						IServerRequest anotherRequestA = originalRequest.copy(request.Uri, IServerRequest.COPY_HEADERS_AND_BODY);
						anotherRequestA.removeArgument("h_CAM_action");
						
						// Explicitly clear the CRN cookie, since otherwise it still might find the cookie in the HTTP headers
						// (the stored cookie doesn't get cleared by the removeArgument)
						options.setCookie("CRN", null);
						
						if (VM.wouldLog(CLASS, VM.DEBUG))
						{
							VM.log(CLASS, VM.DEBUG, "processed form; wants anonymous");
						}
						return anotherRequestA;
					
					default:
						// Any other status skips the error-code and hidden-form checks and goes
						// straight to the page-text checks.
						skipToPageText = true;
						break;
				}
			}
			
			String e = parseHandler.ErrorCode;
			if (!skipToPageText && e != null && e.Length > 0)
			{
				// These four codes are handled as an existing logon: the current request is
				// resubmitted without h_CAM_action.
				if (e.Equals("CAM-AAA-0135") || e.Equals("AAA-AUT-0013") || e.Equals("CAM-AAA-0136") || e.Equals("CAM-AAA-0179"))
				{
					if (VM.wouldLog(CLASS, VM.DEBUG))
					{
						VM.log(CLASS, VM.DEBUG, "CAM-AAA-0135 logged into all available namespaces");
					}
					// already logged in. just submit again without trying to log in.
					IServerRequest anotherRequestLogon = request.copy();
					anotherRequestLogon.removeArgument("h_CAM_action");
					if (VM.wouldLog(CLASS, VM.DEBUG))
					{
						VM.log(CLASS, VM.DEBUG, "logged into all namespaces; not forcing logon");
					}
					return anotherRequestLogon;
				}
				else if (e.Equals("DPR-ERR-2022"))
				{
					// Each of these DPR codes is logged and mapped to its own CMErrors value, so
					// callers can tell them apart.
					String msg = "Received DPR-ERR-2022 from server which indicates that the Mobile Service is misconfigured or missing.";
					if (VM.wouldLog(CLASS, VM.ERROR))
						VM.log(CLASS, VM.ERROR, msg);
					throw new CMException(CMErrors.SERVER_DPR_ERR_2022);
				}
				else if (e.Equals("DPR-ERR-2058"))
				{
					String msg = "Received DPR-ERR-2058 from server which indicates that the dispatcher hasn't finished initializing.";
					if (VM.wouldLog(CLASS, VM.ERROR))
						VM.log(CLASS, VM.ERROR, msg);
					throw new CMException(CMErrors.SERVER_DPR_ERR_2058);
				}
				else if (e.Equals("DPR-ERR-2014"))
				{
					String msg = "Received DPR-ERR-2014 from server which indicates that the dispatcher can't find an instance of the Mobile service to load-balance the request to.";
					if (VM.wouldLog(CLASS, VM.ERROR))
						VM.log(CLASS, VM.ERROR, msg);
					throw new CMException(CMErrors.SERVER_DPR_ERR_2014);
				}
				else if (e.Equals("CAM-AAA-0203"))
				{
					//logoff always
					String msg = "Received CAM-AAA-0203 from the server, which indicates a security problem. You will need to log in again.";
					if (VM.wouldLog(CLASS, VM.ERROR))
						VM.log(CLASS, VM.ERROR, msg);
					
					// Logs off through the controller, then retries a copy of the current request.
					controller.logoff();
					IServerRequest anotherRequestLogon = request.copy();
					return anotherRequestLogon;
				}
				String msgA = "Received error " + e + " from server; page text is \'" + parseHandler.PageText + "\'";
				if (VM.wouldLog(CLASS, VM.ERROR))
				{
					VM.log(CLASS, VM.ERROR, msgA);
				}
				// Any other error code becomes SERVER_SERVER_ERROR, carrying the code and the page
				// text.
				throw new CMException(CMErrors.SERVER_SERVER_ERROR, new String[]{e}, parseHandler.PageText);
			}
			
			// A form action with no credential handling is treated as an auto-submit page: its
			// named hidden fields are posted back to the resolved action URL.
			if (!skipToPageText && parseHandler.FormAction != null && parseHandler.FormAction.Length > 0)
			{
				
				HTFormElement[] formElements = parseHandler.FormElements;
                URI submitUrl = options.effectiveServerUrlFollowRedirect(parseHandler.FormAction);
				IServerRequest anotherRequest = request.copy(submitUrl, 5);
				bool issuedHiddens = false;
				
				for (int i = 0; i < formElements.Length; i++)
				{
					bool issued = false;
					switch (formElements[i].Type)
					{
						
						case HTFormElement_Fields.HIDDEN: 
							issued = true;
							break;
						
						
						default: 
							break;
						
					}
					if (issued && formElements[i].Name != null)
					{
						anotherRequest.setArgument(formElements[i].Name, (formElements[i].Value != null) ? formElements[i].Value : "");
						issuedHiddens = true;
					}
				}
				if (issuedHiddens)
				{
					// Returned only if at least one named hidden field was set; otherwise handling
					// falls through to the page text.
					return anotherRequest;
				}
			}
			
			String pageText = parseHandler.PageText;
			// Recognized by fixed text in the page: a credential failure logs off and restarts
			// with a GET to the effective server URI.
			if (pageText.IndexOf("Your credentials are not valid for") >= 0)
			{
				String msg = "Received Siteminder login failure page";
				if (VM.wouldLog(CLASS, VM.INFO))
				{
					VM.log(CLASS, VM.INFO, msg);
				}
				
				controller.logoff();
				IServerRequest anotherRequestLogon = originalRequest.copy(options.EffectiveServerUri, IServerRequest.COPY_HEADERS_AND_BODY);
				anotherRequestLogon.RequestMethod = IServerRequestFactory.REQUEST_TYPE_GET;
				return anotherRequestLogon;
			}
			else if (pageText.IndexOf("The IBM Prirevia gateway is unable to connect to the IBM Prirevia BI server") >= 0)
			{
				// A fixed gateway message means the server is unreachable, and it becomes
				// SERVER_NOT_AVAILABLE.
				String msg = "Server isn't running";
				if (VM.wouldLog(CLASS, VM.INFO))
				{
					VM.log(CLASS, VM.INFO, msg);
				}
				throw new CMException(CMErrors.SERVER_NOT_AVAILABLE);
			}
			if (VM.wouldLog(CLASS, VM.ERROR))
			{
				VM.log(CLASS, VM.ERROR, "no error code: " + pageText);
			}
			// A page with no redirect, usable form, error code or known text is reported as a
			// parse error with its text.
			throw new CMException(CMErrors.SERVER_RESPONSE_PARSE_ERROR, pageText);
		}
		
		/// <summary>
		/// Sets a URL-encoded argument for each named select, text, password and hidden element,
		/// using cached values where present. Returns the elements that had none, or null when
		/// every field was covered.
		/// </summary>
		private static HTFormElement[] buildResponseUrlForForm(HTFormElement[] formElements, Hashtable credentials, IServerRequest request)
		{
			ArrayList badCreds = null;
			HTFormElement hfe;
			String cachedValue;
			int i;

			for (i = 0; i < formElements.Length; i++)
			{
				hfe = formElements[i];
				// Elements without a name cannot become arguments and are neither set nor reported
				// missing.
				if (hfe.Name == null)
				{
					if (VM.wouldLog(CLASS, VM.WARN))
					{
						VM.log(CLASS, VM.WARN, "ignoring form element with null name");
					}
					continue;
				}
				
				cachedValue = null;
				if (credentials != null)
				{
					cachedValue = (String) credentials[hfe.Name];
				}

				switch (hfe.Type)
				{
					case HTFormElement_Fields.SELECT:
						if (cachedValue == null)
						{
							if (badCreds == null)
							{
								badCreds = ArrayList.Synchronized(new ArrayList(10));
							}
							badCreds.Add(hfe);
						}
						else
						{
							for (int j = 0; j < hfe.DisplayValues.Length; j++)
							{
								// A cached value may match an option by display text or by value,
								// and the cached string itself is then sent.
								if (cachedValue.Equals(hfe.DisplayValues[j].display) || cachedValue.Equals(hfe.DisplayValues[j].value_Renamed))
								{
									hfe.Value = cachedValue;
									break;
								}
							}
						}
						// The argument is set even for a missing value, using whatever the element
						// already holds.
						request.setArgument(hfe.Name, CMUrlHelper.encodeUrl(hfe.Value));
						continue;
					
					
					case HTFormElement_Fields.INPUT: 
						//falls
					case HTFormElement_Fields.PASSWORD: 
						if (cachedValue == null)
						{
							if (badCreds == null)
							{
								badCreds = ArrayList.Synchronized(new ArrayList(10));
							}
							badCreds.Add(hfe);
						}
						else
						{
							hfe.Value = cachedValue;
						}
						request.setArgument(hfe.Name, CMUrlHelper.encodeUrl(hfe.Value));
						continue;
					
					
					case HTFormElement_Fields.HIDDEN: 
						request.setArgument(hfe.Name, CMUrlHelper.encodeUrl(hfe.Value));
						break;
				}
			}
			
			if (badCreds == null)
			{
				return null;
			}
			HTFormElement[] badFormElements = new HTFormElement[badCreds.Count];
			badCreds.CopyTo(badFormElements);
			return badFormElements;
		}
		
		/// <summary>
		/// Describes a form's shape. Hidden fields add "(name=value)", except nameless ones and
		/// h_CAM_action in any case, while text, password and select fields add only "(name)". A
		/// hidden "a"="X" followed by an input "user" gives "(a=x)(user)" after the final
		/// lower-casing, so signatures ignore case.
		/// </summary>
		private static String generateSignature(HTFormElement[] elements)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < elements.Length; i++)
			{
				switch (elements[i].Type)
				{
					
					case HTFormElement_Fields.HIDDEN: 
						if (elements[i].Name == null || (elements[i].Name.ToUpper()).Equals(("h_CAM_action").ToUpper()))
						{
							continue;
						}
						sb.Append('(');
						sb.Append(elements[i].Name);
						sb.Append('=');
						sb.Append(elements[i].Value);
						sb.Append(')');
						continue;
					
					
					case HTFormElement_Fields.INPUT: 
						//falls
					case HTFormElement_Fields.PASSWORD: 
						//falls
					case HTFormElement_Fields.SELECT: 
						sb.Append('(');
						sb.Append(elements[i].Name);
						sb.Append(')');
						continue;
					default: 
						continue;
					
				}
			}
			return (sb.ToString()).ToLower();
		}
	}
}
