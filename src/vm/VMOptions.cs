using System;
using System.IO;
using System.Text;
using System.Collections;

using com.prirevia.mobile.client;
using com.prirevia.mobile.common;
using com.prirevia.mobile.configuration;
using com.prirevia.mobile.event_Renamed;
using com.prirevia.mobile.model.data;
using com.prirevia.mobile.request;
using com.prirevia.mobile.xml;

using RenderComparator = com.prirevia.mobile.xml.XML.RenderComparator;

namespace com.prirevia.mobile.vm
{
	/// <summary>
	/// Holds the user options and server state, and saves them in a versioned binary layout. The
	/// reads in onSerializableLoad must match the order of the writes in onSerializableSave.
	/// </summary>
	public class VMOptions : IVMSerializable, IEventListener
	{
		/// <summary>
		/// Namespace for V4 CAM authentication.
		/// </summary>
		public const string CAM_NAMESPACE = "CAMNamespace";
		/// <summary>
		/// User Name for V4 CAM authentication.
		/// </summary>
		public const string CAM_USERNAME = "CAMUsername";
		/// <summary>
		/// Password for V4 CAM authentication.
		/// </summary>
		public const string CAM_PASSWORD = "CAMPassword";
		// credential table entries
		/// <summary>
		/// Namespace for V5 CAM authentication.
		/// </summary>
		public const string CREDENTIAL_DOMAIN = "d";
		/// <summary>
		/// User Name for V5 CAM authentication.
		/// </summary>
		public const string CREDENTIAL_USERNAME = "u";
		/// <summary>
		/// Password for V5 CAM authentication.
		/// </summary>
		public const string CREDENTIAL_PASSWORD = "p";
		// Authentication sigatures - keys into credential hashtable (deprecated in MRC1-MWS2)
		/// <summary>
		/// Credentials signature for HTTP Basic credentials.
		/// </summary>
		public const string SIGNATURE_HTTP_BASIC = "HTTP-BASIC";
		/// <summary>
		/// Credentials signature for HTTP NTLM credentials.
		/// </summary>
		public const string SIGNATURE_HTTP_NTLM = "HTTP-NTLM";
		/// <summary>
		/// A Keep setting for no cleanup of the Inbox.
		/// </summary>
		public const int KEEP_FOREVER = 0;
		/// <summary>
		/// Authentication state value indicating the server asserts this client
		/// is not authenticated for anonymous access.
		/// Used by getAuthenticationState()
		/// </summary>
		public const int AUTH_STATE_NOT_AUTHENTICATED = 0;
		/// <summary>
		/// Authentication state value indicating the server asserts this client's
		/// access is anonymous.
		/// Used by getAuthenticationState()
		/// </summary>
		public const int AUTH_STATE_ANONYMOUS = 1;
		/// <summary>
		/// Authentication state value indicating the server asserts this client
		/// has a stateful identity.
		/// Used by getAuthenticationState()
		/// </summary>
		public const int AUTH_STATE_AUTHENTICATED = 2;
		/// <summary>
		/// Authentication state value indicating the client is in demo mode.
		/// Used by getAuthenticationState()
		/// </summary>
		public const int AUTH_STATE_DEMO = 3;
		/// <summary>
		/// The url prefix used to launch a report on the server.
		/// </summary>
		public const string REPORT_URL_PREFIX = "?b_action=xts.run&m=portal/launch.xts&ui.tool=PrireviaViewer&ui.action=run&ui.object="; // Location use setting constants

		/// <summary>
		/// Location use setting constant - never
		/// </summary>
		public const int LOCATION_USE_NEVER = 0;
		/// <summary>
		/// Location use setting constant - always ask
		/// </summary>
		public const int LOCATION_ASK = 1;
		/// <summary>
		/// Location use setting constant - always use
		/// </summary>
		public const int LOCATION_USE_ALWAYS = 2;

		// GPS Always ON setting constants	
		/// <summary>
		/// GPS  setting constant - never
		/// </summary>
		public const int GPS_ALWAYS_ON_NEVER = 0;
		/// <summary>
		/// GPS setting constant - always ask
		/// </summary>
		public const int GPS_ALWAYS_ON_ASK = 1;
		/// <summary>
		/// GPS Setting constant - always use
		/// </summary>
		public const int GPS_ALWAYS_ON_ALWAYS = 2;

		// Cache encryption setting constants
		/// <summary>
		/// Cache encryption user setting to not encrypt cached files and attachments
		/// </summary>
		public const int CACHE_ENCRYPTION_UNENCRYPTED = 0;
		/// <summary>
		/// Cache encryption user setting to encrypt cached files and attachments
		/// </summary>
		public const int CACHE_ENCRYPTION_ENCRYPTED = 1;

		/// <summary>
		/// The current version of VMOptions.  This is the same as the most
		/// recent serialized version.
		/// </summary>
		private const int CURRENT_VERSION = 29;

		/// <summary>
		/// Name of the serialized Options file.
		/// </summary>
		public static string SERIALIZED_NAME = "IBM Prirevia Mobile.opt";

		private static System.Type CLASS = typeof(VMOptions);

		// zeros; just to help clarify code reading
		public const int ZERO_INT = 0;
		public const long ZERO_LONG = 0L;

		private ISerializer serializer;

		// key: server-sent cookie name; value: server-sent cookie value.
		private Hashtable cookies = Hashtable.Synchronized(new Hashtable());

		// key: requested url; value: resolved url
		private ICMCache urlCache = new CMMRUCache(5);

		// lookup table for resources
		private IResourceManager resourceManager;

		// offset of the server's clock from the local clock
		private long timeOffset;

