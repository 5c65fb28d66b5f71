/*
 * Excel 2010 add-in entry point that ties the base add-in lifecycle to an Excel2010DocumentSaver.
 * Startup builds the saver, hooks its SaveDestinationChanged event to a ribbon refresh and
 * connects it to Excel's events, while ShutdownComplete detaches and disposes it. The ribbon
 * object Office passes at load is stored so later refreshes can invalidate it, and GetRibbons
 * wraps the saver on first request. Every member that touches the saver or ribbon checks for null,
 * because either may be absent before startup or after shutdown.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;

using Obnevio.OfficePlugin.Base;
using Application = Microsoft.Office.Interop.Excel.Application;

namespace Obnevio.OfficePlugin
{
    /// <summary>
    /// The SaveToObnevio addin class for Excel 2010 application.
    /// </summary>
    [Guid("2F954AC6-3D70-40C5-A1D3-6E88CEBFA542"),
    ComVisible(true),
    ProgId("LFOfficePlugin.ExcelSaveToObnevio")]
    public sealed class ExcelSaveToObnevio : SellaDexBase
    {
        /// <summary>
        /// Exists only between Startup and ShutdownComplete; it is null before and after.
        /// </summary>
        private Excel2010DocumentSaver _docSaver;
        private SellaDexRibbonWrapper _ribbonWrapper;
        /// <summary>
        /// Stays null until Office calls ObnevioRibbon_Load, so an earlier UpdateRibbonUI does
        /// nothing.
        /// </summary>
        private IRibbonUI _ribbonUI;
        protected override string ApplicationCaption
        {
            get { return "Excel"; }
        }
        protected override string ApplicationVersion
        {
            get { return "2010"; }
        }

        /// <summary>
        /// Initializes a new instance of ExcelSaveToObnevio.
        /// </summary>
        public ExcelSaveToObnevio() : base()
        {
            
        }

        /// <summary>
        /// Invalidate makes Office query the callbacks again for every custom control, so the
        /// ribbon picks up a changed save destination.
        /// </summary>
        private void UpdateRibbonUI()
        {
            if (_ribbonUI != null)
            {
                _ribbonUI.Invalidate();
            }
        }

        private ILfRibbonOperation GetOperation(string controlId)
        {
            if (_docSaver != null)
            {
                return _docSaver.GetOperation(controlId);
            }

            return null;
        }

        #region SellaDexBase Override

        protected override bool PreConditionCheck()
        {
            return OfficeUtil.IsOffice2010();
        }

        protected override void Startup(object application)
        {
            Microsoft.Office.Interop.Excel.Application excelAppClass = application as Microsoft.Office.Interop.Excel.Application;

            _docSaver = new Excel2010DocumentSaver(excelAppClass);
            // Each change of save destination refreshes the ribbon so its controls show the new
            // state.
            _docSaver.SaveDestinationChanged += (e, o) => {
                this.UpdateRibbonUI();
            };
            _docSaver.RegisterEventHandlers();
        }

        protected override void StartupComplete()
        {
            UpdateRibbonUI();
        }

        protected override void Shutdown()
        {
        }

        protected override void ShutdownComplete()
        {
            // The null check makes a second call harmless. Unregistering has to come before
            // Dispose, because Dispose releases and clears the saver's event sink.
            if (_docSaver != null)
            {
                _docSaver.UnregisterEventHandlers();
                _docSaver.Dispose();
                _docSaver = null;
            }
        }

        protected override ILfDocumentSaver GetSaverProxy()
        {
            return _docSaver;
        }

        public override void ObnevioRibbon_Load(object ribbonUI)
        {
            _ribbonUI = ribbonUI as IRibbonUI;
        }

        public override string GetCustomUI(string RibbonID)
        {
            // Returning an empty string supplies no custom ribbon markup when the add-in was not
            // started in the UI.
            if (!StartedInUI)
                return string.Empty;

            return ExcelOperationBaseEx.GetCustomUI();
        }

        public override ISellaDexRibbon GetRibbons()
        {
            // The wrapper is built once and only after Startup; until then this returns null.
            if (_ribbonWrapper == null && _docSaver != null)
            {
                _ribbonWrapper = new SellaDexRibbonWrapper(_docSaver);
            }

            return _ribbonWrapper;
        }
        #endregion
    }
}
