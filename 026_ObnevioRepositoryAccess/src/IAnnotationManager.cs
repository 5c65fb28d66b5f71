using Obnevio.RepositoryAccess.Upload;
using System.Collections.Generic;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Annotation management interface for the Repository API
    /// </summary>
    public interface IAnnotationManager
    {
        /// <summary>
        /// Gets and AnnotationBase instance for the specified entry id, page number and item number
        /// </summary>
        /// <param name="entryId">The document entry Id</param>
        /// <param name="pageNumber">The page number</param>
        /// <param name="itemId">The item number</param>
        /// <param name="session">The session</param>
        /// <returns>an AnnotationBase instance with information about the annotation that matches the given criteria</returns>
        AnnotationBase GetInfo(int entryId, int pageNumber, int itemId, ISession session);

        /// <summary>
        /// Gets an AnnotationBase for the specified entry id, page id and item number
        /// </summary>
        /// <param name="entryId">The document entry id</param>
        /// <param name="pageId">The page id</param>
        /// <param name="itemId">The item number</param>
        /// <param name="session">The session</param>
        /// <returns>an AnnotationBase instance with information about the annotation that matches the given criteria</returns>
        AnnotationBase GetInfo(int entryId, long pageId, int itemId, ISession session);

        /// <summary>
        /// Gets a collection of annotations for the given entryId and page number
        /// </summary>
        /// <param name="entryId">The document entry id</param>
        /// <param name="pageNumber">The page number</param>
        /// <param name="session">The session</param>
        /// <returns>a collection of annotations in the current page of the given document</returns>
        ICollection<AnnotationBase> GetForPage(int entryId, int pageNumber, ISession session);

        /// <summary>
        /// Gets a collection of annotations for the given entry id and page id
        /// </summary>
        /// <param name="entryId">The document entry id</param>
        /// <param name="pageId">The page id</param>
        /// <param name="session">The session</param>
        /// <returns>a collection of annotations in the current page of the given document</returns>
        ICollection<AnnotationBase> GetForPage(int entryId, long pageId, ISession session);

        /// <summary>
        /// Gets a collection of annotations for the given {entry id, version, pageId, page number}
        /// </summary>
        /// <param name="entryId">The document entry id</param>
        /// <param name="version">The document version</param>
        /// <param name="pageId">The page id</param>
        /// <param name="pageNumber">The page number</param>
        /// <param name="session">The session</param>
        /// <returns>a collection of annotations in the current page of the given document</returns>
        ICollection<AnnotationBase> GetForPage(int entryId, int version, long pageId, int pageNumber, ISession session);

        /// <summary>
        /// Gets a collection of annotations for the given document
        /// </summary>
        /// <param name="entryId">The document entry id</param>
        /// <param name="session">The session</param>
        /// <returns>a collection of the annotations in the entire document</returns>
        ICollection<AnnotationBase> GetForDocument(int entryId, ISession session);

        /// <summary>
        /// Deletes the specified annotation
        /// </summary>
        /// <param name="entryId">The document entry id</param>
        /// <param name="pageNumber">The annotation page number</param>
        /// <param name="itemId">The annotation item id</param>
        /// <param name="session">The session</param>
        void Delete(int entryId, int pageNumber, int itemId, ISession session);

        /// <summary>
        /// Retrieves a list of annotation approval reasons defined in the repository.
        /// </summary>
        /// <param name="session">The session</param>
        /// <returns>A list of <see cref="AnnotationReason"/> objects.</returns>
        ICollection<AnnotationReason> GetAnnotationReasons(ISession session);

        /// <summary>
        /// Updates annotation approval reasons with given commands.
        /// </summary>
        /// <param name="commands">A list of <see cref="AnnotationReasonCommand"/> objects defining the commands to exectue.</param>
        /// <param name="results">A list of <see cref="AnnotationReasonCommandResult"/> objects that will contain updated annotation approval reasons.</param>
        /// <param name="session">The session to the Obnevio repository.</param>
        void UpdateAnnotationReasons(IList<AnnotationReasonCommand> commands,
            IList<AnnotationReasonCommandResult> results,
            ISession session);
    }
}
