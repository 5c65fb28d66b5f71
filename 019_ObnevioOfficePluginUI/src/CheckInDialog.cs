/*
 * Lets the user pick a local file for check-in, either by typing a path or through an open-file
 * dialog, and returns it in LocalCopyPath once accepted. The caller sets LocalCopyPath, which is
 * copied into the path box on Load, and AcceptFilter, which filters the browse dialog, before
 * showing the form. The OK button is enabled only while the path box has text. On OK the path must
 * name an existing file, or a warning is shown and the dialog stays open.
 */
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Base.Utility;
using System;
using System.Windows.Forms;
using Obnevio.OfficePlugin.Resource.Properties;
using LocalLfResources = Obnevio.OfficePlugin.Resource.Properties.Resources;
using System.Linq;
using Utility = Obnevio.OfficePlugin.Base.Utility;

namespace Obnevio.OfficePlugin.UI
{
    public partial class CheckInDialog : FormWithLocalizer
    {
        /// <summary>
        /// Set before showing to seed the path box; after a successful OK it holds the accepted
        /// path.
        /// </summary>
        public string LocalCopyPath { get; set; }
        /// <summary>
        /// Passed unchanged to OpenFileDialog.Filter, so it must use that dialog's filter syntax.
        /// </summary>
        public string AcceptFilter { get; set; }

        /// <summary>
        /// Shared between selectButton_Click and ShowFileSelector, and may be written from a
        /// separate STA thread.
        /// </summary>
        private string filePath = string.Empty;

        public CheckInDialog()
        {
            InitializeComponent(); SetRightToLeftLayout();
        }

        protected override void LoadLocalizedStrings()
        {
            uxLocTitle.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.Checkin_Select_Document;
            uxOK.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.RES12008;
            uxCancel.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.RES12009;
            uxHelp.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.RES12074;
            this.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.RES12041;
            base.LoadLocalizedStrings();
        }

        private void ShowFileSelector()
        {
            using (OpenFileDialog fileSelector = new OpenFileDialog())
            {
                fileSelector.Multiselect = false;
                fileSelector.Filter = AcceptFilter;
                fileSelector.FilterIndex = 0;
                // On cancel filePath keeps its entry value, which selectButton_Click sets to the
                // current box text, so the box stays unchanged.
                if (fileSelector.ShowDialog() == DialogResult.OK)
                {
                    filePath = fileSelector.FileName;
                }
            }
        }

        private void selectButton_Click(object sender, EventArgs e)
        {
            filePath = uxLocValue.Text;
            // OpenFileDialog needs a single-threaded apartment, so on any other thread the
            // selector runs on a new STA thread. Join blocks until that dialog closes, so filePath
            // is read only after it has been written.
            if (System.Threading.Thread.CurrentThread.GetApartmentState() == System.Threading.ApartmentState.STA)
            {
                ShowFileSelector();
            }
            else
            {
                System.Threading.Thread action = new System.Threading.Thread(ShowFileSelector);
                action.SetApartmentState(System.Threading.ApartmentState.STA);
                action.Start();
                action.Join();
            }

            if (filePath != uxLocValue.Text)
            {
                // Changing the text raises TextChanged, which re-runs the OK-button check.
                uxLocValue.Text = filePath;
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(uxLocValue.Text) || !LongFile.Exists(uxLocValue.Text))
                {
                    MessageBoxUtil.ShowWarning(Obnevio.OfficePlugin.Resource.Properties.Resources.Checkin_No_Local_Copy, Obnevio.OfficePlugin.Resource.Properties.Resources.WARNING_CAPTAIN);
                    // uxOK carries DialogResult.OK from the designer, so resetting it to None is
                    // what keeps the form open for correction.
                    this.DialogResult = DialogResult.None;
                    return;
                }

                // A locked file only produces a warning; the path is still accepted below.
                if (Utility.IOUtil.IsFileLocked(uxLocValue.Text))
                {
                    MessageBoxUtil.ShowWarning(Obnevio.OfficePlugin.Resource.Properties.Resources.Checkin_LocalCopy_InUse, Obnevio.OfficePlugin.Resource.Properties.Resources.WARNING_CAPTAIN);
                }

                this.LocalCopyPath = uxLocValue.Text;
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                // Any exception keeps the dialog open and is reported as an error.
                this.DialogResult = DialogResult.None;
                LFMessageBoxUtil.ShowException(Obnevio.OfficePlugin.Resource.Properties.Resources.ERROR_CAPTAIN, ex);
            }
        }

        private void helpButton_Click(object sender, EventArgs e)
        {
            HelpUrl.ShowHelp(104);
        }

        private void pathTextBox_TextChanged(object sender, EventArgs e)
        {
            // Only emptiness is checked here; whether the file exists is checked when OK is
            // clicked.
            uxOK.Enabled = (!string.IsNullOrEmpty(uxLocValue.Text));
        }

        private void CheckInDialog_Load(object sender, EventArgs e)
        {
            // Seeds the box from LocalCopyPath; any resulting text change sets the OK button's
            // state through pathTextBox_TextChanged.
            uxLocValue.Text = this.LocalCopyPath;
        }
    }
}
