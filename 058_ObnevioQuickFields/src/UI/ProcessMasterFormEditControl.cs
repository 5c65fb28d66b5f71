/*
 * Shows a thumbnail preview of the selected master form in an edit panel, along with scan, import
 * and copy actions that change that form. Load, Refresh and value changes all call Regenerate,
 * which shows a placeholder at once and queues GenerateThumbnail on the thread pool. The worker
 * returns its result to the UI thread through Invoke. The shared generateTime field records the
 * newest request, so an older result that finishes late is dropped. Each action resolves the form
 * through GetSelectedMasterForm, hands it to MasterFormManager, and then marks the current
 * designer item as modified.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.UI.EditPanel;

namespace Obnevio.QuickFields.UI
{
    public class ProcessMasterFormEditControl : EditPanelControlBase
    {
        /// <summary>
        /// Target height divided by width of the thumbnail box, 132 / 102 ≈ 1.294;
        /// GenerateThumbnail compares each image's ratio with it to pick the limiting side.
        /// </summary>
        readonly double heightWidthRatio;
        readonly Color thumbnailBorderColor = Color.Black;
        readonly Color thumbnailBackColor = SystemColors.AppWorkspace;

        /// <summary>
        /// Thumbnail content size in pixels; the final bitmap adds border on every side, so it is
        /// 104 × 134.
        /// </summary>
        readonly int thumbnailHeight = 132;
        readonly int thumbnailWidth = 102;
        readonly int border = 1;
        Label uxUserFormId;
        LinkLabel uxScanImage;
        LinkLabel uxImportImage;
        LinkLabel uxCopy;
        PictureBox uxScanIcon;
        PictureBox uxCopyIcon;
        PictureBox uxImportIcon;
        PictureBox uxMasterFormPreview;

        /// <summary>
        /// Time stamp of the newest thumbnail request; only results stamped with this time or later
        /// are shown.
        /// </summary>
        DateTime generateTime = DateTime.Now;

        /// <summary>
        /// Each icon is turned into a 16 × 16 bitmap and the Icon is disposed at once; the bitmaps
        /// stay owned by the picture boxes and are freed in Dispose.
        /// </summary>
        public ProcessMasterFormEditControl()
        {
            InitializeComponent();
            using (Icon icon = new Icon(Resources.ScanMasterFormImage, 16, 16))
            {
                uxScanIcon.Image = icon.ToBitmap();
            }

            using (Icon icon = new Icon(Resources.CopyMasterFormFromSampleImage, 16, 16))
            {
                uxCopyIcon.Image = icon.ToBitmap();
            }

            using (Icon icon = new Icon(Resources.ImportMasterFormImage, 16, 16))
            {
                uxImportIcon.Image = icon.ToBitmap();
            }

            uxUserFormId.Text = String.Empty;
            heightWidthRatio = (double)thumbnailHeight / (double)thumbnailWidth;
        }

        /// <summary>
        /// Centres the preview horizontally and clamps to 0 when the control is narrower than the
        /// preview; the null check skips centring until the preview exists.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (uxMasterFormPreview != null)
                uxMasterFormPreview.Left = Math.Max(0, (Width - uxMasterFormPreview.Width) / 2);
        }

        /// <summary>
        /// When there is no container, it is empty, or its first form's image file does not exist,
        /// the "no master form" placeholder is set synchronously and no work is queued; otherwise a
        /// "generating" icon is shown while the worker runs.
        /// </summary>
        void Regenerate()
        {
            using (Icon icon = new Icon(Resources.GeneratingThumbnail, 16, 16))

            {
                MasterFormContainer formContainer = Value as MasterFormContainer;
                if (formContainer == null || formContainer.Count == 0 || !File.Exists(formContainer[0].ImageFile))
                {
                    SetImage(Resources.NoMasterFormSetIcon.ToBitmap(), Resources.NoMasterFormSet);
                    return;
                }

                SetImage(icon.ToBitmap(), Resources.Generating);
            }
            // Stamped at request time and passed to the worker, so only the latest request's
            // result is accepted.
            DateTime requestTime = DateTime.Now;
            // DateTime.Now can repeat between fast calls, so the stamp is bumped one tick past the
            // previous one; each request is then strictly newer and older results fail the check
            // in SetImageSafe.
            if (requestTime <= generateTime)
                requestTime = generateTime.AddTicks(1);
            generateTime = requestTime;
            ThreadPool.QueueUserWorkItem(new WaitCallback(GenerateImage), new object[] { Value, requestTime });
        }

        /// <summary>
        /// Matches SetImageSafe so the worker thread can marshal a result to the UI thread through
        /// Invoke.
        /// </summary>
        private delegate void SetImageCallback(Image image, DateTime time, string label);

        /// <summary>
        /// The preview box owns its image, so the old one is disposed before it is replaced;
        /// callers must pass a bitmap they no longer use.
        /// </summary>
        void SetImage(Image icon, string label)
        {
            if (uxMasterFormPreview.Image != null)
                uxMasterFormPreview.Image.Dispose();
            uxMasterFormPreview.Image = icon;
            uxUserFormId.Text = label;
        }


        /// <summary>
        /// Runs on the UI thread through Invoke; a result whose time is earlier than generateTime is
        /// ignored, so a slower earlier request cannot overwrite a newer one.
        /// </summary>
        void SetImageSafe(Image img, DateTime time, string text)
        {
            if (generateTime <= time)
                SetImage(img, text);
        }

        /// <summary>
        /// Runs on a thread pool thread; state is the object[] { container, requestTime } built by
        /// Regenerate.
        /// </summary>
        void GenerateImage(object state)
        {
            object[] request = (object[])state;
            MasterFormContainer formContainer = request[0] as MasterFormContainer;
            DateTime requestTime = (DateTime)request[1];
            MasterForm selectedMasterForm = GetSelectedMasterForm(formContainer);

            // Invoke needs a window handle, so the worker waits up to 20 × 50 ms = 1 second for
            // it; if none appears, the result is dropped.
            if (!IsHandleCreated)
            {
                for (int i = 0; i < 20; i++)
                {
                    Thread.Sleep(50);
                    if (IsHandleCreated)
                        break;
                }
            }
            if (IsHandleCreated)
            {
                try
                {
                    // The thumbnail is built on the worker thread; only applying it runs on the UI
                    // thread.
                    Invoke(new SetImageCallback(SetImageSafe), GenerateThumbnail(selectedMasterForm.Filename), requestTime, selectedMasterForm.UserId);
                }
                catch (Exception ex)
                {
                    BaseProject.ShowErrorMessage(ex, true);
                    // The error image is sent with the same request time, so it too is ignored if
                    // a newer request exists.
                    try
                    {
                        Invoke(new SetImageCallback(SetImageSafe), Resources.ThumbnailError, requestTime, Resources.Error);
                    }
                    catch (InvalidOperationException)
                    {
                        // The panel was closed while the thumbnail was being built.
                    }

                }
            }
        }

        /// <summary>
        /// Falls back to the first form when SelectedIndex is -1 or out of range; for example,
        /// Count 3 and SelectedIndex 5 give formContainer[0]. An empty or missing container shows
        /// the "no form" icon, stamped with the current time, and returns null.
        /// </summary>
        MasterForm GetSelectedMasterForm(MasterFormContainer formContainer)
        {
            if (formContainer == null || formContainer.Count == 0)
            {
                Invoke(new SetImageCallback(SetImageSafe), Resources.NoMasterFormSetIcon.ToBitmap(), DateTime.Now, Resources.NoForm);
                return null;
            }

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

        /// <summary>
        /// Loads the image and scales it to fit the 102 × 132 box, keeping its aspect ratio. It
        /// centres the result on the workspace background inside a 1-pixel black frame. Returns
        /// null after reporting any unexpected error.
        /// </summary>
        Bitmap GenerateThumbnail(string filename)
        {
            Bitmap bmp = null;
            try
            {
                if (!String.IsNullOrEmpty(filename) && File.Exists(filename))
                {
                    try
                    {
                        //Cloning was necessary to handle ExternalExceptions when bitmaps were disposed.

                        using (Bitmap img = new Bitmap(filename))
                        {
                            // The copy lets the file-backed bitmap be disposed as soon as the
                            // using block ends.
                            bmp = (Bitmap)img.Clone();
                        }
                    }
                    catch (ArgumentException)
                    {
                        // An ArgumentException from the Bitmap constructor means the file could
                        // not be read as an image, so a white card with centred red "invalid
                        // format" text stands in for it.
                        bmp = new Bitmap(thumbnailWidth, thumbnailHeight);
                        Graphics g = Graphics.FromImage(bmp);
                        g.FillRectangle(Brushes.White, new Rectangle(0, 0, thumbnailWidth, thumbnailHeight));
                        using (Font font = new Font("Arial", 10, FontStyle.Bold))
                        {
                            TextFormatFlags flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | 
                                                    TextFormatFlags.WordBreak | TextFormatFlags.LeftAndRightPadding;
                            TextRenderer.DrawText(g, Resources.InvalidImageFormat, font, new Rectangle(0, 0, thumbnailWidth, thumbnailHeight), Color.Red, Color.White, flags);
                        }
                    }
                }
                else
                {
                    // A missing or empty file name gets the error resource image.
                    bmp = Resources.ThumbnailError;
                }

                //double the border since it is on each side (left and right, top and bottom)
                double oldRatio = (double)bmp.Height / (double)bmp.Width;
                int newImageHeight = thumbnailHeight;
                int newImageWidth = thumbnailWidth;
                Bitmap thumb = new Bitmap(thumbnailWidth + (2 * border), thumbnailHeight + (2 * border));
                
                // Determine proportions of new image
                if (bmp.Width > thumbnailWidth || bmp.Height > thumbnailHeight)
                {
                    // A tall image, for example 1000 × 2000 with ratio 2.0, is limited by height:
                    // width = (int)(132 / 2.0) = 66, and it is drawn at x = 1 + (102 − 66) / 2 =
                    // 19.
                    if (oldRatio >= heightWidthRatio) // oldHeight/thumbnailHeight >= oldWidth/thumbnailWidth
                    {
                        newImageWidth = (int)(thumbnailHeight / oldRatio);
                    }
                    else
                    {
                        // A wide image, for example 2000 × 1000 with ratio 0.5, is limited by
                        // width: height = (int)(102 × 0.5) = 51, and it is drawn at y = 1 + (132 −
                        // 51) / 2 = 41.
                        newImageHeight = (int)(thumbnailWidth * oldRatio);
                    }
                }
                else
                {
                    newImageWidth = bmp.Width;
                    newImageHeight = bmp.Height;
                }


                // Set new image back color and draw main image.
                using (Graphics g = Graphics.FromImage(thumb))
                {
                    using (Brush brush = new SolidBrush(thumbnailBackColor))
                    {
                        g.FillRectangle(brush, new Rectangle(Point.Empty, thumb.Size));
                    }

                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                    // The offsets centre the scaled image, and adding border keeps it inside the
                    // frame drawn next.
                    g.DrawImage(bmp, (new Rectangle(border + (thumbnailWidth - newImageWidth) / 2, 
                                                    border + (thumbnailHeight - newImageHeight) / 2, 
                                                    newImageWidth, 
                                                    newImageHeight)));

                    // Set new image border.
                    using (Brush brush = new SolidBrush(thumbnailBorderColor))
                    {
                        g.FillRectangle(brush, 0, 0, thumb.Width, border);             // top border
                        g.FillRectangle(brush, 0, 0, border, thumb.Height);            // left border
                        g.FillRectangle(brush, thumb.Width - border, 0, border, thumb.Height);     // right border
                        g.FillRectangle(brush, 0, thumb.Height - border, thumb.Width, border);     // bottom border
                    }
                }

                return thumb;
            }
            catch (Exception e)
            {
                BaseProject.ShowErrorMessage(e);
            }
            finally
            {
                if (bmp != null)
                    bmp.Dispose();
            }

            return null;
        }

        /// <summary>
        /// Rebuilds the thumbnail before the base repaint, since the incoming container may hold
        /// different forms.
        /// </summary>
        public override void Refresh()
        {
            Regenerate();
            //regenerate because the master forms may be different in the incomming MasterFormContainer
            base.Refresh();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // These bitmaps were created in the constructor and are not owned by any other
                // object.
                uxScanIcon.Image.Dispose();
                uxCopyIcon.Image.Dispose();
                uxImportIcon.Image.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProcessMasterFormEditControl));
            this.uxMasterFormPreview = new System.Windows.Forms.PictureBox();
            this.uxScanImage = new System.Windows.Forms.LinkLabel();
            this.uxImportImage = new System.Windows.Forms.LinkLabel();
            this.uxCopy = new System.Windows.Forms.LinkLabel();
            this.uxScanIcon = new System.Windows.Forms.PictureBox();
            this.uxCopyIcon = new System.Windows.Forms.PictureBox();
            this.uxImportIcon = new System.Windows.Forms.PictureBox();
            this.uxUserFormId = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.uxMasterFormPreview)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxScanIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxCopyIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxImportIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // uxMasterFormPreview
            // 
            this.uxMasterFormPreview.BackColor = System.Drawing.SystemColors.AppWorkspace;
            resources.ApplyResources(this.uxMasterFormPreview, "uxMasterFormPreview");
            this.uxMasterFormPreview.Name = "uxMasterFormPreview";
            this.uxMasterFormPreview.TabStop = false;
            this.uxMasterFormPreview.DoubleClick += new System.EventHandler(this.HandlePreviewDoubleClick);
            // 
            // uxScanImage
            // 
            resources.ApplyResources(this.uxScanImage, "uxScanImage");
            this.uxScanImage.AutoEllipsis = true;
            this.uxScanImage.Name = "uxScanImage";
            this.uxScanImage.TabStop = true;
            this.uxScanImage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.uxScanImage_LinkClicked);
            // 
            // uxImportImage
            // 
            resources.ApplyResources(this.uxImportImage, "uxImportImage");
            this.uxImportImage.AutoEllipsis = true;
            this.uxImportImage.Name = "uxImportImage";
            this.uxImportImage.TabStop = true;
            this.uxImportImage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.uxImportImage_LinkClicked);
            // 
            // uxCopy
            // 
            resources.ApplyResources(this.uxCopy, "uxCopy");
            this.uxCopy.AutoEllipsis = true;
            this.uxCopy.Name = "uxCopy";
            this.uxCopy.TabStop = true;
            this.uxCopy.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.uxCopy_LinkClicked);
            // 
            // uxScanIcon
            // 
            resources.ApplyResources(this.uxScanIcon, "uxScanIcon");
            this.uxScanIcon.Cursor = System.Windows.Forms.Cursors.Hand;
            this.uxScanIcon.Name = "uxScanIcon";
            this.uxScanIcon.TabStop = false;
            this.uxScanIcon.Click += new System.EventHandler(this.uxScanIcon_Click);
            // 
            // uxCopyIcon
            // 
            resources.ApplyResources(this.uxCopyIcon, "uxCopyIcon");
            this.uxCopyIcon.Cursor = System.Windows.Forms.Cursors.Hand;
            this.uxCopyIcon.Name = "uxCopyIcon";
            this.uxCopyIcon.TabStop = false;
            this.uxCopyIcon.Click += new System.EventHandler(this.uxCopyIcon_Click);
            // 
            // uxImportIcon
            // 
            resources.ApplyResources(this.uxImportIcon, "uxImportIcon");
            this.uxImportIcon.Cursor = System.Windows.Forms.Cursors.Hand;
            this.uxImportIcon.Name = "uxImportIcon";
            this.uxImportIcon.TabStop = false;
            this.uxImportIcon.Click += new System.EventHandler(this.uxImportIcon_Click);
            // 
            // uxUserFormId
            // 
            resources.ApplyResources(this.uxUserFormId, "uxUserFormId");
            this.uxUserFormId.Name = "uxUserFormId";
            // 
            // ProcessMasterFormEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.uxUserFormId);
            this.Controls.Add(this.uxImportIcon);
            this.Controls.Add(this.uxCopyIcon);
            this.Controls.Add(this.uxScanIcon);
            this.Controls.Add(this.uxCopy);
            this.Controls.Add(this.uxImportImage);
            this.Controls.Add(this.uxScanImage);
            this.Controls.Add(this.uxMasterFormPreview);
            this.DoubleBuffered = true;
            this.Name = "ProcessMasterFormEditControl";
            ((System.ComponentModel.ISupportInitialize)(this.uxMasterFormPreview)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxScanIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxCopyIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxImportIcon)).EndInit();
            this.ResumeLayout(false);

        }

        private void uxScanImage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ScanImage();
        }


        private void uxImportImage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ImportImage();

        }

        private void uxCopy_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            CopyImage();
        }

        /// <summary>
        /// The control edits the container in place through the manager calls, so there is nothing
        /// to write back.
        /// </summary>
        public override void Save()
        {
            //no need to save. MasterFormContainer doesn't need to be copied back
        }

        public override void Load()
        {
            Regenerate();
        }

        /// <summary>
        /// Any new value reloads the preview through Load and Regenerate.
        /// </summary>
        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            Load();
        }

        /// <summary>
        /// Disabling the whole control blocks all three actions and the double-click preview when
        /// read-only.
        /// </summary>
        protected override void OnReadOnlyChanged()
        {
            Enabled = !ReadOnly;
        }

        public override void EditProperty()
        {
            uxScanImage.Focus();
        }

        public override void EditValue()
        {
            SelectNextProperty();
        }

        /// <summary>
        /// Opens the selected form's sample image in the current item designer.
        /// </summary>
        private void HandlePreviewDoubleClick(object sender, EventArgs e)
        {
            var form = GetSelectedMasterForm(Value as MasterFormContainer);
            if (form != null)
            {
                BPManager.Instance.CurrentItemDesigner.ViewSampleImage(form);
            }
        }

        private void uxScanIcon_Click(object sender, EventArgs e)
        {
            ScanImage();
        }

        private void uxImportIcon_Click(object sender, EventArgs e)
        {
            ImportImage();
        }

        private void uxCopyIcon_Click(object sender, EventArgs e)
        {
            CopyImage();
        }

        /// <summary>
        /// The current designer must implement IMasterFormContainerDesigner; a failed cast or scan
        /// error lands in the catch, which logs it and shows a message box. After a successful scan
        /// the sample image is shown and the item is marked modified.
        /// </summary>
        private void ScanImage()
        {
            try
            {
                MasterFormContainer masterFormContainer = Value as MasterFormContainer;
                MasterForm masterForm = GetSelectedMasterForm(masterFormContainer);
                if (masterForm != null)
                {
                    MasterFormManager.ScanMasterForm(masterForm, (IMasterFormContainerDesigner)BPManager.Instance.CurrentItemDesigner);
                    BPManager.Instance.CurrentItemDesigner.ViewSampleImage(masterForm);
                    BPManager.Instance.CurrentSession.MarkModified(BPManager.Instance.CurrentItemDesigner.Item);
                }
            }
            catch (Exception ex)
            {
                BaseProject.ShowErrorMessage(ex, true);
                BPManager.ShowErrorBox(ex.Message);
            }
        }

        /// <summary>
        /// Follows the same steps and error handling as ScanImage, but imports the image instead of
        /// scanning it.
        /// </summary>
        private void ImportImage()
        {
            try
            {
                MasterFormContainer masterFormContainer = Value as MasterFormContainer;
                MasterForm masterForm = GetSelectedMasterForm(masterFormContainer);
                if (masterForm != null)
                {
                    MasterFormManager.ImportMasterForm(masterForm, (IMasterFormContainerDesigner)BPManager.Instance.CurrentItemDesigner);
                    BPManager.Instance.CurrentItemDesigner.ViewSampleImage(masterForm);
                    BPManager.Instance.CurrentSession.MarkModified(BPManager.Instance.CurrentItemDesigner.Item);
                }
            }
            catch (Exception ex)
            {
                BaseProject.ShowErrorMessage(ex, true);
                BPManager.ShowErrorBox(ex.Message);
            }
        }

        /// <summary>
        /// Builds the master form from the current sample image and then refreshes the designer's
        /// sample view; it has no try/catch of its own.
        /// </summary>
        private void CopyImage()
        {
            
            MasterFormContainer masterFormContainer = Value as MasterFormContainer;
            MasterForm masterForm = GetSelectedMasterForm(masterFormContainer);
            if (masterForm != null)
            {
                MasterFormManager.CreateMasterFormFromSampleImage(masterForm, (IMasterFormContainerDesigner)BPManager.Instance.CurrentItemDesigner, null);
                QFItemDesigner.RefreshCurrentSampleImage();
                BPManager.Instance.CurrentSession.MarkModified(BPManager.Instance.CurrentItemDesigner.Item);
            }
        }
    }
}
