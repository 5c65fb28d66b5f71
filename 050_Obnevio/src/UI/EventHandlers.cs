namespace Obnevio.UI
{
    /// <summary>
    /// Handles an event raised after an item collapsed.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void CollapsedEventHandler( object sender, CollapsedEventArgs e );

    /// <summary>
    /// Handles an event raised before an item collapses.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void CollapsingEventHandler( object sender, CollapsingEventArgs e );

    /// <summary>
    /// Handles an event raised after an item expanded.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void ExpandedEventHandler( object sender, ExpandedEventArgs e );

    /// <summary>
    /// Handles an event raised before an item expands.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void ExpandingEventHandler( object sender, ExpandingEventArgs e );

    /// <summary>
    /// Handles a change of an item's description.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void DescriptionChangedEventHandler( object sender, DescriptionChangedEventArgs e );

    /// <summary>
    /// Handles a change of an item's title.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void TitleChangedEventHandler( object sender, TitleChangedEventArgs e );

    /// <summary>
    /// Handles a change of the selected document.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void SelectedDocumentChangedEventHandler( object sender, SelectedDocumentChangedEventArgs e );
}
