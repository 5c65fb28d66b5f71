namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// The event which originates the tree node tooltip request.
    /// </summary>
    public enum TreeNodeToolTipEvent
    {
        /// <summary>
        /// The explanation for why the user can't expand the node
        /// </summary>
        CancelledExpand,

        /// <summary>
        /// The explanation for why the user can't collapse the node.
        /// </summary>
        CancelledCollapse,

        /// <summary>
        /// The explanation for why the user can't drag the node.
        /// </summary>
        DragCancelled,

        /// <summary>
        /// Other name of <see cref="CancelledExpand"/>.
        /// </summary>
        Expand = CancelledExpand,

        /// <summary>
        /// Other name of <see cref="DragCancelled"/>: why items can't be dragged and dropped here.
        /// </summary>
        DragDrop = DragCancelled,
    }

    /// <summary>
    /// Supports providing context-sensitive custom tool tips for the 
    /// tree nodes in the session tree
    /// </summary>
    public interface ITreeNodeTooltipDesigner
    {
        /// <summary>
        /// Queried when a tool tip needs to be displayed on the session tree.
        /// </summary>
        /// <param name="why">The event which originated the query.  Designers
        /// can customize the tool tip text based on the reason for the query.</param>
        /// <param name="eventData">The data associated with the <paramref name="why"/>.</param>
        /// <returns>The tool tip text to use.</returns>
        string GetToolTipText(TreeNodeToolTipEvent why, object eventData = null);
    }
}