		// user options
		private int fontSize;
		private int pageInitialZoom;
		private int textInitialZoom;
		private int imageInitialZoom;
		private int keep;
		private string forceLocale;
		private int minSeverity;
		private int useLocation = LOCATION_ASK;
		private int gpsAlwaysOn = GPS_ALWAYS_ON_ASK;
		// other
		private string serverUrl;
		private URI effectiveServerUrl;
		private string emailSubject;
		private string emailMessage;
		private string httpLogAddress;
		private RenderComparator sortOrder = RenderComparator.DATE_DESCENDING;
		private string preferredSyncMethod;
		private About about;

		// a way to tell clients that the server has changed
		private IOptionsListener optionsListener;

		private bool demo;
		private string demoInboxName;

		// flag to enable HotGPS when configuring server is available
		private bool enableHotGPS = false;

		// maximum BlackBerry Report payload size
		private int blackBerryMaxMessageSizeBytes;

		// the current platform for variant reporting
		private string platformID;

		// cache encryption user setting
		private int cacheEncryption = CACHE_ENCRYPTION_UNENCRYPTED;

		// the complicated bits of this class are encapsulated in this object
		private AuthenticationState authState;

		private void InitBlock()
		{
			minSeverity = 3;
			sortOrder = RenderComparator.DATE_DESCENDING;
		}

		/// <summary>
		/// Sets or gets the user platform
		/// </summary>
		public virtual string Platform
		{
			get
			{
				return platformID;
			}
			set
			{
				platformID = value;
			}
		}


		public virtual IOptionsListener OptionsListener
		{
			set
			{
				this.optionsListener = value;
			}
		}

		//
		// accessors
		//

		/// <summary>
		/// Returns the Cookie header that should be included with every
		/// request to the server.
		/// </summary>
		public virtual string CookiesHeader
		{
			get
			{
				StringBuilder s = new StringBuilder();

				// Either branch yields the keys in the table's own enumeration order; each cookie
				// is written as "name=value;".
				IEnumerator keys = cookies is CMLinkedHashtable ? ((CMLinkedHashtable)cookies).keys() : cookies.Keys.GetEnumerator();
				while (keys.MoveNext())
				{
					string k = (string) keys.Current;
					string v = (string) cookies[k];

					// A cookie with a null value is written as a bare "name=" with no semicolon,
					// so the next name follows it directly.
					s.Append(k + "=");
					if (v != null)
					{
						s.Append(v + ";");
					}
				}
				// Session and authentication cookies come from authState and are kept out of the
				// cookies table; setCookie sends the session cookie there instead.
				s.Append(authState.CookiesHeader);
				// An empty header gives null rather than "", so callers can leave the Cookie
				// header off altogether.
				if (s.Length == 0)
				{
					return null;
				}
				return s.ToString();
			}
		}

		/// <summary>
		/// gets the authentication state of the options
		/// </summary>
		public virtual int AuthenticationState
		{
			get
			{
				return authState.getAuthenticationState();
			}
		}

		/// <summary>
		/// Returns the UserName for this options, or null if unknown.
		/// </summary>
		public virtual string UserName
		{
			get
			{
				// In demo mode the user fields use the inbox name, or failing that a resource
				// string, or failing that a fixed literal. They never fall through to authState.
				if (demo)
				{
					if (demoInboxName != null)
					{
						return demoInboxName;
					}
					else if (resourceManager != null)
					{
						return resourceManager.loadString("INBOX_USER_DEMO");
					}
					else
					{
						return "inbox-user-demo";
					}
				}
				return authState.UserName;
			}
		}

		/// <summary>
		/// Returns the UserID for this options, or null if unknown.
		/// </summary>
		public virtual string UserID
		{
			get
			{
				if (demo)
				{
					if (demoInboxName != null)
					{
						return demoInboxName;
					}
					else if (resourceManager != null)
					{
						return resourceManager.loadString("INBOX_USER_DEMO");
					}
					else
					{
						return "inbox-user-demo";
					}
				}
				return authState.UserID;
			}
		}

		/// <summary>
		/// Returns the Display Name for this options, or null if unknown.
		/// </summary>
		public virtual string DisplayName
		{
			get
			{
				if (demo)
				{
					if (demoInboxName != null)
					{
						return demoInboxName;
					}
					else if (resourceManager != null)
					{
						return resourceManager.loadString("INBOX_USER_DEMO");
					}
					else
					{
						return "inbox-user-demo";
					}
				}
				return authState.DisplayName;
			}
		}

		/// <summary>
		/// Returns the sync method to use for S2 data syncs.
		/// </summary>
		public virtual string PreferredSyncMethod
		{
			get
			{
				return CMSessionCookie_Fields.SYNC_METHOD_S2;
			}
		}

		/// <summary>
		/// What log level should we discard?
		/// </summary>
		public virtual int MinSeverity
		{
			get
			{
				return minSeverity;
			}
			set
			{
				minSeverity = value;
			}
		}

		/// <summary>
		/// Gets the effective server URL, which is the original server URL resolved against any
		/// (e.g., URL forwards we've gotten along the way).
		/// </summary>
		public virtual URI EffectiveServerUri
		{
			get
			{
				// The value is parsed lazily from serverUrl and then cached; clearServerState sets
				// it back to null so the next read parses it again.
				if (effectiveServerUrl == null)
				{
					effectiveServerUrl = URI.parseURI(serverUrl, false);
				}
				return effectiveServerUrl;
			}
		}

		/// <summary>
		/// The subject of outbox messages.
		/// </summary>
		public virtual string EmailSubject
		{
			get
			{
				return emailSubject;
			}
			set
			{
				emailSubject = value;
			}
		}

		/// <summary>
		/// The text of outbox messages.
		/// </summary>
		public virtual string EmailMessage
		{
			get
			{
				return emailMessage;
			}
			set
			{
				emailMessage = value;
			}
		}
		/// <summary>
		/// returns the Font Size for the user options
		/// </summary>
		public virtual int FontSize
		{
			get
			{
				return fontSize;
			}
			set
			{
				fontSize = value;
			}
		}

