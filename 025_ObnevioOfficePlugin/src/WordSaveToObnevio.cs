/*
 * Connects a Word 2013 host to a shared base class. Startup builds a document saver around the
 * Word application, subscribes to its UI-update event, then registers its handlers. That event and
 * StartupComplete invalidate the ribbon once ObnevioRibbon_Load has stored it. The saver serves as
 * the save proxy and is wrapped lazily for the ribbon, then disposed and cleared in
 * ShutdownComplete.
 */
using System;
using Obnevio.OfficePlugin.Resource;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using Application = Microsoft.Office.Interop.Word.Application;

namespace Obnevio.OfficePlugin
{
    [System.CLSCompliant(false)]
    public sealed class WordSaveToObnevio : SellaDexBase
    {
        private Word2013DocumentSaver _docSaver = null;
        private SellaDexRibbonWrapper _ribbonWrapper = null;
        private Microsoft.Office.Core.IRibbonUI _ribbonUI;
        /// <inheritdoc/>
        protected override string ApplicationCaption => "Word";

        /// <inheritdoc/>
        protected override string ApplicationVersion => "2013";

        private void UpdateRibbonUI()
        {
            // Does nothing until ObnevioRibbon_Load has stored the ribbon, so calls made before
            // it are dropped.
            _ribbonUI?.Invalidate();
        }

        /// <inheritdoc/>
        protected override bool PreConditionCheck()
        {
            return OfficeUtil.IsOffice2013();
        }

        /// <inheritdoc/>
        protected override void Startup(object application)
        {
            // The as cast yields null when the host object is not a Word Application, and that
            // null is passed to the saver.
            _docSaver = new Word2013DocumentSaver(application as Application);
            // The subscription is made before RegisterEventHandlers, so any update the saver
            // raises after this point refreshes the ribbon.
            _docSaver.WordUIUpdated += (e, m) => { UpdateRibbonUI(); };
            _docSaver.RegisterEventHandlers();
        }

        /// <inheritdoc/>
        protected override void StartupComplete()
        {
            UpdateRibbonUI();
        }

        /// <inheritdoc/>
        protected override void Shutdown() { }

        /// <inheritdoc/>
        protected override void ShutdownComplete()
        {
            // The null check makes a repeated call, or a call when Startup never ran, a no-op.
            if (_docSaver != null)
            {
                _docSaver.Dispose();
                _docSaver = null;
            }
        }

        /// <inheritdoc/>
        protected override ILfDocumentSaver GetSaverProxy()
        {
            // Returns null before Startup and after ShutdownComplete.
            return this._docSaver;
        }

        /// <inheritdoc/>
        public override void ObnevioRibbon_Load(object ribbonUI)
        {
            _ribbonUI = ribbonUI as Microsoft.Office.Core.IRibbonUI;
        }
        /// <inheritdoc/>
        public override string GetCustomUI(string RibbonID)
        {
            if (!StartedInUI)
            {
                return string.Empty;
            }

            return WordOperationBaseEx.GetCustomUI();
        }

        /// <inheritdoc/>
        public override ISellaDexRibbon GetRibbons()
        {
            // The wrapper is created once, and only after Startup has made a saver; until then
            // this returns null.
            if (_ribbonWrapper == null && _docSaver != null)
            {
                _ribbonWrapper = new SellaDexRibbonWrapper(_docSaver);
            }
            return _ribbonWrapper;
        }
    }
}
