/*
 * Exposes four shared root registry keys as static read-only fields. Each key is built once from a
 * root-key constant, cast to uint, together with its conventional hive name and two true flags.
 */
namespace OpenNETCF.Win32
{
    using System.Windows.Forms;

    public sealed class Registry
    {
        public static readonly RegistryKey LocalMachine = new RegistryKey((uint) RootKeys.LocalMachine, "HKEY_LOCAL_MACHINE", true, true);
        public static readonly RegistryKey CurrentUser = new RegistryKey((uint) RootKeys.CurrentUser, "HKEY_CURRENT_USER", true, true);
        public static readonly RegistryKey ClassesRoot = new RegistryKey((uint) RootKeys.ClassesRoot, "HKEY_CLASSES_ROOT", true, true);
        public static readonly RegistryKey Users = new RegistryKey((uint) RootKeys.Users, "HKEY_USERS", true, true);

        /// <summary>
        /// Instances hold no state, so callers reach the registry through the static fields.
        /// </summary>
        public Registry()
        {
        }
    }
}