		/// <summary>
		/// returns the Page Initial Zoom value for the user options
		/// </summary>
		public virtual int PageInitialZoom
		{
			get
			{
				return pageInitialZoom;
			}
			set
			{
				pageInitialZoom = value;
			}
		}

		/// <summary>
		/// returns the Text Initial Zoom value for the user options
		/// </summary>
		public virtual int TextInitialZoom
		{
			get
			{
				return textInitialZoom;
			}
			set
			{
				textInitialZoom = value;
			}
		}

		/// <summary>
		/// returns the Image Initial Zoom value for the user options
		/// </summary>
		public virtual int ImageInitialZoom
		{
			get
			{
				return imageInitialZoom;
			}
			set
			{
				imageInitialZoom = value;
			}
		}

		/// <summary>
		/// returns the Keep value for the user options
		/// </summary>
		public virtual int Keep
		{
			get
			{
				return keep;
			}
			set
			{
				keep = value;
			}
		}

		/// <summary>
		/// returns the Force Local value for the user options
		/// </summary>
		public virtual string ForceLocale
		{
			get
			{
				return forceLocale;
			}
			set
			{
				forceLocale = value;
			}
		}

		/// <summary>
		/// Returns the length of time (in seconds) for which identification with the server will be attempted
		/// before authentication is required.
		/// </summary>
		public virtual int LeaseDurationSeconds
		{
			get
			{
				return authState.LeaseDuration;
			}
		}

		/// <summary>
		/// Returns the time at which the client began a stateless session with the server, or 0
		/// if there has never been a stateless session.
		/// </summary>
		public virtual long LeaseStartTimeMillis
		{
			get
			{
				return authState.LeaseStart;
			}
			set
			{
				authState.LeaseStart = value;
			}
		}

		/// <summary>
		/// Returns the HTTP logging address
		/// </summary>
		public virtual string HttpLogAddress
		{
			get
			{
				return httpLogAddress;
			}
			set
			{
				httpLogAddress = value;
			}
		}

		/// <summary>
		/// Returns the Inbox sort order
		/// </summary>
		public virtual RenderComparator InboxSortOrder
		{
			get
			{
				return sortOrder;
			}
			set
			{
				sortOrder = value;
			}
		}

		/// <summary>
		/// Returns the use Location setting
		/// </summary>
		public virtual int UseLocation
		{
			get
			{
				return useLocation;
			}
			set
			{
				useLocation = value;
			}
		}

		/// <summary>
		/// Returns the GPS setting
		/// </summary>
		public virtual int GPSAlwaysOn
		{
			get
			{
				return gpsAlwaysOn;
			}
			set
			{
				gpsAlwaysOn = value;
			}
		}

		/// <summary>
		/// Returns true or false depending on whether the HotGPS feature is enabled on not on the server.
		/// </summary>
		public virtual bool HotGPSEnabled
		{
			get
			{
				return enableHotGPS;
			}
		}

		/// <summary>
		/// Set whether HotGPS should be enabled or not.
		/// </summary>
		public virtual bool HotGPSEnable
		{
			set
			{
				enableHotGPS = value;
			}
		}

		/// <summary>
		/// Sets and returns the URL cache implementation
		/// </summary>
		public virtual ICMCache URLCache
		{
			set
			{
				urlCache = value;
			}
			get
			{
				return urlCache;
			}
		}

		/// <summary>
		/// sets or gets the server time offset
		/// </summary>
		public virtual long TimeOffset
		{
			set
			{
				timeOffset = value;
			}
			get
			{
				return timeOffset;
			}
		}

		/// <summary>
		/// Sets or gets the server's technology/platform identification data structure.
		/// </summary>
		/// <returns> property value </returns>
		public virtual About About
		{
			set
			{
				about = value;
			}
			get
			{
				return about;
			}
		}

		/// <returns> Return the maximum BlackBerry Report object size in bytes </returns>
		public virtual int BBMaxMessageSizeBytes
		{
			get
			{
				return blackBerryMaxMessageSizeBytes;
			}
		}

		/// <summary>
		/// set cache encryption setting
		/// </summary>
		public virtual int CacheEncryption
		{
			set
			{
				cacheEncryption = value;
			}
			get
			{
				return cacheEncryption;
			}
		}

		/// <summary>
		/// Constructs a VMOptions.
		/// </summary>
		/// <param name="eventManager"> </param>
		/// <param name="resourceManager"> </param>
		/// <param name="serializer"> </param>
		/// <param name="defaultSyncMethod"> The default sync method for S2. </param>
		public VMOptions(IEventManager eventManager, IResourceManager resourceManager, ISerializer serializer, string defaultSyncMethod)
		{
			// InitBlock runs before the null check, so field defaults are in place even if the
			// constructor throws.
			InitBlock();
			if (eventManager == null || serializer == null)
			{
				throw new System.ArgumentException("eventManager, serializer, name can't be null");
			}
			this.serializer = serializer;
			this.resourceManager = resourceManager;
			// authState gets this object, which is only partly built at this point, so it must not
			// depend on fields that are set later in the constructor.
			authState = new AuthenticationState(this, eventManager);
			eventManager.addEventListener(this);

			// defaults until the real values are read from the server
			MinSeverity = 3;
			EmailSubject = "";
			EmailMessage = "";
			// -1 means unset; ensureValid raises FontSize to at least 1, but it leaves
			// PageInitialZoom at -1 because it only applies an upper bound.
			FontSize = -1;
			PageInitialZoom = -1;
			TextInitialZoom = 100;
			ImageInitialZoom = 100;
			Keep = 30;
			preferredSyncMethod = defaultSyncMethod;
		}

