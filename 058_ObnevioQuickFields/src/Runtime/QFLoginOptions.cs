using Obnevio.BatchProcessor.ComponentModel.Design;

namespace Obnevio.QuickFields.Runtime
{
    /// <summary>
    /// Provides access to QuickFields-specific login options.
    /// </summary>
    public class QFLoginOptions : PermissionLoginOptions
    {
        /// <summary>
        /// Gets or sets the session processor display mode.
        /// </summary>
        /// <value>
        /// The <see cref="SessionDisplayMode"/> value which indicates how QuickFields processes
        /// items once it is logged in to a Repository Access Point.
        /// </value>
        /// <remarks>
        /// If set to a <b>Client Distributed</b> mode, the QuickFields Scripting Engine must be enabled,
        /// the client must be connected to a Repository Access Point (Server 8.0 or later),
        /// and the same QuickFields database version must reside on both the client and server.
        /// </remarks>
        public SessionDisplayMode DisplayMode { get; set; }

        /// <summary>
        /// Gets whether the session username and password have
        /// already been specified.
        /// </summary>
        /// <value>
        /// true if a password has been specified for this session; otherwise, false.
        /// </value>
        /// <remarks>
        /// This value is true if either the /p=password parameter is
        /// specified on the command line or the <b>Password</b>
        /// attribute has been set for the session element in the project
        /// file (and Password wasn't overridden by a login form).
        /// The session username is only used if the <b>SessionProcessor</b>
        /// requires a password.
        /// </remarks>
        public bool HasSessionPassword { get; internal set; }
    }
}
