using System;
using System.Text;
using System.IO;
using com.prirevia.mobile.common;
using com.prirevia.mobile.vm;
using Type = System.Type;

namespace com.prirevia.mobile.cam
{

	/// <summary>
	/// This class's job is to parse the CAM Cookie value, and
	/// provide information about the cookie.
	/// </summary>
	/// 
	public sealed class CAMCookie
	{
		internal string Action
		{ 
			get
			{
				return action;
			}
			
		}
		

		
		public int PassportGeneration
		{
			get
			{
				return generation;
			}
			
		}
		public string PassportID
		{
			get
			{
				return passportID;
			}
			
		}
		internal int Version
		{
			get
			{
				return version;
			}
			
		}
		

		
		/// <summary>
		/// Return if the cam security values match any cam security namespace
		/// values. This namespace is defined per deployment.  This security
		/// is used when we connect to CMM.
		/// </summary>
		/// <returns>
		///	true if the cam security values match any CAM security namespace values 
		/// </returns>
		public bool CamConfiguredForAnonymous
		{
			get
			{
				
				bool foundAnonymous = false;
				
				// A null passport, or one of 4 characters or fewer, reports false. Otherwise the
				// answer is whether the second character is exactly "1".
				if (PassportID != null && PassportID.Length > PID_HEADER_SIZE)
				{
					//Get the character for the current namespace
					string current = PassportID.Substring(PID_HEADER_ANONYMOUS_CONFIGURED_FLAG_START, PID_HEADER_ANONYMOUS_CONFIGURED_FLAG_END - PID_HEADER_ANONYMOUS_CONFIGURED_FLAG_START);
					if (current.Equals(FLAG_SET))
					{
						foundAnonymous = true;
					}
					else
					{
						foundAnonymous = false;
					}
				}
				
				return foundAnonymous;
			}
			
		}
		
		/// <summary>
		/// Checks to see if the PID header contains the aynonymous flag as being set.
		/// </summary>
		/// <returns>
		/// true if the anonymous flag is set in the PID header.
		///  otherwise
		/// </returns>
		public bool CurrentUserAnonymous
		{
			get
			{
				
				bool foundAnonymous = false;
				
				// The third character "1" marks a named user, and any other character means
				// anonymous. A null or short passport still reports false.
				if (PassportID != null && PassportID.Length > PID_HEADER_SIZE)
				{
					//Get the character for the current namespace
					string current = PassportID.Substring(PID_HEADER_NAMED_USER_FLAG_START, PID_HEADER_NAMED_USER_FLAG_END - PID_HEADER_NAMED_USER_FLAG_START);
					//Cmm is anonymous
					if (current.Equals(FLAG_SET))
					{
						foundAnonymous = false; //NOT anonymous
					}
					else
					{
						foundAnonymous = true; //is anonymous
					}
				}
				
				return foundAnonymous;
			}
			
		}
		
		/// <summary>
		/// returns the logging enabled flag
		/// </summary>
		/// <returns>
		///  true if logging is enabled, false otherwise
		/// </returns>
		public bool LoggingEnabled
		{
			get
			{
				return loggingEnabled;
			}
			
		}

		public CAMCookie(string theCookieValue)
		{
			
			// these should not be reinitialized when the constructor is called
			// it has default values, these will be altered based on the stringised
			// passport in the CAM cookie
			{
				// These defaults hold on every path, including the early returns below.
				version = 0;
				action = null;
				loggingEnabled = true;
				generation = 0;
				canUserLogon = true;
			}
			
			//Checks to see if the passport string is NULL
			if (theCookieValue == null || theCookieValue.Length <= PID_HEADER_SIZE)
			{
				//The passport is NULL, set the value to null.
				//We should not have reinitialized the above variables.
				passportID = null;
				// A cookie of 4 characters or fewer carries no passport.
				return ;
			}
			else
			{
				passportID = null;
			}
			
			int end;
			int start = 0;
			
			//Check whether the cookie holds ':' at index 3
			if (theCookieValue[3] == ':')
			{
				// Longer than 4 characters is already guaranteed, so index 3 exists. Such a value
				// is used whole as the passport with generation 1, and legacy decoding is skipped.
				passportID = theCookieValue;
				generation = 1;
				return ;
			}
			
			//Old format 'R0;GUID;Logging;Gen'
			string theTokenFromLegacy = null;
			int legacyEnum = 0;
			
			string theLegacyCookie = null;
			try
			{
				// Otherwise the value is decoded as web-safe base64 into UTF-8. A decode failure
				// leaves an empty string, so no token is read and passportID stays null.
				byte[] de64 = CCLWeb64.decode(theCookieValue);
				theLegacyCookie = System.Text.Encoding.UTF8.GetString(de64, 0, de64.Length);
			}
			catch (System.ArgumentException e)
			{
				theLegacyCookie = "";
			}
			catch (System.IO.IOException e)
			{
				theLegacyCookie = "";
			}
            // convert string to UTF-8 for encode64 decode

            end = theLegacyCookie.IndexOf(DELIMITER, start);
			// Tokens are read in order: version, passport, logging, generation, can-logon. For
			// example, "2;abc;1;3;1;" gives version 2, passport "abc", logging on, generation 3,
			// logon allowed. Any token past the fifth is ignored.
			while (end != - 1 && start < theLegacyCookie.Length)
			{
				end = theLegacyCookie.IndexOf(DELIMITER, start);
				if (end == - 1)
				{
					// The last token need not end with a delimiter; it runs to the end.
					end = theLegacyCookie.Length;
				}
				
				theTokenFromLegacy = theLegacyCookie.Substring(start, (end) - (start));
				start = end + DELIMITER.Length;
				
				switch (legacyEnum)
				{
					
					case COOKIE_VERSION_POSITION: 
						version = System.Int32.Parse(theTokenFromLegacy);
						break;
					
					case COOKIE_PASSPORT_ID_POSITION: 
						passportID = theTokenFromLegacy;
						break;
					
					case COOKIE_LOGGING_ENABLED_POSITION: 
						// Only exactly "1" sets the flag; any other token clears it.
						loggingEnabled = theTokenFromLegacy.Equals(FLAG_SET);
						break;
					
					case COOKIE_PASSPORT_GENERATION_POSITION: 
						generation = System.Int32.Parse(theTokenFromLegacy);
						break;
					
					case COOKIE_CAN_CALL_LOGON_POSITION: 
						canUserLogon = theTokenFromLegacy.Equals(FLAG_SET);   //Checks to see if the flag is set.
						break;
					}
				legacyEnum++;
			}
			//Out Legacy token should be set to null
			action = null;
		}


