using Obnevio.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel.Design;

/// <summary>
/// Used to communicate to the UI thread where to store data the user would make in the
/// UI.
/// </summary>
public interface IItemDataStore
{
    /// <summary>
    /// Data store that should be used.
    /// </summary>
    IDataStore DataStore { get; }
}
