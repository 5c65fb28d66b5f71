/*
 * Shows five option groups, each a button with a title and a description, and lets the user edit a
 * settings object for each. The constructor fills the titles, descriptions and button icons from
 * attributes on five options page types. Each button opens a modal hosted options dialog on a new
 * instance of the matching type. The result is stored in a field that other code in the assembly
 * reads and writes through the internal properties. The unidentified documents group is disabled
 * unless the license has the matching feature.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.QuickFields.Options;
using Obnevio.QuickFields.Runtime;
using Obnevio.UI;
using Obnevio.UI.Wizard;

namespace Obnevio.QuickFields.Wizards.Pages
{
    /// <summary>
    /// The additional session settings wizard page.
    /// </summary>
    [HelpTopic( Keyword = "Full and Std Wizard - Additional Session Settings" )]
    partial class SessionSettingsPage : WizardPage
    {
        /// <summary>
        /// Each settings field stays null until it is assigned through its property or a dialog
        /// returns OK; while it is null, the dialog starts from the page type's default options
        /// object.
        /// </summary>
        SessionGeneralSettings general;
        SessionSecuritySettings security;
        SessionUnidentifiedDocumentsSettings unidentifiedDocuments;
        SessionSlideShowSettings slideShow;
        SessionScheduleSettings schedule;
        /// <summary>
        /// Read only by the unidentified documents handler, which uses it to suggest a profile.
        /// </summary>
        SessionConnectionProfile profile;

        /// <summary>
        /// Initializes a new instance of the <see cref="SessionSettingsPage"/> class.
        /// </summary>
        public SessionSettingsPage()
        {
            this.InitializeComponent();

            // Each type passed here is also the type the matching click handler instantiates, so
            // the labels describe the page that actually opens.
            InitializeOptionsControls(typeof(SessionOptions), this.uxGeneralButton, this.uxGeneralTitle, this.uxGeneralDesc);
            InitializeOptionsControls(typeof(SecurityOptions), this.uxPermissionsButton, this.uxPermissionsTitle, this.uxPermissionsDesc);
            InitializeOptionsControls(typeof(UnidentifiedDocumentsOptions), this.uxUnidentifiedButton, this.uxUnidentifiedTitle, this.uxUnidentifiedDesc);
            InitializeOptionsControls(typeof(SlideShowOptions), this.uxSlideShowButton, this.uxSlideShowTitle, this.uxSlideShowDesc);
            InitializeOptionsControls(typeof(ScheduleOptions), this.uxScheduleButton, this.uxScheduleTitle, this.uxScheduleDesc);
            // A disabled button raises no Click, so the unidentified documents dialog cannot be
            // opened without this feature.
            if (!QFLicenseManager.HasFeature("Unidentified Classification"))
            {
                uxUnidentifiedButton.Enabled = false;
                uxUnidentifiedDesc.Enabled = false;
                uxUnidentifiedTitle.Enabled = false;
            }                    
        }

        /// <summary>
        /// Any attribute missing from the type leaves that control's text or image as the designer
        /// resources set it.
        /// </summary>
        private void InitializeOptionsControls(Type optionsPageType, Button editButton, Label title, Label description)
        {
            BitmapAttribute buttonImageAttribute =
                AttributeHelper.GetAttribute<BitmapAttribute>( optionsPageType );
            if (buttonImageAttribute != null)
            {
                // The icon is disposed once it has been converted; the button keeps only the
                // bitmap that ToBitmap returns.
                using (Icon icon = new Icon(buttonImageAttribute.Icon, 32, 32))
                {
                    editButton.Image = icon.ToBitmap();
                }
            }
            DisplayNameAttribute displayNameAttribute =
                AttributeHelper.GetAttribute<DisplayNameAttribute>( optionsPageType );
            if (displayNameAttribute != null)
            {
                title.Text = displayNameAttribute.DisplayName;
            }
            DescriptionAttribute descriptionAttribute =
                AttributeHelper.GetAttribute<DescriptionAttribute>( optionsPageType );
            if (descriptionAttribute != null)
            {
                description.Text = descriptionAttribute.Description;
            }
        }

        /// <summary>
        /// Gets or sets the image to display on the wizard page header.
        /// </summary>
        /// <value>The image to display on the wizard page header.</value>
        public override System.Drawing.Image Image
        {
            get { return uxHeader.Image; }
            set { uxHeader.Image = value; }
        }

        internal SessionGeneralSettings SessionSettings
        {
            get { return general; }
            set { general = value; }
        }

        internal SessionSecuritySettings SecuritySettings
        {
            get { return security; }
            set { security = value; }
        }

        internal SessionUnidentifiedDocumentsSettings UnidentifiedDocumentsSettings
        {
            get { return unidentifiedDocuments; }
            set { unidentifiedDocuments = value; }
        }

        internal SessionScheduleSettings ScheduleSettings
        {
            get { return schedule; }
            set { schedule = value; }
        }

        internal SessionSlideShowSettings SlideShowSettings
        {
            get { return slideShow; }
            set { slideShow = value; }
        }

        internal SessionConnectionProfile ConnectionProfile
        {
            get { return profile; }
            set { profile = value; }
        }

        /// <summary>
        /// Returns the dialog's value only when the user clicks OK; on cancel it returns the same
        /// value reference that was passed in, which may be null.
        /// </summary>
        object ShowOptionsDialog(IHostedOptionsPage optionsPage, Object value)
        {
            using (HostedOptionsDialog dlg = new HostedOptionsDialog())
            {
                // RightToLeftLayout mirrors the dialog only when RightToLeft is Yes, so copying
                // the page's RightToLeft decides whether mirroring happens.
                dlg.RightToLeftLayout = true;
                dlg.RightToLeft = RightToLeft;
                // This is true only when the option control has exactly one child control, such as
                // a single group box wrapping everything.
                dlg.AutoDetectAndRemoveGroupBox = optionsPage.OptionControl.Controls.Count == 1;
                dlg.HostedPage = optionsPage;
                // The dialog edits the object that CloneOptionsObject returns rather than value
                // itself, or a default object when no settings exist yet.
                dlg.Value = value == null ? optionsPage.CreateDefaultOptionsObject() : optionsPage.CloneOptionsObject(value);
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    return dlg.Value;
                }
            }
            return value;
        }

        private void uxGeneralButton_Click(object sender, EventArgs e)
        {
            this.SessionSettings = (SessionGeneralSettings)ShowOptionsDialog(new SessionOptions(), this.SessionSettings);
        }

        private void uxPermissionsButton_Click(object sender, EventArgs e)
        {
            this.SecuritySettings = (SessionSecuritySettings)ShowOptionsDialog(new SecurityOptions(), this.SecuritySettings);
        }

        private void uxUnidentifiedButton_Click(object sender, EventArgs e)
        {
            UnidentifiedDocumentsOptions options = new UnidentifiedDocumentsOptions();
            // The user may not change profiles here; the wizard's connection profile is offered as
            // a suggestion only when one has been set.
            options.AllowProfilesToBeModified = false;
            if (this.ConnectionProfile != null)
            {
                options.SetSuggestedProfile( this.ConnectionProfile );
            }
            this.UnidentifiedDocumentsSettings = (SessionUnidentifiedDocumentsSettings)ShowOptionsDialog( options, this.UnidentifiedDocumentsSettings );
        }

        private void uxSlideShowButton_Click(object sender, EventArgs e)
        {
            this.SlideShowSettings = (SessionSlideShowSettings)ShowOptionsDialog(new SlideShowOptions(), this.SlideShowSettings);
        }

        private void uxScheduleButton_Click(object sender, EventArgs e)
        {
            this.ScheduleSettings = (SessionScheduleSettings)ShowOptionsDialog(new ScheduleOptions(), this.ScheduleSettings);
        }
    }
}