		/// <summary>
		/// Ensure member variables are in a valid state.
		/// </summary>
		public virtual void ensureValid()
		{
			// Font size has a lower bound of 1 and the zooms have an upper bound of 300. For
			// example, a zoom of 450 becomes 300, while a zoom of -1 stays -1.
			FontSize = (int) System.Math.Max(1, FontSize);
			PageInitialZoom = (int) System.Math.Min(300, PageInitialZoom);
			TextInitialZoom = (int) System.Math.Min(300, TextInitialZoom);
			ImageInitialZoom = (int) System.Math.Min(300, ImageInitialZoom);
		}

		//
		// Credentials caching
		//

		/// <summary>
		/// Returns credentials previously stored for a retrieval method.
		/// </summary>
		/// <param name="signature">  the retrieval method. </param>
		/// <param name="respectCacheDuration"> </param>
		/// <returns> the credentials, or null if no credentials have been cached for this method
		///  OR if the current date is later than the cache duration in the current Options. </returns>
		public virtual Hashtable getCredentials(string signature, bool respectCacheDuration)
		{
			return authState.getCredentials(signature, respectCacheDuration);
		}

		/// <summary>
		/// Stores credentials for future retrievals with the same retrieval method.
		/// </summary>
		/// <param name="signature">  the retrieval method. </param>
		/// <param name="credentials"> the credentials. </param>
		public virtual void setCredentials(string signature, Hashtable credentials)
		{
			authState.setCredentials(signature, credentials);
		}

		public virtual string getSessionCookieProperty(string property)
		{
			return authState.getSessionCookieProperty(property);
		}

		public virtual void setSessionCookieProperty(string property, string value)
		{
			authState.setSessionCookieProperty(property, value);
		}

		/// <summary>
		/// Sets a server-sent cookie status for this options.
		/// Cookies with a null or "" value are removed, and cookies
		/// with non-empty values are set.
		/// </summary>
		/// <param name="name">  </param>
		/// <param name="value"> </param>
		public virtual void setCookie(string name, string value)
		{
			// The session cookie goes only to authState and never into the cookies table, so it is
			// written once through CookiesHeader and not twice.
			if (name.Equals(CMSessionCookie_Fields.COOKIE_NAME))
			{
				authState.SessionCookie = value;
				return;
			}
			// cam_passport is stored both in authState and in the ordinary cookies table below.
			if (name.Equals("cam_passport"))
			{
				authState.Passport = value;
				// don't return, fall through intentionally
			}

			// A null value, "" or a literal pair of quotes ("\"\"") means delete, so a server
			// clearing a cookie removes it from the table.
			if (value == null || value.Length == 0 || value.Equals("\"\""))
			{
				if (cookies is CMLinkedHashtable)
				{
					((CMLinkedHashtable)cookies).remove(name);
					return;
				}
				cookies.Remove(name);
			}
			else
			{
				if (cookies is CMLinkedHashtable)
				{
					((CMLinkedHashtable)cookies).put(name, value);
					return;
				}
				cookies[name] = value;
			}
		}

		//
		// options modification
		//

		/// <summary>
		/// Clear any state associated with being identified with a specific C9R server.
		/// </summary>
		public virtual void clearServerState()
		{
			authState.clear();
			cookies.Clear();
			effectiveServerUrl = null;
		}

		public virtual void setDemoMode(bool demoMode, string demoInboxName)
		{
			authState.DemoMode = demoMode;

			this.demo = demoMode;
			this.demoInboxName = demoInboxName;
		}

		/// <summary>
		/// Sets the server URL
		/// </summary>
		/// <param name="newServerUrl"> </param>
		/// <param name="logoffIfChanged"> </param>
		public virtual void setServerUrl(string newServerUrl, bool logoffIfChanged)
		{
			if (CMStringHelper.compareStrings(serverUrl, newServerUrl) != 0)
			{
				// Validation runs before any field changes, so a URL that fails to parse or is
				// rejected leaves the old server in place.
				URI newEffectiveServerURI = buildServerUrl(newServerUrl);
				// A null or empty URL gives a null URI from buildServerUrl, which fails this
				// check, so clearing the server address throws here.
				if (!serverUrlLooksOk(newEffectiveServerURI))
				{
					// resourceManager may be null, because the constructor does not check it; this
					// line needs it to be set.
					throw new CMException(CMErrors.ERROR_GENERIC, resourceManager.loadString("SERVER_ENTER_URL"));
				}
				serverUrl = newServerUrl;
				effectiveServerUrl = newEffectiveServerURI;
				if (!(serverUrl == null || serverUrl.Length == 0))
				{
					urlCache.put(serverUrl, serverUrl);
				}

				if (logoffIfChanged)
				{
					// State is cleared before the listener is checked, so a missing listener still
					// leaves credentials and cookies wiped before the exception.
					authState.clear();
					cookies.Clear();
					if (optionsListener == null)
					{
						throw new CMException(CMErrors.ERROR_GENERIC, "OptionsListener not set!");
					}
					else
					{
						optionsListener.serverChanged();
					}
					if (VM.wouldLog(CLASS, VM.DEBUG))
					{
						VM.log(CLASS, VM.DEBUG, "server URL changed; cleared all state");
					}
				}
				else if (VM.wouldLog(CLASS, VM.DEBUG))
				{
					VM.log(CLASS, VM.DEBUG, "server URL changed; instructed not to clear state");
				}
			}
			else if (VM.wouldLog(CLASS, VM.DEBUG))
			{
				VM.log(CLASS, VM.DEBUG, "server URL didn't change");
			}
		}

