namespace Obnevio.OfficePlugin.Common.ComponentModel
{
    using Base;
    using DocModel;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The state supplier to manage state objects.
    /// </summary>
    internal sealed class DocumentStateProvider : IDisposable
    {
        private Dictionary<DocIdentity, OPArtifact> docMap = new Dictionary<DocIdentity, OPArtifact>();

        /// <summary>
        /// Gets the document object for the input id.
        /// </summary>
        /// <param name="docId"> The document identity</param>
        internal OPArtifact this[DocIdentity docId]
        {
            // Reading an unknown id creates and stores an offline artifact, so a read also adds an
            // entry.
            get
            {
                lock (this.docMap)
                {
                    if (this.docMap.TryGetValue(docId, out OPArtifact doc))
                    {
                        return doc;
                    }

                    doc = OPArtifact.CreateOfflineArtifact();
                    this.docMap.Add(docId, doc);
                    return doc;
                }
            }

            set
            {
                lock (this.docMap)
                {
                    this.docMap[docId] = value;
                }
            }
        }

        /// <summary>
        /// Create document identity.
        /// </summary>
        /// <param name="artifact">The artifact instance.</param>
        /// <param name="fullPath">The full path of the file.</param>
        /// <returns> The document identity</returns>
        internal DocIdentity CreateDocIdentity(OPArtifact artifact, string fullPath)
        {
            if (artifact == null)
            {
                throw new ArgumentNullException(nameof(artifact));
            }

            var docId = new DocIdentity();
            lock (this.docMap)
            {
                // Each call makes a new identity, so adding it cannot hit a duplicate key.
                this.docMap.Add(docId, artifact);
            }

            return docId;
        }

        /// <summary>
        /// Check if has the document state.
        /// </summary>
        /// <param name="docId">The document identity.</param>
        /// <returns>is exist.</returns>
        internal bool Contains(DocIdentity docId)
        {
            return this.docMap.ContainsKey(docId);
        }

        /// <summary>
        /// Remove the document state.
        /// </summary>
        /// <param name="docId">The document identity.</param>
        internal void Remove(DocIdentity docId)
        {
            // Removing by id alone keeps the artifact's changes.
            this.Remove(docId, true);
        }

        /// <summary>
        /// Remove the document state.
        /// </summary>
        /// <param name="docId">The document identity.</param>
        internal void RemoveOnly(DocIdentity docId)
        {
            lock (this.docMap)
            {
                if (docId != null && this.docMap.ContainsKey(docId))
                {
                    this.docMap.Remove(docId);
                }
            }
        }

        /// <summary>
        /// Remove the document state.
        /// </summary>
        /// <param name="docId">The document identity.</param>
        /// <param name="keepChanges">If keep change artifact.</param>
        internal void Remove(DocIdentity docId, bool keepChanges)
        {
            lock (this.docMap)
            {
                if (docId != null && this.docMap.ContainsKey(docId))
                {
                    var artifact = this.docMap[docId];
                    if (artifact != null)
                    {
                        artifact.Dispose(true, keepChanges);
                    }

                    this.docMap.Remove(docId);
                }
            }
        }

        /// <inheritDoc />
        public void Dispose()
        {
            // Artifacts are disposed without keeping changes. The map is not cleared afterwards.
            foreach (KeyValuePair<DocIdentity, OPArtifact> pair in this.docMap)
            {
                if (pair.Value != null)
                {
                    pair.Value.Dispose(true, false);
                }
            }

            GC.SuppressFinalize(this);
        }
    }
}
