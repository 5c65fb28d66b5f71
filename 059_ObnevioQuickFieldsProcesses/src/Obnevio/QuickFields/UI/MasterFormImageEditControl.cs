/*
 * Edit-panel control with three links for filling a master form image: scan, import, and copy from
 * the current sample image. Each link handler takes the MasterFormContainer held in Value and
 * picks its selected MasterForm. It hands that form and the current item designer to a
 * MasterFormManager call, then updates the designer. Save and Load do nothing, so the control
 * writes no value of its own. Its icons are bitmaps made from 16 by 16 resource icons and freed in
 * Dispose, and any exception in a handler is logged and shown in an error box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.BatchProcessor;
using Obnevio.QuickFields;
using Obnevio.BatchProcessor.ComponentModel;
using PropertyValueChangedEventArgs = Obnevio.ComponentModel.PropertyValueChangedEventArgs;

namespace Obnevio.QuickFields.UI
{
    public class MasterFormImageEditControl : Obnevio.UI.EditPanel.EditPanelControlBase
    {
        private readonly Color thumbnailBorderColor = Color.Black;
        private readonly Color thumbnailBackColor = SystemColors.AppWorkspace;
        private readonly int thumbnailHeight = 99;
        private readonly int thumbnailWidth = 128;
        private DateTime generateTime = DateTime.Now;

        private readonly double heightWidthRatio;
        private LinkLabel uxScanImage;
        private LinkLabel uxImportImage;
        private LinkLabel uxCopy;
        private PictureBox uxScanIcon;
        private PictureBox uxCopyIcon;
        private PictureBox uxImportIcon;

        public MasterFormImageEditControl()
        {
            this.InitializeComponent();

            // The using block frees only the Icon; ToBitmap returns a separate Bitmap, which stays
            // in the PictureBox until Dispose frees it.
            using (Icon scan = new Icon(Obnevio.QuickFields.Processes.Resources.ScanMasterFormImage, 16, 16))
            {
                uxScanIcon.Image = scan.ToBitmap();
            }
            using (Icon copy = new Icon(Obnevio.QuickFields.Processes.Resources.CopyMasterFormFromSampleImage, 16, 16))
            {
                uxCopyIcon.Image = copy.ToBitmap();
            }
            using (Icon import = new Icon(Obnevio.QuickFields.Processes.Resources.ImportMasterFormImage, 16, 16))
            {
                uxImportIcon.Image = import.ToBitmap();
            }
            // Thumbnail height over width: 99 / 128 = 0.7734375.
            heightWidthRatio = (double)this.thumbnailHeight / (double)this.thumbnailWidth;
        }

        public override void Save()
        {
        }

        public override void Load()
        {
        }

        /// <summary>
        /// Keyboard entry into the property puts focus on the scan link; EditValue instead moves on
        /// to the next property, as there is no value to type here.
        /// </summary>
        public override void EditProperty()
        {
            this.uxScanImage.Focus();
        }

        public override void EditValue()
        {
            this.SelectNextProperty();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Frees the three bitmaps that the constructor made from the resource icons.
                this.uxScanIcon.Image.Dispose();
                this.uxCopyIcon.Image.Dispose();
                this.uxImportIcon.Image.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnValueChanged(PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // Load is empty here, so a value change does nothing beyond the base handling.
            this.Load();
        }

        protected override void OnReadOnlyChanged()
        {
            // Read-only disables the whole control, links and icons included.
            this.Enabled = !this.ReadOnly;
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MasterFormImageEditControl));
            this.uxScanImage = new System.Windows.Forms.LinkLabel();
            this.uxImportImage = new System.Windows.Forms.LinkLabel();
            this.uxCopy = new System.Windows.Forms.LinkLabel();
            this.uxScanIcon = new System.Windows.Forms.PictureBox();
            this.uxCopyIcon = new System.Windows.Forms.PictureBox();
            this.uxImportIcon = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.uxScanIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxCopyIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxImportIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // uxScanImage
            // 
            resources.ApplyResources(this.uxScanImage, "uxScanImage");
            this.uxScanImage.Name = "uxScanImage";
            this.uxScanImage.TabStop = true;
            this.uxScanImage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleScanImage_LinkClicked);
            // 
            // uxImportImage
            // 
            resources.ApplyResources(this.uxImportImage, "uxImportImage");
            this.uxImportImage.Name = "uxImportImage";
            this.uxImportImage.TabStop = true;
            this.uxImportImage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleImportImage_LinkClicked);
            // 
            // uxCopy
            // 
            resources.ApplyResources(this.uxCopy, "uxCopy");
            this.uxCopy.Name = "uxCopy";
            this.uxCopy.TabStop = true;
            this.uxCopy.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleCopy_LinkClicked);
            // 
            // uxScanIcon
            // 
            resources.ApplyResources(this.uxScanIcon, "uxScanIcon");
            this.uxScanIcon.Name = "uxScanIcon";
            this.uxScanIcon.TabStop = false;
            // 
            // uxCopyIcon
            // 
            resources.ApplyResources(this.uxCopyIcon, "uxCopyIcon");
            this.uxCopyIcon.Name = "uxCopyIcon";
            this.uxCopyIcon.TabStop = false;
            // 
            // uxImportIcon
            // 
            resources.ApplyResources(this.uxImportIcon, "uxImportIcon");
            this.uxImportIcon.Name = "uxImportIcon";
            this.uxImportIcon.TabStop = false;
            // 
            // MasterFormImageEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.uxImportIcon);
            this.Controls.Add(this.uxCopyIcon);
            this.Controls.Add(this.uxScanIcon);
            this.Controls.Add(this.uxCopy);
            this.Controls.Add(this.uxImportImage);
            this.Controls.Add(this.uxScanImage);
            this.DoubleBuffered = true;
            this.Name = "MasterFormImageEditControl";
            ((System.ComponentModel.ISupportInitialize)(this.uxScanIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxCopyIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxImportIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Falls back to the first form when nothing is selected (-1) or the index is past the end,
        /// e.g. SelectedIndex 3 with Count 2 returns formContainer[0]. If Value is not a
        /// MasterFormContainer, formContainer is null and the resulting exception is caught by the
        /// calling handler.
        /// </summary>
        private MasterForm GetSelectedMasterForm(MasterFormContainer formContainer)
        {
            MasterForm selectedForm = null;
            if (formContainer.SelectedIndex == -1 || formContainer.SelectedIndex >= formContainer.Count)
            {
                selectedForm = formContainer[0];
            }
            else
            {
                selectedForm = formContainer[formContainer.SelectedIndex];
            }
            return selectedForm;
        }

        private void HandleScanImage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                MasterFormContainer formContainer = this.Value as MasterFormContainer;
                MasterForm selectedForm = this.GetSelectedMasterForm(formContainer);
                if (selectedForm != null)
                {
                    // The designer is passed through an as cast, so it is null when the current
                    // item designer does not implement IMasterFormContainerDesigner.
                    MasterFormManager.ScanMasterForm(selectedForm, BPManager.Instance.CurrentItemDesigner as IMasterFormContainerDesigner);
                }
                // ViewItem runs whether or not a form was found, unlike in the import and copy
                // handlers.
                BPManager.Instance.CurrentItemDesigner.ViewItem(selectedForm);
            }
            catch (Exception ex)
            {
                // The error is both logged by the project and shown to the user in a box.
                Project.BaseProject.ShowErrorMessage(ex, isLogError: true);
                BPManager.ShowErrorBox(ex.Message);
            }
        }

        private void HandleImportImage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                MasterFormContainer formContainer = this.Value as MasterFormContainer;
                MasterForm selectedForm = this.GetSelectedMasterForm(formContainer);
                if (selectedForm != null)
                {
                    MasterFormManager.ImportMasterForm(selectedForm, BPManager.Instance.CurrentItemDesigner as IMasterFormContainerDesigner);
                    BPManager.Instance.CurrentItemDesigner.ViewItem(selectedForm);
                }
            }
            catch (Exception ex)
            {
                Project.BaseProject.ShowErrorMessage(ex, isLogError: true);
                BPManager.ShowErrorBox(ex.Message);
            }
        }

        private void HandleCopy_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                MasterFormContainer formContainer = this.Value as MasterFormContainer;
                MasterForm selectedForm = this.GetSelectedMasterForm(formContainer);
                if (selectedForm != null)
                {
                    MasterFormManager.CreateMasterFormFromSampleImage(selectedForm, BPManager.Instance.CurrentItemDesigner as IMasterFormContainerDesigner, null);
                    // The copied form becomes the designer's current sample image, the sample view
                    // is refreshed, and the property viewer moves to MasterFormName.
                    BPManager.Instance.CurrentItemDesigner.CurrentSampleImage = selectedForm;
                    QFItemDesigner.RefreshCurrentSampleImage();
                    BPManager.Instance.PropertyViewer.SelectProperty("MasterFormName");
                }
            }
            catch (Exception ex)
            {
                Project.BaseProject.ShowErrorMessage(ex, isLogError: true);
                BPManager.ShowErrorBox(ex.Message);
            }
        }

    }
}
