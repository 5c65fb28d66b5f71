using System;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.UI.Wizard;

namespace Obnevio.QuickFields.Wizards.Pages
{
    /// <summary>
    /// Page of the new session wizard that chooses the capture engine the session scans or
    /// imports its pages with.
    /// </summary>
    [HelpTopic(Keyword = "Full and Std Wizard - Scanning Type")]
    public class ScanningTypePage : WizardPage
    {
        private readonly ListBox uxEngines = new ListBox();
        private EngineManager engineManager;

        public event EventHandler SelectedEngineTypeChanged;

        public ScanningTypePage()
        {
            FlowLayoutPanel body = PageLayout.Build(this, "Capture engine", "Choose how the session brings pages in.");
            uxEngines.Height = 160;
            PageLayout.Add(body, "Capture engines:", uxEngines);
            uxEngines.SelectedIndexChanged += delegate
            {
                if (SelectedEngineTypeChanged != null)
                {
                    SelectedEngineTypeChanged(this, EventArgs.Empty);
                }
            };
        }

        /// <summary>
        /// Lists the engines the session's engine manager knows, selecting the current one.
        /// </summary>
        public void Initialize(EngineManager engines)
        {
            engineManager = engines;
            uxEngines.Items.Clear();
            foreach (string name in engines.AvailableEngineNames)
            {
                uxEngines.Items.Add(name);
            }
            uxEngines.SelectedItem = engines.CurrentEngineName;
        }

        /// <summary>
        /// The engine type chosen, null while none is.
        /// </summary>
        public Type SelectedEngineType
        {
            get
            {
                if (engineManager == null || uxEngines.SelectedItem == null)
                {
                    return null;
                }
                return engineManager.GetEngineTypeFromName((string)uxEngines.SelectedItem);
            }
            set
            {
                uxEngines.SelectedItem = (value == null || engineManager == null) ? null : engineManager.GetEngineNameFromType(value);
            }
        }
    }
}
