using System;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.UI.Wizard;

namespace Obnevio.QuickFields.Wizards.Pages
{
    /// <summary>
    /// Page of the full session wizard that opens the chosen capture engine's own setup, options
    /// and advanced dialogs.
    /// </summary>
    [HelpTopic(Keyword = "Full Wizard - Engine Setup")]
    public class EngineSetupPage : WizardPage
    {
        private readonly Label uxEngineName = new Label();
        private readonly Button uxSetup = new Button();
        private readonly Button uxOptions = new Button();
        private readonly Button uxAdvanced = new Button();
        /// <summary>
        /// This is null until Engine is set. The buttons are disabled then, so their click handlers
        /// never run without an engine.
        /// </summary>
        private EngineProxy engine;

        public EngineSetupPage()
        {
            FlowLayoutPanel body = PageLayout.Build(this, "Engine setup", "Set up the capture engine before the first run.");
            uxEngineName.AutoSize = true;
            PageLayout.Add(body, "Capture engine:", uxEngineName);
            uxSetup.Text = "Setup...";
            uxOptions.Text = "Options...";
            uxAdvanced.Text = "Advanced...";
            // The owning form's window handle is passed to the engine's dialogs, so the page must
            // be on a form when clicked.
            PageLayout.Add(body, null, uxSetup).Click += delegate { engine.ShowSetupDialog(FindForm().Handle); };
            PageLayout.Add(body, null, uxOptions).Click += delegate { engine.ShowOptionsDialog(FindForm().Handle); };
            PageLayout.Add(body, null, uxAdvanced).Click += delegate { engine.ShowAdvancedDialog(FindForm().Handle); };
            // Setting this through the property starts the page with an empty name and all three
            // buttons disabled.
            Engine = null;
        }

        /// <summary>
        /// The engine set up; each dialog button is enabled when the engine has that dialog.
        /// </summary>
        public EngineProxy Engine
        {
            get { return engine; }
            set
            {
                engine = value;
                uxEngineName.Text = engine == null ? string.Empty : engine.Name;
                // A button stays disabled unless the engine reports support for that particular
                // dialog.
                uxSetup.Enabled = engine != null && engine.SupportsDialog(EngineProxy.EngineDialogs.Setup);
                uxOptions.Enabled = engine != null && engine.SupportsDialog(EngineProxy.EngineDialogs.Options);
                uxAdvanced.Enabled = engine != null && engine.SupportsDialog(EngineProxy.EngineDialogs.Advanced);
            }
        }
    }
}
