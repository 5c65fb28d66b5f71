/*
 * Hosts the document-class creation wizard in a fixed dialog and exposes the designer-built wizard
 * and its pages to callers through read-only properties. The constructor builds the controls
 * first, then registers the intro and end pages with DordaRio. Dispose unregisters the same two
 * pages before releasing components, so registration stays paired. Help requests from both F1 and
 * the wizard's help button go through one handler. That handler picks a help topic by the type of
 * the current page and, for three page types, by the wizard type chosen on the intro page.
 */
using System;
using System.Windows.Forms;

using Obnevio.Project;
using Obnevio.QuickFields.Wizards.Pages;

namespace Obnevio.QuickFields.Wizards
{
    public partial class CreateDocumentClassWizard : Form
    {
        public CreateDocumentClassWizard()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // InitializeComponent must run before this, because IntroPage and EndPage return
            // designer fields that are null until it creates them.
            DordaRio.RegisterControl(IntroPage);
            DordaRio.RegisterControl(EndPage);
            wizard1.ShowPageHeaderImage = false;
            wizard1.HelpButtonClicked += HandleHelpButtonClicked;
        }

        public Obnevio.UI.Wizard.Wizard Wizard
        {
            get { return wizard1; }
        }

        /// <summary>
        /// Each page property returns the same instance the wizard shows, so values callers set or
        /// read here are the ones on screen.
        /// </summary>
        public DocClassWizardIntroPage IntroPage
        {
            get { return docClassWizardIntroPage1; }
        }

        public ObnevioPage ObnevioPage
        {
            get { return obnevioPage1; }
        }

        public SampleImagePage SampleImagePage
        {
            get { return sampleImagePage1; }
        }

        public StandardMetadataPage MetadataPage
        {
            get { return standardMetadataPage1; }
        }

        public DocumentPage DocumentPage
        {
            get { return documentPage1; }
        }

        public DocClassEndPage EndPage
        {
            get { return docClassEndPage1; }
        }

        /// <summary>
        /// F1 is sent to the same handler as the help button, and marking it Handled stops the
        /// request from going on to other help handling.
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            HandleHelpButtonClicked(this, new EventArgs());
            hevent.Handled = true;
        }

        private void HandleHelpButtonClicked(object sender, EventArgs e)
        {
            // Page types are tested in order: ObnevioPage, StandardMetadataPage and DocumentPage
            // each have a Full and a Standard topic, SampleImagePage has one, and any other page
            // falls through to the generic call.
            if (wizard1.Page is ObnevioPage)
            {
                // For example, CreateWizardType.Full on this page gives the Full repository topic,
                // and any other wizard type gives the Standard topic.
                if (IntroPage.GetWizardType() == CreateWizardType.Full)
                {
                    DordaRio.ShowHelp(
                        this,
                        HelpNavigator.Topic,
                        "Full Document Class Wizard - Obnevio Repository",
                        false,
                        HelpEventSource.UserInterface,
                        null);
                }
                else
                {
                    DordaRio.ShowHelp(
                        this,
                        HelpNavigator.Topic,
                        "Standard Document Class Wizard - Specify a Obnevio Repository",
                        false,
                        HelpEventSource.UserInterface,
                        null);
                }
            }
            else if (wizard1.Page is StandardMetadataPage)
            {
                if (IntroPage.GetWizardType() == CreateWizardType.Full)
                {
                    DordaRio.ShowHelp(
                        this,
                        HelpNavigator.Topic,
                        "Full Document Class Wizard - Document Metadata",
                        false,
                        HelpEventSource.UserInterface,
                        null);
                }
                else
                {
                    DordaRio.ShowHelp(
                        this,
                        HelpNavigator.Topic,
                        "Standard Document Class Wizard - Document Metadata",
                        false,
                        HelpEventSource.UserInterface,
                        null);
                }
            }
            else if (wizard1.Page is DocumentPage)
            {
                if (IntroPage.GetWizardType() == CreateWizardType.Full)
                {
                    DordaRio.ShowHelp(
                        this,
                        HelpNavigator.Topic,
                        "Full Document Class Wizard - Document Location",
                        false,
                        HelpEventSource.UserInterface,
                        null);
                }
                else
                {
                    DordaRio.ShowHelp(
                        this,
                        HelpNavigator.Topic,
                        "Standard Document Class Wizard - Document Location",
                        false,
                        HelpEventSource.UserInterface,
                        null);
                }
            }
            else if (wizard1.Page is SampleImagePage)
            {
                // The sample-image page uses the Full topic whatever wizard type the intro page
                // reports.
                DordaRio.ShowHelp(
                    this,
                    HelpNavigator.Topic,
                    "Full Document Class Wizard - Sample Images",
                    false,
                    HelpEventSource.UserInterface,
                    null);
            }
            else
            {
                // Covers the intro page, the end page and any page type not tested above by
                // passing the page itself.
                DordaRio.ShowHelp(wizard1.Page);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // These calls run whether disposing is true or false, and always before base.Dispose.
            DordaRio.UnregisterControl(IntroPage);
            DordaRio.UnregisterControl(EndPage);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
