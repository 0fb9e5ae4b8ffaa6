using Microsoft.WindowsMobile.Status;
namespace com.prirevia.mobile.winmo.core

{
    /// <summary>
    /// Reports online state from the phone signal, with a manual override to force offline mode.
    /// </summary>
    class WINMOSystem
    {
        /// <summary>
        /// Static, so it is shared by every instance; the private constructor resets it when
        /// initialize runs.
        /// </summary>
        private static bool forceOffline = false;

        public static WINMOSystem singleton = null;

        /// <summary>
        /// Must run before Instance is used, or Instance returns null.
        /// </summary>
        public static void initialize()
        {
            singleton = new WINMOSystem();
        }

        public static WINMOSystem Instance
        {
            get { return singleton; }
        }

        /**
        * Manually set offline mode.  Defaults to false.
        */
        public void forceOfflineMode()
        {
            forceOffline = true;
        }

        /**
        * Manually set online mode.  Defaults to false.
        */
        public void forceOnlineMode()
        {
            forceOffline = false;
        }

        /**
        * Are we in online or offline mode?
        *
        * @return true if online. "Online" means there is a cellular signal of at least 1 bar field
        *         false if offline, as in no CDMA or GPRS signal available
        */
        public bool isOnline()
        {
            // Forced offline always wins; otherwise any nonzero signal strength counts as online.
            if (forceOffline || SystemState.PhoneSignalStrength == 0)
            {
                return false;
            }
            return true;
        }

        /**
        * How much cellular reception do we have?
        *
        * @return the reception level - 0 is none, higher numbers indicate more bars of reception
        */
        public int getSignalLevel()
        {
            return SystemState.PhoneSignalStrength;
        }

        private WINMOSystem()
        {
            forceOffline = false;
        }

    }
}
