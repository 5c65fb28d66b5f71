using Obnevio.RepositoryAccess.Common;
using System.Collections;
using System.Collections.Generic;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Briefcase operation interface for internal import reset situation.
    /// </summary>
    internal interface IBriefcaseOperation
    {
        /// <summary>
        /// Create an entry in a repository.  The current folder will be used implicitly.
        /// This method only works for creating a folder.
        /// For creating image document or electronic document, use Import<i>[FileExtension]</i>File.
        /// </summary>
        /// <param name="name">Name of the entry to create in a repository.</param>
        /// <param name="type">The entry type.</param>
        /// <returns>The ID of the newly created entry in a repository.</returns>
        int CreateEntry(ref string name, byte type);

        /// <summary>
        /// Create a shortcut of an entry from source repository.
        /// </summary>
        /// <param name="targetId">The id of the entry in the source file.</param>
        /// <returns>The id of the newly created entry in a repository.</returns>
        int CreateShortcut(int targetId);

        /// <summary>
        /// This method is used to add the briefcase templates to the current repository.
        /// </summary>
        void AddTemplates();

        /// <summary>
        /// This method is used to create and instantiate a template within BriefcaseImporter[<c>FileName</c>].
        /// The caller should fill out all of the necessary information before calling this method.
        /// This method will place the template inside of the template list in this BriefcaseImporter.
        /// To actually modify the repository, <c>AddTemplates()</c> method should be called.
        /// This method should not be called when resuming an import.
        /// </summary>
        void InstantiateBriefcaseTemplate(BrTemplate template);

        /// <summary>
        /// Load structures for briefcase templates.
        /// </summary>
        void LoadTemplateStructures();

        /// <summary>
        /// Internal steps of the importer that write the archive content into the repository. Each
        /// Open call is paired with its matching Close call before the next part opens.
        /// </summary>
        void DeleteEntry(int entryId);

        /// <summary>
        /// Assigns template field values to an entry; the return value reports whether the
        /// assignment succeeded.
        /// </summary>
        bool AssignFields(int entryId, BrTemplate template, IList<object> fields, bool ignoreDoc);

        /// <summary>
        /// Page, text and annotation operations act on the document opened here until CloseDocument
        /// is called.
        /// </summary>
        void OpenDocument(int entryId);

        void CloseDocument();

        bool IsTextEmpty(int pageNum);

        void AddLocations(IList<LfRectangle> rects, int pageNum);

        int GetBriefcaseTemplateCount();

        void MoveEntry(int toMove, int destFolder, string newName);

        /// <summary>
        /// Opens the electronic file stream for a document. Data is then sent through
        /// WriteStreamData and the stream ends with CloseStream.
        /// </summary>
        void OpenElectFile(int id, string extension, string mineType, long size);

        void CloseStream();

        void WriteStreamData(byte[] streamData);

        void AddPage(int pageNum);

        void SetPageFlags(int pageNum, int pageFlags);

        /// <summary>
        /// Size is the byte count that is expected to follow through WriteStreamData.
        /// </summary>
        void OpenImageStream(int pageNum, int size);

        void OpenTextStream(int pageNum, int size);

        /// <summary>
        /// AddAnnotation calls made between this call and CloseAnnotationStream add annotations to
        /// the given page.
        /// </summary>
        void OpenAnnotationStream(int pageNum);

        void CloseAnnotationStream();

        /// <summary>
        /// Creates a new annotation on the current page, with data contained in a binary representation.
        /// </summary>
        /// <param name="header">a header definining the dimensions, type, creator, etc. of the annotation</param>
        /// <param name="annotData">Binary data containing the content of the annotation</param>
        void AddAnnotation(AnnotationHeader header, byte[] annotData);
    }
}
