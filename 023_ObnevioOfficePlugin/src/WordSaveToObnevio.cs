/*
 * Adapts the shared add-in base to Word: Startup wraps the host application in a document saver,
 * and the saver's UI-updated event invalidates the ribbon once ObnevioRibbon_Load has supplied it.
 * GetSaverProxy and the lazily built ribbon wrapper both use that saver, and ShutdownComplete
 * disposes it. Ribbon markup is given only when the add-in started in the UI.
 */
using System.Windows.Forms;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Common;
using Obnevio.OfficePlugin.Resource;
using Microsoft.Office.Core;

namespace Obnevio.OfficePlugin
{
    /// <summary>
    /// Obnevio Connector for Microsoft Word 2016, to save Microsoft Word
    /// 2016 documents into Obnevio.
    /// </summary>
    public sealed class WordSaveToObnevio : SellaDexBase
    {
        Word2016DocumentSaver m_docSaver;
        SellaDexRibbonWrapper m_ribbonWrapper;
        IRibbonUI m_ribbonUI;

        protected override string ApplicationCaption
        {
            get
            {
                return "Word";
            }
        }

        protected override string ApplicationVersion
        {
            get
            {
                return "2016";
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public WordSaveToObnevio()
        {
        }

        /// <summary>
        /// Invalidate makes the host query every ribbon callback again; before ObnevioRibbon_Load
        /// supplies the ribbon this does nothing.
        /// </summary>
        void UpdateRibbonUI()
        {
            if (null != m_ribbonUI)
            {
                m_ribbonUI.Invalidate();
            }
        }

        protected override bool PreConditionCheck()
        {
            return OfficeUtil.IsOfficeLatestOrHigher();
        }

        protected override void Startup(object application)
        {
            m_docSaver = new Word2016DocumentSaver(application as Microsoft.Office.Interop.Word.Application);
            // The handler is attached before RegisterEventHandlers, so updates the saver raises
            // once it is listening reach the ribbon.
            m_docSaver.WordUIUpdated += (e, m) =>
            {
                UpdateRibbonUI();
            };
            m_docSaver.RegisterEventHandlers();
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
            if (m_docSaver != null)
            {
                // Setting the field to null afterwards makes a repeated call do nothing, and
                // GetSaverProxy then returns null.
                m_docSaver.Dispose();
                m_docSaver = null;
            }
        }

        protected override ILfDocumentSaver GetSaverProxy()
        {
            return m_docSaver;
        }

        public override void ObnevioRibbon_Load(object ribbonUI)
        {
            // A host object that is not an IRibbonUI leaves the field null, so UpdateRibbonUI
            // keeps doing nothing.
            m_ribbonUI = ribbonUI as IRibbonUI;
        }

        public override string GetCustomUI(string RibbonID)
        {
            if (!this.StartedInUI)
            {
                return string.Empty;
            }
            return WordOperationBaseEx.GetCustomUI();
        }

        public override ISellaDexRibbon GetRibbons()
        {
            // Before Startup this returns null. Once built, the same wrapper is reused, so it
            // stays bound to the first saver.
            if ((m_ribbonWrapper == null) && (m_docSaver != null))
            {
                m_ribbonWrapper = new SellaDexRibbonWrapper(m_docSaver);
            }
            return m_ribbonWrapper;
        }
    }
}