		/// <summary>
		/// Resolves the provided redirect against the current effective URL,
		/// storing the new URL as the effective URL and returning a copy of it.
		/// </summary>
		/// <param name="redirect"> redirect URL to apply. </param>
		/// <returns> a copy of the new effective URL. </returns>
		public virtual URI effectiveServerUrlFollowRedirect(string redirect)
		{
			// The getter is used for its side effect: it parses effectiveServerUrl if it has not
			// been parsed yet, so the line below does not see null.
			URI partialURI = URI.parseURI(redirect, false);
			URI originalEffectiveURI = EffectiveServerUri;
			effectiveServerUrl.followRedirect(partialURI);
			// The copy keeps the redirect's query for the caller, while the stored effective URL
			// has its query removed so later redirects resolve without it.
			URI returnVal = effectiveServerUrl.copy();
			effectiveServerUrl.Query = null;
			return returnVal;
		}

		/// <summary>
		/// Returns the address of the help server.
		/// </summary>
		/// <returns> URL to index.html for the mobile docs on the prirevia server. </returns>
		public virtual string getHelpUrl(string locale)
		{
			URI helpUri = (effectiveServerUrl == null) ? URI.parseURI(serverUrl, false) : effectiveServerUrl.copy();
			string cgi = "";
			// The "../" prefix climbs one level out of a gateway path. When an effective URL
			// exists it is always added, whatever the path.
			if (effectiveServerUrl == null && (serverUrl.IndexOf("prirevia.cgi") > -1 || serverUrl.IndexOf("cognosisapi.dll") > -1))
			{
				cgi = "../";
			}
			else if (effectiveServerUrl != null)
			{
				cgi = "../";
			}
			string l = locale == null ? "en" : locale;
			// Portuguese help is published under pt-br, so a bare "pt" locale is mapped to it.
			if (l.Equals("pt"))
			{
				l = "pt-br";
			}
			helpUri.followRedirect(URI.parseURI(cgi + "documentation/" + l + "/mobile_index.html", false));
			return helpUri.ToString();
		}

		/// <summary>
		/// Builds a server URL from a string.
		/// </summary>
		/// <param name="guess"> </param>
		/// <returns> a server URL if valid, null otherwise. </returns>
		/// <exception cref="CMException"> if unable to build a server url. </exception>
		private static URI buildServerUrl(string guess)
		{
			// null and "" are acceptable, we let the server xml handler figure it out
			if (guess == null || guess.Length == 0)
			{
				return null;
			}

			// This may return null or throw CMException; both outcomes reach the caller as
			// CMException.
			URI returnValue = URI.parseURI(guess, false);

			if (returnValue == null)
			{
				throw new CMException(CMErrors.MALFORMED_URL, new string[]{guess});
			}

			// HTTPS URIs are allowed
			string protocol = returnValue.Scheme;
			// The comparison ignores case, so "HTTP" and "Https" are accepted, and any other
			// scheme is rejected with code 1011.
			if (!protocol.ToUpper().Equals("http".ToUpper()) && !protocol.ToUpper().Equals("https".ToUpper()))
			{
				throw new CMException(CMErrors.INVALID_URL_SCHEME, protocol);
			}
			return returnValue;
		}

		/// <summary>
		/// Determines if the user has given the client any chance of success in determining
		/// the server to request information from
		/// </summary>
		/// <param name="u"> the proposed server URL </param>
		/// <returns> true if the user has suggested a URL that this class can parse,
		/// and that includes a actual path portion (not just the host) </returns>
		public static bool serverUrlLooksOk(string u)
		{
			if (u == null || u.Length == 0)
			{
				return false;
			}
			try
			{
				return serverUrlLooksOk(URI.parseURI(u, false));
			}
			catch (CMException x)
			{
				return false;
			}
		}

