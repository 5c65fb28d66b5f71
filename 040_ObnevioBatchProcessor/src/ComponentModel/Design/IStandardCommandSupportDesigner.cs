namespace Obnevio.BatchProcessor.ComponentModel.Design;

/// <summary>
/// Action for the session menu to call to test what standard editing commands
/// the SessionItem supports. By implementing this interface the item is saying
/// it supports menu related actions.
/// </summary>
public interface IStandardCommandSupportDesigner
{
    /// <summary>
    /// Is paste supported?
    /// </summary>
    bool SupportsPaste { get; }

    /// <summary>
    /// Is copy supported?
    /// </summary>
    bool SupportsCopy { get; }

    /// <summary>
    /// Is cut supported?
    /// </summary>
    bool SupportsCut { get; }

    /// <summary>
    /// Is rename supported?
    /// </summary>
    bool SupportsRename { get; }

    /// <summary>
    /// Is delete supported?
    /// </summary>
    bool SupportsDelete { get; }
}
