/*
 * Shows the master forms of the MasterFormContainer held in Value in a list box, keeps the
 * container's SelectedIndex in step with the list selection, and shows a thumbnail plus a summary
 * of the selected form's preprocesses, alignments and confidence. Load and Refresh rebuild the
 * list from the container, and a selection change then runs RefreshCurrentForm, which calls
 * Regenerate and fills the summary labels. Regenerate puts up a placeholder at once and queues
 * GenerateImage on the thread pool, which builds the thumbnail and hands it back through Invoke to
 * SetImageSafe. The generateTime stamp, the selectedIndex and newContext fields and the ignore
 * flag decide which late images and selection events are acted on. Adding and editing forms is
 * passed on to the current item designer.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.UI;
using Obnevio.ComponentModel;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.Processes.Designers;
using Obnevio.QuickFields.Processes.Proxies;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Obnevio.Project;
using Obnevio.UI;
using Obnevio.UI.EditPanel;


namespace Obnevio.QuickFields.Processes
{
    /// <summary>
    /// Provides a user interface for working with a form identification list or a fallback form in process forms descriptors.
    /// </summary>
    public class ProcessIDMasterFormEditControl : EditPanelControlBase
    {


        #region Private Data

        #region Control creation constants

        readonly Color thumbnailBorderColor = Color.Black;
        readonly Color thumbnailBackColor = SystemColors.AppWorkspace;

        /// <summary>
        /// Inner thumbnail size in pixels. The bitmap handed to the preview box adds border on
        /// every side, so it is 104 by 134.
        /// </summary>
        readonly int thumbnailHeight = 132;
        readonly int thumbnailWidth = 102;

        /// <summary>
        /// Frame width in pixels. It is drawn over the outer edge of the thumbnail bitmap, outside
        /// the 102 by 132 area that the image is centred in.
        /// </summary>
        readonly int border = 1;

        /// <summary>
        /// Set once in the constructor to 132 / 102, about 1.294. GenerateThumbnail compares each
        /// image's height/width against it to choose which side limits the scaling.
        /// </summary>
        readonly double heightWidthRatio;

        #endregion

        /// <summary>
        /// Set by Load so that the first selection event after a reload is handled even when its
        /// index matches the stored selectedIndex.
        /// </summary>
        bool newContext = false;
        /// <summary>
        /// Stamp of the latest Regenerate call. SetImageSafe drops results from background jobs
        /// that carry an older stamp.
        /// </summary>
        DateTime generateTime = DateTime.Now;

        /// <summary>
        /// Last list index acted on by the selection handler and by Refresh. The handler skips
        /// events that report this same index.
        /// </summary>
        int selectedIndex = 0;
        /// <summary>
        /// While true, the selection handler returns at once. Refresh and RefreshCurrentForm set it
        /// around changes they make to the list themselves.
        /// </summary>
        bool ignore = false;

        private System.Windows.Forms.Label uxUserFormId;
        private System.Windows.Forms.Button uxRemoveForm;
        private System.Windows.Forms.Button uxAdd;
        private System.Windows.Forms.Button uxEdit;
        private System.Windows.Forms.Label uxPreprocessesLabel;
        private System.Windows.Forms.Label uxAlignmentsLabel;
        private System.Windows.Forms.Label uxConfidenceLabel;
        private System.Windows.Forms.Label uxPreprocesses;
        private System.Windows.Forms.Label uxAlignments;
        private System.Windows.Forms.Label uxConfidence;
        private System.Windows.Forms.PictureBox uxMasterFormPreview;
        private Obnevio.UI.FlowPanelWithLabels flowPanelWithLabels1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox uxMasterForms;
        private Obnevio.UI.FlowPanel uxButtonContainer;
        #endregion

        #region Event Handling

        /// <summary>
        /// Constructs a new instance of the <see cref="ProcessIDMasterFormEditControl"/> class.
        /// </summary>
        public ProcessIDMasterFormEditControl()
        {
            InitializeComponent();

            uxButtonContainer.ResizeControlsToFitHorizontallyStyle = FlowPanel.ResizeStyle.UseLeftAndRight;
            // Example: 132 / 102 gives about 1.294. An image taller in proportion than this is
            // limited by its height when scaled.
            heightWidthRatio = (double)thumbnailHeight / (double)thumbnailWidth;

            // clear out designer items since their constructors seem to think
            // we may want to start out with at least one master form by default.
            this.uxMasterForms.Items.Clear();
        }

        /// <inheritdoc />
        protected override void OnResize(EventArgs e)
        {
            // Centring needs a created handle; a resize before then only runs the base handler.
            if (this.IsHandleCreated)
            {
                if (uxMasterFormPreview != null)
                    uxMasterFormPreview.Left = Math.Max(0, (Width - uxMasterFormPreview.Width) / 2);
            }
            base.OnResize(e);
        }
        /// <inheritdoc />
        public override void Save()
        {
            // Nothing to do here apparently.
        }

        /// <inheritdoc />
        public override void Load()
        {
            MasterFormContainer container = this.Value as MasterFormContainer;
            
            // Rebuilds the list from the container, one entry per form name, in container order.
            uxMasterForms.Items.Clear();

            foreach (MasterForm currMasterForm in container)
            {
                uxMasterForms.Items.Add( currMasterForm.Name );
            }

            // Forces the next selection event through the handler's same-index check, so the first
            // form is displayed after a reload even when index 0 was already stored.
            newContext = true;

            if (uxMasterForms.Items.Count > 0)
            {
                // Selecting index 0 goes through the selection handler, which calls
                // RefreshCurrentForm and so Regenerate.
                uxMasterForms.SelectedIndex = 0;
                container.SelectedIndex = 0;
            }
            else
            {
                // No form can be selected, so no selection event is relied on. Regenerate is
                // called directly to show the "no master form" placeholder.
                uxMasterForms.SelectedIndex = -1;
                container.SelectedIndex = -1;
                Regenerate();
            }
            UpdateAddRemoveButtons();
        }

        /// <summary>
        /// This function is called every time a new value is assigned to the Value property of the underlying descriptor. We want to update the
        /// UI when this happens because some of our more complex processes are using this control and swapping out their MasterFormContainer
        /// to give us a different set of configurable master forms. We therefore need look for this change and update appropriately.
        /// </summary>
        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // Reloads the whole list, because the container in Value may have been swapped for
            // another one.
            this.Load();
        }

        private void UpdateAddRemoveButtons()
        {
            // Remove and Edit need a form to act on; Add stays as it is.
            bool foundForms = (Value as MasterFormContainer).Count > 0;
            this.uxRemoveForm.Enabled = foundForms;
            this.uxEdit.Enabled = foundForms;
        }

        /// <inheritdoc />
        protected override void OnReadOnlyChanged()
        {
            // Read-only disables the whole panel, including the list and all three buttons.
            this.Enabled = !this.ReadOnly;
        }
        /// <inheritdoc />
        public override void EditProperty()
        {
            this.uxMasterForms.Focus();
        }
        /// <inheritdoc />
        public override void EditValue()
        {
        }
        #endregion

        #region Event Handling

        void Regenerate()
        {
            MasterFormContainer masterFormContainer = this.Value as MasterFormContainer;
            
            // Picked before the container check below, which already covers a null or empty
            // container because GetSelectedMasterForm returns null for both.
            MasterForm masterForm = this.GetSelectedMasterForm(masterFormContainer);
            using (Icon icon = new Icon(Resources.GeneratingThumbnail, 16, 16))
            {

                // The check goes in order: a missing container, an empty container, then a missing
                // image file. Each leads to the placeholder and no background job is queued.
                if (masterFormContainer == null || masterFormContainer.Count == 0 ||
                    !File.Exists(masterForm.ImageFile))
                {
                    //this may happen when running with an older version, or when selecting a different form or calendar
                    SetImage(Resources.NoMasterFormSetIcon.ToBitmap(), Resources.NoMasterFormSet);
                    return;
                }

                // Shows the "generating" icon right away while the real thumbnail is built off the
                // UI thread.
                SetImage(icon.ToBitmap(), Resources.Generating);
            }

            // The new stamp makes any job still running for an earlier selection out of date, and
            // SetImageSafe will discard what it returns.
            generateTime = DateTime.Now;
            // The form and the stamp travel as a two-element array, in the order that
            // GenerateImage unpacks them.
            ThreadPool.QueueUserWorkItem(GenerateImage, new object[] { masterForm, generateTime });
        }

        /// <summary>
        /// Turns a confidence setting into the text shown. Specified shows its stored number, Small
        /// gives 60, Medium gives 75, and any other value gives 90.
        /// </summary>
        string GetConfidenceString(EnumWithData<FormIDConfidence, int> confidence)
        {
            if (confidence.EnumValue == FormIDConfidence.Specified)
            {
                return confidence.EnumData.ToString();
            }
            else if (confidence.EnumValue == FormIDConfidence.Small)
            {
                return "60";
            }
            else if (confidence.EnumValue == FormIDConfidence.Medium)
            {
                return "75";
            }
            else
            {
                return "90";
            }
        }

        private void uxAdd_Click(object sender, EventArgs e)
        {
            // Adding is done by the current item designer, which is cast to
            // FormIdPreProcessDesigner. Passing true means add, and the Edit button passes false.
            FormIdPreProcessDesigner designer = (FormIdPreProcessDesigner)BPManager.Instance.CurrentItemDesigner;
            designer.HandleButtonClicked(true);

            // Enabled right away, on the expectation that the designer has added a form.
            this.uxRemoveForm.Enabled = true;
            this.uxEdit.Enabled = true;
        }

        private void uxRemoveForm_Click(object sender, EventArgs e)
        {
            //just in case we somehow have no forms, kill this function
            if (uxMasterForms.Items.Count < 1)
            {
                uxRemoveForm.Enabled = false;
                uxEdit.Enabled = false;
                return;
            }

            MasterFormContainer masterFormContainer = this.Value as MasterFormContainer;
            // This local hides the selectedIndex field, which is not changed here. The field is
            // updated by the selection handler when the list index is set below.
            int selectedIndex = uxMasterForms.SelectedIndex;

            // The same index is removed from the container and the list so that the two stay
            // aligned.
            masterFormContainer.RemoveAt(selectedIndex);
            uxMasterForms.Items.RemoveAt(selectedIndex);

            //we just removed the last form in the list and are using it's index
            if (selectedIndex > masterFormContainer.Count - 1)
            {
                // Example: removing index 2 of three forms leaves Count 2; since 2 > 1 the
                // selection moves to index 1. Removing the only form gives 0 > -1, so the
                // selection becomes -1.
                selectedIndex--;
            }
            // The list and the container are given the same index, which is -1 once the list is
            // empty.
            uxMasterForms.SelectedIndex = selectedIndex;
            masterFormContainer.SelectedIndex = selectedIndex;

            if (uxMasterForms.Items.Count < 1)
            {
                uxRemoveForm.Enabled = false;
                uxEdit.Enabled = false;
            }
            // Redraws the thumbnail and summary for the new selection, or the placeholder once
            // nothing is left.
            RefreshCurrentForm(masterFormContainer);
        }

        private void uxEdit_Click(object sender, EventArgs e)
        {
            //just in case we somehow have no forms, kill this function
            if (uxMasterForms.Items.Count < 1)
            {
                uxRemoveForm.Enabled = false;
                uxEdit.Enabled = false;
                return;
            }

            FormIdPreProcessDesigner designer = (FormIdPreProcessDesigner)BPManager.Instance.CurrentItemDesigner;
            // False asks the designer to edit the current form rather than add a new one.
            designer.HandleButtonClicked(false);
        }

        private void uxMasterForms_SelectedIndexChanged(object sender, EventArgs e)
        {
            MasterFormContainer masterFormContainer = this.Value as MasterFormContainer;
            int thisSelectedIndex = uxMasterForms.SelectedIndex;
            // Skipped when the index has not changed outside a fresh load, or while the code
            // itself is changing the list.
            if ((thisSelectedIndex == selectedIndex && !newContext) || ignore)
                return;

            // Copies the list selection into the container, then records it so a repeat of the
            // same index is skipped next time.
            masterFormContainer.SelectedIndex = thisSelectedIndex;
            selectedIndex = thisSelectedIndex;
            newContext = false;

            RefreshCurrentForm(masterFormContainer);
        }

        /// <summary>
        /// Has the same signature as SetImageSafe, so GenerateImage can pass that method through
        /// Invoke with the image, the stamp and the label.
        /// </summary>
        private delegate void SetImageCallback(Image image, DateTime time, string label);

        void SetImage(Image icon, string label)
        {
            // The preview owns the image it shows, so the previous one is disposed before it is
            // replaced.
            if (uxMasterFormPreview.Image != null)
                uxMasterFormPreview.Image.Dispose();
            uxMasterFormPreview.Image = icon;
            uxUserFormId.Text = label;
        }

        /// <summary>
        /// Applies an image only when its stamp is not older than the one the last Regenerate call
        /// stored in generateTime. A thumbnail from an earlier selection that finishes late carries an older
        /// time and is ignored, so it can't overwrite the placeholder or a newer result.
        /// </summary>
        void SetImageSafe(Image img, DateTime time, string text)
        {
            if (generateTime <= time)
                SetImage(img, text);
        }

        /// <summary>
        /// Runs on a thread pool thread. It builds the thumbnail here and hands the result to the
        /// UI thread only through Invoke.
        /// </summary>
        void GenerateImage(object state)
        {
            object[] args = (object[])state;
            MasterForm masterForm = (MasterForm)args[0];
            DateTime time = (DateTime)args[1];

            // wait a short while for the handle to be created
            if (!this.IsHandleCreated)
            {
                // Checks for the handle up to 20 times, 50 ms apart, which is about one second in
                // all. If no handle appears, the job ends without showing anything.
                for (int attempt = 0; attempt < 20; attempt++)
                {
                    Thread.Sleep(50);
                    if (this.IsHandleCreated)
                        break;
                }
            }

            if (this.IsHandleCreated)
            {
                if (masterForm == null)
                {
                    // With no form, GenerateThumbnail(null) returns null, so the preview is
                    // cleared and the label is set to null.
                    Invoke(new SetImageCallback(SetImageSafe), GenerateThumbnail(null), time, null);
                }
                else
                {
                    try
                    {
                        // The thumbnail is built on this worker thread; only SetImageSafe and the
                        // label update run on the UI thread.
                        Invoke(new SetImageCallback(SetImageSafe),
                            GenerateThumbnail(masterForm.Filename), time, masterForm.UserId);
                    }
                    catch (Exception ex)
                    {
                        // On failure, the error is reported and an error icon with the error label
                        // goes through the same stamp check, so a stale failure is not shown
                        // either.
                        BaseProject.ShowErrorMessage(ex, true);
                        using (Icon icon = new Icon(Resources.ErrorGeneratingThumbnail, 16, 16))
                        {
                            Invoke(new SetImageCallback(SetImageSafe), icon.ToBitmap(), time, Resources.Error);
                        }
                    }
                }
            }
        }

        private MasterForm GetSelectedMasterForm(MasterFormContainer formContainer)
        {
            // Returns null for a null or empty container, and Regenerate and RefreshCurrentForm
            // treat that as "nothing selected".
            if (formContainer == null || formContainer.Count == 0)
                return null;

            MasterForm returnMasterForm = null;

            // An index of -1 or past the end falls back to the first form. Example: SelectedIndex
            // 5 with three forms returns form 0.
            if (formContainer.SelectedIndex == -1 || 
                formContainer.SelectedIndex >= formContainer.Count)
            {
                returnMasterForm = formContainer[0];
            }
            else
            {
                returnMasterForm = formContainer[formContainer.SelectedIndex];
            }

            return returnMasterForm;
        }

        /// <summary>
        /// Returns a 104 by 134 bitmap: the source, scaled down if needed and centred on the
        /// workspace colour inside a one-pixel black frame. Returns null for a null or empty name,
        /// or after reporting an error.
        /// </summary>
        Bitmap GenerateThumbnail(string filename)
        {
            Bitmap image = null;
            try
            {
                if (string.IsNullOrEmpty(filename))
                    return null;

                if (File.Exists(filename))
                {
                    try
                    {
                        using (Bitmap bigImg = new Bitmap(filename))
                        {
                            // The clone is kept so that bigImg, which was opened from the file,
                            // can be disposed when the using block ends.
                            image = (Bitmap)bigImg.Clone();
                        }
                    }
                    catch (ArgumentException)
                    {
                        //when bitmap is the wrong type we get this exception
                        image = new Bitmap(thumbnailWidth, thumbnailHeight);
                        // An unreadable image is replaced by a 102 by 132 white card with red
                        // "invalid format" text, which is then scaled like any other image.
                        Graphics errorgraph = Graphics.FromImage(image);
                        errorgraph.FillRectangle(Brushes.White, new Rectangle(0, 0, thumbnailWidth, thumbnailHeight));
                        using (Font f = new Font("Arial", 10f, FontStyle.Bold))
                        {
                            TextFormatFlags flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter |
                                                    TextFormatFlags.WordBreak | TextFormatFlags.LeftAndRightPadding;
                            TextRenderer.DrawText(errorgraph, Resources.InvalidImageFormat, f,
                                new Rectangle(0, 0, thumbnailWidth, thumbnailHeight),
                                Color.Red, Color.White, flags);
                        }
                    }
                }
                else
                {
                    // A missing file becomes a 16 by 16 error icon, which is small enough to be
                    // drawn centred at its own size.
                    using (Icon icon = new Icon(Resources.ErrorGeneratingThumbnail, 16, 16))
                    {
                        image = icon.ToBitmap();
                    }
                }

                //Scale down image to fit preview box
                double heightWidthInt = (double)image.Height / (double)image.Width;
                // Starts at the full box size. For an image that is too large, only the side that
                // is not the limit is reduced below.
                int height = thumbnailHeight;
                int width = thumbnailWidth;

                //produce the image that we'll place in the picture box
                Bitmap newimg = new Bitmap(thumbnailWidth + (2 * border), thumbnailHeight + (2 * border));

                // Only images larger than the box are scaled. Example: 1000x2000 has ratio 2.0,
                // which is at least 1.294, so width = 132 / 2.0 = 66 and height = 132. 2000x1000
                // has ratio 0.5, so height = 102 * 0.5 = 51 and width = 102.
                if (((image.Width > thumbnailWidth) || (image.Height > thumbnailHeight)))
                {
                    if (heightWidthInt >= heightWidthRatio)
                        width = (int)(thumbnailHeight / heightWidthInt);
                    else
                        height = (int)(thumbnailWidth * heightWidthInt);
                }
                else
                {
                    // Smaller images keep their size. Example: a 16x16 icon is drawn at x = 1 +
                    // (102 - 16) / 2 = 44 and y = 1 + (132 - 16) / 2 = 59.
                    width = image.Width;
                    height = image.Height;
                }

                using (Graphics g = Graphics.FromImage(newimg))
                {

                    // clear to the background color
                    using (Brush bg = new SolidBrush(thumbnailBackColor))
                    {
                        g.FillRectangle(bg, new Rectangle(Point.Empty, newimg.Size));
                    }

                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.CompositingQuality = CompositingQuality.HighQuality;

                    // Offsetting by border keeps the image inside the frame, and the halved slack
                    // centres it in the 102 by 132 area.
                    g.DrawImage(image, new Rectangle(border + (thumbnailWidth - width) / 2, border + (thumbnailHeight - height) / 2, width, height));

                    // draw a border, this may obfuscate the image, but should never get mistaken for part of it
                    using (Brush b = new SolidBrush(thumbnailBorderColor))
                    {
                        // Draws the top, left, right and bottom strips of the frame in that order,
                        // each one border pixel thick.
                        g.FillRectangle(b, 0, 0, newimg.Width, border);
                        g.FillRectangle(b, 0, 0, border, newimg.Height);
                        g.FillRectangle(b, newimg.Width - border, 0, border, newimg.Height);
                        g.FillRectangle(b, 0, newimg.Height - border, newimg.Width, border);
                    }
                }

                // The source image is disposed in finally, while newimg is returned and is then
                // owned by the caller.
                return newimg;
            }
            catch (Exception ex)
            {
                BaseProject.ShowErrorMessage(ex);
            }
            finally
            {
                // Runs on every path, including the early null return and the error path, so the
                // loaded source never outlives this call.
                if (image != null)
                {
                    image.Dispose();
                    image = null;
                }
            }
            return null;
        }

        /// <summary>
        /// Forces the property grid to update info about any values contained therein.
        /// </summary>
        public override void Refresh()
        {
            MasterFormContainer container = this.Value as MasterFormContainer;
            uxMasterForms.Items.Clear();

            foreach (MasterForm currMasterForm in container)
            {
                uxMasterForms.Items.Add(currMasterForm.Name);
            }

            // The selection is set here in code, so the handler is blocked and RefreshCurrentForm
            // runs only once, at the end.
            ignore = true;
            // An unselected but non-empty container is moved to its first form. An empty one stays
            // at -1.
            if (container.SelectedIndex == -1 && container.Count > 0)
            {
                container.SelectedIndex = 0;
            }
            // The field is kept equal to the list index so that later events for the same index
            // are skipped.
            selectedIndex = container.SelectedIndex;
            uxMasterForms.SelectedIndex = container.SelectedIndex;

            ignore = false;


            RefreshCurrentForm(container);
            UpdateAddRemoveButtons();
        }

        void HandlePreviewDoubleClick(object sender, EventArgs e)
        {
            // Opens the selected form as a sample image in the item designer. A null or empty
            // container does nothing.
            ISampleImage formInfo = this.GetSelectedMasterForm(this.Value as MasterFormContainer);
            if (formInfo != null)
            {
                BPManager.Instance.CurrentItemDesigner.ViewSampleImage(formInfo);
            }
        }

        void RefreshCurrentForm(MasterFormContainer container)
        {
            // Starts the thumbnail job first, so the placeholder appears before the summary labels
            // are filled.
            Regenerate();
            base.Refresh();
            // The selected form is cast to FormIDMasterForm to read its preprocessing, alignment
            // and confidence settings.
            FormIDMasterForm fidMasterForm = (FormIDMasterForm)GetSelectedMasterForm(container);

            if (fidMasterForm != null && uxMasterForms.SelectedIndex >= 0)
            {
                // Writing the entry back refreshes the displayed name, for example after an edit.
                // The ignore flag keeps this list change out of the selection handler.
                ignore = true;
                uxMasterForms.Items[uxMasterForms.SelectedIndex] = fidMasterForm.Name;
                ignore = false;

                // show the master form in the viewer
                if (BPManager.Instance.ItemViewer != null)
                {
                    // The form is shown in the item viewer only when one exists.
                    BPManager.Instance.CurrentItemDesigner.ViewItem(fidMasterForm);
                }

                //set pre-processes string
                if (fidMasterForm.PreprocessAlignment ==
                    FormIDCleanupPreprocesses.None)
                {
                    uxPreprocesses.Text = SR.GetString("CleanupAlignmentNone");
                }
                else
                {
                    bool bColors = false, bStats = false;
                    if ((fidMasterForm.PreprocessAlignment &
                         FormIDCleanupPreprocesses.Colors) == FormIDCleanupPreprocesses.Colors)
                        bColors = true;
                    if ((fidMasterForm.PreprocessAlignment & FormIDCleanupPreprocesses.Stats) ==
                        FormIDCleanupPreprocesses.Stats)
                        bStats = true;

                    if (bColors)
                    {
                        if (bStats)
                        {
                            uxPreprocesses.Text = SR.GetString("CleanupAlignmentColors") + ", " +
                                                  SR.GetString("CleanupAlignmentStats");
                        }
                        else
                        {
                            uxPreprocesses.Text = SR.GetString("CleanupAlignmentColors");
                        }
                    }
                    else
                    {
                        uxPreprocesses.Text = SR.GetString("CleanupAlignmentStats");
                    }
                }

                // Sift comes from HasSift, while Lines and Text are flags in Alignment.EnumValue.
                bool bSift = false, bLines = false, bText = false;

                string alignText = "";

                if (fidMasterForm.HasSift)
                    bSift = true;
                if ((fidMasterForm.Alignment.EnumValue &
                     CleanupAlignmentWithSift.Lines) == CleanupAlignmentWithSift.Lines)
                    bLines = true;
                if ((fidMasterForm.Alignment.EnumValue &
                     CleanupAlignmentWithSift.Text) == CleanupAlignmentWithSift.Text)
                    bText = true;

                // Builds a comma-separated list in the fixed order Lines, Text, Sift, adding a
                // comma only when a later item follows. Example: Lines with Sift gives "Lines,
                // Sift", and no flags give an empty string.
                if (bLines)
                {
                    alignText = alignText + SR.GetString("CleanupAlignmentLines");
                    if (bSift | bText)
                    {
                        alignText += ", ";
                    }
                }
                if (bText)
                {
                    alignText = alignText + SR.GetString("CleanupAlignmentText");
                    if (bSift)
                    {
                        alignText += ", ";
                    }
                }
                if (bSift)
                    alignText = alignText + SR.GetString("CleanupAlignmentSift");

                uxAlignments.Text = alignText;

                //set confidence string
                uxConfidence.Text = GetConfidenceString(fidMasterForm.Confidence);
            }
            else
            {
                // With no form selected, the three summary values are blanked.
                uxPreprocesses.Text = string.Empty;
                uxAlignments.Text = string.Empty;
                uxConfidence.Text = string.Empty;
            }
        }
        #endregion



        #region Windows Form Designer generated code

        /// <summary>
        /// Releases the unmanaged resources used by the ProcessIDMasterFormEditControl and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the base disposal runs here.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the child controls, takes their layout and text from the resource file, places
        /// the three buttons in uxButtonContainer, pairs each value label with its caption in
        /// flowPanelWithLabels1, and connects the button and list handlers.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProcessIDMasterFormEditControl));
            this.uxUserFormId = new System.Windows.Forms.Label();
            this.uxRemoveForm = new System.Windows.Forms.Button();
            this.uxAdd = new System.Windows.Forms.Button();
            this.uxEdit = new System.Windows.Forms.Button();
            this.uxPreprocessesLabel = new System.Windows.Forms.Label();
            this.uxAlignmentsLabel = new System.Windows.Forms.Label();
            this.uxConfidenceLabel = new System.Windows.Forms.Label();
            this.uxPreprocesses = new System.Windows.Forms.Label();
            this.uxAlignments = new System.Windows.Forms.Label();
            this.uxConfidence = new System.Windows.Forms.Label();
            this.uxMasterFormPreview = new System.Windows.Forms.PictureBox();
            this.flowPanelWithLabels1 = new Obnevio.UI.FlowPanelWithLabels();
            this.label1 = new System.Windows.Forms.Label();
            this.uxMasterForms = new System.Windows.Forms.ListBox();
            this.uxButtonContainer = new Obnevio.UI.FlowPanel();
            ((System.ComponentModel.ISupportInitialize)(this.uxMasterFormPreview)).BeginInit();
            this.flowPanelWithLabels1.SuspendLayout();
            this.uxButtonContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxUserFormId
            // 
            resources.ApplyResources(this.uxUserFormId, "uxUserFormId");
            this.uxUserFormId.AutoEllipsis = true;
            this.uxUserFormId.Name = "uxUserFormId";
            // 
            // uxRemoveForm
            // 
            resources.ApplyResources(this.uxRemoveForm, "uxRemoveForm");
            this.uxRemoveForm.AutoEllipsis = true;
            this.uxRemoveForm.Name = "uxRemoveForm";
            this.uxRemoveForm.UseVisualStyleBackColor = true;
            this.uxRemoveForm.Click += new System.EventHandler(this.uxRemoveForm_Click);
            // 
            // uxAdd
            // 
            resources.ApplyResources(this.uxAdd, "uxAdd");
            this.uxAdd.AutoEllipsis = true;
            this.uxAdd.Name = "uxAdd";
            this.uxAdd.UseVisualStyleBackColor = true;
            this.uxAdd.Click += new System.EventHandler(this.uxAdd_Click);
            // 
            // uxEdit
            // 
            resources.ApplyResources(this.uxEdit, "uxEdit");
            this.uxEdit.AutoEllipsis = true;
            this.uxEdit.Name = "uxEdit";
            this.uxEdit.UseVisualStyleBackColor = true;
            this.uxEdit.Click += new System.EventHandler(this.uxEdit_Click);
            // 
            // uxPreprocessesLabel
            // 
            resources.ApplyResources(this.uxPreprocessesLabel, "uxPreprocessesLabel");
            this.uxPreprocessesLabel.Name = "uxPreprocessesLabel";
            // 
            // uxAlignmentsLabel
            // 
            resources.ApplyResources(this.uxAlignmentsLabel, "uxAlignmentsLabel");
            this.uxAlignmentsLabel.Name = "uxAlignmentsLabel";
            // 
            // uxConfidenceLabel
            // 
            resources.ApplyResources(this.uxConfidenceLabel, "uxConfidenceLabel");
            this.uxConfidenceLabel.Name = "uxConfidenceLabel";
            // 
            // uxPreprocesses
            // 
            resources.ApplyResources(this.uxPreprocesses, "uxPreprocesses");
            this.uxPreprocesses.AutoEllipsis = true;
            this.uxPreprocesses.Name = "uxPreprocesses";
            // 
            // uxAlignments
            // 
            resources.ApplyResources(this.uxAlignments, "uxAlignments");
            this.uxAlignments.AutoEllipsis = true;
            this.uxAlignments.Name = "uxAlignments";
            // 
            // uxConfidence
            // 
            resources.ApplyResources(this.uxConfidence, "uxConfidence");
            this.uxConfidence.AutoEllipsis = true;
            this.uxConfidence.Name = "uxConfidence";
            // 
            // uxMasterFormPreview
            // 
            this.uxMasterFormPreview.BackColor = System.Drawing.SystemColors.AppWorkspace;
            resources.ApplyResources(this.uxMasterFormPreview, "uxMasterFormPreview");
            this.uxMasterFormPreview.Name = "uxMasterFormPreview";
            this.uxMasterFormPreview.TabStop = false;
            // 
            // flowPanelWithLabels1
            // 
            resources.ApplyResources(this.flowPanelWithLabels1, "flowPanelWithLabels1");
            this.flowPanelWithLabels1.AutoSizeHeight = true;
            this.flowPanelWithLabels1.Control1 = this.uxPreprocesses;
            this.flowPanelWithLabels1.Control2 = this.uxAlignments;
            this.flowPanelWithLabels1.Control3 = this.uxConfidence;
            this.flowPanelWithLabels1.Controls.Add(this.uxPreprocesses);
            this.flowPanelWithLabels1.Controls.Add(this.uxAlignments);
            this.flowPanelWithLabels1.Controls.Add(this.uxConfidence);
            this.flowPanelWithLabels1.Controls.Add(this.uxPreprocessesLabel);
            this.flowPanelWithLabels1.Controls.Add(this.uxAlignmentsLabel);
            this.flowPanelWithLabels1.Controls.Add(this.uxConfidenceLabel);
            this.flowPanelWithLabels1.Label1 = this.uxPreprocessesLabel;
            this.flowPanelWithLabels1.Label2 = this.uxAlignmentsLabel;
            this.flowPanelWithLabels1.Label3 = this.uxConfidenceLabel;
            this.flowPanelWithLabels1.MinimumControlWidth = 0;
            this.flowPanelWithLabels1.Name = "flowPanelWithLabels1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.AutoEllipsis = true;
            this.label1.Name = "label1";
            // 
            // uxMasterForms
            // 
            resources.ApplyResources(this.uxMasterForms, "uxMasterForms");
            this.uxMasterForms.FormattingEnabled = true;
            this.uxMasterForms.Name = "uxMasterForms";
            this.uxMasterForms.SelectedIndexChanged += new System.EventHandler(this.uxMasterForms_SelectedIndexChanged);
            // 
            // uxButtonContainer
            // 
            resources.ApplyResources(this.uxButtonContainer, "uxButtonContainer");
            this.uxButtonContainer.ArrangeByTabOrder = true;
            this.uxButtonContainer.Controls.Add(this.uxAdd);
            this.uxButtonContainer.Controls.Add(this.uxRemoveForm);
            this.uxButtonContainer.Controls.Add(this.uxEdit);
            this.uxButtonContainer.Name = "uxButtonContainer";
            this.uxButtonContainer.ResizeControlsToFitHorizontally = Obnevio.UI.FlowPanel.AutoResize.HeightAndWidth;
            // 
            // ProcessIDMasterFormEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.uxMasterForms);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.uxUserFormId);
            this.Controls.Add(this.flowPanelWithLabels1);
            this.Controls.Add(this.uxMasterFormPreview);
            this.Controls.Add(this.uxButtonContainer);
            this.DoubleBuffered = true;
            this.Name = "ProcessIDMasterFormEditControl";
            ((System.ComponentModel.ISupportInitialize)(this.uxMasterFormPreview)).EndInit();
            this.flowPanelWithLabels1.ResumeLayout(false);
            this.flowPanelWithLabels1.PerformLayout();
            this.uxButtonContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
