namespace Obnevio.WebtoolsAgent
{
    /// <summary>
    /// One sign-in kept by the Webtools Agent's login cache for an STS address: the session token
    /// (base64 of GZip-compressed text, see WebtoolsAgentUtils.CreateSamlFromSessionToken) and the
    /// account it was cached for.
    /// </summary>
    public class CachedCredentials
    {
        public string SessionToken { get; set; }
        public CachedAccountProperties AccountProperties { get; set; }
    }

    public class CachedAccountProperties
    {
        public string RepositoryName { get; set; }
        public string SourceApplication { get; set; }
    }
}
