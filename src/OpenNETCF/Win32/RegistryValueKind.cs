/*
 * Declares registry root key handles and the kinds of data a registry value can hold.
 */
using System;

namespace OpenNETCF.Win32
{
    /// <summary>
    /// No access modifier, so RootKeys is internal to its assembly.
    /// </summary>
    enum RootKeys : uint
    {
        ClassesRoot = 0x80000000,
        CurrentUser = 0x80000001,
        LocalMachine = 0x80000002,
        Users = 0x80000003
    }

    public enum RegistryValueKind
    {
        Unknown = 0,
        String = 1,
        ExpandString = 2,
        Binary = 3,
        DWord = 4,
        MultiString = 7,
    }
}
