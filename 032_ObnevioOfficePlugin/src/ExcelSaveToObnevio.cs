/*
 * Wires an Excel saver into the add-in base class. Startup builds an Excel2019DocumentSaver from
 * the host application and refreshes the ribbon whenever its save destination changes.
 * ShutdownComplete unregisters and disposes that saver. The ribbon handle arrives separately
 * through ObnevioRibbon_Load, and the ribbon wrapper is built lazily from the saver.
 */
using Obnevio.OfficePlugin.Operation;
using System;

namespace Obnevio.OfficePlugin
{
    public sealed class ExcelSaveToObnevio : SellaDexBase
    {
        private Excel2019DocumentSaver _docSaver;
        private SellaDexRibbonWrapper _ribbonWrapper;

        private Microsoft.Office.Core.IRibbonUI _ribbonUI;

        /// <inheritdoc />
        protected override string ApplicationCaption
        {
            get
            {
                return "Excel";
            }
        }

        /// <inheritdoc />
        protected override string ApplicationVersion
        {
            get
            {
                return "2019";
            }
        }

        public ExcelSaveToObnevio()
            : base()
        { }

        private void UpdateRibbonUI()
        {
            // The ribbon may not have loaded yet, so refreshes before ObnevioRibbon_Load are
            // skipped. Invalidate makes Office re-query every control callback.
            if (_ribbonUI != null)
            {
                _ribbonUI.Invalidate();
            }
        }

        private ILfRibbonOperation GetOperation(string controlId)
        {
            if (_docSaver != null)
                return _docSaver.GetOperation(controlId);
            return null;
        }

        //implement abstract methods
        protected override bool PreConditionCheck()
        {
            return OfficeUtil.IsOfficeLatestOrHigher();
        }

        protected override void Startup(object application)
        {
            // The host object is cast with as, so a host that is not an Excel Application passes
            // null to the saver.
            _docSaver = new Excel2019DocumentSaver(application as Microsoft.Office.Interop.Excel.Application, ProcessWebAccessUrl);
            _docSaver.SaveDestinationChanged += (object e, EventArgs o) =>
            {
                UpdateRibbonUI();
            };
            // The SaveDestinationChanged subscription is made before handlers are registered, so
            // the first change the saver raises already refreshes the ribbon.
            _docSaver.RegisterEventHandlers();
        }

        protected override void StartupComplete()
        {
            // Shows the initial save destination once startup ends; this does nothing if the
            // ribbon has not loaded yet.
            UpdateRibbonUI();
        }

        protected override void Shutdown()
        {
        }

        protected override void ShutdownComplete()
        {
            if (_docSaver != null)
            {
                // Clearing the field afterwards makes a repeat call a no-op and makes
                // GetSaverProxy return null.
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
            _ribbonUI = ribbonUI as Microsoft.Office.Core.IRibbonUI;
        }

        public override string GetCustomUI(string RibbonID)
        {
            // Returning an empty string gives Office no custom ribbon markup.
            if (!StartedInUI)
                return string.Empty;
            return ExcelOperationBaseEx.GetCustomUI();
        }

        public override ISellaDexRibbon GetRibbons()
        {
            // The wrapper is cached after first creation; before Startup this returns null, and a
            // later call can still build it.
            if (_ribbonWrapper == null && _docSaver != null)
            {
                _ribbonWrapper = new SellaDexRibbonWrapper(_docSaver);
            }
            return _ribbonWrapper;
        }
    }
}
