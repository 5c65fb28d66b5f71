/*
 * Shows a master PDF form, taken from the edit panel's Value, as a bordered thumbnail with a
 * caption, a link for importing a PDF, and a record list of its selected fields and field groups.
 * Load, Refresh and value changes all lead to Regenerate, which shows a placeholder and then
 * builds the thumbnail on a thread-pool thread or inline. The finished image is marshalled back
 * with Invoke and stamped with a time, so results from an earlier build are dropped. The isLoading
 * flag stops re-entry and keeps list rebuilds from being written back through ContentsChanged.
 * Clicking the preview or a record opens the field dialog, importing a PDF first or asking for a
 * password when needed. Edits are applied by assigning a changed copy of the form to Value.
 */
using Obnevio.BatchProcessor;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.Project.Data;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.QuickFields.Processes.PDF;
using Obnevio.UI;
using Obnevio.UI.EditPanel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using ToolTip = System.Windows.Forms.ToolTip;
using PropertyValueChangedEventArgs = Obnevio.ComponentModel.PropertyValueChangedEventArgs;
namespace Obnevio.QuickFields.Processes
{
    /// <summary>
    /// The editor control for the master PDF process.
    /// </summary>
    public class MasterPDFEditControl : EditPanelControlBase
    {
        private readonly Color thumbnailBorderColor = Color.Black;
        private readonly Color thumbnailBackColor = SystemColors.AppWorkspace;
        /// <summary>
        /// The inner thumbnail area is 102 wide by 132 high. The bitmap built in GenerateThumbnail
        /// adds the border on every side, so with a border of 1 it is 104 by 134.
        /// </summary>
        private readonly int thumbnailHeight = 132;
        private readonly int thumbnailWidth = 102;
        private readonly int border = 1;
        /// <summary>
        /// Aspect ratio of the thumbnail area, 132/102 ≈ 1.294. It is computed once in the
        /// constructor and compared with each source image's ratio to decide which side to fit.
        /// </summary>
        private readonly double heightWidthRatio;
        private Label uxFormNameLabel;
        private LinkLabel uxSetPDFFile;
        private RecordList uxFields;
        /// <summary>
        /// Start time of the most recent Regenerate. SetImageSafe ignores results stamped earlier
        /// than this.
        /// </summary>
        private DateTime generateTime = DateTime.Now;
        /// <summary>
        /// Field types passed to PDFFieldCollection in EditPDFFields, so fields of these types are
        /// left out when fields are read from the file. The list is filled in the constructor.
        /// </summary>
        private List<PDFFieldType> fieldTypesToIgnore = new List<PDFFieldType>();
        private IContainer components;
        private ToolTip uxTooltip;
        /// <summary>
        /// Last error from reading the form's image. Assign it through LoadingError so the add
        /// button's enabled state follows it.
        /// </summary>
        private Exception loadingError;
        /// <summary>
        /// Set while a thumbnail build or a programmatic list rebuild is under way. It makes
        /// Regenerate, field clicks and ContentsChanged return without acting.
        /// </summary>
        private bool isLoading;
        private PictureBox uxMasterFormPreview;

        /// <summary>
        /// Signature used with Invoke, so a worker thread can hand the image, timestamp and caption
        /// to SetImageSafe on the UI thread.
        /// </summary>
        private delegate void SetImageCallback(Image image, DateTime time, string label);

        /// <summary>
        /// Initializes a new instance of the <see cref="MasterPDFEditControl"/> class.
        /// </summary>
        public MasterPDFEditControl()
        {
            this.InitializeComponent();
            this.uxFormNameLabel.Text = string.Empty;
            this.uxFields.AddButtonText = Resources.ReadPDFProcess_AddButtonText;
            // There is one subject column per record, with an empty default, matching the
            // single-value array that UpdateFieldsDisplay builds for each record.
            this.uxFields.Subjects = new string[] { Resources.PDFFields_DefaultValue };
            this.uxFields.DefaultValues = new object[] { string.Empty };
            // Records come only from the field dialog, so the list's own add-new row is hidden.
            this.uxFields.ShowAddNew = false;
            // Both listed types are excluded when fields are read for the dialog.
            this.fieldTypesToIgnore.Add((PDFFieldType)255);
            this.fieldTypesToIgnore.Add((PDFFieldType)1);
            this.heightWidthRatio = (double)this.thumbnailHeight / (double)this.thumbnailWidth;
        }

