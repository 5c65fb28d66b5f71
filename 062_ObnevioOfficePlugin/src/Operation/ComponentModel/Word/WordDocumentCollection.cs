/*
 * Keeps a lock-guarded map from open Word documents to their DocIdentity records, sharing the
 * inherited officeObjsLock with the base collection. Callers register, remove or look up
 * documents; an identity lookup creates a record on demand. The base class receives the documents'
 * full paths through GetValidDocsPath.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Word;
using Obnevio.OfficePlugin.Common;
using Obnevio.OfficePlugin.Base;

namespace Obnevio.OfficePlugin.Operation.ComponentModel.Word
{
    internal sealed class WordDocumentCollection: OfficeDocumentCollection
    {
        private Dictionary<Document, DocIdentity> wordDocs = new Dictionary<Document, DocIdentity>();

        internal WordDocumentCollection() { }

        protected override IEnumerable<string> GetValidDocsPath()
        {
            // Select is deferred, so each FullName is read when the result is enumerated, not when
            // this method returns.
            var docsPath = wordDocs.Select(obj => obj.Key.FullName); ;
            return docsPath;
        }

        public void AddWordDocument(Document docObject, DocIdentity docId)
        {
            if (docObject == null)
                throw new ArgumentNullException("docObject");

            if (docId == null)
                throw new ArgumentNullException("docId");

            lock (officeObjsLock)
            {
                // The indexer overwrites, so adding a document already present replaces its
                // identity instead of throwing.
                wordDocs[docObject] = docId;
            }
        }

        public void RemoveWordDocument(Document docObject)
        {
            if (docObject == null)
                throw new ArgumentNullException("docObject");

            lock (officeObjsLock)
            {
                wordDocs.Remove(docObject);
            }
        }

        public bool TryGetWordDocumentId(Document docObject, out DocIdentity docId)
        {
            docId = null;
            if (docObject == null)
            {
                return false;
            }

            lock (officeObjsLock)
            {               
                // An unknown document gets a fresh identity, so any non-null document yields true.
                if (!wordDocs.TryGetValue(docObject, out docId))
                {
                    docId = new DocIdentity();
                    wordDocs[docObject] = docId;
                }

                // Refreshed on every lookup, so the flag tracks the document's current Saved
                // state.
                docId.DocumentUnsaved = !docObject.Saved;
                return true;
            }
        }

        public Document GetWordDocument(DocIdentity docId)
        {
            if (docId == null)
                throw new ArgumentNullException("docId");
            
            lock (officeObjsLock)
            {
                // Linear scan using Equals; the first matching document wins, and null means no
                // match.
                foreach (KeyValuePair<Document, DocIdentity> kvPair in wordDocs)
                {
                    if(kvPair.Value.Equals(docId))
                        return kvPair.Key;
                }
            }
            return null;
        }
    }
}
