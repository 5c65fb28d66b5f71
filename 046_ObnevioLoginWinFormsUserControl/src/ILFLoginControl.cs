/*
 * Declares a login control contract: sign-in with optional repository, customer, user and host
 * values, sign-out to a default or given endpoint, login data, and login and sign-out events.
 */
using System;
using System.Threading.Tasks;

namespace Obnevio.LoginWinFormsUserControl
{
    public interface ILFLoginControl
    {
        Task BeginSigninAsync(
            string repositoryID = null,
            string customerID = null,
            string username = null,
            string acsHost = null);

        Task BeginSignoutAsync();

        Task BeginSignoutAsync(Uri signOutEndpoint);

        Uri AcsEmbeddedLoginFormUri { get; }

        AcsLoginData AcsLoginData { get; }

        event OnLoginEventHandler OnLogin;

        event OnSignoutEventHandler OnSignout;
    }
}