		/// <summary>
		/// Determines if a URI looks OK (doesn't check whether it exists).
		///  URI must be HTTP, with some path portion (/ counts as nothing here)
		/// </summary>
		/// <param name="uri"> proposed server URI </param>
		/// <returns> wwhether the URI looks OK </returns>
		public static bool serverUrlLooksOk(URI uri)
		{
			if (uri == null)
			{
				return false;
			}
			string scheme = uri.Scheme;
			if (scheme == null)
			{
				return false;
			}
			if (!scheme.ToUpper().Equals("http".ToUpper()) && !scheme.ToUpper().Equals("https".ToUpper()))
			{
				return false;
			}
			string path = uri.Path;
			if (path == null || path.Length <= 1)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Determines if the user has given the client any chance of success in determining the server to request
		///  information from, by calling serverUrlLooksOk().
		/// </summary>
		/// <returns> whether the user's suggestion looks like a valid URI with a path portion </returns>
		public virtual bool serverUrlLooksOK()
		{
			return serverUrlLooksOk(serverUrl);
		}

		/// <returns> the current server url </returns>
		public virtual string getServerUrl()
		{
			return serverUrl;
		}

		public virtual void clearEffectiveServerUrl()
		{
			// This rebuilds the URL from serverUrl, dropping any redirects that were followed. An
			// unusable serverUrl throws here, and an empty one gives null.
			effectiveServerUrl = buildServerUrl(serverUrl);
		}


		/// <summary>
		/// Serializes the options to disk.
		/// </summary>
		public virtual void save()
		{
			if (VM.wouldLog(CLASS, VM.INFO))
			{
				VM.log(CLASS, VM.INFO, "saving options...");
			}
			try
			{
				serializer.save(this, SERIALIZED_NAME);
			}
			catch (Exception x)
			{
				string message = "failed to save options: " + x.ToString();
				if (VM.wouldLog(CLASS, VM.ERROR))
				{
					VM.log(CLASS, VM.ERROR, message);
				}
				// Any serializer failure is turned into a CMException, so callers only need to
				// catch that type.
				throw new CMException(CMErrors.VM_OPTIONS_ERROR, message);
			}
		}

		/// <summary>
		/// Appends some information about this VMOptions onto sb.
		/// </summary>
		/// <param name="sb"> StringBuilder to append info to. </param>
		public virtual void dump(StringBuilder sb)
		{
			authState.dump(sb);
			sb.Append("FS " + fontSize + "; PIZ " + pageInitialZoom + "; TIZ " + textInitialZoom + "; IIZ " + imageInitialZoom + "\n");
			sb.Append("FL " + forceLocale + "; MS " + minSeverity + "; PSM " + preferredSyncMethod + "\n");
			sb.Append("UL " + useLocation + "; GPS " + gpsAlwaysOn + "; BBMMS " + blackBerryMaxMessageSizeBytes + "b; PID " + platformID + "; CE " + cacheEncryption + "\n");
			sb.Append("SU '" + serverUrl + "'\n");
			if (effectiveServerUrl != null)
			{
				sb.Append("ESU '" + effectiveServerUrl.ToString() + "'\n");
			}
			if (about != null)
			{
				sb.Append("Server is " + about.product + " " + about.versionMajor + "." + about.versionMinor + "." + about.versionBuild + "\n");
			}
		}

		//
		// event handling (or, options update strategy)
		//

		/// <summary>
		/// Handles the server info received event by updating the options.
		/// </summary>
		public virtual void onEvent(IEvent event_Renamed)
		{
			switch (event_Renamed.Code)
			{
				case IEvent_Fields.CODE_SETTINGS_CHANGED:
				{
					IConfiguration config = (IConfiguration) event_Renamed.Argument;
					if (config.getString("CredentialCache.DurationHours", null) != null)
					{
						float durationHoursF = config.getFloat("CredentialCache.DurationHours", 0f);
						// Hours are converted to seconds, so 1.5 hours becomes 5400.
						authState.CredentialCacheDuration = (int)(durationHoursF * 60f * 60f);
					}
					string serverTimeString = config.getString("Server.Time", null);
					if (serverTimeString != null)
					{
						// server time offset?
						System.DateTime serverTime = CMStringHelper.parseDateTime(serverTimeString);
						// The server time is converted from DateTime ticks to milliseconds since
						// the 1970 epoch, the same units as the local time below.
						long serverTimeMillis = (serverTime.Ticks - 621355968000000000L) / TimeSpan.TicksPerMillisecond;
						// The constant 621355968000000000 is the number of ticks between year 1
						// and 1970, so this converts the local time to Unix milliseconds.
						timeOffset = ((DateTime.Now.Ticks - 621355968000000000L) / TimeSpan.TicksPerMillisecond) - serverTimeMillis;
					}
					else
					{
						// A missing Server.Time resets the offset to zero rather than keeping a
						// stale one.
						timeOffset = 0;
					}
					string serverURLs = config.getString("Server.URLs", null);
					if (serverURLs != null && serverURLs.Length > 0)
					{
						string[] resolvedUrls = CMStringHelper.split(serverURLs, ';', true);
						// Each entry that parses as http or https is cached as mapping to itself;
						// any other entry is skipped on its own without stopping the loop.
						for (int i = 0; i < resolvedUrls.Length; i++)
						{
							try
							{
								URI u = buildServerUrl(resolvedUrls[i]);
								if (u != null)
								{
									string uString = u.ToString();
									urlCache.put(uString, uString);
								}
							}
							catch (CMException x)
							{
								// invalid proposed urlCache entries are discarded
							}
						}
					}
					// Unlike the credential cache, a missing lease setting does change state: it
					// becomes 0.
					float leaseDurationHours = config.getFloat(CMServerSettings.LEASE_DURATION_HOURS, 0f);
					authState.LeaseDuration = (int)(leaseDurationHours * 60f * 60f);
					if (config.getString("Reports.BlackBerryMaxMessageSizeBytes", null) != null)
					{
						blackBerryMaxMessageSizeBytes = config.getInt("Reports.BlackBerryMaxMessageSizeBytes", 128000);
					}

					// enable of disable HotGPS setting from the configuring client
					if (config.getString("Location.EnableHotGPS", null) != null)
					{
						enableHotGPS = config.getBoolean("Location.EnableHotGPS", false);
					}

					if (VM.wouldLog(CLASS, VM.DEBUG))
					{
						VM.log(CLASS, VM.DEBUG, "received server settings");
					}
					// The settings are already applied in memory, so a failed save is only logged
					// and does not abort event handling.
					try
					{
						save();
					}
					catch (CMException x)
					{
						if (VM.wouldLog(CLASS, VM.ERROR))
						{
							VM.log(CLASS, VM.ERROR, x);
						}
					}
					break;
				}
			}
		}

		//
		// saving/loading support
		//
		public virtual void onSerializableSave(BinaryWriter out_Renamed)
		{
			// version
			out_Renamed.Write((byte) CURRENT_VERSION);

			// options
			out_Renamed.Write((byte) MinSeverity);
			out_Renamed.Write(getServerUrl() == null ? "" : getServerUrl());
			out_Renamed.Write(EmailSubject == null ? "" : EmailSubject);
			out_Renamed.Write(EmailMessage == null ? "" : EmailMessage);
			authState.saveCredentials(out_Renamed);
			out_Renamed.Write(FontSize);
			out_Renamed.Write(PageInitialZoom);
			out_Renamed.Write(TextInitialZoom);
			out_Renamed.Write(Keep);
			// One more than the number of written pairs, so every loader reads one pair too many
			// and spills into the session cookie data, which saveSessionCookie writes next. Keep
			// this value and that order unchanged, or files that already exist will no longer
			// load.
			out_Renamed.Write(cookies.Count + 1);
			IEnumerator keys = cookies is CMLinkedHashtable ? ((CMLinkedHashtable)cookies).keys() : cookies.Keys.GetEnumerator();
			while (keys.MoveNext())
			{
				string k = (string) keys.Current;
				string v = (string) cookies[k];

				// only save meaningful cookies
				if (k != null && k.Length > 0 && v != null && v.Length > 0)
				{
					out_Renamed.Write(k == null ? "" : k);
					out_Renamed.Write(v == null? "" : v);
				}
				else
				{
					// write blanks so the number of entries matches the count written above
					out_Renamed.Write("");
					out_Renamed.Write("");
				}
			}
			authState.saveSessionCookie(out_Renamed);
			out_Renamed.Write(ForceLocale == null ? "" : ForceLocale);
			out_Renamed.Write(httpLogAddress == null ? "" : httpLogAddress);
			out_Renamed.Write(sortOrder.Identifier);
			authState.saveLeaseDuration(out_Renamed);
			out_Renamed.Write(preferredSyncMethod);
			// The count comes from size() but the pairs come from elements(); both must cover the
			// same entries, or readVersion16 loses step with the data.
			out_Renamed.Write(urlCache.size());
			IEnumerator cacheKeys = urlCache.elements();
			while (cacheKeys.MoveNext())
			{
				string k = (string) cacheKeys.Current;
				string v = (string) urlCache.get_Renamed(k);
				out_Renamed.Write(k == null ? "" : k);
				out_Renamed.Write(v == null? "" : v);
			}
			out_Renamed.Write(timeOffset);

			// technology/platform identification information
			if (about != null)
			{
				if (VM.wouldLog(CLASS, VM.DEBUG))
				{
					VM.log(CLASS, VM.DEBUG, "Saving server About");
				}
				// This flag tells the loader whether five About strings follow; readVersion18
				// reads them only when it is true.
				out_Renamed.Write(true); // set flag so we're recognized on load

				// write specifics
				out_Renamed.Write(about.product);
				out_Renamed.Write(about.vendor);
				out_Renamed.Write(about.versionBuild);
				out_Renamed.Write(about.versionMajor);
				out_Renamed.Write(about.versionMinor);
			}
			else
			{
				out_Renamed.Write(false); // set flag so we're recognized on load
			}

			// image size option
			out_Renamed.Write(imageInitialZoom);

			// no server config caching
			int serverConfigCachingAllowed = ZERO_INT;
			out_Renamed.Write(serverConfigCachingAllowed);
			out_Renamed.Write(authState.LeaseStart);
			out_Renamed.Write(useLocation);
			out_Renamed.Write(blackBerryMaxMessageSizeBytes);
			// From this point on, the fields follow the readVersion26 to readVersion29 chain.
			// readVersion24 and readVersion25 use a different layout after the lease start.
			out_Renamed.Write(cacheEncryption);
			// write out the detailed minor2
			if (about != null && about.versionMinor2 != null)
			{
				if (VM.wouldLog(CLASS, VM.DEBUG))
				{
					VM.log(CLASS, VM.DEBUG, "Saving server About minor2");
				}
				out_Renamed.Write(true); // set flag so we're recognized on load

				// write value
				out_Renamed.Write(about.versionMinor2);
			}
			else
			{
				out_Renamed.Write(false); // set flag so we're recognized on load
			}
			out_Renamed.Write(gpsAlwaysOn);
			// write out the flag whether HotGPS should be enabled or not.
			out_Renamed.Write(enableHotGPS);
		}

		public virtual void onSerializableLoad(BinaryReader in_Renamed)
		{
			int version = in_Renamed.ReadByte();
			// The version byte selects a reader, and each reader calls the one for the previous
			// version before reading its own fields. Version 20 shares the version 19 reader,
			// which converts from hours only when the version is below 20.
			switch (version)
			{
				case 15:
					readVersion15(version, in_Renamed);
					break;

				case 16:
					readVersion16(version, in_Renamed);
					break;

				case 17:
					readVersion17(version, in_Renamed);
					break;

				case 18:
					readVersion18(version, in_Renamed);
					break;

				case 19:
				case 20:
					readVersion19(version, in_Renamed);
					break;

				case 21:
					readVersion21(version, in_Renamed);
					break;

				case 22:
					readVersion22(version, in_Renamed);
					break;

				case 23:
					readVersion23(version, in_Renamed);
					break;

				case 24:
					readVersion24(version, in_Renamed);
					break;

				case 25:
					readVersion25(version, in_Renamed);
					break;

				case 26:
					readVersion26(version, in_Renamed);
					break;

				case 27:
					readVersion27(version, in_Renamed);
					break;

				case 28:
					readVersion28(version, in_Renamed);
					break;

				case 29:
					readVersion29(version, in_Renamed);
					break;

				default:
					if (VM.wouldLog(CLASS, VM.ERROR))
					{
						VM.log(CLASS, VM.ERROR, "invalid or unsupported version: " + version);
					}
					// Files older than version 15 are refused, with no attempt at partial reading.
					throw new IOException("invalid version");
			}
		}

		private void readVersion15(int version, BinaryReader in_Renamed)
		{
			MinSeverity = in_Renamed.ReadByte();
			serverUrl = in_Renamed.ReadString();
			EmailSubject = in_Renamed.ReadString();
			EmailMessage = in_Renamed.ReadString();
			int cacheDuration = in_Renamed.ReadInt32();
			// Before version 20 the durations were stored in hours; for example 2 is read as 7200
			// seconds.
			if (version < 20)
			{
				// hours to seconds
				cacheDuration *= 3600;
			}
			authState.CredentialCacheDuration = cacheDuration;
			authState.readCredentials(in_Renamed);
			FontSize = in_Renamed.ReadInt32();
			PageInitialZoom = in_Renamed.ReadInt32();
			TextInitialZoom = in_Renamed.ReadInt32();
			Keep = in_Renamed.ReadInt32();
			int numCookies = in_Renamed.ReadInt32();
			for (int i = 0; i < numCookies; i++)
			{
				string k = in_Renamed.ReadString();
				string v = in_Renamed.ReadString();

				// skip blank entries
				if (k != null && k.Length > 0 && v != null && v.Length > 0)
				{
					setCookie(k, v);
				}
			}
			string forceLocale = in_Renamed.ReadString();
			if (forceLocale != null && forceLocale.Length == 0)
			{
				forceLocale = null;
			}
			ForceLocale = forceLocale;
			httpLogAddress = in_Renamed.ReadString();
			// The sort order is stored as its integer identifier and turned back into a comparator
			// here.
			sortOrder = RenderComparator.fromIdentifier(in_Renamed.ReadInt32());
			int leaseDuration = in_Renamed.ReadInt32();
			if (version < 20)
			{
				// hours to seconds
				leaseDuration *= 3600;
			}
			authState.LeaseDuration = leaseDuration;
			preferredSyncMethod = in_Renamed.ReadString();
			// if we're saving "V", clear it
			if (preferredSyncMethod.Equals("V"))
			{
				preferredSyncMethod = CMSessionCookie_Fields.SYNC_METHOD_S2;
			}
		}

		private void readVersion16(int version, BinaryReader in_Renamed)
		{
			readVersion15(version, in_Renamed);

			// url cache
			int cacheSize = in_Renamed.ReadInt32();
			for (int i = 0; i < cacheSize; i++)
			{
				string k = in_Renamed.ReadString();
				string v = in_Renamed.ReadString();

				// see setCookie comment about "" and null removal
				if (k != null && k.Length > 0 && v != null && v.Length > 0)
				{
					urlCache.put(k, v);
				}
			}
			// The current server is always put back into the URL cache, mapping to itself, after
			// the saved entries have been loaded.
			if (!(serverUrl == null || serverUrl.Length == 0))
			{
				urlCache.put(serverUrl, serverUrl);
			}
		}

		private void readVersion17(int version, BinaryReader in_Renamed)
		{
			readVersion16(version, in_Renamed);
			timeOffset = in_Renamed.ReadInt64();
		}

		private void readVersion18(int version, BinaryReader in_Renamed)
		{
			readVersion17(version, in_Renamed);
			// This flag matches the one written in onSerializableSave and says whether the About
			// strings follow.
			if (in_Renamed.ReadBoolean())
			{
				// well ok, we've got some "about" data to read
				// create a container to read into
				about = new About();

				// read the data
				about.product = in_Renamed.ReadString();
				about.vendor = in_Renamed.ReadString();
				about.versionBuild = in_Renamed.ReadString();
				about.versionMajor = in_Renamed.ReadString();
				about.versionMinor = in_Renamed.ReadString();
			}
		}

		private void readVersion19(int version, BinaryReader in_Renamed)
		{
			readVersion18(version, in_Renamed);
			imageInitialZoom = in_Renamed.ReadInt32();
		}

		private void readVersion21(int version, BinaryReader in_Renamed)
		{
			readVersion19(version, in_Renamed);

			in_Renamed.ReadInt32(); // server config caching flag, not used
		}

		private void readVersion22(int version, BinaryReader in_Renamed)
		{
			readVersion21(version, in_Renamed);

			// read 0 but don't use it (see saving code)
			in_Renamed.ReadInt32();

			// start the lease clock now
			authState.LeaseStart = (DateTime.Now.Ticks - 621355968000000000L) / TimeSpan.TicksPerMillisecond;
		}

		private void readVersion23(int version, BinaryReader in_Renamed)
		{
			// This reader builds on readVersion21 and not on version 22, because version 23 writes
			// a real lease start where version 22 had a placeholder.
			readVersion21(version, in_Renamed);

			// and read back in the preserved lease start
			authState.LeaseStart = in_Renamed.ReadInt64();
		}

		private void readVersion24(int version, BinaryReader in_Renamed)
		{
			readVersion23(version, in_Renamed);
			// Version 24 files do not store the location setting, so it is reset to ask.
			useLocation = LOCATION_ASK;
		}

		private void readVersion25(int version, BinaryReader in_Renamed)
		{
			readVersion24(version, in_Renamed);
			blackBerryMaxMessageSizeBytes = in_Renamed.ReadInt32();
		}

		private void readVersion26(int version, BinaryReader in_Renamed)
		{
			// This reader builds on readVersion23 and not on 25, because version 26 puts
			// useLocation before the message size.
			readVersion23(version, in_Renamed);
			useLocation = in_Renamed.ReadInt32();
			blackBerryMaxMessageSizeBytes = in_Renamed.ReadInt32();
		}

		private void readVersion27(int version, BinaryReader in_Renamed)
		{
			readVersion26(version, in_Renamed);
			cacheEncryption = in_Renamed.ReadInt32();
		}

		private void readVersion28(int version, BinaryReader in_Renamed)
		{
			readVersion27(version, in_Renamed);
			// read the detailed minor2
			if (in_Renamed.ReadBoolean())
			{
				// well ok, we've got some "about" data to read
				about.versionMinor2 = in_Renamed.ReadString();
			}
		}

		private void readVersion29(int version, BinaryReader in_Renamed)
		{
			readVersion28(version, in_Renamed);
			// read GPS setting
			gpsAlwaysOn = in_Renamed.ReadInt32();
			// read in the flag whether HotGPS should be enabled or not.
			enableHotGPS = in_Renamed.ReadBoolean();
		}

		/// <summary>
		/// Clears all known credentials.
		/// </summary>
		public virtual void clearCredentials()
		{
			authState.clearCredentials();
		}
	}
}
