namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Placed on a ICustomType object that handles its own undo. When an object is
    /// placed in the PropertyGrid, an undo is performed, and this object does not
    /// handle undo, the PropertyGrid store the value of the object before the change
    /// and restores it on the undo. However, this does not work for that handles
    /// its own undo.
    /// </summary>
    public interface ICustomUndo
    {
        /// <summary>
        /// Callback to check if the given property handles its own undo.
        /// </summary>
        /// <param name="property">The property to check.</param>
        /// <returns>
        ///     <b>True</b> if the property handles its own undo, <b>False</b> otherwise.
        /// </returns>
        bool HandlesUndo(string property);

        /// <summary>
        /// Callback to undo the given property.
        /// </summary>
        /// <param name="property">The property to undo.</param>
        /// <param name="data">The data to use for the undo.</param>
        void DoUndo(string property, object data);
    }
}
