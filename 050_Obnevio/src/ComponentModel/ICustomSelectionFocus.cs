namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Interface implemented by classes to be selected in a CollectionEditor. The CollectionEditor calls into ICustomSelectionFocus, if it
    /// is implemented, to set the focus.
    /// </summary>
    public interface ICustomSelectionFocus
    {
        /// <summary>
        /// Sets the selection focus, so that selected part of the node flashes in a CollectionEditor.
        /// </summary>
        /// <param name="fromBack">
        /// Describes from which end to attempt to obtain focus, if multiple
        /// possible parts may receive focus. True if from the back, false if from the starting part.
        /// </param>
        void SetSelectionFocus(bool fromBack);
    }
}
