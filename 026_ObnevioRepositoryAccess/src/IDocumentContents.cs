using Obnevio.RepositoryAccess.Common;
using Obnevio.RepositoryAccess.Upload;
using System.Collections.Generic;
using System.IO;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// The EWSDK document contents interface
    /// </summary>
    public interface IDocumentContents
    {
        /// <summary>
        /// Gets the alternate edoc specified.
        /// </summary>
        /// <param name="altEdocName">The name of the alt edoc.</param>
        /// <returns>AlternateEdoc</returns>
        AlternateEdoc GetAlternateEdoc(string altEdocName);

        /// <summary>
        /// Gets the alternate edocs.
        /// </summary>
        /// <returns>AlternateEdocReader</returns>
        AlternateEdocReader GetAlternateEdocs();

        /// <summary>
        /// Gets the annotations.
        /// </summary>
        /// <returns>the collection of annotations</returns>
        ICollection<AnnotationBase> GetAnnotations();

        /// <summary>
        /// Gets the local Entryname of the document.
        /// </summary>
        /// <returns>A string containing the local entry name.</returns>
        string GetLocalName();

        /// <summary>
        /// Gets the manifest.
        /// </summary>
        /// <returns>the manifest</returns>
        byte[] GetManifest();

        /// <summary>
        /// Gets the XML manifest.
        /// </summary>
        /// <param name="targetSigs">The target sigs.</param>
        /// <returns>the XML manifest</returns>
        byte[] GetManifest(IEnumerable<DocumentSignatureInfo> targetSigs);

        /// <summary>
        /// Gets a page info object for a page on the given document.
        /// </summary>
        /// <param name="pageNum">The page number.</param>
        /// <returns>The page info.</returns>
        IPageContents GetPageInfo(int pageNum);

        /// <summary>
        /// Gets an enumeration of page info objects.
        /// </summary>
        /// <returns>A PageInfoReader that allows iteration over the IPageInfo objects in this document.</returns>
        IEnumerable<IPageContents> GetPageInfos();

        /// <summary>
        /// Gets the page infos.
        /// </summary>
        /// <param name="pageRange">The page range.</param>
        /// <returns>the page info reader</returns>
        IEnumerable<IPageContents> GetPageInfos(PageRange pageRange);

        /// <summary>
        /// Gets a list of PageInfo using a given page set.
        /// </summary>
        /// <param name="pageSet">The page set.</param>
        /// <returns>the list of pages that match the page set selected.</returns>
        IEnumerable<IPageContents> GetPageInfos(PageSet pageSet);

        /// <summary>
        /// Gets the signatures.
        /// </summary>
        /// <returns>A collection of DocumentSignatureInfo objects representing the signatures on this document version.</returns>
        DocumentSignatureInfoCollection GetSignatures();

        /// <summary>
        /// Returns page and file counts for this content. IDocumentVersion's ImagePages, TextPages,
        /// LocationPages and ThumbnailPages are only filled in after this has been called.
        /// </summary>
        IDocumentStatistics GetStatistics();

        /// <summary>
        /// Gets the thumbnails.
        /// </summary>
        /// <param name="pages">The pages.</param>
        /// <returns>a thumbnail reader</returns>
        ThumbnailReader GetThumbnails(PageSet pages);

        /// <summary>
        /// Gets the thumbnails.
        /// </summary>
        /// <param name="pageRange">The page range.</param>
        /// <returns>a thumbnail reader</returns>
        ThumbnailReader GetThumbnails(PageRange pageRange);

        /// <summary>
        /// Gets the token substitution context.
        /// </summary>
        /// <returns>the token substitution context.</returns>
        ITokenSubstitutionContext GetTokenSubstitutionContext();

        /// <summary>
        /// Gets a stream of the actual electronic document.
        /// </summary>
        /// <param name="mimeType">The MIME type.</param>
        /// <returns>Stream</returns>
        Stream ReadEdoc(out string mimeType);

        /// <summary>
        /// Signs the specified signature.
        /// </summary>
        /// <param name="signature">The signature.</param>
        void Sign(DocumentSignatureInfo signature);

        /// <summary>
        /// Returns the head version of the document, which is needed before page operations when
        /// this object holds a historic version.
        /// </summary>
        IDocumentContents GetLatestVersion();
    }
}
