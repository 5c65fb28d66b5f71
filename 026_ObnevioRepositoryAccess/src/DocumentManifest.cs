/*
 * Keeps document manifests, each tagged with an entry id, a document version and the signature ids
 * it targets. A collection over a private list looks up the manifests that match a given entry,
 * version and sequence of signatures.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Obnevio.RepositoryAccess
{
    [Serializable]
    public class DocumentManifest
    {
        public int EntryId { get; set; }

        public int DocumentVersion { get; set; }

        /// <summary>
        /// GetMatching treats null as matching only a request with no signatures; an empty list
        /// matches only an empty, non-null request sequence.
        /// </summary>
        public IList<Int32> TargetSignatureIds { get; set; }

        public Byte[] Data { get; set; }

        public DocumentManifest() { }
    }

    [Serializable]
    public class DocumentManifestCollection : ICollection<DocumentManifest>, ICollection
    {
        private List<DocumentManifest> manifests = new List<DocumentManifest>();

        public int Count { get { return manifests.Count; } }

        public bool IsReadOnly { get { return false; } }

        public bool IsSynchronized { get { return ((ICollection)manifests).IsSynchronized; } }

        public object SyncRoot { get { return ((ICollection)manifests).SyncRoot; } }

        /// <summary>
        /// A null manifest is rejected, so GetMatching never has to handle null entries.
        /// </summary>
        public void Add(DocumentManifest item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            manifests.Add(item);
        }

        public void Clear()
        {
            manifests.Clear();
        }

        public bool Contains(DocumentManifest item)
        {
            return manifests.Contains(item);
        }

        /// <summary>
        /// Only arrays typed as DocumentManifest[] are accepted; any other array type throws
        /// InvalidCastException from the cast.
        /// </summary>
        public void CopyTo(Array array, int index)
        {
            manifests.CopyTo((DocumentManifest[])array, index);
        }

        public void CopyTo(DocumentManifest[] array, int arrayIndex)
        {
            manifests.CopyTo(array, arrayIndex);
        }

        public IEnumerator<DocumentManifest> GetEnumerator()
        {
            return (IEnumerator<DocumentManifest>)manifests.GetEnumerator();
        }

        public bool Remove(DocumentManifest item)
        {
            return manifests.Remove(item);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)manifests).GetEnumerator();
        }

        /// <summary>
        /// Lazily yields, in insertion order, the manifests with the given entry id and version
        /// whose target ids equal the Id values of targetSignatures in the same order. A null or
        /// empty targetSignatures matches manifests with null TargetSignatureIds. For example,
        /// signatures with ids 3 then 5 match [3,5] but not [5,3].
        /// </summary>
        public IEnumerable<DocumentManifest> GetMatching(Int32 entryId, Int32 version, IEnumerable<DocumentSignatureInfo> targetSignatures)
        {
            List<Int32> signatureIds = new List<Int32>();

            if (targetSignatures != null)
            {
                foreach (DocumentSignatureInfo info in targetSignatures)
                {
                    signatureIds.Add(info.Id);
                }
            }

            foreach (DocumentManifest manifest in manifests)
            {
                if (manifest.EntryId == entryId && manifest.DocumentVersion == version)
                {
                    // Either document was signed globally, or document signature ids won't matter and all manifests are found                    
                    if ((manifest.TargetSignatureIds == null && signatureIds.Count == 0) ||
                        (manifest.TargetSignatureIds != null && manifest.TargetSignatureIds.SequenceEqual(signatureIds)))
                    {
                        yield return manifest;
                    }
                }
            }
        }
    }
}
