using Obnevio.Metadata.ComponentModel;
using Obnevio.Metadata.UI.Error;
using System;
using System.Windows.Forms;

namespace Obnevio.Metadata.UI
{
    /// <summary>
    /// The Metadata dialog
    /// </summary>
    public partial class MetadataDialog : FormWithLocalizer
    {
        /// <summary>
        /// Contains a boolean indicating whether the field applied to all dialog should be enabled or not.
        /// </summary>
        public bool MetadataApplyAll { get { return uxMetadataApplyAll.Checked; } }

        /// <summary>
        /// This is replaced only by a non-null theme passed to the constructor.
        /// </summary>
        private IMetadataTheme theme = MetadataTheme.Default;
        private MetadataPropertyDesigner propertyDesigner;

        /// <summary>
        /// This indexes MetadataHelpId.HelpUrls. It is recomputed whenever the selected page
        /// changes, so help follows the visible page.
        /// </summary>
        private int helpId;


        /// <summary>
        /// Initializes an instance 
        /// </summary>
        /// <param name="theme">The theme to apply; the default theme is used when null.</param>
        /// <param name="designer">Metadata property designer</param>
        /// <param name="dialogTxt">The dialog title text</param>
        public MetadataDialog(IMetadataTheme theme, MetadataPropertyDesigner designer, string dialogTxt)
            : this(theme, designer, dialogTxt, false, false)
        {
        }

        /// <summary>
        /// Initializes an instance 
        /// </summary>
        /// <param name="theme">The theme to apply; the default theme is used when null.</param>
        /// <param name="designer">Metadata property designer</param>
        /// <param name="dialogTxt">The dialog title text</param>
        /// <param name="showMetadataApplyAll">Determines whether the bulk update checkbox should be shown in the metadata dialog</param>
        public MetadataDialog(IMetadataTheme theme, MetadataPropertyDesigner designer, string dialogTxt, bool showMetadataApplyAll)
            : this(theme, designer, dialogTxt, showMetadataApplyAll, true)
        {
        }

        /// <summary>
        /// The public three-argument overload keeps the dialog out of the taskbar. The
        /// four-argument overload shows it there.
        /// </summary>
        private MetadataDialog(IMetadataTheme theme, MetadataPropertyDesigner designer, string dialogTxt, bool showMetadataApplyAll, bool showInTaskbar)
        {
            InitializeComponent();

            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            // Each button's visible text and accessible name come from the same resource string,
            // so they always match.
            this.uxCancel.AccessibleName = this.uxCancel.Text = Properties.Resources.Cancel;
            this.uxHelp.AccessibleName = this.uxHelp.Text = Properties.Resources.HelpText;
            this.uxOK.AccessibleName = this.uxOK.Text = Properties.Resources.OK;
            this.uxMetadataApplyAll.AccessibleName = this.uxMetadataApplyAll.Text = Properties.Resources.MetadataApplyAll_Text;
            this.ShowInTaskbar = showInTaskbar;

            // This is checked before any use of the designer. It throws after the controls exist,
            // so the half-built form is simply discarded.
            if (designer == null)
            {
                throw ER.NewArgumentNullException("designer");
            }
            this.propertyDesigner = designer;
            this.helpId = this.propertyDesigner.GetHelpTopic();


            if (theme != null)
                this.theme = theme;

            // Title precedence: a non-empty caller text first, then the import title, then the
            // default metadata title.
            if (!string.IsNullOrEmpty(dialogTxt))
                this.Text = dialogTxt;
            else if (this.propertyDesigner.IsImport)
                this.Text = Properties.Resources.ImportDialogText;
            else
                this.Text = Properties.Resources.MetadataDialogText;

            // These are subscribed before Initialize so that validity or page changes raised while
            // it loads are not missed.
            this.uxMetadataContainer.MetadataValidChanged += PropertyControl_MetadataValidChanged;
            this.uxMetadataContainer.SelectedMetadataPageChanged += PropertyControl_SelectedMetadataPageChanged;
            this.uxMetadataContainer.Initialize(this.theme, this.propertyDesigner, this.propertyDesigner.MetadataProperty);

            // The container shrinks to make room for the checkbox. For example, a 17 px checkbox
            // with a 3 px top margin and a 3 px container bottom margin shrinks it by 23 px.
            if (showMetadataApplyAll)
                this.uxMetadataContainer.Height -= (this.uxMetadataApplyAll.Height + this.uxMetadataApplyAll.Margin.Top + this.uxMetadataContainer.Margin.Bottom);
            this.uxMetadataApplyAll.Visible = showMetadataApplyAll;
        }

        /// <summary>
        /// Occurs after MetadataCell is committed to original property and is used for updating the grid. 
        /// </summary>
        public event MetadataCommitHandler MetadataCommitted;

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            MetadataHelpProvider.ShowHelp(this, MetadataHelpId.HelpUrls[this.helpId]);
            // Marking the request handled stops the base class from passing it on to a parent.
            hevent.Handled = true;
            base.OnHelpRequested(hevent);
        }

        private void PropertyControl_MetadataValidChanged(object sender, ChangedEventArgs<bool> e)
        {
            // OK is enabled only while the edited values are valid.
            uxOK.Enabled = e.NewValue;
        }

        private void PropertyControl_SelectedMetadataPageChanged(object sender, ChangedEventArgs<ObnevioMetadataPage> e)
        {
            this.propertyDesigner.SelectedPage = e.NewValue;
            this.helpId = this.propertyDesigner.GetHelpTopic();
        }

        /// <summary>
        /// uxOK carries DialogResult.OK, so the form closes after this handler unless DialogResult
        /// is reset. With no subscriber, the dialog closes with OK.
        /// </summary>
        private void uxOK_Click(object sender, EventArgs e)
        {
            if (this.MetadataCommitted != null)
            {
                // A false result from the commit keeps the dialog open. With several subscribers,
                // only the last one's result counts.
                if (!this.MetadataCommitted.Invoke(EventArgs.Empty))
                {
                    DialogResult = DialogResult.None;
                }
            }
        }

        private void uxHelp_Click(object sender, EventArgs e)
        {
            MetadataHelpProvider.ShowHelp(this, MetadataHelpId.HelpUrls[this.helpId]);
        }
    }
}
