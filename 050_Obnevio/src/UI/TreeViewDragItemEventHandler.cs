namespace Obnevio.UI
{
    /// <summary>
    /// Encapsulate method that allows custom handling of a node being dropped onto the drop-target tree.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void TreeViewDragItemEventHandler( object sender, TreeViewDragItemEventArgs e );

    /// <summary>
    /// Encapsulate method that allows custom handling before a drag of a node is started.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void TreeViewDragItemStartEventHandler( object sender, TreeViewDragItemStartEventArgs e );
    
    /// <summary>
    /// Encapsulate method that allows custom handling of whether a node can be dropped to the drop-target tree.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void TreeViewDragAllowEventHandler( object sender, TreeViewDragAllowEventArgs e );

    /// <summary>
    /// Encapsulate method that allows custom handling once a drag-n-drop process completes.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void TreeViewDragCompleteEventHandler( object sender, TreeViewDragCompleteEventArgs e );
}
