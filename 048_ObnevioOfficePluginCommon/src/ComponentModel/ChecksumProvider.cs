/*
 * Remembers the last checksum recorded for each document and reports whether a new checksum
 * differs from it. The first checksum stored for a document reports not dirty, and a null document
 * is never stored and also reports not dirty.
 */
using System;
using System.Collections.Generic;
using Obnevio.OfficePlugin.Base;

namespace Obnevio.OfficePlugin.Common.ComponentModel
{
    internal class ChecksumProvider
    {
        internal bool Update(DocIdentity docId, string checksum)
        { 
            if (docId == null)
                return false;
            if (!docMap.ContainsKey(docId))
            {
                docMap[docId] = checksum;
                return false;
            }

            bool dirty = !string.Equals(docMap[docId], checksum, StringComparison.InvariantCulture);
            docMap[docId] = checksum;
            return dirty;
        }

        private Dictionary<DocIdentity, string> docMap = new Dictionary<DocIdentity, string>();
    }
}
