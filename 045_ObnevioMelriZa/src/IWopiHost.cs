namespace Obnevio.MelriZa
{
    /// <summary>
    /// Implemented by the web application that hosts the WOPI handlers: it reads its own access
    /// tokens. Registered with <see cref="WopiHostHelper.RegisterAccessTokenHandler"/>.
    /// </summary>
    public interface IWopiHost
    {
        /// <summary>
        /// Resolves a token issued for a file that is not in a repository.
        /// </summary>
        bool TryGetOrphanFileInfo(string accessToken, out OrphanFileInfo orphanFileInfo);

        /// <summary>
        /// Resolves a token issued for a repository document into the repository server's own
        /// access token and the repository it belongs to.
        /// </summary>
        bool TryGetRepositoryInfo(string accessToken, out string repositoryAccessToken, out RepositoryInfo repositoryInfo);
    }
}
