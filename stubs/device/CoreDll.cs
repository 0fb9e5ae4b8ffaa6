// Stand-in for the device's coredll.dll GetDeviceUniqueID (part of the phone's OS, not to be had
// here): the id is the SHA-1 of the application data and this machine's name and user, so
// it is stable for one application on one machine and differs between applications.
namespace com.prirevia.mobile.device
{
    using System;
    using System.Security.Cryptography;
    using System.Text;

    static class CoreDll
    {
        /// <summary>
        /// Fills deviceIDOuput with up to 20 bytes of the id and returns 0 on success, like the
        /// device call.
        /// </summary>
        public static int GetDeviceUniqueID(byte[] appdata, int cbApplictionData, int dwDeviceIDVersion, byte[] deviceIDOuput, out uint pcbDeviceIDOutput)
        {
            byte[] machineBytes = Encoding.UTF8.GetBytes(Environment.MachineName + "|" + Environment.UserName);
            byte[] data = new byte[cbApplictionData + machineBytes.Length];
            Array.Copy(appdata, data, cbApplictionData);
            Array.Copy(machineBytes, 0, data, cbApplictionData, machineBytes.Length);
            byte[] id = SHA1.Create().ComputeHash(data);
            pcbDeviceIDOutput = (uint) Math.Min(id.Length, deviceIDOuput.Length);
            Array.Copy(id, deviceIDOuput, pcbDeviceIDOutput);
            return 0;
        }
    }
}
