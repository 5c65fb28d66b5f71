using System;

namespace MileVia.DirectoryServices.AccountManagement
{
#if !NET35
    /// <summary>
    /// Specifies the options for a PrincipalContext.
    /// </summary>
    [Flags]
    public enum ContextOptions
    {
        /// <summary>
        /// Negotiate authentication
        /// </summary>
        Negotiate = 0x1,

        /// <summary>
        /// A simple authentication
        /// </summary>
        SimpleBind = 0x2,

        /// <summary>
        /// A secure socket layer
        /// </summary>
        SecureSocketLayer = 0x4,

        /// <summary>
        /// A signing
        /// </summary>
        Signing = 0x8,

        /// <summary>
        /// A sealing
        /// </summary>
        Sealing = 0x10,

        /// <summary>
        /// A server bind
        /// </summary>
        ServerBind = 0x20,
    }
#endif
}
