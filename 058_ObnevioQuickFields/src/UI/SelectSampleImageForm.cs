using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.QuickFields.Runtime;

namespace Obnevio.QuickFields.UI
{
	/// <summary>
	/// Lists the sample images that have an image and renders a scaled, bordered preview of the
	/// selected one on a thread-pool thread. Results return through Invoke and are shown only if
	/// stamped at or after the latest Regenerate call.
	/// </summary>
	[HelpTopic(Keyword="Sample Images")]
	public class SelectSampleImageForm : Form
	{
        #region private fields
        
        /// <summary>
        /// Color of the border of the thumnail.
        /// </summary>
        private readonly Color thumbnailBorderColor = Color.Black;

        /// <summary>
        /// Background color of the thumnail.
        /// </summary>
        private readonly Color thumbnailBackColor = SystemColors.AppWorkspace;

        /// <summary>
        /// Width of the border of the thumbnail.
        /// </summary>
        private readonly int border = 1;

        /// <summary>
        /// Height/Width ratio.
        /// </summary>
        private double heightWidthRatio;

        /// <summary>
        /// Time when a thumbnail image started generating.
        /// </summary>
        private DateTime generateTime = DateTime.Now;

        /// <summary>
        /// True if a new context is set.
        /// </summary>
        bool newContext;

        /// <summary>
        /// Index of the selected image in the combo box.
        /// </summary>
        int selectedIndex;

        /// <summary>
        /// True if form is currently loading.
        /// </summary>
        bool loading;

        /// <summary>
        /// The sample images currently being used.
        /// </summary>
        SampleImages sampleImages;

        /// <summary>
        /// Set in OnFormClosing. The worker checks it before each Invoke so it does not marshal
        /// onto a closing form.
        /// </summary>
        bool isClosed;

        /// <summary>
        /// True during a drag resize or the right-to-left swap. While it is set, splitter moves do
        /// not start a new preview.
        /// </summary>
        bool formIsResizing;

        /// <summary>
        /// Size at ResizeBegin. A plain move also raises ResizeBegin and ResizeEnd, and comparing
        /// sizes keeps a move from re-rendering.
        /// </summary>
        Size formStartSize;
        #endregion

        delegate void SetImageCallback(Image image, DateTime time, string label);

		private System.ComponentModel.IContainer components = null;
        private Label uxPreviewLabel;
        private ListBox uxSampleImages;
        private Label uxSampleImageLabel;
        private PictureBox uxSampleImagePreview;
        private Button uxOK;
        private Button uxCancel;
        private Button uxHelp;
        private SplitContainer uxSplitContainer;

		public SelectSampleImageForm()
		{
			this.InitializeComponent();

            // The container itself stays left-to-right. Mirroring is done by swapping panel
            // contents in OnRightToLeftChanged.
            this.uxSplitContainer.RightToLeft = RightToLeft.No;

            this.uxSplitContainer.SplitterMoved += new SplitterEventHandler(uxSplitContainer_SplitterMoved);

            // Target shape of the preview box; 200 wide by 300 high gives 1.5. Recomputed whenever
            // the splitter moves.
            heightWidthRatio = (double)ThumbnailHeight / (double)ThumbnailWidth;
            this.uxSampleImages.Items.Clear();
            DordaRio.RegisterControl(this);
		}

        private int ThumbnailWidth
        {
            get
            {
                return this.uxSampleImagePreview.Width;
            }
        }

        private int ThumbnailHeight
        {
            get
            {
                return this.uxSampleImagePreview.Height;
            }
        }

        /// <summary>
        /// Handle to the currently selected sample image.
        /// </summary>
        public SampleImage SampleImage
        {
            get
            {
                return this.uxSampleImages.SelectedItem as SampleImage;
            }
            set
            {
                this.uxSampleImages.SelectedItem = value;
            }
        }

        /// <summary>
        /// The list of sample images.
        /// </summary>
        public SampleImages SampleImages
        {
            get
            {
                return this.sampleImages;
            }
            set
            {
                this.sampleImages = value;
            }
        }

        /// <summary>
        /// True if the form is currently loading.
        /// </summary>
        protected bool IsLoading
        {
            get
            {
                return this.loading;
            }
        }

