namespace Obnevio.BatchProcessor;

/// <summary>
/// Provides document navigation for the processing run structure.
/// </summary>
public interface IRevisionNavigator
{
    /// <summary>
    /// Can we go to previous or next page? Doesn't wrap to document level.
    /// </summary>
    /// <param name="forward"></param>
    /// <returns></returns>
    bool CanNavigatePage( bool forward );

    /// <summary>
    /// Can we go to the first/last document based on the current selection?
    /// </summary>
    /// <param name="forward"></param>
    /// <param name="invalid"></param>
    /// <returns></returns>
    bool CanNavigateDocument( bool forward, bool invalid );

    /// <summary>
    /// Moves to the next page in the document, if available.
    /// </summary>
    /// <param name="forward">Direction to move.</param>
    void NavigatePage( bool forward );

    /// <summary>
    /// Selects the first/last representable document in the revision.
    /// </summary>
    /// <param name="forward">Direction to move.</param>
    /// <param name="invalid">Returns an invalid page rather than a valid one.</param>
    void NavigateDocument( bool forward, bool invalid );

    /// <summary>
    /// The document after the item in the batch, or null at the end.
    /// </summary>
    ComponentModel.IRevisionItem GetNextDocument( ComponentModel.IRevisionItem item );

    /// <summary>
    /// The document before the item in the batch, or null at the start.
    /// </summary>
    ComponentModel.IRevisionItem GetPreviousDocument( ComponentModel.IRevisionItem item );

    /// <summary>
    /// Selects the page.
    /// </summary>
    void GotoPage( ComponentModel.Page page );
}
