/*
 * Holds the client's sign-in state: a passport, a session cookie and its properties, a demo flag,
 * lease timing, and cached credentials keyed by signature. getAuthenticationState derives one code
 * from the demo flag, whether passport and session cookie are present, and whether the passport's
 * user is anonymous. Setters that can change that code compare it before and after, and post
 * CODE_AUTHENTICATION_STATE_CHANGED through the event manager only when it differs. Credentials
 * are stored as one encoded string per signature with a cache time, expire by
 * CredentialCacheDuration, and can be written to and read from a binary stream.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using com.prirevia.mobile.common;
using com.prirevia.mobile.cam;
using com.prirevia.mobile.event_Renamed;

namespace com.prirevia.mobile.vm
{
	public class AuthenticationState
	{
		private static readonly Type CLASS = typeof(AuthenticationState);
		
		private VMOptions options;
		private CAMCookie passport;
		private CMPropertiesCookie sessionCookie;
		/// <summary>
		/// Maps each signature to a CredentialsEntry. The parameterless getCredentials returns this
		/// map itself, holding entries rather than name/value pairs.
		/// </summary>
		private Hashtable credentials = Hashtable.Synchronized(new Hashtable());
		
		/// <summary>
		/// In seconds. With zero, a cached entry counts as expired as soon as any time passes, and
		/// saveCredentials writes none.
		/// </summary>
		private int credentialCacheDurationSeconds = 0;
		private int leaseDurationSeconds = 0;
		/// <summary>
		/// Milliseconds as given by the caller; clear resets it to 0.
		/// </summary>
		private long leaseStartTimeMillis = 0;
		
		private bool demo = false;
		private IEventManager eventManager;
		
		public AuthenticationState(VMOptions options, IEventManager eventManager)
		{
				this.options = options;
				this.eventManager = eventManager;
		}

		public virtual bool DemoMode
		{
			set
			{
				if (VM.wouldLog(CLASS, VM.DEBUG))
				{
					VM.log(CLASS, VM.DEBUG, "Setting demo mode: " + value);
				}
				// The code is taken before the change so the event fires only on a real
				// transition.
				int oldState = getAuthenticationState();
				this.demo = value;
				if (oldState != getAuthenticationState())
				{
					eventManager.postEvent(new Event(options, IEvent_Fields.CODE_AUTHENTICATION_STATE_CHANGED));
				}
			}
			
		}


		public virtual Hashtable getCredentials() // this set of credentials might not be signature-tied
		{
			return credentials;
		}
		
		public virtual void  clear()
		{
			if (VM.wouldLog(CLASS, VM.DEBUG))
			{
				VM.log(CLASS, VM.DEBUG, "Clearing authentication state...");
			}
			int oldState = getAuthenticationState();
			// Credentials and the demo flag survive clear. In demo mode the code stays 3, so no
			// event is posted.
			sessionCookie = null;
			passport = null;
			leaseDurationSeconds = 0;
			leaseStartTimeMillis = 0;
			if (oldState != getAuthenticationState())
			{
				eventManager.postEvent(new Event(options, IEvent_Fields.CODE_AUTHENTICATION_STATE_CHANGED));
			}
		}
		
		public virtual void  clearCredentials()
		{
			if (VM.wouldLog(CLASS, VM.DEBUG))
			{
				VM.log(CLASS, VM.DEBUG, "Clearing credentials...");
			}
			// Posts no event, since credentials do not feed getAuthenticationState.
			credentials.Clear();
		}
		
		public virtual string getSessionCookieProperty(string property)
		{
			if (sessionCookie == null)
			{
				return null;
			}
			return sessionCookie.getProperty(property);
		}
		
		public virtual void  setSessionCookieProperty(string property, string value)
		{
			if (VM.wouldLog(CLASS, VM.DEBUG))
			{
				VM.log(CLASS, VM.DEBUG, "Setting the session cookie property: " + property + " to: " + value);
			}
			if (sessionCookie == null)
			{
				// Creating an empty cookie on first use lets properties be set before any session
				// cookie has been received.
				sessionCookie = new CMPropertiesCookie();
			}
			sessionCookie.setProperty(property, value);
		}

		public virtual string Passport
		{
			set
			{
				if (VM.wouldLog(CLASS, VM.DEBUG))
				{
					VM.log(CLASS, VM.DEBUG, "Setting the passport to: " + value);
				}
				int oldState = getAuthenticationState();
				
				// Null, empty, or a value of two double quotes leaves the existing passport in
				// place rather than clearing it; only clear removes it.
				if (value != null && value.Length != 0 && (!value.Equals("\"\"")))
				{
					passport = new CAMCookie(value);
				}
				
				if (oldState != getAuthenticationState())
				{
					eventManager.postEvent(new Event(options, IEvent_Fields.CODE_AUTHENTICATION_STATE_CHANGED));
				}
			}
		}
		
		public virtual string SessionCookie
		{
			set
			{
				if (VM.wouldLog(CLASS, VM.DEBUG))
				{
					VM.log(CLASS, VM.DEBUG, "Setting the session cookie to: " + value);
				}
				int oldState = getAuthenticationState();
				
				// a bit redundant, but we should clear the cache in this case
				if (value == null || value.Length == 0)
				{
					sessionCookie = null;
				}
				else
				{
					sessionCookie = new CMPropertiesCookie(value);
				}
				
				if (oldState != getAuthenticationState())
				{
					eventManager.postEvent(new Event(options, IEvent_Fields.CODE_AUTHENTICATION_STATE_CHANGED));
				}
			}			
		}

		public virtual void  setCredentials(string signature, Hashtable credentials)
		{
			if (VM.wouldLog(CLASS, VM.DEBUG))
			{
				VM.log(CLASS, VM.DEBUG, "Setting credentials...");
			}
			
			CredentialsEntry entry = new CredentialsEntry();
			// DateTime ticks are 100 ns each, so dividing by 10000 gives milliseconds. The same
			// expression is used at every expiry check, so all times share one scale.
			entry.credentialsWereCachedAt = (DateTime.Now.Ticks - 621355968000000000L) / 10000L;
			
			StringBuilder sb = new StringBuilder();
			string delim = ""; // we start with no delim and increment it to "|" after the first loop
			IEnumerator i;
			if (credentials is CMLinkedHashtable)
			{
				i = ((CMLinkedHashtable) credentials).keys();
			}
			else
			{
				i = credentials.Keys.GetEnumerator();
			}
			string name, value;
			while (i.MoveNext())
			{
				name = (string) i.Current;
				// Example: names u and p with values x and y serialize as "u=x|p=y". Names and
				// values are URL-encoded, and the order follows the enumerator.
				sb.Append(delim);
				sb.Append(CMUrlHelper.encodeUrl(name));
				sb.Append('=');
				value = (string) credentials[name];
				sb.Append(CMUrlHelper.encodeUrl(value));
				delim = "|";
			}
			entry.serializedCredentials = sb.ToString();
			
			// A later call with the same signature replaces the entry and restarts its cache time.
			if (this.credentials is CMLinkedHashtable)
			{
				((CMLinkedHashtable) this.credentials).put(signature, entry);
			}
			else
			{
				this.credentials[signature] = entry;
			}

			if (VM.wouldLog(CLASS, VM.DEBUG))
			{
				VM.log(CLASS, VM.DEBUG, "cached credentials for '" + signature + "'");
			}
		}

		public virtual Hashtable getCredentials(string signature, bool respectCacheDuration)
		{
			CredentialsEntry entry = (CredentialsEntry) credentials[signature];
			if (entry == null)
			{
				if (VM.wouldLog(CLASS, VM.DEBUG))
				{
					VM.log(CLASS, VM.DEBUG, "no cached credentials for '" + signature + "'");
				}
				return null;
			}
			
			// Example: an entry cached at 1,000,000 ms with a 60 s duration expires at 1,060,000
			// ms. When respectCacheDuration is false, the entry is returned regardless of age.
			long credentialsShouldExpireAt = entry.credentialsWereCachedAt + (credentialCacheDurationSeconds * 1000L);
			if (respectCacheDuration)
			{
				if (credentialsShouldExpireAt < (DateTime.Now.Ticks - 621355968000000000L) / 10000L)
				{
					if (VM.wouldLog(CLASS, VM.DEBUG))
					{
						VM.log(CLASS, VM.DEBUG, "credentials expired for '" + signature + "'");
					}
					return null;
				}
			}
			
			// Each '|' piece is split on '='. A bare name gets the value "", a name=value pair is
			// decoded, and pieces that split into any other count are dropped.
			string[] pairs = CMStringHelper.split(entry.serializedCredentials, '|', true);
			// A new map is built on each call, so changes the caller makes to it do not reach the
			// cache.
			Hashtable result = Hashtable.Synchronized(new Hashtable());
			if (pairs != null)
			{
				for (int i = 0; i < pairs.Length; i++)
				{
					string[] nameAndValue = CMStringHelper.split(pairs[i], '=', true);
					if (nameAndValue != null && nameAndValue.Length == 1)
					{
						if (result is CMLinkedHashtable)
						{
							((CMLinkedHashtable)result).put(CMUrlHelper.decodeUrl(nameAndValue[0]), "");
						}
						else
						{
							result[CMUrlHelper.decodeUrl(nameAndValue[0])] = "";
						}
					}
					else if (nameAndValue != null && nameAndValue.Length == 2)
					{
						if (result is CMLinkedHashtable)
						{
							((CMLinkedHashtable)result).put(CMUrlHelper.decodeUrl(nameAndValue[0]), nameAndValue[1] == null?"":CMUrlHelper.decodeUrl(nameAndValue[1]));
						}
						else
						{
							result[CMUrlHelper.decodeUrl(nameAndValue[0])] = (nameAndValue[1] == null?"":CMUrlHelper.decodeUrl(nameAndValue[1]));
						}
					}
				}
			}

			if (VM.wouldLog(CLASS, VM.DEBUG))
			{
				VM.log(CLASS, VM.DEBUG, "found credentials for '" + signature + "'");
			}
			return result; // this set of credentials is signature-tied
		}
		
		/// <summary>
		/// Checked in order: the demo flag gives 3 regardless of anything else. Otherwise a missing
		/// passport or session cookie gives 0, an anonymous passport user gives 1, and any other
		/// case gives 2.
		/// </summary>
		public virtual int getAuthenticationState()
		{
			if (demo)
			{
				return 3;
			}
			if (passport == null || sessionCookie == null)
			{
				return 0;
			}
			if (passport.CurrentUserAnonymous)
			{
				return 1;
			}
			return 2;
		}
		
		private class CredentialsEntry
		{
			internal string serializedCredentials; // "k=v|k=v|k|k|k=v"
			/// <summary>
			/// Milliseconds on the scale computed in setCredentials.
			/// </summary>
			internal long credentialsWereCachedAt;
		}

		public virtual string UserName
		{
			get
			{
				if (sessionCookie == null)
				{
					return null;
				}
				return sessionCookie.getProperty(CMSessionCookie_Fields.USER_NAME);
			}
			
		}

		public virtual string UserID
		{
			get
			{
				if (sessionCookie == null)
				{
					return null;
				}
				return sessionCookie.getProperty(CMSessionCookie_Fields.USER_ID);
			}
			
		}

		public virtual string DisplayName
		{
			get
			{
				if (sessionCookie == null)
				{
					return null;
				}
				return sessionCookie.getProperty(CMSessionCookie_Fields.DISPLAY_NAME);
			}
			
		}

		public virtual string CookiesHeader
		{
			get
			{
				if (sessionCookie == null)
				{
					return "";
				}
				
				StringBuilder sb = new StringBuilder();
				sb.Append(CMSessionCookie_Fields.COOKIE_NAME);
				sb.Append("=");
				// Produces "NAME=cookie;" using the cookie's ToString, or an empty string when
				// there is no session cookie.
				sb.Append(sessionCookie.ToString());
				sb.Append(";");
				return sb.ToString();
			}
			
		}
		public virtual int CredentialCacheDuration
		{
			get
			{
				return credentialCacheDurationSeconds;
			}
			
			set
			{
				if (VM.wouldLog(CLASS, VM.DEBUG))
				{
					VM.log(CLASS, VM.DEBUG, "Setting credential cache duration: " + value);
				}
				// Existing entries are affected too, because expiry is computed from this value at
				// each check rather than stored.
				credentialCacheDurationSeconds = value;
			}
			
		}

		public virtual int LeaseDuration
		{
			get
			{
				return leaseDurationSeconds;
			}

			set
			{
				if (VM.wouldLog(CLASS, VM.DEBUG))
				{
					VM.log(CLASS, VM.DEBUG, "Setting lease duration: " + value);
				}
				leaseDurationSeconds = value;
			}
			
		}

		public virtual long LeaseStart
		{
			get
			{
				return leaseStartTimeMillis;
			}

			set
			{
				if (VM.wouldLog(CLASS, VM.DEBUG))
				{
					VM.log(CLASS, VM.DEBUG, "Setting lease start: " + value);
				}
				leaseStartTimeMillis = value;
			}
		}
		
		
		/// <summary>
		/// Reads an int count, then that many records of signature, cache time and credentials
		/// string, matching what saveCredentials writes after its leading duration int. That int
		/// must already have been consumed by the caller. Expiry is judged with the current
		/// CredentialCacheDuration, so set it before calling.
		/// </summary>
		public virtual void  readCredentials(BinaryReader in_Renamed)
		{
			int count = in_Renamed.ReadInt32();
			if (count > 0)
			{
				for (int i = 0; i < count; i++)
				{
					string signature = in_Renamed.ReadString();
					CredentialsEntry entry = new CredentialsEntry();
					entry.credentialsWereCachedAt = in_Renamed.ReadInt64();
					entry.serializedCredentials = in_Renamed.ReadString();
					// Records with an empty signature or empty credentials are skipped, which
					// discards the placeholders saveCredentials writes for expired entries.
					if (signature != null && signature.Length > 0 && entry.serializedCredentials != null && entry.serializedCredentials.Length > 0)
					{
						long credentialsShouldExpireAt = entry.credentialsWereCachedAt + (credentialCacheDurationSeconds * 1000L);
						// Example: with a 60 s duration, an entry cached at 1,000,000 ms is
						// restored only if the current time is at most 1,060,000 ms.
						if (credentialsShouldExpireAt >= (DateTime.Now.Ticks - 621355968000000000L) / 10000L)
						{
							if (credentials is CMLinkedHashtable)
							{
								((CMLinkedHashtable) credentials).put(signature, entry);
							}
							else
							{
								credentials[signature] = entry;
							}
						}
					}
				}
			}
		}
		
		public virtual void  saveCredentials(BinaryWriter out_Renamed)
		{
			out_Renamed.Write(CredentialCacheDuration);
			// When the duration is zero or negative, only a count of 0 follows, so nothing will be
			// restored.
			if (CredentialCacheDuration > 0)
			{
				// The count includes expired entries, which is why each of them still gets a
				// placeholder record below.
				out_Renamed.Write(credentials.Count);
				IEnumerator i;
				if (credentials is CMLinkedHashtable)
				{
					i = ((CMLinkedHashtable) credentials).keys();
				}
				else
				{
					i = credentials.Keys.GetEnumerator();
				}
				while (i.MoveNext())
				{
					string signature = (string) i.Current;
					CredentialsEntry entry = (CredentialsEntry) credentials[signature];
					long expiry = entry.credentialsWereCachedAt + (credentialCacheDurationSeconds * 1000L);
					if (expiry > (DateTime.Now.Ticks - 621355968000000000L) / 10000L)
					{
						out_Renamed.Write(signature);
						out_Renamed.Write(entry.credentialsWereCachedAt);
						out_Renamed.Write(entry.serializedCredentials);
					}
					else
					{
						// The placeholder keeps the record count matching what was written above.
						out_Renamed.Write("");
						out_Renamed.Write(0L);
						out_Renamed.Write("");
					}
				}
			}
			else
			{
				out_Renamed.Write(0);
			}
		}
		
		public virtual void  saveSessionCookie(BinaryWriter out_Renamed)
		{
			out_Renamed.Write(CMSessionCookie_Fields.COOKIE_NAME);
			// Writes the cookie name, then the cookie text, or an empty string when there is no
			// session cookie.
			out_Renamed.Write(sessionCookie == null ? "" : sessionCookie.ToString());
		}
		
		public virtual void  saveLeaseDuration(BinaryWriter out_Renamed)
		{
			out_Renamed.Write(leaseDurationSeconds);
		}

		public virtual void dump(StringBuilder sb)
		{
			// Durations appear in seconds and the lease start as its raw value. The session cookie
			// is appended only when present.
			sb.Append("CCD ").Append(CredentialCacheDuration).Append("s; LD ").Append(LeaseDuration).Append("s; LST ").Append(LeaseStart).Append("m;\n");
			if (sessionCookie != null)
			{
				sb.Append("SC '" + sessionCookie + "'\n");
			}
		}
	}
}
