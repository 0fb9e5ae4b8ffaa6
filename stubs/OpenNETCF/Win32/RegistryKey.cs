// Stand-in for OpenNETCF's RegistryKey (outside code, not in the tree): the registry key the
// program's settings are kept under, carried out by Microsoft.Win32.Registry, which Mono keeps in
// files. Only the members the program calls.
namespace OpenNETCF.Win32
{
    using System;

    public sealed class RegistryKey
    {
        private Microsoft.Win32.RegistryKey key;
        private string name;
        private bool writable;

        /// <summary>
        /// A root key, identified by its predefined handle (see RootKeys).
        /// </summary>
        internal RegistryKey(uint handle, string name, bool writable, bool isRoot)
            : this(rootFor(handle), name, writable)
        {
        }

        private RegistryKey(Microsoft.Win32.RegistryKey key, string name, bool writable)
        {
            this.key = key;
            this.name = name;
            this.writable = writable;
        }

        private static Microsoft.Win32.RegistryKey rootFor(uint handle)
        {
            switch ((RootKeys) handle)
            {
                case RootKeys.ClassesRoot: return Microsoft.Win32.Registry.ClassesRoot;
                case RootKeys.CurrentUser: return Microsoft.Win32.Registry.CurrentUser;
                case RootKeys.LocalMachine: return Microsoft.Win32.Registry.LocalMachine;
                default: return Microsoft.Win32.Registry.Users;
            }
        }

        /// <summary>
        /// Opens the subkey, creating it and its parents when missing; it is writable.
        /// </summary>
        public RegistryKey CreateSubKey(string subkey)
        {
            return new RegistryKey(key.CreateSubKey(subkey), name + "\\" + subkey, true);
        }

        /// <summary>
        /// Null when the subkey does not exist.
        /// </summary>
        public RegistryKey OpenSubKey(string subkey, bool writable)
        {
            Microsoft.Win32.RegistryKey sub = key.OpenSubKey(subkey, writable);
            return sub == null ? null : new RegistryKey(sub, name + "\\" + subkey, writable);
        }

        /// <summary>
        /// Null when the value does not exist.
        /// </summary>
        public object GetValue(string name)
        {
            return key.GetValue(name);
        }

        public void SetValue(string name, object value, RegistryValueKind valueKind)
        {
            if (!writable)
                throw new UnauthorizedAccessException("key '" + this.name + "' is read-only");
            key.SetValue(name, value, (Microsoft.Win32.RegistryValueKind) valueKind);
        }

        public void Close()
        {
            key.Close();
        }
    }
}
