using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;
using Obnevio.UI.EditPanel;
using System.Collections.Generic;

namespace Obnevio.BatchProcessor.Processes.Proxies
{
    /// <summary>
    /// The proxy for the iris OCR process.
    /// </summary>
    [SRDisplayName("IrisOCRProcessDisplayName")]
    [SRCategory("ProcessesCategory")]
    [SRBitmap("OcrIcon")]
    [OcrProcess]
    [System.ComponentModel.DesignerCategory("preprocess|identification")]
    [DesignerVisible(false)]
    [SRDescription("IrisOCRProcessDesc")]
    [SRBeforeProcessImage("IrisOCRBeforeImage")]
    [SRAfterProcessImage("IrisOCRAfterImage")]
    public class IrisOcrProcessProxy : OCRProcessProxy
    {
        #region Fields

        private static Dictionary<string, string> IrisLanguages;

        #endregion

        #region Public API

        static IrisOcrProcessProxy()
        {
            // The language table is loaded once per AppDomain and shared by all instances through
            // SupportedLanguages.
            IrisLanguages = ReadSupportedLanguages("Obnevio.BatchProcessor.Processes.IrisLanguages");
        }

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public IrisOcrProcessProxy()
            : base("Search for this string so you know which ones need to be replaced!")
        {
            // CurrentLanguage is set as the display name "English", a key of the display-to-model
            // language map.
            this.CurrentLanguage = "English";
            this.Decolumnize = true;
            this.AutoRotate = false;
        }

        /// <summary>
        /// Gets or sets the OCR optimization.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override OcrOptimization OcrOptimization
        {
            get { return base.OcrOptimization; }
            set { base.OcrOptimization = value; }
        }

        /// <summary>
        /// Gets the supported languages, mapping from the display name 
        /// to the SDK model name.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override Dictionary<string, string> SupportedLanguages
        {
            // Every instance returns the same static dictionary, so a change made through one
            // instance is seen by all.
            get { return IrisLanguages; }
        }

        #endregion
    }
}
