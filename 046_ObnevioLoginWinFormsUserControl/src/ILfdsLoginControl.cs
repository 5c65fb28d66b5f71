/*
 * Declares the contract for a login control bound to one server, repository and source
 * application: looking up an STS address, reading or clearing cached credentials, beginning
 * sign-in and sign-out, and raising events for each. Every async member takes that same triple,
 * then an optional port, secure-port flag and cancellation token, so a caller can reuse one set of
 * connection values for all of them.
 */
using Obnevio.WebtoolsAgent;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Obnevio.LoginWinFormsUserControl
{
    public interface ILfdsLoginControl
    {
        Uri LfdsStsEmbeddedLoginFormUri { get; }
        Uri LfdsStsUri { get; }
        LfdsLoginData LfdsLoginData { get; }

        Task<Uri> GetLfdsStsUriAsync(
            string lfsHostName,
            string repositoryName,
            string sourceApplication,
            int? lfsPort = null,
            bool? isSecurePort = null,
            CancellationToken cancellationToken = default);

        Task<CachedCredentials> GetCachedCredentialsAsync(
            string lfsHostName,
            string repositoryName,
            string sourceApplication,
            int? lfsPort = null,
            bool? isSecurePort = null,
            CancellationToken cancellationToken = default);

        Task ClearCachedCredentialsAsync(
            string lfsHostName,
            string repositoryName,
            string sourceApplication,
            int? lfsPort = null,
            bool? isSecurePort = null,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Unlike the sign-out call, sign-in hands a Uri back to the caller.
        /// </summary>
        Task<Uri> BeginSigninAsync(
            string lfsHostName,
            string repositoryName,
            string sourceApplication,
            int? lfsPort = null,
            bool? isSecurePort = null,
            CancellationToken cancellationToken = default);

        Task BeginSignoutAsync(
            string lfsHostName,
            string repositoryName,
            string sourceApplication,
            int? lfsPort = null,
            bool? isSecurePort = null,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Sign-in reports through its own handler type, while sign-out reuses the handler that
        /// carries plain EventArgs.
        /// </summary>
        event OnLfdsSigninEventHandler OnSignin;
        event OnSignoutEventHandler OnSignout;
    }
}
