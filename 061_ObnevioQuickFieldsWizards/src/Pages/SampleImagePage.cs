using System;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.UI.DocumentClassOptions;
using Obnevio.UI.Wizard;

namespace Obnevio.QuickFields.Wizards.Pages
{
    /// <summary>
    /// Page of the full wizards that scans or imports the sample images of a document class, on
    /// the sample images control of the document class options.
    /// </summary>
    [HelpTopic(Keyword = "Full Document Class Wizard - Sample Images")]
    public class SampleImagePage : WizardPage
    {
        private readonly SampleImagesOptionControl2 uxSamples = new SampleImagesOptionControl2();

        public event EventHandler IsValidChanged;
        public event EventHandler BeforeScanSampleImage;
        public event EventHandler AfterScanSampleImage;

        public SampleImagePage()
        {
            uxSamples.Dock = DockStyle.Fill;
            Controls.Add(uxSamples);
            PageLayout.AddHeader(this, "Sample images", "Scan or import sample pages of the documents this class identifies.");
            uxSamples.IsValidChanged += delegate { Raise(IsValidChanged); };
            uxSamples.BeforeScanImage += delegate { Raise(BeforeScanSampleImage); };
            uxSamples.AfterScanImage += delegate { Raise(AfterScanSampleImage); };
        }

        public bool IsValid
        {
            get { return uxSamples.IsValid; }
        }

        /// <summary>
        /// Shows a working copy of the document class's sample images.
        /// </summary>
        public void Initialize(QF8DocumentClass docClass)
        {
            uxSamples.Initialize(docClass, null);
        }

        /// <summary>
        /// Copies the samples shown into the document class.
        /// </summary>
        public void ApplyChanges(QF8DocumentClass docClass)
        {
            uxSamples.ApplyChanges(docClass);
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
