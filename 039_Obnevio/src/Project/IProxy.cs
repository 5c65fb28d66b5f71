namespace Obnevio.Project
{
    /// <summary>
    /// Interface of adapter pattern.
    /// </summary>
    public interface IProxy
    {
        /// <summary>
        /// Returns the proxied object this proxy stands in front of.
        /// </summary>
        IProxied GetReal();
    }
}
