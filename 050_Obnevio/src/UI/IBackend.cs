using Obnevio.Collections;

namespace Obnevio.UI
{
    /// <summary>
    /// Provides the items shown by a host.
    /// </summary>
    public interface IBackend
    {
        /// <summary>
        /// The items of the backend.
        /// </summary>
        NoisyList<IBackendItem> Items { get; }

        /// <summary>
        /// Determines whether the given item can be closed.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        bool ItemCanClose(IBackendItem item);
    }
}