        #region Control Properties

        /// <summary>
        /// Raises the Resize event.
        /// </summary>
        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            if (this.uxMasterFormPreview != null)
            {
                // Centres the preview horizontally. The value is clamped at 0, so a control
                // narrower than the picture keeps it at the left edge. For example, a width of 300
                // and a picture of 104 give a left of 98.
                this.uxMasterFormPreview.Left = Math.Max(0, (this.Width - this.uxMasterFormPreview.Width) / 2);
            }
        }

        /// <summary>
        /// Raises the ContextChanged event.
        /// </summary>
        protected override void OnContextChanged()
        {
            // Clears the loading flag when the context switches, so the next Regenerate is not
            // skipped because of a flag still set under the previous context.
            this.isLoading = false;
        }

        #endregion Control Properties

        #region Image Generation

        /// <summary>
        /// Returns at once if a build is already flagged. When no form is set or its image file is
        /// missing, the field list is cleared and the no-form image is shown. isLoading is reset
        /// here because no build will run on that path.
        /// </summary>
        private void Regenerate(bool async)
        {
            if (this.isLoading)
            {
                return;
            }
            this.isLoading = true;
            // Clearing the error also re-enables the add button through the property setter.
            this.LoadingError = null;

            using (Icon icon = new Icon(Resources.GeneratingThumbnail, 16, 16))
            {
                MasterPdfForm form = this.MasterForm;
                if (form == null || !File.Exists(form.ImageFile))
                {
                    this.uxFields.ClearRecords(true);
                    this.SetImage(Resources.NoMasterFormSetIcon.ToBitmap(), Resources.NoMasterFormSet);
                    this.isLoading = false;
                    return;
                }
                this.SetImage(icon.ToBitmap(), Resources.Generating);
            }

            // Stamped after the placeholder is shown and before the build starts, so only results
            // from this build or a later one pass SetImageSafe.
            this.generateTime = DateTime.Now;
            if (async)
            {
                // The worker marshals its result back through Invoke and clears isLoading when it
                // finishes.
                ThreadPool.QueueUserWorkItem(new WaitCallback(this.GenerateImage));
            }
            else
            {
                // The inline path is used after a password is entered, so LoadingError is already
                // updated when the check below runs.
                this.GenerateImage(null);
            }

            // Fields are redisplayed only when reading the image recorded no error. After an
            // asynchronous start, this reflects the state at the moment of the check.
            if (this.LoadingError == null)
            {
                this.UpdateFieldsDisplay();
            }
        }

        /// <summary>
        /// Disposes the current preview image before replacing it, so callers hand over ownership
        /// of the image they pass in. Must run on the UI thread.
        /// </summary>
        private void SetImage(Image icon, string label)
        {
            if (this.uxMasterFormPreview.Image != null)
            {
                this.uxMasterFormPreview.Image.Dispose();
            }
            this.uxMasterFormPreview.Image = icon;
            this.uxFormNameLabel.Text = label;

            uxTooltip.SetToolTip(uxFormNameLabel, label);
        }

        private void SetImageSafe(Image img, DateTime time, string text)
        {
            // Only apply an image produced no earlier than the latest Regenerate began; generateTime is
            // reset just before each build is started, so a result stamped earlier comes from a
            // superseded build and is dropped rather than overwriting the newer placeholder.
            if (this.generateTime <= time)
            {
                this.SetImage(img, text);
            }
        }