        /// <summary>
        /// Populates the form with sample images.
        /// </summary>
        public void LoadImages()
        {
            SampleImages samples = this.SampleImages;
            this.uxSampleImages.Items.Clear();
            foreach (SampleImage sample in samples)
            {
                if (sample != null && sample.HasImage)
                {
                    this.uxSampleImages.Items.Add(sample);
                }
            }

            // Forces HandleSelectedIndexChanged to render even when index 0 was already selected
            // in an earlier list.
            this.newContext = true;
            this.uxSampleImages.SelectedIndex = this.uxSampleImages.Items.Count > 0 ? 0 : -1;
            this.uxOK.Enabled = this.uxSampleImages.SelectedItem != null;
        }

        /// <summary>
        /// Re-renders the image.
        /// </summary>
        public override void Refresh()
        {
            this.Regenerate();
            base.Refresh();
        }

		/// <summary>
		/// Initializes the form state based on the selected sample image
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
            base.OnLoad(e);
            this.LoadImages();
		}

		/// <summary>
		/// Determines if the form is closing.
		/// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnFormClosing(FormClosingEventArgs e)
		{
			this.isClosed = true;
			base.OnFormClosing (e);
		}

		/// <summary>
		/// Regenerates the image preview of the sample image.
		/// </summary>
        private void Regenerate()
        {
            using (Icon icon = new Icon(Resources.GeneratingThumbnail, 16, 16))
            {
                this.SetImage(icon.ToBitmap(), Resources.Generating);
            }

            // Stamped before queueing. SetImageSafe drops any result stamped earlier than this, so
            // a result stamped before the latest request cannot replace the placeholder.
            this.generateTime = DateTime.Now;
            // Only the collection travels with the work item. Which entry to render is read from
            // selectedIndex when the worker runs.
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.GenerateImage), this.SampleImages);
        }

        /// <summary>
        /// Updates UI when selected index changes.
        /// </summary>
        /// <param name="sender">The source of flow.</param>
        /// <param name="e">Arg.</param>
        private void HandleSelectedIndexChanged(object sender, EventArgs e)
        {
            int index = this.uxSampleImages.SelectedIndex;
            this.uxOK.Enabled = this.uxSampleImages.SelectedItem != null;

            // Reselecting the same entry does nothing unless LoadImages has just refilled the
            // list.
            if (index == this.selectedIndex && !this.newContext)
            {
                return;
            }

            this.selectedIndex = index;
            this.newContext = false;
            this.Refresh();
        }

        /// <summary>
        /// Sets the thumbnail and label on the form.
        /// </summary>
        /// <param name="icon">The thumbnail.</param>
        /// <param name="label">The name of the sample image.</param>
        private void SetImage(Image icon, string label)
        {
            // SetImage owns the image it is given. The previous one is disposed here, so a caller
            // must not keep using an image after passing it in.
            if (this.uxSampleImagePreview.Image != null)
            {
                this.uxSampleImagePreview.Image.Dispose();
            }

            this.uxSampleImagePreview.Image = icon;
        }

        /// <summary>
        /// Sets the thumbnail icon and label, but only if it's the 
        /// most recently completed job.
        /// </summary>
        /// <param name="img">The thumbnail icon.</param>
        /// <param name="time">Generate time.</param>
        /// <param name="text">Name of the sample image.</param>
        private void SetImageSafe(Image img, DateTime time, string text)
        {
            // A result stamped before the latest Regenerate is discarded.
            if (this.generateTime <= time)
            {
                this.SetImage(img, text);
            }
        }

		/// <summary>
		/// Renders the preview of the sample image as a thumbnail.
		/// </summary>
		/// <param name="state">The image.</param>
		private void GenerateImage(object state)
		{
            // Sanity check.
            DateTime requested = this.generateTime;
            SampleImages container = state as SampleImages;
            SampleImage select = this.GetSelectedSampleImage(container);

            if (select == null)
            {
                return;
            }

            // make sure form is created
            if (!this.IsHandleCreated)
            {
                // Waits up to 20 × 50 ms, about one second, for the window handle, which Invoke
                // needs.
                int count = 0;
                do
                {
                    Thread.Sleep(50);
                    if (this.IsHandleCreated)
                    {
                        break;
                    }
                }
                while (++count < 20);
			}

            if (this.IsHandleCreated && !this.isClosed)
			{
				try
				{
                    // The thumbnail is rendered on this worker thread and stamped with the request
                    // time read before the selection was read. A null thumbnail from a failed
                    // render clears the preview.
                    this.Invoke(new SetImageCallback(SetImageSafe), this.GenerateThumbnail(select.ImageFile), requested, select.Name);
				}
				catch(Exception x)
				{
					// After reporting the error, shows the error image instead. A failure of that
					// second Invoke is ignored because the form may be closing.
					BaseProject.ShowErrorMessage(x, true);
                    if (this.IsHandleCreated && !this.isClosed)
					{
						try
						{
                            this.Invoke(new SetImageCallback(SetImageSafe), Resources.ThumbnailError, requested, Resources.Error);
                        }
                        catch
						{}
                    }
                }
            }
        }

        /// <summary>
        /// Gets a handle to the selected sample image.
        /// </summary>
        /// <param name="container">The list of sample images.</param>
        /// <returns>A handle to the selected sample image.</returns>
        private SampleImage GetSelectedSampleImage(SampleImages container)
        {
            if (container == null || container.Count == 0)
            {
                this.Invoke(new SetImageCallback(SetImageSafe), Resources.NoMasterFormSetIcon, DateTime.Now, Resources.NoForm);
                return null;
            }

            SampleImage select = null;

            // -1 (no selection) or an index past the end of the collection falls back to the
            // collection's first item.
            if (this.selectedIndex == -1 || this.selectedIndex >= container.Count)
            {
                select = container[0];
            }
            else
            {
                select = this.uxSampleImages.Items[this.selectedIndex] as SampleImage;
            }

            return select;
        }

        /// <summary>
        /// Generates the thumbnail.
        /// </summary>
        /// <param name="filename">The filename of the image.</param>
        /// <returns>The thumbnail.</returns>
        private Bitmap GenerateThumbnail(string filename)
        {
            Bitmap img = null;

            try
            {
                if (!String.IsNullOrEmpty(filename) && File.Exists(filename))
                {
                    try
                    {
                        // The bitmap read from the file is disposed when this block ends; only the
                        // clone is used afterwards.
                        using (Bitmap b = new Bitmap(filename))
                        {
                            img = (Bitmap)b.Clone();
                        }
                    }
                    catch (ArgumentException)
                    {
                        img = new Bitmap(this.ThumbnailWidth, this.ThumbnailHeight);

                        Graphics graphics  = Graphics.FromImage(img);
                        graphics.FillRectangle(Brushes.White, new Rectangle(0, 0, this.ThumbnailWidth, this.ThumbnailHeight));

                        using (Font font = new Font("Arial", 10.0f, FontStyle.Bold))
                        {
                        
                            TextFormatFlags flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak | TextFormatFlags.LeftAndRightPadding;

                            TextRenderer.DrawText(graphics, Resources.InvalidImageFormat, font, new Rectangle(0, 0, this.ThumbnailWidth, this.ThumbnailHeight), Color.Red, Color.White, flags);
                        }
                    }
                }
                else
                {
					// An empty name or a missing file shows the error image.
					img = Resources.ThumbnailError;
                }

				double heightWidthOrigin = (double)img.Height / (double)img.Width;

                int h = this.ThumbnailHeight;
                int w = this.ThumbnailWidth;

				// One border width is added on every side, so a 200 × 300 box gives a 202 × 302
				// bitmap.
				Bitmap thumbnail = new Bitmap(this.ThumbnailWidth + 2 * this.border, this.ThumbnailHeight + 2 * this.border);

                // Only larger images are scaled down, keeping their aspect ratio. Smaller ones are
                // drawn at native size and centered.
                if (img.Width > this.ThumbnailWidth || img.Height > this.ThumbnailHeight)
                {
                    // With a 200 × 300 box (ratio 1.5), a 1000 × 2000 page (2.0) is height-bound:
                    // w = 300 / 2.0 = 150, h = 300. A 2000 × 1000 page (0.5) is width-bound: h =
                    // 200 × 0.5 = 100, w = 200.
                    if (heightWidthOrigin >= this.heightWidthRatio)
					{
						w = (int)(this.ThumbnailHeight / heightWidthOrigin);
					}
					else
					{
						h = (int)(this.ThumbnailWidth * heightWidthOrigin);
					}
				}
                else
                {
                    w = img.Width;
                    h = img.Height;
				}

				using (Graphics graphics = Graphics.FromImage(thumbnail))
                {
                    using (Brush back = new SolidBrush(this.thumbnailBackColor))
                    {
                        graphics.FillRectangle(back, new Rectangle(Point.Empty, thumbnail.Size));
                    }

                    graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
					graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                    // Centered inside the border. A 150-wide image in a 200-wide box starts at x =
                    // 1 + 25 = 26.
                    graphics.DrawImage(img, new Rectangle(this.border + (this.ThumbnailWidth - w) / 2, this.border + (this.ThumbnailHeight - h) / 2, w, h));
				
					// The border is drawn after the image so it covers the image's outer pixels
					// where they meet.
					using (Brush border = new SolidBrush(this.thumbnailBorderColor))
					{
						// Draw the border around the image
						graphics.FillRectangle(border, 0, 0, thumbnail.Width, this.border);
						graphics.FillRectangle(border, 0, 0, this.border, thumbnail.Height);
						graphics.FillRectangle(border, thumbnail.Width - this.border, 0, this.border, thumbnail.Height);
						graphics.FillRectangle(border, 0, thumbnail.Height - this.border, thumbnail.Width, this.border);
					}
				}
                return thumbnail;
            }
            catch (Exception x)
            {
                BaseProject.ShowErrorMessage(x);
            }
            finally
            {
                // The source bitmap is disposed on every path. Only the separate thumbnail is
                // returned, and the caller then owns it.
                if (img != null)
                {
                    img.Dispose();
                }
            }
            // Reached only after an exception, which has already been reported.
            return null;
        }

        /// <summary>
        /// Removing and re-adding the same items makes the ListBox re-read each item's display
        /// text. The selection is kept; with none, it falls back to the first item when there is
        /// one.
        /// </summary>
        private void HandleValueChanged(object sender, System.EventArgs e)
        {
            int select = this.uxSampleImages.SelectedIndex;

            if (select == -1 && this.uxSampleImages.Items.Count > 0)
            {
                select = 0;
            }

            this.uxSampleImages.BeginUpdate();
            object[] items = new object[this.uxSampleImages.Items.Count];
            this.uxSampleImages.Items.CopyTo(items, 0);
            this.uxSampleImages.Items.Clear();
            this.uxSampleImages.Items.AddRange(items);
            this.uxSampleImages.SelectedIndex = select;
            this.uxSampleImages.EndUpdate();
        }

        private void HandleHelpClicked(object sender, System.EventArgs e)
        {
            DordaRio.ShowHelp(this);
        }

        #region Resizing
        /// <summary>
        /// Mirrors the layout by hand: the panels swap contents, the fixed panel toggles and the
        /// splitter distance is reflected. Width 600, distance 200 and splitter 4 give 396.
        /// formIsResizing stops the splitter moves from triggering previews meanwhile.
        /// </summary>
        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);

            this.formIsResizing = true;

            this.uxSplitContainer.Panel1.RightToLeft = this.RightToLeft;
            this.uxSplitContainer.Panel2.RightToLeft = this.RightToLeft;

            // Copied to arrays first because Controls.Clear below empties both collections.
            Control[] panel1Controls = this.GetPanelControls(this.uxSplitContainer.Panel1);
            Control[] panel2Controls = this.GetPanelControls(this.uxSplitContainer.Panel2);

            this.uxSplitContainer.Panel1.Controls.Clear();
            this.uxSplitContainer.Panel2.Controls.Clear();

            this.uxSplitContainer.FixedPanel = this.uxSplitContainer.FixedPanel == FixedPanel.Panel1 ? FixedPanel.Panel2 : FixedPanel.Panel1;
            this.uxSplitContainer.SplitterDistance = this.uxSplitContainer.Width - this.uxSplitContainer.SplitterDistance - this.uxSplitContainer.SplitterWidth;

            this.uxSplitContainer.Panel1.Controls.AddRange(panel2Controls);
            this.uxSplitContainer.Panel2.Controls.AddRange(panel1Controls);

            foreach (Control control in this.uxSplitContainer.Panel1.Controls)
            {
                control.Width = this.uxSplitContainer.Panel1.Width + (control is Label ? 6 : 0);
            }

            foreach (Control control in this.uxSplitContainer.Panel2.Controls)
            {
                control.Width = this.uxSplitContainer.Panel2.Width + (control is Label ? 6 : 0);
            }

            this.formIsResizing = false;
        }

        private Control[] GetPanelControls(SplitterPanel panel)
        {
            Control[] panelControls = new Control[panel.Controls.Count];
            for (int i = 0; i < panelControls.Length; ++i)
            {
                panelControls[i] = panel.Controls[i];
            }

            return panelControls;
        }

        /// <summary>
        /// Overrided to record the start size of the form.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnResizeBegin(EventArgs e)
        {
            base.OnResizeBegin(e);
            this.formIsResizing = true;
            this.formStartSize = this.Size;
        }

        /// <summary>
        /// Overided to handle rerendering of the thumbnail after resizing.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnResizeEnd(EventArgs e)
        {
            base.OnResizeEnd(e);
            this.formIsResizing = false;
            // The preview box size sets the thumbnail size, so only a changed size needs a new
            // render.
            if (this.formStartSize != this.Size)
            {
                this.Regenerate();
            }
        }

        /// <summary>
        /// Handles the resizing of the preview.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void uxSampleImagePreview_Resize(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Rerenders the image when the splitter is moved.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void uxSplitContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // The ratio is refreshed even mid-resize so the next render uses the current box
            // shape. During a drag, rendering waits until OnResizeEnd.
            this.heightWidthRatio = (double)this.uxSampleImagePreview.Height / (double)this.uxSampleImagePreview.Width;
            
            if (!this.formIsResizing)
            {
                this.uxSampleImagePreview.Width = this.uxSampleImagePreview.Parent.Width;
                this.Regenerate();
            }
        }
        #endregion Resizing

        #region Windows Forms Designer generated code
        protected override void Dispose( bool disposing )
		{
            // Runs whether or not disposing is true.
            DordaRio.UnregisterControl(this);
            if( disposing )
			{
				if( this.components != null )
					this.components.Dispose();
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectSampleImageForm));
            this.uxSplitContainer = new System.Windows.Forms.SplitContainer();
            this.uxSampleImages = new System.Windows.Forms.ListBox();
            this.uxSampleImageLabel = new System.Windows.Forms.Label();
            this.uxPreviewLabel = new System.Windows.Forms.Label();
            this.uxSampleImagePreview = new System.Windows.Forms.PictureBox();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxHelp = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.uxSplitContainer)).BeginInit();
            this.uxSplitContainer.Panel1.SuspendLayout();
            this.uxSplitContainer.Panel2.SuspendLayout();
            this.uxSplitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxSampleImagePreview)).BeginInit();
            this.SuspendLayout();
            // 
            // uxSplitContainer
            // 
            resources.ApplyResources(this.uxSplitContainer, "uxSplitContainer");
            this.uxSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.uxSplitContainer.Name = "uxSplitContainer";
            // 
            // uxSplitContainer.Panel1
            // 
            this.uxSplitContainer.Panel1.Controls.Add(this.uxSampleImages);
            this.uxSplitContainer.Panel1.Controls.Add(this.uxSampleImageLabel);
            resources.ApplyResources(this.uxSplitContainer.Panel1, "uxSplitContainer.Panel1");
            // 
            // uxSplitContainer.Panel2
            // 
            this.uxSplitContainer.Panel2.Controls.Add(this.uxPreviewLabel);
            this.uxSplitContainer.Panel2.Controls.Add(this.uxSampleImagePreview);
            resources.ApplyResources(this.uxSplitContainer.Panel2, "uxSplitContainer.Panel2");
            // 
            // uxSampleImages
            // 
            resources.ApplyResources(this.uxSampleImages, "uxSampleImages");
            this.uxSampleImages.FormattingEnabled = true;
            this.uxSampleImages.Name = "uxSampleImages";
            this.uxSampleImages.SelectedIndexChanged += new System.EventHandler(this.HandleSelectedIndexChanged);
            // 
            // uxSampleImageLabel
            // 
            resources.ApplyResources(this.uxSampleImageLabel, "uxSampleImageLabel");
            this.uxSampleImageLabel.AutoEllipsis = true;
            this.uxSampleImageLabel.Name = "uxSampleImageLabel";
            // 
            // uxPreviewLabel
            // 
            resources.ApplyResources(this.uxPreviewLabel, "uxPreviewLabel");
            this.uxPreviewLabel.AutoEllipsis = true;
            this.uxPreviewLabel.Name = "uxPreviewLabel";
            // 
            // uxSampleImagePreview
            // 
            resources.ApplyResources(this.uxSampleImagePreview, "uxSampleImagePreview");
            this.uxSampleImagePreview.Name = "uxSampleImagePreview";
            this.uxSampleImagePreview.TabStop = false;
            this.uxSampleImagePreview.Resize += new System.EventHandler(this.uxSampleImagePreview_Resize);
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.HandleHelpClicked);
            // 
            // SelectSampleImageForm
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxSplitContainer);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectSampleImageForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.uxSplitContainer.Panel1.ResumeLayout(false);
            this.uxSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.uxSplitContainer)).EndInit();
            this.uxSplitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.uxSampleImagePreview)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion Windows Forms Designer generated code
    }
}
