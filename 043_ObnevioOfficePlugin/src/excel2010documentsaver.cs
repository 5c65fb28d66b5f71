/*
 * Turns the active Excel 2010 workbook into a local file for the shared base saver, and connects
 * Excel application events to the base class handlers. When no new name is asked for,
 * SaveWorkbookLocally saves a writable local workbook in place or returns its existing path or
 * URL. Otherwise it writes a copy to a temp path, either through SaveAs in the format that matches
 * the extension or through a PDF export. The event sink is created with the object, connected by
 * RegisterEventHandlers, disconnected by UnregisterEventHandlers and released in Dispose, so the
 * calls must happen in that order.
 */
using System;
using Microsoft.Office.Interop.Excel;
using System.Reflection;
using System.Windows.Forms;

using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Operation;

namespace Obnevio.OfficePlugin
{
    /// <summary>
    /// Supports methods for saving excel spreadsheets to Obnevio
    /// </summary>
    internal sealed class Excel2010DocumentSaver : ExcelOperationBaseEx
    {
        #region Public Properties

        protected override string ApplicationCaption
        {
            get { return "Excel 2010"; }
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Set to null by Dispose, so RegisterEventHandlers and UnregisterEventHandlers must run
        /// before disposal.
        /// </summary>
        private Excel2010EventsSink eventSink = new Excel2010EventsSink();

        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the Excel2010DocumentSaver class
        /// </summary>
        internal Excel2010DocumentSaver(Microsoft.Office.Interop.Excel.Application application)
            : base(application)
        {
            // Enables visual styles for Windows Forms controls created afterwards in this process.
            System.Windows.Forms.Application.EnableVisualStyles();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Saves the given workbook to the file system
        /// </summary>
        /// <param name="workBook">Active workbook</param>
        /// <param name="saveAsExtension">Extension to save the file as</param>
        /// <returns>Path of the file to be saved</returns>
        protected override string SaveWorkbookLocally(Workbook workBook, string saveName, string saveAsExtension, out bool hasChanges)
        {
            // Excel's FullName is the full path of a saved workbook, only the name (such as
            // "Book1") for one never saved, and a URL for a web-hosted one.
            string filePath = ((_Workbook)workBook).FullName;
            hasChanges = false;

            // An empty saveName means the caller wants the workbook's current file rather than a
            // renamed copy.
            if (string.IsNullOrEmpty(saveName))
            {
                #region Save to current file or return its uri
                if (System.IO.Path.IsPathRooted(filePath)
                    && LongFile.Exists(filePath))
                {
                    // Unsaved edits are read before Save, because Save resets the Saved flag.
                    hasChanges = !((_Workbook)workBook).Saved;

                    // A read-only file is returned as it is on disk, without the unsaved edits.
                    if (LongFile.IsReadOnly(filePath))
                    {
                        //can not save since file is read-only
                        return filePath;
                    }

                    long workBookSize = LongFile.GetLength(filePath);

                    // A failed save is swallowed, and the path is still returned with the file's
                    // last saved content.
                    try
                    {
                        ((_Workbook)workBook).Save();
                        ((_Workbook)workBook).Saved = true;
                    }
                    catch
                    {
                        //not saved
                    }

                    return filePath;
                }
                // A rooted path that does not exist on disk, or a URL, is handled here: an
                // absolute URI such as an http workbook address is returned unsaved, while a
                // never-saved "Book1" fails both checks and falls through to the copy below.
                Uri uri;
                if (Uri.TryCreate(filePath, UriKind.Absolute, out uri))
                {
                    return filePath;
                }
                #endregion
            }

            //otherwise, the file's extension or name has changed
            hasChanges = true;

            // The name comes from the current FullName, so "Book1" stays "Book1" and
            // "C:\a\Report.xlsx" gives "Report".
            if (string.IsNullOrEmpty(saveName))
            {
                saveName = System.IO.Path.GetFileNameWithoutExtension(filePath);
            }

            if (string.IsNullOrEmpty(saveAsExtension))
            {
                saveAsExtension = LongPath.GetExtension(filePath);
            }

            object missing = Missing.Value;

            // When the extension has no known format, Missing is passed and Excel picks the
            // format.
            object fileFormat = GetFileFormatByExtension(saveAsExtension);
            if (fileFormat == null)
            {
                fileFormat = missing;
            }

            // For example, "Report" and ".xlsx" give a temp path ending in "Report.xlsx".
            filePath = IOUtil.GetTempFilePath(saveName + saveAsExtension);

            // The comparison ignores case, so ".PDF" also takes the export branch.
            if (string.Compare(saveAsExtension, ".pdf", true) != 0)
            {
                object fileName = filePath;

                // Alerts are turned off so an overwrite or compatibility prompt cannot stop the
                // save. They are turned back on even when SaveAs throws.
                application.DisplayAlerts = false;
                try
                {
                    // The final true is SaveAs's Local argument. After SaveAs, the workbook in
                    // Excel points at the temp file.
                    workBook.SaveAs(fileName,
                                    fileFormat, missing, missing, missing, missing,
                                    XlSaveAsAccessMode.xlExclusive,
                                    missing, missing, missing, missing, true);

                    // Unlike the PDF check above, this match on the extension is case-sensitive.
                    var docType = GetSupportedSaveTypes().Find(p => string.Compare(p.Extension, saveAsExtension) == 0);

                    if (docType != null
                        && !docType.MakeCopy)
                    {
                        //if it's not save as, set workbook saved status to true to prevent another prompt from showing
                        ((_Workbook)workBook).Saved = true;
                    }
                }
                finally
                {
                    application.DisplayAlerts = true;
                }
            }
            else
            {
                // Exporting writes the PDF without changing the workbook's own file or its Saved
                // flag.
                workBook.ExportAsFixedFormat(XlFixedFormatType.xlTypePDF,
                                        filePath, missing, missing, missing, missing, missing, missing, missing);
            }

            return filePath;
        }
        /// <summary>
        /// The sink is released only on an explicit dispose, and setting it to null makes a
        /// repeated call skip it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && eventSink != null)
            {
                eventSink.Dispose();
                eventSink = null;
            }

            base.Dispose(disposing);
        }
        #endregion
        public void RegisterEventHandlers()
        {
            // The connection to the application is made before the handlers are attached to the
            // sink.
            eventSink.SetupConnection(this.application);
            eventSink.xlWorkbookOpen += new Excel2010EventsSink.DWorkbookOpen(ExcelWorkbookOpen);
            eventSink.xlWorkbookBeforeClose += new Excel2010EventsSink.DWorkbookBeforeClose(ExcelWorkbookBeforeClose);
            eventSink.xlWorkbookBeforeSave += new Excel2010EventsSink.DWorkbookBeforeSave(ExcelWorkbookBeforeSave);
            eventSink.xlWindowActivate += new Excel2010EventsSink.DWindowActivate(ExcelWindowActivate);
            eventSink.xlWorkbookBeforePrint += new Excel2010EventsSink.DWorkbookBeforePrint(ExcelWorkbookBeforePrint);
        }

        public void UnregisterEventHandlers()
        {
            // This only drops the connection; the delegates stay attached to the sink until it is
            // disposed.
            eventSink.RemoveConnection();
        }

    }
}