        /// <summary>
        /// Worker body for Regenerate. Invoke needs a window handle, so if none exists yet it polls
        /// up to 20 times at 50 ms, about one second. The thumbnail is built on the calling thread,
        /// because arguments are evaluated before Invoke. It is then passed to SetImageSafe with
        /// the current time and the form's name. On failure, an error icon and caption are shown
        /// instead. isLoading is cleared on every path, including when the handle never appears.
        /// </summary>
        private void GenerateImage(object state)
        {
            // Read once, so the thumbnail and the caption use the same form even if Value changes
            // during the wait.
            MasterPdfForm form = this.MasterForm;

            if (!this.IsHandleCreated)
            {
                for (int i = 0; i < 20; i++)
                {
                    Thread.Sleep(50);
                    if (this.IsHandleCreated)
                        break;
                }
            }

            if (this.IsHandleCreated)
            {
                try
                {
                    this.Invoke(new SetImageCallback(this.SetImageSafe), this.GenerateThumbnail(form), DateTime.Now, form.Name);
                }
                catch (Exception ex)
                {
                    BaseProject.ShowErrorMessage(ex, true);
                    this.Invoke(new SetImageCallback(this.SetImageSafe), Resources.ErrorGeneratingThumbnail.ToBitmap(), DateTime.Now, Resources.Error);
                }
                finally
                {
                    this.isLoading = false;
                }
            }
            else
            {
                this.isLoading = false;
            }
        }

        private MasterPdfForm MasterForm
        {
            get
            {
                return this.Value as MasterPdfForm;
            }
        }

