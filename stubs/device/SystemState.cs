// Stand-in for the device's Microsoft.WindowsMobile.Status.SystemState (part of the phone's OS,
// not to be had here): the phone signal is taken from this machine's network, full when a network
// interface is up and none when not.
namespace Microsoft.WindowsMobile.Status
{
    using System.Net.NetworkInformation;

    public sealed class SystemState
    {
        /// <summary>
        /// Signal strength in percent, 0 meaning no signal.
        /// </summary>
        public static int PhoneSignalStrength
        {
            get { return NetworkInterface.GetIsNetworkAvailable() ? 100 : 0; }
        }
    }
}
