using System;
using System.Security.Principal;
using Obnevio.UI;
namespace Obnevio.Project
{
    public static class Impersonation
    {
        public delegate void ImpersonateCallback(object state);

        #region Impersonate(string user, string password, object state, delegate callback)
        /// <summary>
        /// Impersonates a user and carries out the routine provided by the callback delegate.
        /// </summary>
        /// <param name="user">The user name of the user to impersonate.</param>
        /// <param name="password">The password of the user.</param>
        /// <param name="state">User-defined state that's influence the impersonation routine.</param>
        /// <param name="callback">The routine to call when the user has been impersonated.</param>
        public static void Impersonate(string user, string password, object state, ImpersonateCallback callback)
        {
            // Network is the default logon type, which produces a token suited to impersonation
            // checks but not to access to further remote resources.
            Impersonate(user, password, state, WindowsAdvApi.LogOnType.Network, callback);
        }
        #endregion
        #region Impersonate(string user, String password, object state, ImpersonateCallback callback)
        /// <summary>
        /// Impersonates a user and carries out the routine provided by the callback delegate.
        /// </summary>
        /// <param name="user">The user name of the user to impersonate.</param>
        /// <param name="password">The password of the user.</param>
        /// <param name="state">User-defined state that's influence the impersonation routine.</param>
        /// <param name="callback">The routine to call when the user has been impersonated.</param>
        public static void Impersonate(string user, SecureString password, object state, ImpersonateCallback callback)
        {
            Impersonate(user, password, state, WindowsAdvApi.LogOnType.Network, callback);
        }
        #endregion
        #region Impersonate(string user, string password, object state, WindowsAdvApi.LogOnType logOnType, ImpersonateCallback callback)
        /// <summary>
        /// Impersonates a user and carries out the routine provided by the callback delegate.
        /// </summary>
        /// <param name="user">The user name of the user to impersonate.</param>
        /// <param name="password">The password of the user.</param>
        /// <param name="state">User-defined state that's influence the impersonation routine.</param>
        /// <param name="callback">The routine to call when the user has been impersonated.</param>
        /// <param name="logOnType">The type of login to run under.</param>
        public static void Impersonate(string user, string password, object state, WindowsAdvApi.LogOnType logOnType, ImpersonateCallback callback)
        {
            Impersonate(user, new SecureString(password), state, logOnType, callback);
        }
        #endregion
        #region CheckLogin
        /// <summary>
        /// Only validates the credentials; it throws a Win32 exception if logon fails, and
        /// otherwise impersonates and immediately undoes it.
        /// </summary>
        public static void CheckLogin(string user, string password)
        {
            Impersonate(user, new SecureString(password), null, WindowsAdvApi.LogOnType.Network, null);
        }
        #endregion
        #region Impersonate(string user, String password, object state, WindowsAdvApi.LogOnType logOnType, ImpersonateCallback callback)
        /// <summary>
        /// Impersonates a user and carries out the routine provided by the callback delegate.
        /// </summary>
        /// <param name="user">The user name of the user to impersonate.</param>
        /// <param name="password">The password of the user.</param>
        /// <param name="state">User-defined state that's influence the impersonation routine.</param>
        /// <param name="callback">The routine to call when the user has been impersonated.</param>
        /// <param name="logOnType">The type of login to run under.</param>
        public static void Impersonate(string user, SecureString password, object state, WindowsAdvApi.LogOnType logOnType, ImpersonateCallback callback)
        {
            if (string.IsNullOrEmpty(user))
                throw ER.NewArgumentNullException("user");

            if (password == null)
                throw ER.NewArgumentNullException("password");

            WindowsImpersonationContext impersonatingContext = null;
            IntPtr token = IntPtr.Zero;

            try
            {
                string domain = System.Environment.UserDomainName;

                if(user.Contains("\\"))
                    ParseUserAndDomain(user, out user, out domain);

                // The password is decrypted to a managed string here, so plaintext stays in memory
                // while the call runs.
                bool success = WindowsAdvApi.LogonUser(user,
                    domain,
                    password.Decrypt(),
                    logOnType,
                    WindowsAdvApi.LogOnProvider.Default,
                    out token);

                if (!success)
                    throw ER.NewWin32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error());

                // Everything until Undo, including the callback, runs on this thread under the
                // other user's identity.
                impersonatingContext = WindowsIdentity.Impersonate(token);

                if (callback != null)
                    callback(state);
            }
            catch
            {
                // Rethrowing keeps the original stack trace, and finally still reverts the
                // identity.
                throw;
            }
            finally
            {
                // Undo must come before the token is closed, and both run even when the callback
                // throws.
                if (impersonatingContext != null)
                    impersonatingContext.Undo();

                if (token != IntPtr.Zero)
                    WindowsKernelApi.CloseHandle(token);
            }
        }
        #endregion
        #region Parse en
        private static void ParseUserAndDomain(string user, out string retUser, out string domain)
        {
            char[] DELIM_BACKSLASH = { '\\' };
            string[] components = user.Split(DELIM_BACKSLASH);
            // Only the first two parts are used. "a\b\c" gives domain "a" and user "b", and "c" is
            // dropped.
            retUser = components[1];
            domain = components[0];
        }
        #endregion
    }
}
