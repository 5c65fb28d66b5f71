using System;
using Obnevio.DocumentServices.ZipLib.Tar;
using System.Collections.Generic;
using System.Collections;

namespace Obnevio.DocumentServices {
    /// <summary>
    /// Represents an enumerator that returns volume files in a system zip. 
    /// </summary>
    /// <remarks>
    /// A VolumeFileEnumerator returns for each volume file one or more 
    /// ITarEntries.  On the first invokation, the first ITarEntry of the 
    /// first volume file gets returned.  If the user invokes MoveNext(), the 
    /// second ITarEntry of the first volume file gets returned if possible;
    /// otherwise, the second VolumnFile gets processed, and its first 
    /// ITarEntry gets returned.  This class assumes that the DataFile with 
    /// which it communicates exists in memory until all ITarEntries are 
    /// moved to a TarOutputStream.
    /// </remarks>
    internal class VolumeFileEnumerator : IEnumerator<ITarEntry> {
        /// <summary>
        /// The TableManager that queries the Volume File.
        /// </summary>
        TableManager manager;

        /// <summary>
        /// The files in a Volume
        /// </summary>
        List<IVolumeFile> allfiles = new List<IVolumeFile>();

        /// <summary>
        /// The index of the current file being processed
        /// </summary>
        int fileIndex = -1;

        /// <summary>
        /// The tar entries pending
        /// </summary>
        List<FileTarEntry> pendingTarEntries = new List<FileTarEntry>();

        /// <summary>
        /// Initializes a new instance of the <see cref="VolumeFileEnumerator"/> class.
        /// </summary>
        /// <param name="manager">The manager.</param>
        public VolumeFileEnumerator(TableManager manager) {
            this.manager = manager;

            // The ordering here fixes the tar order: electronic files first, then pages, then the
            // named table documents.
            allfiles.AddRange(this.manager.QueryEFiles());
            allfiles.AddRange(this.manager.QueryPages());
            
            Table[] tables = this.manager.QueryTables();
            for (int i = 0; i < tables.Length; i++) {
                // A table without a name yields no XML entry; one with a name is added as an
                // in-memory XML file item.
                if (!string.IsNullOrEmpty(tables[i].GetName())) {
                    XmlFileItem item = new XmlFileItem();
                    item.FileName = tables[i].GetName();
                    item.Source = tables[i].GetDocument();
                    allfiles.Add(item);
                }
            }
        }

        /// <summary>
        /// Gets the current.
        /// </summary>
        public object Current {
            get {
                // The head of the pending list is the current entry, so MoveNext removes index 0
                // before it looks for more.
                if (pendingTarEntries.Count > 0) {
                    return pendingTarEntries[0];
                }

                return null;
            }
        }

        /// <summary>
        /// Sets the enumerator to its next position, which is the next 
        /// FileTarEntry in the Entry collection if there is one; otherwise 
        /// the next position is the first FileTarEntry in the next 
        /// VolumeFile.
        /// </summary>
        /// <returns>
        /// true if the next element exists and false otherwise.
        /// </returns>
        public bool MoveNext() {
            // Drop the entry just returned; any remaining entries of the same file are served
            // before the next file is processed.
            if (pendingTarEntries.Count > 0) {
                pendingTarEntries.RemoveAt(0);
            }

            if (pendingTarEntries.Count > 0) {
                return true;
            }

            // Each pass cleans up the file just finished, then advances; fileIndex starts at -1,
            // so the first pass cleans nothing.
            while (fileIndex < allfiles.Count) {
                if (fileIndex >= 0) {
                    allfiles[fileIndex].Cleanup();
                }

                ++fileIndex;

                if (fileIndex < allfiles.Count) {
                    IVolumeFile file = allfiles[fileIndex];
                    try {
                        // A failing file is reported through the manager's warning rather than
                        // stopping the enumeration, and whatever entries it produced are still
                        // added below.
                        file.Process();
                    }
                    catch (Exception e) {
                        manager.IssueWarning(null,
                            "There is an error when creating briefcase.",
                            e);
                    }
                    pendingTarEntries.AddRange(file.GetTarEntries());
                    // A file that yields no entries is skipped and the loop moves on to the next
                    // file.
                    if (pendingTarEntries.Count > 0) {
                        return true;
                    }
                }
            }

            // Once the end is reached, fileIndex equals allfiles.Count, so later calls return
            // false without reprocessing.
            return false;
        }

        ITarEntry IEnumerator<ITarEntry>.Current {
            get {
                return Current as ITarEntry;
            }
        }

        /// <summary>
        /// Sets the enumerator to its initial position, which is before the 
        /// first entry in the collection.
        /// </summary>
        public void Reset() {
            // Only the index is reset; entries still pending stay in the list and files already
            // processed are not reprocessed here.
            fileIndex = -1;
        }

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, 
        /// releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose() {
            // Cleanup is called on every file, including ones already cleaned during MoveNext, so
            // Cleanup must tolerate being called twice.
            foreach (IVolumeFile file in allfiles) {
                file.Cleanup();
            }
        }
        #endregion
    }
}
