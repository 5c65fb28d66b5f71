namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// This interface constitutes the requirement to support bookmarking.
    /// </summary>
    /// <seealso cref="IBookmarker"/>
    public interface IBookmark
    {
        ///<summary>
        /// This gets or sets whether the item is bookmarked or not
        /// </summary>
        bool IsBookmarked { get; set;}
    }
    
    /// <summary>
    /// Document allows meta-data to be bookmarked and used to define the design
    /// of exports.
    /// </summary>
    public interface IBookmarker
    {
        /// <summary>
        /// Constitutes whether we have bookmarks
        /// </summary>
        bool HasBookmarks { get; }

        /// <summary>
        /// Adds an item to the bookmark collection
        /// </summary>
        bool AddBookmark(IRevisionItem item);

        /// <summary>
        /// Remove the item from the bookmark collection
        /// </summary>
        bool ClearBookmark(IRevisionItem item);
        
        /// <summary>
        /// Clears of bookmarked documents
        /// </summary>
        void ClearAllBookmarks();
        
        /// <summary>
        /// Goes to the next bookmark from the current item
        /// </summary>
        /// <param name="currentItem">Determine the next relative to this item</param>
        bool GotoNextBookmark(IRevisionItem currentItem);

        /// <summary>
        /// Goes to the previous bookmark from the current item
        /// </summary>
        /// <param name="currentItem">Determine the previous relative to this item</param>
        bool GotoPreviousBookmark(IRevisionItem currentItem);

        /// <summary>
        /// Determines whether the current item is bookmarked.
        /// </summary>
        /// <param name="currentItem">The item to check for bookmark presence</param>
        /// <returns>A value indicating whether or not the current item is bookmarked.</returns>
        bool IsItemBookmarked(IRevisionItem currentItem);

        /// <summary>
        /// Gets a collection of the items currently bookmarked
        /// </summary>
        IRevisionItem[] GetBookmarkedItems();
    }

}
