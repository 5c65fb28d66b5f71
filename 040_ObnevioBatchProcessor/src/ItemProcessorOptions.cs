using System;
using System.Windows.Forms;

namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// Our options class that dictates the actions our item processors should take.
    /// </summary>
    public class ItemProcessorOptions
    {
        /// <summary>
        /// Index value that adds the item at the end.
        /// </summary>
        public const int AddAtEnd = -1;
        /// <summary>
        /// Same value as AddAtEnd; the two cannot be told apart by value.
        /// </summary>
        public const int DontCare = -1;
        /// <summary>
        /// Set apart from -1 so an unknown index does not collide with AddAtEnd or DontCare.
        /// </summary>
        public const int UnknownIndex = int.MinValue;

        private Control suggestedFocus = null;

        /// <summary>
        /// Control that is suggested by the issuer of the options to have the focus after the operation.
        /// </summary>
        public Control SuggestedFocus
        {
            get { return suggestedFocus; }
            set { suggestedFocus = value; }
        }
    }

    /// <summary>
    /// Delete options.
    /// </summary>
    public class DeleteItemOptions : ItemProcessorOptions
    {
        private static DeleteItemOptions defaultOptions;
        private bool mustAllow = false;
        private ISessionItem suggestedSelection;
        private DeleteReason reason;

        /// <summary>
        /// Specifies reason of why the item is being deleted.
        /// </summary>
        /// <remarks>There may be processors that perform valid operation just for particular reason of deleting item. So this property could be ignored by those processors.</remarks>
        public enum DeleteReason
        {
            /// <summary>
            /// We should just be able to delete
            /// the item in the current importer hierarchy.
            /// </summary>
            Deleting,
            /// <summary>
            /// We may have removed this item from the importer
            /// heirarchy, but will still be holding onto the item to attempt
            /// to store it.
            /// </summary>
            Storing
        }
        /// <summary>
        /// The shared default keeps MustAllow false and no selection; Create returns this same
        /// object for that combination.
        /// </summary>
        static DeleteItemOptions()
        {
            defaultOptions = new DeleteItemOptions();
            defaultOptions.mustAllow = false;
            defaultOptions.suggestedSelection = null;
        }

        /// <summary>
        /// Default Option object. It can also be created using static method Create().
        /// </summary>
        /// <seealso cref="Create(bool,ISessionItem)"/>
        public static DeleteItemOptions Default
        {
            get { return defaultOptions; }
        }
        /// <summary>
        /// Gets whether this options allows deleteion to happen even when the item has delete restriction. The restriction is stored
        /// in AutomationRevision.Properties dictionary with "AllowDeletion" key. The default is false.
        /// </summary>
        public bool MustAllow
        {
            get { return mustAllow; }
        }

        /// <summary>
        /// Gets the reason why the item is being deleted.
        /// </summary>
        public DeleteReason Reason
        {
            // The setter also works on the shared default, where the change would reach every
            // caller using Default.
            get { return reason; }
            set { reason = value; }
        }
        /// <summary>
        /// Gets whether this object is a default object. Every default DeleteItemOptions object is shared, so this should not be modified.
        /// </summary>
        public bool IsDefaultOptions
        {
            // Compared by reference, so a new object with the same values is not the default.
            get { return (object)this == (object)defaultOptions; }
        }

        /// <summary>
        /// Gets the item that our delete issuer would like to be selected.
        /// </summary>
        public ISessionItem SuggestedSelection
        {
            get { return suggestedSelection; }
        }

        /// <summary>
        /// Gets a new options object.
        /// </summary>
        /// <param name="suggestedSelection">The suggested item to be selected. Use null if there is none.</param>
        public static DeleteItemOptions Create(ISessionItem suggestedSelection)
        {
            return Create(false, suggestedSelection);
        }
        /// <summary>
        /// Gets a new options object.
        /// </summary>
        /// <param name="mustAllow">Gets whether this options allows deleteion to happen even when the item has delete restriction. The restriction is stored
        /// in AutomationRevision.Properties dictionary with "AllowDeletion" key.</param>
        public static DeleteItemOptions Create(bool mustAllow)
        {
            return Create(mustAllow, null);
        }
        /// <summary>
        /// Gets a new options object.
        /// </summary>
        /// <param name="mustAllow">Gets whether this options allows deleteion to happen even when the item has delete restriction. The restriction is stored
        /// in AutomationRevision.Properties dictionary with "AllowDeletion" key.</param>
        /// <param name="suggestedSelection">The suggested item to be selected. Use null if there is none.</param>

        public static DeleteItemOptions Create(bool mustAllow, ISessionItem suggestedSelection)
        {
            // Without a suggested selection or a forced delete, no new object is made and the
            // shared instance is returned.
            if (!mustAllow && suggestedSelection == null)
                return DeleteItemOptions.Default;

            DeleteItemOptions newOptions = new DeleteItemOptions();
            newOptions.mustAllow = mustAllow;
            newOptions.suggestedSelection = suggestedSelection;
            return newOptions;
        }
    }
    /// <summary>
    /// Select options.
    /// </summary>
    public class SelectItemOptions : ItemProcessorOptions
    {
        private static SelectItemOptions defaultOptions = new SelectItemOptions();
        /// <summary>
        /// Gets the default options and properties.
        /// </summary>
        public static SelectItemOptions Default
        {
            get { return defaultOptions; }
        }
    }
    /// <summary>
    /// Move options.
    /// </summary>
    public class MoveItemOptions : ItemProcessorOptions
    {
        private static MoveItemOptions defaultOptions = new MoveItemOptions();
        private bool deleteIfEmpty;
        private bool oldParentIsEmpty;
        /// <summary>
        /// DontCare (-1) until set; Default keeps this value.
        /// </summary>
        private int suggestedIndex = DontCare;
        private bool moveForProcessing;

        #region Properties
        /// <summary>
        /// Gets the default options and properties.
        /// </summary>
        public static MoveItemOptions Default
        {
            get { return defaultOptions; }
        }

        /// <summary>
        /// The index to move the item to.
        /// </summary>
        public int SuggestedIndex
        {
            get { return suggestedIndex; }
            set { suggestedIndex = value; }
        }

        /// <summary>
        /// Determines whether we should delete the selected item's parent to handle operations related to when a importer is moved.
        /// </summary>
        public bool DeleteIfEmpty
        {
            get { return deleteIfEmpty; }
            set { deleteIfEmpty = value; }
        }

        /// <summary>
        /// Determines whether the item's parent is empty before the moved.
        /// </summary>
        public bool OldParentIsEmpty
        {
            get { return oldParentIsEmpty; }
            set { oldParentIsEmpty = value; }
        }

        /// <summary>
        /// Determines whether the moved item is for processing.
        /// </summary>
        public bool MoveForProcessing
        {
            get { return moveForProcessing; }
            set { moveForProcessing = value; }
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// Gets a new options object with the specified suggested index.
        /// </summary>
        /// <param name="suggestedIndex">The index to suggest item to have.</param>
        /// <returns>new instance options with specific suggested index.</returns>
        public static MoveItemOptions Create(int suggestedIndex)
        {
            // Always a new object, so the shared Default is never changed.
            MoveItemOptions newInstance = new MoveItemOptions();
            newInstance.SuggestedIndex = suggestedIndex;
            return newInstance;
        }
        #endregion Static Methods

    }
    /// <summary>
    /// Change options.
    /// </summary>
    public class ChangeItemOptions : ItemProcessorOptions
    {
        private static ChangeItemOptions defaultOptions = new ChangeItemOptions();

        /// <summary>
        /// Gets the default options and properties.
        /// </summary>
        public static ChangeItemOptions Default
        {
            get { return defaultOptions; }
        }
    }
    /// <summary>
    /// Update options.
    /// </summary>
    public class UpdateItemOptions : ItemProcessorOptions
    {
        private static UpdateItemOptions defaultOptions = new UpdateItemOptions();
        private string changedPropertyName = String.Empty;

        /// <summary>
        /// Gets the default options and properties.
        /// </summary>
        public static UpdateItemOptions Default
        {
            get { return defaultOptions; }
        }

        /// <summary>
        /// The name of property that has been changed to refresh item's display.
        /// </summary>
        /// <remarks>This can be used to determine whether the update is to refresh the item's appearance. BatchProcessor control sees this value to determine whether the control needs to update 'Modified' status of the document being edited.</remarks>
        public string ChangedProperty
        {
            get { return changedPropertyName; }
            set { changedPropertyName = value; }
        }

        /// <summary>
        /// Gets a new options object with the specified changed property.
        /// </summary>
        /// <param name="changedProperty">property that has been changed to refresh item's display.</param>
        public static UpdateItemOptions Create(string changedProperty)
        {
            return new UpdateItemOptions() { ChangedProperty = changedProperty };
        }
    }
}
