/*
 * Hosts the PowerPoint add-in. Startup builds the PowerPoint2013DocumentSaver that does the save
 * work, and each SaveDestinationChanged event from it invalidates the stored ribbon so the ribbon
 * queries its callbacks again. The ribbon reference arrives through ObnevioRibbon_Load. The saver
 * is handed out both directly and inside a ribbon wrapper, and ShutdownComplete unhooks and
 * disposes it.
 */
using Obnevio.OfficePlugin.Base;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using System;

namespace Obnevio.OfficePlugin
{
    public sealed class PPTSaveToObnevio : SellaDexBase
    {
        private PowerPoint2013DocumentSaver _docSaver;
        private SellaDexRibbonWrapper _ribbonWrapper;
        private IRibbonUI _ribbonUI;

        protected override string ApplicationCaption
        {
            get { return "PowerPoint"; }
        }

        protected override string ApplicationVersion
        {
            get { return "2013"; }
        }

        /// <summary>
        /// Does nothing until ObnevioRibbon_Load has stored the ribbon, so events raised before the
        /// ribbon loads are dropped; StartupComplete invalidates once to catch up.
        /// </summary>
        private void UpdateRibbonUI()
        {
            if (_ribbonUI != null) { _ribbonUI.Invalidate(); }
        }

        protected override bool PreConditionCheck()
        {
            return Operation.Utility.OfficeUtil.IsOffice2013() || Operation.Utility.OfficeUtil.IsOfficeLatestOrHigher();
        }

        protected override void Startup(object application)
        {
            _docSaver = new PowerPoint2013DocumentSaver(application as Application);
            _docSaver.SaveDestinationChanged += (e, m) => UpdateRibbonUI();
            _docSaver.RegisterEventHandlers();
        }

        protected override void StartupComplete()
        {
            UpdateRibbonUI();
        }

        protected override void Shutdown() { }
        /// <summary>
        /// Handlers are unregistered before disposal, and the field is nulled so a repeated call
        /// does nothing and GetRibbons no longer builds a new wrapper.
        /// </summary>
        protected override void ShutdownComplete()
        {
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
            if (!StartedInUI) { return String.Empty; }
            return PowerPointOperationBaseEx.GetCustomUI();
        }

        public override ISellaDexRibbon GetRibbons()
        {
            // Built once, on first request; before Startup has created the saver this returns
            // null.
            if (_ribbonWrapper == null && _docSaver != null)
            {
                _ribbonWrapper = new SellaDexRibbonWrapper(_docSaver);
            }
            return _ribbonWrapper;
        }
    }
}
