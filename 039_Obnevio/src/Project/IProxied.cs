namespace Obnevio.Project
{
    /// <summary>
    /// Interface of adapter pattern.
    /// </summary>
    public interface IProxied
    {
        /// <summary>
        /// Returns the proxy that stands in front of this proxied object.
        /// </summary>
        IProxy GetProxy();
    }
}
