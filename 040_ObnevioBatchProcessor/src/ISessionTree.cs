using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.UI;

namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// Specifies the interface an object should follow to act as a session tree.
    /// </summary>
    public interface ISessionTree
    {

        /// <summary>
        /// Gets the selected item.  The session back-end should 
        /// capture this event and activate the object modify design toolbar.
        /// </summary>
        /// <remarks>
        /// The selected item may not necessarily be the one that this node represents.
        /// It may be the case that the user has selected the SourceDocument node, which is
        /// a proxy for a modifier in the session's revision list.
        /// </remarks>
        ISessionItem SelectedItem
        {
            // Setting this should change the current selection in the tree.
            get;
            set;
        }

        /// <summary>
        /// Finds the item with the specified key in the tree.
        /// </summary>
        /// <param name="itemKey">The key of the item.</param>
        ISessionItem FindItem(string itemKey);

        /// <summary>
        /// Sets the session to be viewed in the tree.
        /// </summary>
        /// <param name="session">The session.</param>
        void SetSession(ISession session);

        /// <summary>
        /// True while an item label is being edited in the tree.
        /// </summary>
        bool IsEditingItem { get; }

        /// <summary>
        /// True while an item is being dragged in the tree.
        /// </summary>
        bool IsDraggingItem { get; }
        
        /// <summary>
        /// Adds an item to the tree.
        /// </summary>
        /// <param name="parent">The item's immediate owner.</param>
        /// <param name="sessionItem">The item to add.</param>
        void AddItem(ISessionItem parent, ISessionItem sessionItem);

        /// <summary>
        /// Removes an item from the tree.
        /// </summary>
        /// <param name="sessionItem">The item to remove.</param>
        void RemoveItem(ISessionItem sessionItem);

        /// <summary>
        /// Inserts an item to the tree.
        /// </summary>
        /// <param name="parent">The item's immediate owner.</param>
        /// <param name="sessionItem">The item to add.</param>
        /// <param name="index">The item's index in the parent collection.</param>
        void InsertItem(ISessionItem parent, ISessionItem sessionItem, int index);

        /// <summary>
        /// Moves an item relative to <paramref name="newParent"/> 
        /// </summary>
        /// <param name="childItem">The item to move.</param>
        /// <param name="newParent">The new owner of the item.</param>
        /// <param name="index">The new index of the item.</param>
        void MoveItem(ISessionItem childItem, ISessionItem newParent, int index);

        /// <summary>
        /// Updates the item relating to any tooltips, information bars, etc for the item.
        /// </summary>
        /// <param name="sessionItem">The item to update.</param>
        void UpdateItem(ISessionItem sessionItem);

        /// <summary>
        /// Renames and updates the item.
        /// </summary>
        /// <param name="sessionItem">The item to rename.</param>
        void RenameItem(ISessionItem sessionItem);

        /// <summary>
        /// Changes an item in a tree - replace one category 
        /// of item with another.
        /// </summary>
		void ChangeItem(ISessionItem sessionItem, ISessionItem newItem);

        /// <summary>
        /// Prevents the session tree from updating.
        /// </summary>
        void SuspendUpdate();

        /// <summary>
        /// Resumes updates in the session tree.
        /// </summary>
        /// <remarks>
        /// When the update resumes, the session tree should recalculate any tooltips
        /// or error flags it may be displaying.
        /// </remarks>
        void ResumeUpdate();
    }

    /// <summary>
    /// Manages the source of the state flows within the application.  This manages the backing tree
    /// for the process diagram, and the current item being edited/viewed.
    /// </summary>
    public interface ISessionTreeManager :  ISessionTree
    {
        /// <summary>
        /// The process diagram.
        /// </summary>
        ISessionTree RevisionTree
        {
            // The tree that backs the process diagram.
            get;
        }   

        /// <summary>
        /// The workspace tree showing configurations.
        /// </summary>
        ISessionTree ConfigurationTree
        {
            // The tree that lists the configurations.
            get;
        }
    }
}