        /// <summary>
        /// Returns true if an cam security namespaces are configured
        /// </summary>
        /// <returns>  
        /// true if at least 1 cam security namespace is configured
        /// </returns>
        public bool areCamNamespacesConfigured()
        {
            bool isConfigured = false;

            // The first character "1" means at least one namespace is configured. A null or short
            // passport reports false.
            if (PassportID != null && PassportID.Length > PID_HEADER_SIZE)
            {
                //Get the character for the current namespace
                string current = PassportID.Substring(PID_HEADER_NAMESPACES_CONFIGURED_FLAG_START,
                    PID_HEADER_NAMESPACES_CONFIGURED_FLAG_END - PID_HEADER_NAMESPACES_CONFIGURED_FLAG_START);
                //Cmm is configured with namespaces
                if (current.Equals(FLAG_SET))
                {
                    isConfigured = true;
                }
                else
                {
                    isConfigured = false;
                }
            }

            return isConfigured;
        }


        /// <summary>
        /// this method returns the canUserLogon value for this cookie
        /// </summary>
        /// <returns>
        /// true when the user can call logon, false otherwise.
        /// </returns>
        public bool canCurrentUserCallLogon()
        {
            return canUserLogon;
        }


        /// <summary>
        /// Checks to see if anonymous is available using the passport
        /// </summary>
        /// <param name="passport"> CamCookie</param>
        /// <returns> True if anonymous
        ///   otherwise
        /// </returns>
        public static bool isAnonymousAvailable(string passport)
        {
            if (passport == null)
            {
                return false;
            }
            // Parses a complete cookie just to read one flag.
            CAMCookie camCookieObj = new CAMCookie(passport);
            return camCookieObj.CamConfiguredForAnonymous;
        }


        /// <summary>
        /// Checks is anonyymous using the passport
        /// </summary>
        /// <param name="passport"> The cam passport</param>
        /// <returns> True if anonymous
        ///   otherwise
        /// </returns>
        public static bool isAnonymous(string passport)
        {
            if (passport == null)
            {
                return false;
            }
            CAMCookie camCookieObj = new CAMCookie(passport);
            return camCookieObj.CurrentUserAnonymous;
        }


        //constants that point to some substring indexes
        private const int PID_HEADER_SIZE = 4;

        //constants that point to individual flag values of the PID header
        private const int PID_HEADER_NAMESPACES_CONFIGURED_FLAG_START = 0;
        /// <summary>
        /// Each END index is exclusive, so every flag is the single character at its START index.
        /// </summary>
        private const int PID_HEADER_NAMESPACES_CONFIGURED_FLAG_END = 1;

        private const int PID_HEADER_ANONYMOUS_CONFIGURED_FLAG_START = 1;
        private const int PID_HEADER_ANONYMOUS_CONFIGURED_FLAG_END = 2;

        private const int PID_HEADER_NAMED_USER_FLAG_START = 2;
        private const int PID_HEADER_NAMED_USER_FLAG_END = 3;


        //these identify the position of an item in the cookie value
        private const int COOKIE_VERSION_POSITION = 0;
        private const int COOKIE_PASSPORT_ID_POSITION = 1;
        private const int COOKIE_LOGGING_ENABLED_POSITION = 2;
        private const int COOKIE_PASSPORT_GENERATION_POSITION = 3;
        private const int COOKIE_CAN_CALL_LOGON_POSITION = 4;

        //Used for the logon stages
        internal const string FLAG_SET = "1";
        /// <summary>
        /// Flags are only ever compared with FLAG_SET, so any character other than "1" counts as
        /// not set.
        /// </summary>
        internal const string FLAG_NOT_SET = "0";

        //CAM passport variables
        private string passportID;
        private int version;
        private string action;
        private bool loggingEnabled;
        private int generation;
        private bool canUserLogon;


        //Cookie information
        public const string DELIMITER = ";";//seperator of values
    }
}