        /// <summary>
        /// Produces a fitted, bordered thumbnail of the form's image, or of an error icon when the
        /// file is absent or unreadable. A read failure is stored in LoadingError, which drives the
        /// password prompt and the button state. Returns null only when drawing itself throws,
        /// after the error has been reported.
        /// </summary>
        private Bitmap GenerateThumbnail(MasterPdfForm form)
        {
            Bitmap source = null;
            try
            {
                double heightWidthRatio;
                int h;
                int w;
                Bitmap image;
                if (!string.IsNullOrEmpty(form.Filename) && File.Exists(form.Filename))
                {
                    try
                    {
                        Image sourceImage = form.Image;
                        if (sourceImage != null)
                        {
                            // The finally block disposes source, so the code draws from a new
                            // Bitmap rather than from form.Image itself.
                            source = new Bitmap(sourceImage);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.LoadingError = ex;
                    }
                }
                if (source == null)
                {
                    using (Icon icon = new Icon(Resources.ErrorGeneratingThumbnail, 16, 16))
                    {
                        source = icon.ToBitmap();
                    }
                }
                heightWidthRatio = (double)source.Height / (double)source.Width;
                h = this.thumbnailHeight;
                w = this.thumbnailWidth;
                image = new Bitmap(this.thumbnailWidth + 2 * this.border, this.thumbnailHeight + 2 * this.border);
                // Larger images are scaled down with their aspect ratio kept. Smaller ones are
                // drawn at their natural size, centred in the area.
                if (source.Width > this.thumbnailWidth || source.Height > this.thumbnailHeight)
                {
                    if (heightWidthRatio >= this.heightWidthRatio)
                    {
                        // The source is relatively taller than the area, so it fills the full
                        // height and the width is reduced. For example, 200x400 has ratio 2,
                        // giving w = 66 drawn at x = 1 + (102 - 66) / 2 = 19.
                        w = (int)((double)this.thumbnailHeight / heightWidthRatio);
                    }
                    else
                    {
                        // The source is relatively wider, so it fills the full width and the
                        // height is reduced. For example, 800x600 has ratio 0.75, giving h = 76
                        // drawn at y = 1 + (132 - 76) / 2 = 29.
                        h = (int)((double)this.thumbnailWidth * heightWidthRatio);
                    }
                }
                else
                {
                    w = source.Width;
                    h = source.Height;
                }
                using (Graphics g = Graphics.FromImage(image))
                {
                    using (Brush b = new SolidBrush(this.thumbnailBackColor))
                    {
                        g.FillRectangle(b, new Rectangle(Point.Empty, image.Size));
                    }

                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.CompositingQuality = CompositingQuality.HighQuality;
                    // Centred inside the border: each offset is the border plus half of the unused
                    // space on that axis.
                    g.DrawImage(source, new Rectangle(border + (this.thumbnailWidth - w) / 2, border + (this.thumbnailHeight - h) / 2, w, h));

                    // The border strips are drawn last, over the image edges, each one
                    // border-width thick: top, left, right, bottom.
                    using (Brush b = new SolidBrush(thumbnailBorderColor))
                    {
                        g.FillRectangle(b, 0, 0, image.Width, border);
                        g.FillRectangle(b, 0, 0, border, image.Height);
                        g.FillRectangle(b, image.Width - border, 0, border, image.Height);
                        g.FillRectangle(b, 0, image.Height - border, image.Width, border);
                    }
                }

                return image;
            }
            catch (Exception ex)
            {
                BaseProject.ShowErrorMessage(ex);
            }
            finally
            {
                // The working source bitmap is released on every path, including success after it
                // has been drawn.
                if (source != null)
                {
                    source.Dispose();
                }
            }
            return null;
        }

        #endregion Image Generation

        /// <summary>
        /// Forces the current control to invalidate its client area and immediately redraw itself and any child controls.
        /// </summary>
        public override void Refresh()
        {
            // Starts an asynchronous rebuild before the base repaint.
            this.Regenerate(true);
            base.Refresh();
        }

        /// <summary>
        /// The setter can run on a pool thread, because GenerateThumbnail sets it there. The button
        /// update therefore goes through SetButtonsEnabledState, which marshals when needed.
        /// </summary>
        private Exception LoadingError
        {
            get
            {
                return this.loadingError;
            }
            set
            {
                this.loadingError = value;
                SetButtonsEnabledState();
            }
        }

        /// <summary>
        /// Re-invokes itself on the UI thread when called from another thread. The add button is
        /// enabled only while no loading error is recorded.
        /// </summary>
        private void SetButtonsEnabledState()
        {
            if (this.uxFields.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.SetButtonsEnabledState));
                return;
            }

