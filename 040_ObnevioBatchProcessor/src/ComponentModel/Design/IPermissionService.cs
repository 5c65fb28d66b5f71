using System.Windows.Forms;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Specifies the behavior of the permission service to check for permissions
    /// and invoke a login dialog when needed.
    /// </summary>
    public interface IPermissionService
    {
        /// <summary>
        /// Tests whether the specified action on the specified item is permitted.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="action">The permission action name.</param>
        /// <param name="reserved">Reserved for future use.</param>
        bool IsPermitted(ISessionItem item, string action, object reserved);

        /// <summary>
        /// Invokes the login dialog for the specified action.  The user should be logged in before
        /// this method returns.
        /// </summary>
        /// <param name="parentWindow">The parent window.</param>
        /// <param name="options">Options for the login dialog.</param>
        /// <returns><see cref="PermissionLoginResult"/></returns>
        PermissionLoginResult RequestLogin(IWin32Window parentWindow, PermissionLoginOptions options);
    }
}
