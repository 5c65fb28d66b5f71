/*
 * Connection settings for a session are tied to an interactive login step. The profile builds
 * connection info objects that keep a reference back to it. Before login, the info asks the
 * profile whether credentials are still needed, which may show a login dialog on the main form's
 * thread, and then copies the refreshed profile settings into itself while keeping its own
 * instance id. A failed login clears the profile's credentials flag when login is required, so the
 * next attempt prompts again. The profile also carries a Guid id that Assign copies between
 * profiles and that is stored in XML as an "Id" element.
 */
using System;
using System.Windows.Forms;

using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.UI;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.QuickFields.Runtime
{
    /// <summary>
    /// Connection info that hands credential checks and login-failure handling back to the profile
    /// that created it.
    /// </summary>
    public class SessionConnectionInfo : ConnectionInfo
    {
        /// <summary>
        /// The profile is referenced, not copied, so every info object created from it and every
        /// clone shares it and sees credentials entered through any of them.
        /// </summary>
        private SessionConnectionProfile sessionConnectionProfile;
        private IWin32Window parentWindow; 

        /// <summary>
        /// Settings are copied from info first, and only then is the profile bound.
        /// </summary>
        internal SessionConnectionInfo(SessionConnectionProfile profile, ConnectionInfo info)
        {
            this.Assign(info);
            this.sessionConnectionProfile = profile;
        }

        /// <summary>
        /// The window to parent the login dialog towards, if needed.
        /// </summary>
        public IWin32Window ParentWindow
        {
            get { return parentWindow; }
            set { parentWindow = value; }
        }

        protected override bool OnBeforeLogin()
        {
            if (QFManager.IsSilent)
            {
                // In silent mode the application name is "QF9 " followed by the session name, the
                // current time and the process id, separated by spaces.
                string appName = string.Format("QF9 {0} {1} {2}", QFManager.CurrentSession.Name, DateTime.Now, System.Diagnostics.Process.GetCurrentProcess().Id);
                this.AppName = appName;
            }

            // Read before the check, because a successful dialog sets LoginInformationAvailable to
            // true and reading it afterwards would hide that credentials were just entered.
            bool createdConnectionInformation = !sessionConnectionProfile.LoginInformationAvailable;
            bool loginDialogShown = true;

            // Without an explicit parent window, the application's main form owns the dialog.
            if (parentWindow == null)
            {
                // With dontThrow false, the shown CheckForRequiredLogin either returns true or
                // throws OperationCanceledException, for example on cancel or in silent mode.
                loginDialogShown = sessionConnectionProfile.CheckForRequiredLogin(true, BPManager.Instance.MainForm, false);
            }
            else
            {
                loginDialogShown = sessionConnectionProfile.CheckForRequiredLogin(true, parentWindow, false);
            }

            // Only when credentials were missing before the check are the profile's new settings,
            // including the entered user and password, copied in; the instance id is kept across
            // Assign so this object keeps its identity.
            if (loginDialogShown && createdConnectionInformation)
            {
                string instId = this.InstanceId;
                this.Assign(sessionConnectionProfile.ToConnectionInfo());
                this.SetInstanceId(instId);
            }

            return loginDialogShown;
        }

        protected override void NotifyLoginFailed(Exception loginException)
        {
            // Clearing the flag makes the next OnBeforeLogin show the dialog again; profiles that
            // do not require login are left untouched.
            if (sessionConnectionProfile.RequireLogin)
            {
                sessionConnectionProfile.LoginInformationAvailable = false;
            }
        }

        protected override ConnectionInfo CreateClone()
        {
            // The clone shares the same profile and copies this object's settings through the
            // constructor; the parent window is set separately because the constructor does not
            // take it.
            SessionConnectionInfo newInfo = new SessionConnectionInfo(sessionConnectionProfile, this);
            newInfo.parentWindow = this.parentWindow;
            return newInfo;
        }

        protected override bool ValidateServerSerial(string serial)
        {
            return true;
        }

    }

    /// <summary>
    /// Connection profile with its own Guid id, used to find it in a profile collection and to
    /// persist it.
    /// </summary>
    [Serializable]
    [Obnevio.ComponentModel.MemberwiseSerializable]
    public class SessionConnectionProfile : ConnectionProfile
    {
        /// <summary>
        /// Each new instance gets a fresh id unless Assign, the ProfileId setter or XML reading
        /// replaces it.
        /// </summary>
        private Guid sessionProfileId = Guid.NewGuid();

        public SessionConnectionProfile()
        {
        }

        public SessionConnectionProfile(ConnectionProfile baseProfile)
            : this(baseProfile, true, true)
        {
        }

        public SessionConnectionProfile(ConnectionProfile baseProfile, bool securePassword)
            : this(baseProfile, true, securePassword)
        {
        }

        /// <summary>
        /// A null baseProfile leaves default settings and a fresh id; securePassword is set after
        /// Assign, so the argument is what the field holds when the constructor returns.
        /// </summary>
        public SessionConnectionProfile(ConnectionProfile baseProfile, bool assignId, bool securePassword)
        {
            if (baseProfile != null)
            {
                this.Assign(baseProfile, assignId);
            }

            this.securePassword = securePassword;
        }

        public Guid ProfileId
        {
            get
            {
                return sessionProfileId;
            }
            set
            {
                sessionProfileId = value;
            }
        }

        /// <summary>
        /// Assigns data from another connection profile
        /// </summary>
        /// <returns>Returns true if successful</returns>
        public override bool Assign(ConnectionProfile connectionProfile)
        {
            return Assign(connectionProfile, true);
        }

        /// <summary>
        /// Assigns data from another connection profile
        /// </summary>
        /// <param name="connectionProfile">The object to assign from</param>
        /// <param name="assignId">Whether to assign the connection profile's ID to this instance</param>
        /// <returns>Returns true if successful</returns>
        public bool Assign(ConnectionProfile connectionProfile, bool assignId)
        {
            // Null input returns false and leaves this profile unchanged.
            if (connectionProfile == null)
            {
                return false;
            }

            base.Assign(connectionProfile);

            // The id is copied only from another SessionConnectionProfile and only when assignId
            // is true; a plain ConnectionProfile leaves this id as it was.
            SessionConnectionProfile profile = (connectionProfile as SessionConnectionProfile);
            if (profile != null && assignId)
            {
                sessionProfileId = profile.ProfileId;
            }

            return true;
        }

        /// <summary>
        /// Shows the login dialog if necessary and throws an exception if the user cancels login.
        /// </summary>
        /// <returns>returns true if the user authenticates or authentication isn't required</returns>
        public bool CheckForRequiredLogin()
        {
            return CheckForRequiredLogin(true, null, false);
        }

        /// <summary>
        /// Lets ShowLoginDialog re-run itself on the main form's thread through Control.Invoke.
        /// </summary>
        private delegate bool ShowLoginDialogCallback(IWin32Window parentWindow, bool dontThrow);
        /// <summary>
        /// Returns true when login is not required or credentials are already present; otherwise
        /// the result is whatever the dialog step returns or throws.
        /// </summary>
        public virtual bool CheckForRequiredLogin(bool showLoginDialog, IWin32Window parentWindow, bool dontThrow)
        {
            if (this.RequireLogin && !this.LoginInformationAvailable)
            {
                return ShowLoginDialog(parentWindow, dontThrow);
            }

            return !this.RequireLogin || this.LoginInformationAvailable;
        }

        private bool ShowLoginDialog(IWin32Window parentWindow, bool dontThrow)
        {
            // Without a main form or in silent mode no dialog can be shown, so this throws even
            // when dontThrow is true.
            if (BPManager.Instance.MainForm == null || BPManager.Application.IsSilent)
            {
                throw new OperationCanceledException();
            }

            if (BPManager.Instance.MainForm.InvokeRequired)
            {
                // From a background thread the call is marshalled to the UI thread and blocks
                // until the dialog closes; the boxed bool result is unboxed here.
                return (bool)BPManager.Instance.MainForm.Invoke(new ShowLoginDialogCallback(this.ShowLoginDialog), new object[] { parentWindow, dontThrow });
            }
            else
            {
                using (LoginDialog dialog = new LoginDialog())
                {
                    // The dialog is prefilled with the current user and repository; the password
                    // is not prefilled.
                    dialog.User = this.User;
                    dialog.Repository = this.Repository;

                    if (dialog.ShowDialog(parentWindow) == System.Windows.Forms.DialogResult.OK)
                    {
                        this.User = dialog.User;
                        this.Password = dialog.Password;
                        this.LoginInformationAvailable = true;

                        return true;
                    }
                    else
                    {
                        // Cancel returns false only when the caller asked not to throw.
                        if (dontThrow)
                        {
                            return false;
                        }
                        else
                        {
                            throw new OperationCanceledException();
                        }
                    }
                }
            }
        }

        protected override Obnevio.BatchProcessor.ComponentModel.ConnectionInfo CreateConnectionInformationObject()
        {
            // Wraps the base info so login events on it route back to this profile.
            ConnectionInfo info = base.CreateConnectionInformationObject();
            return new SessionConnectionInfo(this, info);
        }
        #region read/write custom elements
        protected override void OnReadCustomElements(System.Xml.XmlTextReader xmlReader)
        {
            base.OnReadCustomElements(xmlReader);
            // Read after the base elements, matching the order in OnWriteCustomElements; malformed
            // text makes the Guid constructor throw.
            this.sessionProfileId = new Guid(xmlReader.ReadElementString("Id"));
        }
        protected override void OnWriteCustomElements(System.Xml.XmlTextWriter writer)
        {
            base.OnWriteCustomElements(writer);
            writer.WriteElementString("Id", this.sessionProfileId.ToString());
        }
        #endregion
    }
}
