/*
 * Internal enums and a plain data struct for directory account management, kept out of the public
 * API; warning 1591 is turned off because these members have no XML docs.
 */
namespace MileVia.DirectoryServices.AccountManagement
{
#pragma warning disable 1591
    using System;


    internal enum PrincipalAccessMask
    {
        ChangePassword = 0,
    }

    /// <summary>
    /// Marked Flags, so values combine bitwise: Password | Certificate gives 0x3, meaning both.
    /// </summary>
    [Flags]
    internal enum CredentialTypes
    {
        Password = 0x1,
        Certificate = 0x2,
    }

    internal enum DebugLevel
    {
        None,
        Info,
        Warn,
        Error
    }

    ///////////////////////////////////////////////////////////////////////
    // Support types
    ///////////////////////////////////////////////////////////////////////
    internal struct ServerProperties
    {
        public string dnsHostName;
        public DomainControllerMode OsVersion;
        public System.DirectoryServices.AccountManagement.ContextType contextType;
        public string[] SupportCapabilities;
        public int portSSL;
        public int portLDAP;
    }
    internal enum LoadState
    {
        NotSet = 0,
        Loaded = 1,
        Changed = 2
    }
    internal enum DomainControllerMode
    {
        Win2k = 0,
        /// <summary>
        /// Numbering skips 1, so an integer 1 cast to this type matches no named member.
        /// </summary>
        Win2k3 = 2,
        WinLH = 3       // Longhorn
    }
#pragma warning restore 1591
}
