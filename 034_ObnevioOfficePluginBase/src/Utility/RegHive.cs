using System;

namespace Obnevio.OfficePlugin.Base.Utility
{
    /// <summary>
    /// This static class contains the registry hive handles used in this assembly.
    /// </summary>
    public static class RegHive
    {
        /// <summary>
        /// Key name for HKEY_LOCAL_MACHINE
        /// </summary>
        public static UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002u);

        /// <summary>
        /// Key name for HKEY_CURRENT_USER
        /// </summary>
        public static UIntPtr HKEY_CURRENT_USER = new UIntPtr(0x80000001u);
    }
}
