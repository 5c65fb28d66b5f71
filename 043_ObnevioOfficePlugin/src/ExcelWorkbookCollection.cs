/*
 * Tracks which open Excel workbooks map to which document identities, so event handlers and ribbon
 * callbacks can find one from the other. Every read and write of the map takes the base class's
 * officeObjsLock. Dispose releases the COM workbook references and then empties the map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Obnevio.OfficePlugin.Base;
using Microsoft.Office.Interop.Excel;

namespace Obnevio.OfficePlugin
{
    /// <summary>
    /// A collection of opened Excel workbooks and its equivalent entry ids.
    /// </summary>
    internal class ExcelWorkbookCollection : OfficeDocumentCollection
    {
        /// <summary>
        /// Dictionary of workbooks, WorkbookId pair.
        /// </summary>
        private Dictionary<Workbook, DocIdentity> workbooks = new Dictionary<Workbook, DocIdentity>();

        /// <summary>
        /// Initializes a new instance of ExcelWorkbookCollection.
        /// </summary>
        internal ExcelWorkbookCollection()
        {
        }

        protected override IEnumerable<string> GetValidDocsPath()
        {
            // The query is deferred: FullName is read from each workbook when the result is
            // enumerated, not when this method returns.
            IEnumerable<string> paths = workbooks.Select(obj => obj.Key.FullName);
            return paths;
        }

        /// <summary>
        /// Add the specified workbook and its associated document Id to the collection.
        /// </summary>
        public void AddExcelWorkbook(Workbook workBook, DocIdentity docId)
        {
            if (workBook == null)
            {
                throw new ArgumentNullException("workBook");
            }

            if (docId == null)
            {
                throw new ArgumentNullException("docId");
            }

            lock (this.officeObjsLock)
            {
                // Indexer assignment replaces the identity of a workbook already present instead
                // of throwing.
                this.workbooks[workBook] = docId;
            }
        }

        public void RemoveExcelWorkbook(Workbook workBook)
        {
            if (workBook == null)
            {
                throw new ArgumentNullException("workBook");
            }

            lock (this.officeObjsLock)
            {
                // Removing a workbook that is not present does nothing.
                this.workbooks.Remove(workBook);
            }
        }

        /// <summary>
        /// Returns false only for a null workbook; otherwise it returns true, with a fresh
        /// DocIdentity when none is stored, which is added to the map unless addToCollection is
        /// false.
        /// </summary>
        public bool TryGetExcelWorkbookId(Workbook workBook, out DocIdentity docId, bool addToCollection = true)
        {
            docId = null;
            if (workBook == null)
            {
                return false;
            }

            lock (this.officeObjsLock)
            {
                if (!this.workbooks.TryGetValue(workBook, out docId))
                {
                    docId = new DocIdentity();
                    if (addToCollection)
                    {
                        this.workbooks[workBook] = docId;
                    }
                }

                // Refreshed on every lookup, for stored and new identities alike, from Excel's
                // Saved flag.
                docId.DocumentUnsaved = !workBook.Saved;
            }

            return true;
        }

        public Workbook GetExcelWorkbook(DocIdentity docId)
        {
            if (docId == null)
            {
                throw new ArgumentNullException("docId");
            }

            lock (this.officeObjsLock)
            {
                // Linear search using DocIdentity.Equals; the first matching workbook is returned,
                // or null after the loop when none matches.
                foreach (KeyValuePair<Workbook, DocIdentity> entry in this.workbooks)
                {
                    if (entry.Value.Equals(docId))
                    {
                        return entry.Key;
                    }
                }
            }

            return null;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            lock (this.officeObjsLock)
            {
                foreach (KeyValuePair<Workbook, DocIdentity> entry in this.workbooks)
                {
                    try
                    {
                        // Failures while releasing are ignored, so one bad reference does not stop
                        // the rest from being released.
                        if (Marshal.IsComObject(entry.Key)) Marshal.ReleaseComObject(entry.Key);
                    }
                    catch
                    {
                    }
                }

                this.workbooks.Clear();
            }
        }
    }
}
