// Stand-in for the device's GPS intermediate driver (part of the phone's OS, not to be had here).
// The fix comes from a small text file named by the PRIREVIA_GPS_FIX environment setting, holding
// "latitude longitude [accuracy]" in invariant number format; it is read again on every request,
// so editing the file moves the device. Without the setting or the file there is no GPS, and the
// constructor throws, as it does on a device without one.
namespace com.prirevia.mobile.location
{
    using System;
    using System.Globalization;
    using System.IO;

    public class IntermediateDriverLocationProvider : ILocationProvider
    {
        public const string FIX_FILE_SETTING = "PRIREVIA_GPS_FIX";

        private string fixFile;
        private string status;
        private StatusListener statusListener;

        public IntermediateDriverLocationProvider()
        {
            fixFile = Environment.GetEnvironmentVariable(FIX_FILE_SETTING);
            if (fixFile == null || !File.Exists(fixFile))
                throw new NotSupportedException("no GPS: " + FIX_FILE_SETTING + " names no fix file");
            status = ServiceState.On.ToString();
        }

        public StatusListener StatusListener
        {
            set
            {
                statusListener = value;
                if (statusListener != null)
                    statusListener.Status = status;
            }
        }

        public string Status
        {
            get { return status; }
        }

        public Loc Location
        {
            get
            {
                if (status != ServiceState.On.ToString())
                    throw new InvalidOperationException("GPS is " + status);
                string[] parts = File.ReadAllText(fixFile).Split((char[]) null, StringSplitOptions.RemoveEmptyEntries);
                Loc loc = new Loc();
                loc.latitude = double.Parse(parts[0], CultureInfo.InvariantCulture);
                loc.longitude = double.Parse(parts[1], CultureInfo.InvariantCulture);
                loc.accuracy = parts.Length > 2 ? double.Parse(parts[2], CultureInfo.InvariantCulture) : 0;
                return loc;
            }
        }

        public void stop()
        {
            status = ServiceState.Off.ToString();
            if (statusListener != null)
                statusListener.Status = status;
        }
    }
}
