using System;

using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Collections;

namespace Obnevio.BatchProcessor.Runtime
{
    /// <summary>
    /// A class that defines the result of an attempt to store a document.
    /// </summary>
    [Serializable]
    public sealed class StoreDocumentResult : DocumentStoreResult<DocumentProperties>
    {
        /// <summary>
        /// A default result object used for caching the default DocumentStoreResult.
        /// </summary>
        private static StoreDocumentResult defaultResult = new StoreDocumentResult(false);

        #region Constructors
        /// <summary>
        /// Constructs a new instance of the <see cref="StoreDocumentResult"/> class.
        /// </summary>
        public StoreDocumentResult()
        {
        }

        /// <summary>
        /// Constructs a new instance of the <see cref="StoreDocumentResult"/> class
        /// starting with the value provided by <paramref name="succeeded"/> as
        /// the value of <see cref="DocumentStoreResult.Success"/>.
        /// </summary>
        /// <param name="succeeded">Whether the store operation succeeded.</param>
        public StoreDocumentResult(bool succeeded)
        {
            this.Success = succeeded;
        }

        /// <summary>
        /// Copies one result into this type; the property bag is copied into a new instance while
        /// the other members are assigned as is.
        /// </summary>
        public StoreDocumentResult(DocumentStoreResult<DocumentProperties> result)
        {
            this.Success = result.Success;
            this.AddErrors(result.Errors);
            this.AddFields(result.InvalidFields);
            this.Item = result.Item;
            this.Data = new PropertyBag(result.Data);
            this.Server = result.Server;
            this.UserName = result.UserName;
            this.UserSID = result.UserSID;
            this.CreatedNew = result.CreatedNew;
            this.ParentFolder = result.ParentFolder;
            this.AdditionalItemType = result.AdditionalItemType;
            this.AdditionalItem = result.AdditionalItem;
        }
        #endregion

        /// <summary>
        /// Gets a result class that indicates failure of the store operation.
        /// </summary>
        /// <remarks>
        /// This result is cached and will always return the same instance.
        /// </remarks>
        public static StoreDocumentResult DefaultResult
        {
            get { return defaultResult; }
        }
    }
}
