/*
 * A Word 2010 COM add-in that links the Office ribbon to a document saver. Startup exposes this
 * instance as the add-in object and creates a Word2010DocumentSaver for the Word application.
 * Whenever the saver raises WordUIUpdated, the ribbon is invalidated. Each ribbon callback looks
 * up an operation by control Id through the saver and forwards to it. If there is no saver or no
 * operation, it falls back to an empty string, a null image or false. ShutdownComplete disposes
 * the saver.
 */
using System;
using Office = Microsoft.Office.Core;
using System.Runtime.InteropServices;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Operation;
using Obnevio.OfficePlugin.Operation.ComponentModel;
using Obnevio.OfficePlugin.UI;
using Obnevio.OfficePlugin.Operation.Utility;
using Wora = Obnevio.OfficePlugin.Operation.ComponentModel.Word;
using stdole;

namespace Obnevio.OfficePlugin.Office2010.Word
{
    /// <summary>
    /// The ComVisible, Guid and ProgId attributes let Office create this class through COM by its
    /// ProgId.
    /// </summary>
    [System.CLSCompliant(false)]
    [ComVisible(true)]
    [Guid("26FCD9DC-5512-4693-83E6-437267127A1F")]
    [ProgId("Word2010SaveToObnevio.Save")]
    public sealed class WordSaveToObnevio : IDTExtensibility2Base, Office::IRibbonExtensibility
    {
        protected override string ApplicationCaption
        {
            get { return "Word"; }
        }

        protected override string ApplicationVersion
        {
            get { return "2010"; }
        }

        #region IDtExtensibility

        /// <summary>
        /// Null before Startup and after ShutdownComplete, so every lookup goes through
        /// GetOperation's null check.
        /// </summary>
        private Word2010DocumentSaver docSaver;
        /// <summary>
        /// Stays null until Office calls ObnevioRibbon_Load, which makes UpdateRibbonUI do nothing
        /// before then.
        /// </summary>
        private Microsoft.Office.Core.IRibbonUI ribbonUI;

        public WordSaveToObnevio() { }

        private void UpdateRibbonUI()
        {
            if (this.ribbonUI != null)
            {
                // Invalidate makes Office call the Get* callbacks again for every control, so
                // labels and enabled or visible states are refreshed.
                this.ribbonUI.Invalidate();
            }
        }

        /// <summary>
        /// Returning null here makes callers show an empty label, a missing image, and a disabled,
        /// hidden control.
        /// </summary>
        private IOperation GetOperation(string controlId)
        {
            if (docSaver != null)
            {
                return docSaver.GetOperation(controlId);
            }
            return null;
        }

        protected override bool PreConditionCheck()
        {
            return OfficeUtil.IsOffice2010();
        }

        protected override void Startup(object application, object addInInst)
        {
            // Assigning COMAddIn.Object makes this instance reachable by other COM code through
            // the add-in's Object property.
            if (addInInst != null && addInInst is Microsoft.Office.Core.COMAddIn)
            {
                Microsoft.Office.Core.COMAddIn comAddin = (Microsoft.Office.Core.COMAddIn)addInInst;
                comAddin.Object = this;
            }
            // The as cast yields null when the host is not a Word Application, and the saver is
            // still constructed with that value.
            this.docSaver = new Word2010DocumentSaver(application as Microsoft.Office.Interop.Word.Application);
            this.docSaver.WordUIUpdated += delegate(object param, EventArgs args)
            {
                UpdateRibbonUI();
            };
            this.docSaver.RegisterEventHandlers();
        }

        protected override void StartupComplete()
        {
            // Refreshes the ribbon once startup has finished, so controls reflect the saver's
            // state.
            UpdateRibbonUI();
        }

        protected override void Shutdown()
        {
        }

        protected override void ShutdownComplete()
        {
            if (this.docSaver != null)
            {
                this.docSaver.Dispose();
                // Clearing the field makes later ribbon callbacks fall back to their defaults
                // instead of reaching a disposed saver.
                this.docSaver = null;
            }
        }

        protected override ISaverProxy GetSaverProxy()
        {
            return this.docSaver;
        }

        #endregion

        #region Ribbon events

        public void ObnevioRibbon_Load(Microsoft.Office.Core.IRibbonUI ribbonUI)
        {
            // Office hands over the ribbon object when the custom UI loads, and it is kept for
            // later invalidation.
            this.ribbonUI = ribbonUI;
        }

        public string GetContent(Microsoft.Office.Core.IRibbonControl control)
        {
            IOperation op = GetOperation(control.Id);
            if (op != null)
            {
                return op.GetContent();
            }
            return string.Empty;
        }

        public string GetDescription(Microsoft.Office.Core.IRibbonControl control)
        {
            IOperation op = GetOperation(control.Id);
            if (op != null)
            {
                return op.GetDescription();
            }
            return string.Empty;
        }

        public bool GetEnabled(Microsoft.Office.Core.IRibbonControl control)
        {
            IOperation op = GetOperation(control.Id);
            // Without a matching operation the control is disabled.
            return op != null ? op.GetEnabled() : false;
        }

        public string GetLabel(Microsoft.Office.Core.IRibbonControl control)
        {
            IOperation op = GetOperation(control.Id);
            if (op != null)
            {
                return op.GetLabel();
            }
            else
            {
                return string.Empty;
            }
        }

        public IPictureDisp GetImage(Microsoft.Office.Core.IRibbonControl control)
        {
            IOperation op = GetOperation(control.Id);
            if (op != null)
            {
                return op.GetImage();
            }
            return null;
        }

        public string GetSupertip(Microsoft.Office.Core.IRibbonControl control)
        {
            IOperation op = GetOperation(control.Id);
            if (op != null)
            {
                return op.GetSupertip();
            }
            else
            {
                return string.Empty;
            }
        }

        public bool GetVisible(Microsoft.Office.Core.IRibbonControl control)
        {
            IOperation op = this.GetOperation(control.Id);
            // Without a matching operation the control is hidden.
            return op != null ? op.GetVisible() : false;
        }

        public void Action(Microsoft.Office.Core.IRibbonControl control)
        {
            IOperation op = GetOperation(control.Id);
            if (op != null)
            {
                op.Action();
            }
        }

        public void ActionRefBool(Microsoft.Office.Core.IRibbonControl control, ref bool cancelDefault)
        {
            IOperation op = GetOperation(control.Id);
            if (op != null)
            {
                // The operation may set cancelDefault to true to suppress Word's built-in command.
                // With no operation, the flag is left as Office passed it.
                op.Action(ref cancelDefault);
            }
        }

        #endregion

        #region IRibbonExtensibility members

        string Office::IRibbonExtensibility.GetCustomUI(string RibbonID)
        {
            // An empty string loads no custom ribbon, so nothing is shown unless StartedInUI is
            // true.
            if (!StartedInUI)
            {
                return string.Empty;
            }
            return Wora.WordOperationBaseEx.GetCustomUI();
        }

        #endregion
    }
}
