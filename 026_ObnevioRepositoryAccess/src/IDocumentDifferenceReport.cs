namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Contains a summary of changes to a document's pages, fields, and annotations.
    /// </summary>
    public interface IDocumentDifferenceReport
    {
        /// <summary>
        /// Gets the session associated with this document version.
        /// </summary>
        ISession Session { get; }
        /// <summary>
        /// Gets the document object's entryId.
        /// </summary>
        int EntryId { get; }
        /// <summary>
        /// Gets the lower of the two revisions being compared.
        /// </summary>
        int Version1 { get; }

        /// <summary>
        /// Gets the higher of the two revisions being compared.
        /// </summary>
        int Version2 { get; }

        /// <summary>
        /// Gets the number of pages added when moving from the lower version number to the higher version number. 
        /// </summary>
        int PagesAdded { get; }

        /// <summary>
        /// Gets the number of pages deleted when moving from the lower version number to the higher version number. 
        /// </summary>
        int PagesDeleted { get; }

        /// <summary>
        /// Gets the number of pages containing image data in which a change occurred.
        /// </summary>
        int ImagePageChangedCount { get; }

        /// <summary>
        /// Gets the number of pages containing text data in which a change occurred.
        /// </summary>
        int TextPageChangedCount { get; }

        /// <summary>
        /// Gets a value indicating whether or not the electronic document has changed.
        /// </summary>
        bool EdocChanged { get; }

        /// <summary>
        /// Gets a value indicating whether or not the alternate electronic documents have changed.
        /// </summary>
        bool AlternateEdocsChanged { get; }

        /// <summary>
        /// Gets the number of fields that were added.
        /// </summary>
        int FieldAddedCount { get; }

        /// <summary>
        /// Gets the number of fields that were deleted.
        /// </summary>
        int FieldDeletedCount { get; }

        /// <summary>
        /// Gets the number of fields that were changed.
        /// </summary>
        int FieldChangedCount { get; }

        /// <summary>
        /// Gets a value indicating whether or not the template has changed.
        /// </summary>
        bool TemplateChanged { get; }

        /// <summary>
        /// Gets the number of annotations that were added.
        /// </summary>
        int AnnotationAddedCount { get; }

        /// <summary>
        /// Gets the number of annotations that were deleted.
        /// </summary>
        int AnnotationDeletedCount { get; }

        /// <summary>
        /// Gets the number of annotations that were changed.  Note: This currently includes annotation
        /// geography changes as well.
        /// </summary>
        int AnnotationChangedCount { get; }

        /// <summary>
        /// Gets the number of added geo tag zones between the two document versions.
        /// </summary>
        int GeoAddedCount { get; }

        /// <summary>
        /// Gets the number of geo tag zones that were deleted between the two document versions.
        /// </summary>
        int GeoDeletedCount { get; }

        /// <summary>
        /// Gets the number of geo tag zones that were changed between the two document versions.
        /// </summary>
        int GeoChangedCount { get; }

        /// <summary>
        /// Gets a specific page difference report for a given page number.
        /// </summary>
        /// <param name="pageNumber">The page number.</param>
        /// <returns>a page difference report for a specific page number</returns>
        PageDifferenceReport GetPageDifference(int pageNumber);
    }
}