            this.uxFields.AddButtonEnabled = this.loadingError == null;
        }

        /// <summary>
        /// Designer-built layout. The preview's Click and the list's edit event both lead to
        /// HandleFieldsClicked, and the link leads to ImportMasterPDF.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MasterPDFEditControl));
            this.uxMasterFormPreview = new System.Windows.Forms.PictureBox();
            this.uxFormNameLabel = new System.Windows.Forms.Label();
            this.uxSetPDFFile = new System.Windows.Forms.LinkLabel();
            this.uxFields = new Obnevio.UI.RecordList();
            this.uxTooltip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.uxMasterFormPreview)).BeginInit();
            this.SuspendLayout();
            // 
            // uxMasterFormPreview
            // 
            this.uxMasterFormPreview.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.uxMasterFormPreview.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.uxMasterFormPreview, "uxMasterFormPreview");
            this.uxMasterFormPreview.Name = "uxMasterFormPreview";
            this.uxMasterFormPreview.TabStop = false;
            this.uxMasterFormPreview.Click += new System.EventHandler(this.HandleSetFieldsClicked);
            // 
            // uxFormNameLabel
            // 
            resources.ApplyResources(this.uxFormNameLabel, "uxFormNameLabel");
            this.uxFormNameLabel.Name = "uxFormNameLabel";
            // 
            // uxSetPDFFile
            // 
            resources.ApplyResources(this.uxSetPDFFile, "uxSetPDFFile");
            this.uxSetPDFFile.AutoEllipsis = true;
            this.uxSetPDFFile.Name = "uxSetPDFFile";
            this.uxSetPDFFile.TabStop = true;
            this.uxSetPDFFile.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.uxSetPDFFile_LinkClicked);
            // 
            // uxFields
            // 
            this.uxFields.AddButtonEnabled = true;
            this.uxFields.AddButtonText = "&Add New...";
            this.uxFields.AllowExpandCollapseAll = true;
            this.uxFields.DefaultTitle = " ";
            this.uxFields.DefaultValues = new object[0];
            resources.ApplyResources(this.uxFields, "uxFields");
            this.uxFields.HotColor = System.Drawing.SystemColors.Control;
            this.uxFields.Name = "uxFields";
            this.uxFields.NormalColor = System.Drawing.SystemColors.Control;
            this.uxFields.PressedColor = System.Drawing.SystemColors.Control;
            this.uxFields.ReadOnly = false;
            this.uxFields.SubjectColor = System.Drawing.Color.Black;
            this.uxFields.SubjectFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.uxFields.Subjects = new string[0];
            this.uxFields.TitleColor = System.Drawing.Color.Black;
            this.uxFields.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.uxFields.ValueColor = System.Drawing.Color.Black;
            this.uxFields.ValueFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.uxFields.HandleEditRecord += new System.EventHandler<Obnevio.UI.RecordList.EditRecordEventArgs>(this.uxFields_HandleEditRecord);
            this.uxFields.ContentsChanged += new System.EventHandler(this.uxFields_ContentsChanged);
            this.uxFields.SizeChanged += new System.EventHandler(this.uxFields_SizeChanged);
            // 
            // MasterPDFEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.uxFields);
            this.Controls.Add(this.uxSetPDFFile);
            this.Controls.Add(this.uxFormNameLabel);
            this.Controls.Add(this.uxMasterFormPreview);
            this.DoubleBuffered = true;
            this.Name = "MasterPDFEditControl";
            ((System.ComponentModel.ISupportInitialize)(this.uxMasterFormPreview)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Saves the value displayed in the edit control into the <see cref="EditPanelControlBase.Value"/> property
        /// for the specified <see cref="ISelectable"/> object.
        /// </summary>
        public override void Save()
        {
        }

        /// <summary>
        /// Loads the value of the <see cref="EditPanelControlBase.Value"/> property and displays it in the edit control.
        /// </summary>
        public override void Load()
        {
            // Rebuilds the preview. The field list is refreshed from within Regenerate.
            this.Regenerate(true);
        }

        /// <summary>
        /// Raises the <see cref="EditPanelControlBase.ValueChanged"/> event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnValueChanged(PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // If a value is assigned while isLoading is set, as in EditPDFFields, the resulting
            // Regenerate returns at once.
            this.Load();
        }


        /// <summary>
        /// Raises the ReadOnlyChanged event.
        /// </summary>
        protected override void OnReadOnlyChanged()
        {
            this.Enabled = !this.ReadOnly;
        }

        /// <summary>
        /// Places focus on the control in a manner appropriate for the control.
        /// </summary>
        public override void EditProperty()
        {
        }

        /// <summary>
        /// Places focus on the control in a manner appropriate for the control's <see cref="Value"/> data.
        /// </summary>
        public override void EditValue()
        {
            // The value is not edited in place; focus passes to the next property.
            this.SelectNextProperty();
        }

        /// <summary>
        /// Fills a new form through MasterFormManager, with the current designer as its container.
        /// On success it assigns the form to Value, refreshes and returns true. A declined import
        /// returns false, as does an exception, which is logged and shown in a message box.
        /// </summary>
        private bool ImportMasterPDF()
        {
            try
            {
                MasterPdfForm form = new MasterPdfForm();
                if (MasterFormManager.ImportMasterForm(form, BPManager.Instance.CurrentItemDesigner as IMasterFormContainerDesigner))
                {
                    this.Value = form;
                    this.Refresh();
                    return true;
                }
            }
            catch (Exception ex)
            {
                BaseProject.ShowErrorMessage(ex, true);
                BPManager.ShowErrorBox(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Does nothing while loading. With a recorded error it goes to password or error handling.
        /// With no usable form it imports one and opens the dialog only if the import succeeded.
        /// Otherwise it opens the dialog directly.
        /// </summary>
        private void HandleFieldsClicked()
        {
            if (!this.isLoading)
            {
                if (this.LoadingError != null)
                {
                    this.HandleShowingError();
                }
                else
                {
                    MasterPdfForm form = this.MasterForm;
                    if (form == null || !File.Exists(form.ImageFile))
                    {
                        if (this.ImportMasterPDF())
                        {
                            this.EditPDFFields();
                        }
                    }
                    else
                    {
                        this.EditPDFFields();
                    }
                }
            }
        }

        private void uxSetPDFFile_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.ImportMasterPDF();
        }

        /// <summary>
        /// Keeps prompting while the error is a password error and the user confirms. Each confirm
        /// rebuilds synchronously, so LoadingError is current at the check. Once it clears, the
        /// field dialog opens and the loop ends. Cancelling ends the loop without a message. A
        /// non-password error is shown in a message box.
        /// </summary>
        private void HandleShowingError()
        {
            MasterPdfForm form = this.MasterForm;
            if (form != null)
            {
                bool decide = true;
                bool first = true;
                while (decide && PDFUtility.IsPasswordError(this.LoadingError))
                {
                    // When the error carries IsOwnerPassword, even the first prompt shows the
                    // error's message instead of the generic request for a password.
                    if (first && this.loadingError != null && this.loadingError.Data.Contains("IsOwnerPassword"))
                    {
                        first = false;
                    }
                    decide = this.ShowPasswordDialog(form, first);
                    first = false;
                    if (decide && this.LoadingError == null)
                    {
                        decide = false;
                        this.EditPDFFields();
                    }
                }
                if (this.LoadingError != null && !PDFUtility.IsPasswordError(this.LoadingError))
                {
                    BPManager.ShowErrorBox(this.loadingError.Message);
                }
            }
        }

        /// <summary>
        /// Stores the entered password on the form and rebuilds synchronously, so the caller sees
        /// the new LoadingError straight away. Returns whether OK was chosen.
        /// </summary>
        private bool ShowPasswordDialog(MasterPdfForm form, bool isFirstError)
        {
            using (PasswordDialog pwDialog = new PasswordDialog(false))
            {
                if (isFirstError)
                {
                    pwDialog.Text = Resources.PDFEnterAPassword;
                }
                else if (this.loadingError != null)
                {
                    pwDialog.Text = this.loadingError.Message;
                }
                if (pwDialog.ShowDialogRtl() == DialogResult.OK)
                {
                    form.Password = pwDialog.Password;
                    this.Regenerate(false);
                }
                return pwDialog.DialogResult == DialogResult.OK;
            }
        }

        /// <summary>
        /// Opens the field dialog with the fields read from the file and the previously selected
        /// fields sorted by name. If none were saved, all file fields are used. It also passes
        /// cloned groups and the name of the selected record. The clones mean that cancelling
        /// leaves the form untouched.
        /// </summary>
        private void EditPDFFields()
        {
            try
            {
                MasterPdfForm form = this.MasterForm;
                if (form != null)
                {
                    PDFFieldProxyCollection selectedBefore = form.PDFFields.Clone();
                    byte[] password = form.PasswordBytes;
                    using (PDFFieldCollection pdfFieldsFromFile = new PDFFieldCollection(form.Filename, this.fieldTypesToIgnore, password))
                    {
                        // An empty saved selection means the form has no stored field list yet, so
                        // the list is seeded from every field found in the file.
                        if (selectedBefore.Count == 0)
                        {
                            selectedBefore = new PDFFieldProxyCollection(pdfFieldsFromFile);
                        }
                        selectedBefore.Sort(PDFFieldProxyCompareOptions.Name);
                        List<PDFFieldGroup> fieldGroups = new List<PDFFieldGroup>();
                        foreach (PDFFieldGroup group in form.PDFGroups)
                        {
                            fieldGroups.Add(group.Clone());
                        }
                        bool groupSelected = this.uxFields.SelectedRecord != null && this.uxFields.SelectedRecord.Tag is PDFFieldGroup;
                        using (PDFFormImages images = new PDFFormImages())
                        {
                            using (PDFFormFieldsDialog pdfFormDialog = new PDFFormFieldsDialog(form.Filename, password, images, pdfFieldsFromFile, selectedBefore, fieldGroups, groupSelected, this.SelectedFieldName))
                            {
                                if (pdfFormDialog.ShowDialogRtl(this) == DialogResult.OK)
                                {
                                    MasterPdfForm oldForm = this.MasterForm;
                                    MasterPdfForm newForm = oldForm.Copy();
                                    newForm.PDFFields = pdfFormDialog.PDFFields;
                                    newForm.PDFGroups = pdfFormDialog.PDFGroups;
                                    // Value is replaced only when the dialog changed something.
                                    // Token names are made unique first. isLoading is held so the
                                    // list rebuild does not feed back through ContentsChanged or
                                    // start another Regenerate.
                                    if (!newForm.Equals(oldForm))
                                    {
                                        this.UniquefySelectedFields(newForm.PDFFields);
                                        this.isLoading = true;
                                        this.Value = newForm;
                                        this.UpdateFieldsDisplay();
                                        this.isLoading = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Works through the selected fields in collection order. A token name already used gets a
        /// suffix (2), (3) and so on, always built from the original name. For example, three
        /// selected fields named Total become Total, Total(2) and Total(3). Unselected fields are
        /// neither checked nor renamed.
        /// </summary>
        private void UniquefySelectedFields(PDFFieldProxyCollection fields)
        {
            HashSet<string> existingFields = new HashSet<string>();
            List<PDFFieldProxy> selectedFields = fields.FindAll(x => x.Selected);
            foreach (PDFFieldProxy reprocessed in selectedFields)
            {
                int count = 2;
                string name = reprocessed.TokenName;
                while (existingFields.Contains(reprocessed.TokenName))
                {
                    reprocessed.TokenName = string.Format("{0}({1})", name, count);
                    count++;
                }
                existingFields.Add(reprocessed.TokenName);
            }
        }

        /// <summary>
        /// Rebuilds the form from the list's current records when its contents change. A field
        /// stays selected only if a record for it remains, and the groups are replaced by those
        /// present, in list order. Skipped while isLoading. Value is replaced only when the result
        /// differs.
        /// </summary>
        private void uxFields_ContentsChanged(object sender, EventArgs e)
        {
            if (!this.isLoading && this.MasterForm != null)
            {
                // Works on a clone, so the comparison below is made against the unchanged current
                // form.
                MasterPdfForm newForm = this.MasterForm.Clone();
                newForm.PDFGroups.Clear();
                ReadOnlyCollection<RecordList.Record> records = this.uxFields.Records;
                Dictionary<string, object> seenFields = new Dictionary<string, object>();
                foreach (RecordList.Record record in records)
                {
                    if (record.Tag is PDFFieldProxy)
                    {
                        // Records are matched to fields by Name, although the list shows TokenName
                        // as the title.
                        seenFields.Add((record.Tag as PDFFieldProxy).Name, null);
                    }
                    else if (record.Tag is PDFFieldGroup)
                    {
                        newForm.PDFGroups.Add(record.Tag as PDFFieldGroup);
                    }
                }
                foreach (PDFFieldProxy field in newForm.PDFFields)
                {
                    field.Selected = seenFields.ContainsKey(field.Name);
                }
                if (!newForm.Equals(this.MasterForm))
                {
                    this.Value = newForm;
                }
            }
        }

        /// <summary>
        /// Sets the height to fit the stacked preview, label, link and list plus their margins, so
        /// the control grows and shrinks with the field list.
        /// </summary>
        private void uxFields_SizeChanged(object sender, System.EventArgs e)
        {
            this.Height = uxMasterFormPreview.Height + uxMasterFormPreview.Margin.Bottom +
                uxFormNameLabel.Height + uxFormNameLabel.Margin.Vertical +
                uxSetPDFFile.Height + uxSetPDFFile.Margin.Vertical +
                uxFields.Height + uxFields.Margin.Bottom;
        }
        private void HandleSetFieldsClicked(object sender, System.EventArgs e)
        {
            this.HandleFieldsClicked();
        }

        private void uxFields_HandleEditRecord(object sender, RecordList.EditRecordEventArgs e)
        {
            this.HandleFieldsClicked();
            // Cancels the list's own editing; all edits go through the field dialog.
            e.Cancel = true;
        }

        /// <summary>
        /// Name of the field or group behind the selected record, passed to the dialog. Empty when
        /// nothing is selected or the tag is of another kind.
        /// </summary>
        private string SelectedFieldName
        {
            get
            {
                object tag = this.uxFields.SelectedRecord == null ? null : this.uxFields.SelectedRecord.Tag;
                if (tag == null)
                {
                    return string.Empty;
                }
                if (tag is PDFFieldProxy)
                {
                    return (tag as PDFFieldProxy).Name;
                }
                if (tag is PDFFieldGroup)
                {
                    return (tag as PDFFieldGroup).Name;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Lists one record per selected field, titled by its token name and showing its display
        /// value. Then it lists one record per group, captioned from its name and regex and showing
        /// the group's value. Each record's tag is the field or group object, which ContentsChanged
        /// and SelectedFieldName read back.
        /// </summary>
        private void UpdateFieldsDisplay()
        {
            MasterPdfForm form = this.MasterForm;
            this.uxFields.ClearRecords(false);
            if (form != null && form.PDFFields != null)
            {
                List<Collections.Pair<string, object[]>> records = new List<Collections.Pair<string, object[]>>();
                List<object> tags = new List<object>();

                foreach (PDFFieldProxy field in form.PDFFields)
                {
                    if (field.Selected)
                    {
                        string name = field.TokenName;
                        records.Add(new Collections.Pair<string, object[]>(name, new string[] { PDFUtility.GetFieldDisplayValue(field) }));
                        tags.Add(field);
                    }
                }
                foreach (PDFFieldGroup group in form.PDFGroups)
                {
                    string token = string.Format(Resources.PDFFields_GroupCaptionFormat, group.Name, group.Regex);
                    records.Add(new Collections.Pair<string, object[]>(token, new string[] { group.Value }));
                    tags.Add(group);
                }

                this.uxFields.AddRecordRange(records.ToArray(), tags.ToArray());
            }
            this.uxFields.UpdateLayout(true);
        }

        #region IEditPanelTheme Members

        /// <summary>
        /// Gets or sets the theme of the control
        /// </summary>
        public sealed override IEditPanelTheme Theme
        {
            get
            {
                return base.Theme;
            }
            set
            {
                // Colours are reapplied only when the theme actually changes. The list's normal
                // and hot states are transparent so the panel colour shows through, and the
                // pressed state is a semi-transparent blue.
                if (base.Theme != value)
                {
                    base.Theme = value;
                    BackColor = this.Theme.PanelBackColor;
                    this.uxFields.BackColor = this.Theme.PanelBackColor;
                    this.uxFields.NormalColor = Color.Transparent;
                    this.uxFields.HotColor = Color.Transparent;
                    this.uxFields.PressedColor = Color.FromArgb(125, Color.CornflowerBlue);
                }
            }
        }
        #endregion
    }
}
