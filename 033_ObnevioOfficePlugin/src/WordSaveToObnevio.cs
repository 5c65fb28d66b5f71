/*
 * Connects a Word document saver to the add-in lifecycle. Startup builds the saver from the Word
 * application and a web-access URL callback, refreshes the ribbon on its UI-updated event and
 * registers its handlers; ShutdownComplete disposes it. The ribbon is also invalidated once
 * startup completes, and the ribbon wrapper is built lazily from the saver.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using Obnevio.OfficePlugin.Common;
using Obnevio.OfficePlugin.Operation;

namespace Obnevio.OfficePlugin
{
    public sealed class WordSaveToObnevio : SellaDexBase

    {
        private Word2019DocumentSaver _docSaver;

        private SellaDexRibbonWrapper _ribbonWrapper;

        private IRibbonUI _ribbonUI;

        protected override string ApplicationCaption => "Word";
        protected override string ApplicationVersion => "2019";

        public WordSaveToObnevio() { }

        public override void ObnevioRibbon_Load(object ribbonUI)
        {
            // If the argument is not an IRibbonUI, the field stays null and UpdateRibbonUI does
            // nothing.
            _ribbonUI = ribbonUI as IRibbonUI;
        }

        private void UpdateRibbonUI()
        {
            _ribbonUI?.Invalidate();
        }

        protected override bool PreConditionCheck()
        {
            return OfficeUtil.IsOfficeLatestOrHigher();
        }

        protected override void Startup(object application)
        {
            _docSaver = new Word2019DocumentSaver(application as Application,
                new ProcessWebAccessUrlDelegate(ProcessWebAccessUrl));
            _docSaver.WordUIUpdated += (sender, e) => { UpdateRibbonUI(); };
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
            if (_docSaver != null)
            {
                _docSaver.Dispose();
                // Clearing the field makes GetSaverProxy return null afterwards, and a repeated
                // call skips Dispose.
                _docSaver = null;
            }
        }

        protected override ILfDocumentSaver GetSaverProxy()
        {
            return _docSaver;
        }

        public override string GetCustomUI(string RibbonID)
        {
            // Outside the UI, no ribbon XML is supplied.
            if (!StartedInUI)
                return string.Empty;

            return WordOperationBaseEx.GetCustomUI();
        }

        public override ISellaDexRibbon GetRibbons()
        {
            // Returns null until Startup creates the saver; once built, the same wrapper is
            // returned on later calls.
            if (_ribbonWrapper == null && _docSaver != null)
            {
                _ribbonWrapper = new SellaDexRibbonWrapper(_docSaver);
            }
            return _ribbonWrapper;
        }
    }
}
