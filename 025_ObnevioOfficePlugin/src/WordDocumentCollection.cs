/*
 * Keeps a map from open Word Document objects to their DocIdentity values and exposes it to the
 * OfficeDocumentCollection base class. Every change and lookup takes the base class's
 * officeObjsLock. TryGetWordDocumentId creates an identity on first request and refreshes its
 * unsaved flag, and GetWordDocument maps an identity back to its document. GetValidDocsPath gives
 * the base class the full path of each tracked document.
 */
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Resource;
using Microsoft.Office.Interop.Word;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obnevio.OfficePlugin
{
    internal sealed class WordDocumentCollection : OfficeDocumentCollection
    {
        /// <summary>
        /// Holds one identity per document object; adding the same document again replaces its
        /// identity.
        /// </summary>
        Dictionary<Document, DocIdentity> wordDocs = new Dictionary<Document, DocIdentity>();

        internal WordDocumentCollection() : base() { }

        /// <summary>
        /// Yields the FullName of each tracked document, evaluated lazily when the result is
        /// enumerated.
        /// </summary>
        protected override IEnumerable<string> GetValidDocsPath()
        {
            return wordDocs.Select(obj => obj.Key.FullName);
        }

        public void AddWordDocument(Document docObject, DocIdentity docId)
        {
            if (docObject == null)
            {
                throw new ArgumentNullException(nameof(docObject));
            }
            if (docId == null)
            {
                throw new ArgumentNullException(nameof(docId));
            }
            lock (officeObjsLock)
            {
                // Indexer assignment overwrites an existing entry instead of throwing on a
                // duplicate document.
                wordDocs[docObject] = docId;
            }
        }

        public void RemoveWordDocument(Document docObject)
        {
            if (docObject == null)
            {
                throw new ArgumentNullException(nameof(docObject));
            }

            lock (officeObjsLock)
            {
                // Removing a document that is not tracked leaves the map unchanged.
                wordDocs.Remove(docObject);
            }
        }

        /// <summary>
        /// Retrieves <see cref="DocIdentity">DocumentId</see> from internal collection.
        /// </summary>
        /// <param name="docObject">Microsoft Office document.</param>
        /// <param name="docId"><see cref="DocIdentity">DocumentId</see> object associated with the <see cref="Microsoft.Office.Interop.Word.Document">Word Document</see>. This parameter is passed uninitialized.</param>
        /// <returns>true if successfully retrieved <see cref="DocIdentity">DocumentId</see></returns>
        /// <remarks>If document isn't in the collection, it'll be added with a new <see cref="DocIdentity">DocumentId</see>.</remarks>
        public bool TryGetWordDocumentId(Document docObject, out DocIdentity docId)
        {
            docId = null;

            if (docObject == null)
            {
                return false;
            }

            lock (officeObjsLock)
            {
                // Any non-null document gets an identity, so the method returns false only for a
                // null document.
                if (!wordDocs.TryGetValue(docObject, out docId))
                {
                    docId = new DocIdentity();
                    wordDocs[docObject] = docId;
                }

                // Recomputed on every call from Word's Saved flag, so the identity shows the
                // document's state at this call.
                docId.DocumentUnsaved = !docObject.Saved;

                return true;
            }
        }

        public Document GetWordDocument(DocIdentity docId)
        {
            if (docId == null)
            {
                throw new ArgumentNullException(nameof(docId));
            }

            lock (officeObjsLock)
            {
                // Linear scan that uses DocIdentity.Equals and returns the first match; returns
                // null when nothing matches.
                foreach (KeyValuePair<Document, DocIdentity> kvp in wordDocs)
                {
                    if (kvp.Value.Equals(docId))
                    {
                        return kvp.Key;
                    }
                }
            }

            return null;
        }
    }
}
