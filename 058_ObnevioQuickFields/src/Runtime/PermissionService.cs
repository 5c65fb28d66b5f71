using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.QuickFields.UI;

namespace Obnevio.QuickFields.Runtime
{
    /// <summary>
    /// Manages permissions for quickfields.
    /// </summary> 
    public class PermissionService : IPermissionService
    {
        /// <summary>
        /// Determines whether the specified item is accessible by the holder.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="action">The desired action.</param>
        /// <param name="reserved"></param>
        /// <returns>
        ///   <see langword="true"/> if the user has permission to perform the desired action on the item;
        /// otherwise, <see langword="false"/>.
        /// </returns>
        public bool IsPermitted(ISessionItem item, string action, object reserved)
        {
            // A null item is always permitted.
            if (item == null) return true;

            switch (item.ItemType)
            {
                case SessionItemType.Process:
                    // Only the RunProcess action on processes needs an operator right; every other
                    // item type and action is permitted.
                    if (action == "RunProcess")
                    {
                        return QFManager.HasOperatorRight(QFSettings.OperatorRightsSetting.RunProcesses);
                    }
                    break;

                case SessionItemType.DocumentClass:
                case SessionItemType.Document:
                case SessionItemType.Page:
                case SessionItemType.Identification:
                case SessionItemType.Rule:
                case SessionItemType.Session:
                    break;
            }

            return true;
        }

        /// <summary>
        /// Requests authentication in order to get permissions for further access.
        /// </summary>
        /// <param name="parentWindow">The parent for the authentication window.</param>
        /// <param name="options">Options for the user login.</param>
        /// <returns></returns>
        public PermissionLoginResult RequestLogin(System.Windows.Forms.IWin32Window parentWindow, PermissionLoginOptions options)
        {
            QFLoginResult loginResult = null;
            var QFCEManager = QFManager.Instance.SessionProcessor;
            // Silent runs skip the dialog and use the command-line password in operator mode, and
            // are never treated as cancelled.
            if (QFCEManager.IsSilent)
            {
                var commandLine = ((QFApplicationBase)BPManager.Application).CommandLine;
                loginResult = new QFLoginResult(commandLine.SessionPassword?.Decrypt(), SessionDisplayMode.Operator, commandLine.PasswordIsEncrypted);
                loginResult.Canceled = false;
            }
            else
            {
                loginResult = new QFLoginResult();
                var loginOptions = options as QFLoginOptions;
                if (loginOptions == null)
                {
                    // With no QFLoginOptions given, the prompt defaults to administrator mode with
                    // a session password.
                    loginOptions = new QFLoginOptions();
                    loginOptions.DisplayMode = SessionDisplayMode.Administrator;
                    loginOptions.HasSessionPassword = true;
                }
                using (var login = new QFSessionLoginDialog(loginOptions.HasSessionPassword))
                {
#pragma warning disable CS0618 // Type or member is obsolete
                    login.UserMode = loginOptions.DisplayMode;
#pragma warning restore CS0618 // Type or member is obsolete
                    // Anything other than OK counts as cancelled, and password and mode are then
                    // left unset.
                    loginResult.Canceled = !(login.ShowDialog(parentWindow) == System.Windows.Forms.DialogResult.OK);
                    if (!loginResult.Canceled)
                    {
                        loginResult.Password = new SecureString(login.Password);
                        loginResult.DisplayMode = login.UserMode;
                    }
                }
            }
            return loginResult;
        }
    }
}
