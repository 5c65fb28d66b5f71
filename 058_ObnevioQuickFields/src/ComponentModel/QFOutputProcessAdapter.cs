using System;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.BatchProcessor.UI;
using Obnevio.QuickFields.Runtime;

namespace Obnevio.QuickFields.ComponentModel
{
    /// <summary>
    /// Processes a quick fields session adapter.
    /// </summary>
    public class QFOutputProcessAdapter : OutputProcessAdapter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QFOutputProcessAdapter"/> class.
        /// </summary>
        /// <param name="docClass">The doc class.</param>
        /// <param name="outputProcessType">Type of the output process.</param>
        public QFOutputProcessAdapter(QFDocumentClass docClass, Type outputProcessType)
            : base(docClass, outputProcessType)
        {
        }

        /// <summary>
        /// Can be overridden to change the behavior of the login dialog.
        /// </summary>
        /// <param name="loginDialog">The dialog with which you can specify what text is displayed to the login dialog.</param>
        protected override void PrepareLoginDialog(LoginDialog loginDialog)
        {
            // Only administrators may save changed login details back to the document class; other
            // users' logins apply to this store only.
            loginDialog.AllowApplyChange = (QFManager.CurrentSession.DisplayMode == SessionDisplayMode.Administrator);
        }

        /// <summary>
        /// Applies the login changes.
        /// </summary>
        /// <param name="options">The options.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        /// <param name="applyChanges">if set to <c>true</c> [apply changes].</param>
        protected override void ApplyLoginChanges(StoreDocumentOptions options, string userName, SecureString password, bool applyChanges)
        {
            // Document classes that do not support connections leave the options unchanged.
            ISupportConnections supportsProfiles = this.DocumentClass as ISupportConnections;
            if (supportsProfiles != null)
            {
                // get connection profile from options
                SessionConnectionProfile profile = new SessionConnectionProfile(options.GetService(typeof(ConnectionProfile)) as ConnectionProfile, false, true);
                profile.User = userName;
                profile.Password = password.Decrypt();

                if (applyChanges)
                {
                    // The new credentials are saved to the document class only when the dialog
                    // allowed and requested it.
                    supportsProfiles.ApplyAuthenticationChange(profile);
                }

                // store new profile
                options.ServiceContainer.AddService(typeof(ConnectionProfile), profile);
                // The profile and its ConnectionInfo are registered together so services read
                // during the store see the same credentials.
                options.ServiceContainer.AddService(typeof(ConnectionInfo), profile.ToConnectionInfo());
            }
        }
    }
}
