namespace Obnevio.OfficePlugin
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Obnevio.OfficePlugin.Base;
    using Microsoft.Office.Core;
    using Microsoft.Office.Interop.PowerPoint;

    /// <summary>Operates as a collection of <see cref="PowerPointPresentationBase"/> objects.</summary>
    class PowerPointPresentationCollection : OfficeDocumentCollection
    {
        /// <summary>Presentations opened in current PowerPoint.</summary>
        private Dictionary<Presentation, DocIdentity> presentations = new Dictionary<Presentation, DocIdentity>();

        /// <summary>
        /// All access to the dictionary is guarded by officeObjsLock from the base class.
        /// </summary>
        internal PowerPointPresentationCollection() { }

        /// <summary>Get paths of temporary documents being handled, including opened by user and Obnevio document.</summary>
        protected override IEnumerable<string> GetValidDocsPath()
        {
            // Enumerates the dictionary lazily without holding the lock.
            return presentations.Select(key => key.Key.FullName);
        }

        /// <summary>Add a presentation for the collection.</summary>
        /// <param name="ppt">The presentation being added into the collection.</param>
        /// <param name="docId">Service provider and related fields.</param>
        public void AddPPTPresentation(Presentation ppt, DocIdentity docId)
        {
            if (ppt == null) { throw new ArgumentNullException("ppt"); }
            if (docId == null) { throw new ArgumentNullException("docId"); }

            lock (officeObjsLock)
            {
                // The indexer replaces any existing entry, so adding the same presentation twice
                // keeps the latest identity.
                this.presentations[ppt] = docId;
            }
        }

        /// <summary>Remove a presentation from the collection.</summary>
        /// <param name="ppt">The presentation being removed from the collection.</param>
        public void RemovePPTPresentation(Presentation ppt)
        {
            if (ppt == null) { throw new ArgumentNullException("ppt"); }

            lock (officeObjsLock)
            {
                this.presentations.Remove(ppt);
            }
        }

        /// <summary>Get the DocIdentity of a specified presentation from the collection.</summary>
        /// <param name="ppt">The specified Presentation.</param>
        /// <returns>The DocIdentity related to the specified presentation.</returns>
        public bool TryGetPPTPresentationId(Presentation ppt, out DocIdentity docId)
        {
            // Has a side effect: an unknown, non-null presentation is registered with an empty
            // DocIdentity. The method returns false only for null.
            docId = null;
            if (ppt == null) { return false; }
            lock (officeObjsLock)
            {
                if (!this.presentations.TryGetValue(ppt, out docId))
                {
                    docId = new DocIdentity();
                    presentations[ppt] = docId;
                }

                // Update document changed flag
                docId.DocumentUnsaved = ppt.Saved == MsoTriState.msoFalse;

                return true;
            }
        }

        /// <summary>Get the Presentation of a specified DocIdentity from the collection.</summary>
        /// <param name="docId">Service provider and related fields.</param>
        /// <returns>The Presentation related to the specified DocIdentity.</returns>
        public Presentation GetPPTPresentation(DocIdentity docId)
        {
            if (docId == null) { throw new ArgumentNullException("docId"); }
            lock (officeObjsLock)
            {
                // Linear search by DocIdentity.Equals. The first matching presentation is
                // returned, or null if none matches.
                foreach (var kvPair in presentations)
                {
                    if (kvPair.Value.Equals(docId)) { return kvPair.Key; }
                }
            }

            return null;
        }
    }
}
