using System;
using System.IO;

using Microsoft.Office.Interop.Excel;
using System.Reflection;
using System.Windows.Forms;

using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Operation;
using Obnevio.OfficePlugin.WebAccess.Monitor;

namespace Obnevio.OfficePlugin
{
    /// <summary>
    /// Handles the document open, close, save and return operation for Excel 2019
    /// </summary>
    internal sealed class Excel2019DocumentSaver : ExcelOperationBaseEx
    {
        protected override String ApplicationCaption
        {
            get
            {
                return "Excel 2019";
            }
        }

        private Excel2019EventsSink eventSink = new Excel2019EventsSink();

        internal Excel2019DocumentSaver(Microsoft.Office.Interop.Excel.Application application, SellaDexBase.ProcessWebAccessUrlDelegate processWebAccessUrlFunc)
            : base(application, processWebAccessUrlFunc)
        {
            //The code below will make the checkout dialog show correctly
            System.Windows.Forms.Application.EnableVisualStyles();
        }

        /// <summary>
        /// Save the whole workbook in local machine, including vba marcos if any and return it's file path
        /// </summary>
        /// <returns>Saved file path in local machine </returns>
        protected override string SaveWorkbookLocally(Workbook workBook, string saveName, string saveAsExtension, out bool hasChanges)
        {
            _Workbook oExcelWorkBook = workBook;
            String fullName = oExcelWorkBook.FullName;
            hasChanges = false;

            //Parameter 'SaveName' and 'SaveAsExtension' are now being set by caller (the return scenario), but not the SaveAs scenario.
            //So the following will be trigger only if document is not on disk yet (Save case or browser case)
            if (String.IsNullOrEmpty(saveName))
            {   
                // An existing rooted file is saved in place and its own path returned; only
                // changes in memory count as changes.
                if (System.IO.Path.IsPathRooted(fullName) && LongFile.Exists(fullName))
                {
                    hasChanges = !oExcelWorkBook.Saved;
                    // Read-only files are left unsaved but their path is still returned.
                    if (!LongFile.IsReadOnly(fullName))
                    {
                        //Office 2003 and later forces a save when multiple users||shared workbook,
                        //worse: differ saving colides with workbook open events and messes Excel 2010
                        long fileSize = LongFile.GetLength(fullName);

                        // A failed or cancelled save is swallowed and the existing file on disk is
                        // used as it stands.
                        try
                        {
                            oExcelWorkBook.Save();
                            oExcelWorkBook.Saved = true;
                        }
                        catch
                        {
                            //ignore save if fails, when user cancel save as dialog (also could be a read-only file)
                        }
                    }

                    return fullName;
                }
                else
                {
                    Uri tempUri;
                    // An absolute URI that is not a local file is returned unchanged without
                    // saving.
                    if (Uri.TryCreate(fullName, UriKind.Absolute, out tempUri))
                    {
                        return fullName;
                    }
                }
            }
            // Any path that reaches this point writes a new file, so it always reports changes.
            hasChanges = true;

            if (String.IsNullOrEmpty(saveName))
            {
                // For example "C:\Docs\Budget.xlsx" with no name or extension given gives "Budget"
                // and ".xlsx".
                saveName = Path.GetFileNameWithoutExtension(fullName);
            }
            if (String.IsNullOrEmpty(saveAsExtension))
            {
                saveAsExtension = LongPath.GetExtension(fullName);
            }

            Object missingValue = Missing.Value;
            Object fileFormat = GetFileFormatByExtension(saveAsExtension);
            if (fileFormat == null)
            {
                // An unrecognised extension passes Missing so SaveAs picks the format itself.
                fileFormat = missingValue;
            }
            String filePath;
            String originDir = Path.GetDirectoryName(fullName);

            // Get the save location directory
            if (ObnevioDocInfo.Exists(originDir))
            {
                // Saves next to the original when its folder is a repository folder, otherwise to
                // a temporary path.
                filePath = Path.Combine(originDir, saveName + saveAsExtension);
            }
            else
            {
                filePath = IOUtil.GetTempFilePath(saveName + saveAsExtension);
            }

            // The extension comparison ignores case, so ".PDF" also takes the export branch.
            if (String.Compare(saveAsExtension, ".pdf", true) != 0)
            {
                Object oFilePath = filePath;

                //Turn off display alerts temporarily to surpress save prompts
                application.DisplayAlerts = false;
                try
                {
                    oExcelWorkBook.SaveAs(oFilePath, fileFormat, missingValue, missingValue, missingValue,
                        missingValue, XlSaveAsAccessMode.xlExclusive, missingValue, missingValue, missingValue, missingValue, true);

                    //Clear the saved flag regardless of MakeCopy setting.
                    DocumentSaveType docType = GetSupportedSaveTypes().Find(r =>
                        String.Compare(r.Extension, saveAsExtension) == 0);
                    if ((docType != null) && (!docType.MakeCopy))
                    {
                        // Only a save that is not a copy marks the workbook saved; a copy leaves the
                        // flag as SaveAs set it.
                        oExcelWorkBook.Saved = true;//Otherwise save will pop up a prompt
                    }
                }
                finally
                {
                    //Re-enable the UI
                    application.DisplayAlerts = true;
                }
            }
            else
            {
                // PDF export writes a new file but leaves the workbook's saved state and path
                // unchanged.
                oExcelWorkBook.ExportAsFixedFormat(XlFixedFormatType.xlTypePDF, filePath, missingValue, missingValue, missingValue, missingValue, missingValue, missingValue, missingValue);
            }
            return filePath;
        }

        #region ================================ IDisposable Members ===================================
        protected override void Dispose(bool disposing)
        {
            // The sink is disposed only once; setting it to null makes a second Dispose skip it.
            if (disposing && eventSink != null)
            {
                eventSink.Dispose();
                eventSink = null;
            }
            base.Dispose(disposing);
        }
        #endregion

        #region ========================== Helper functions =================================

        /// <summary>
        /// Register event handlers for Excel operations.
        /// </summary>
        public void RegisterEventHandlers()
        {
            // The connection must exist before handlers are attached so that events are routed to
            // them.
            eventSink.SetupConnection(application);

            eventSink.xlWorkbookOpen += new Excel2019EventsSink.DWorkbookOpen(ExcelWorkbookOpen);
            eventSink.xlWorkbookBeforeClose += new Excel2019EventsSink.DWorkbookBeforeClose(ExcelWorkbookBeforeClose);
            eventSink.xlWorkbookBeforeSave += new Excel2019EventsSink.DWorkbookBeforeSave(ExcelWorkbookBeforeSave);
            eventSink.xlWindowActivate += new Excel2019EventsSink.DWindowActivate(ExcelWindowActivate);
            eventSink.xlWorkbookBeforePrint += new Excel2019EventsSink.DWorkbookBeforePrint(ExcelWorkbookBeforePrint);
            // Workbooks already open before registration never raise the open event, so they are
            // handled here by hand.
            if (this.application.Workbooks.Count > 0)
            {
                foreach (Workbook workBook in this.application.Workbooks)
                {
                    ExcelWorkbookOpen(workBook);
                }
            }
        }

        // Detach the event sink from the Excel object.
        public void UnregisterEventHandlers()
        {
            // Only the connection is removed; the handlers stay attached to the sink.
            eventSink.RemoveConnection();
        }

        #endregion
    }
}
