using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace Obnevio.UI
{
    /// <summary>
	/// User control for entering simple test inputs and displaying results.
    /// </summary>
    public class MultivaluedTestItem : FlowPanel, FlowPanel.IWantToFillRemainingSpaceToo
    {
        /// <summary>
        /// Creates a new instance of <seealso cref="MultivaluedTestItem" />.
        /// </summary>
        public MultivaluedTestItem()
        {
            InitializeComponent();

            uxTextbox.TextChanged += Textbox_TextChanged;

            // ToBitmap returns a separate Bitmap, so the icon can be disposed once it is
            // converted.
            using (Icon icon = new Icon(Resource.RemoveItem, 16, 16))
            {
                uxDelete.Image = icon.ToBitmap();
            }
        }

        #region Public

        /// <summary>
        /// Gets or sets whether the delete button should be shown.
        /// </summary>
        public bool AllowDelete
        {
            get
            {
                return allowDelete;
            }
            set
            {
                // The button is touched only on a real change, so it must start visible to match
                // the true default of allowDelete.
                if (allowDelete != value)
                {
                    allowDelete = value;
                    uxDelete.Visible = allowDelete;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the value is read-only.
        /// </summary>
		public bool ReadOnly
		{
			get
			{
				return uxTextbox.ReadOnly;
			}
			set
			{
				uxTextbox.ReadOnly = value;
				// The background follows the mode, so read-only rows look different from editable
				// ones.
				this.BackColor = (value) ? SystemColors.Control : SystemColors.Window;
			}
		}

        /// <summary>
        /// Gets or sets the value of the string.
        /// </summary>
        public string Value
        {
            get
            {
                return uxTextbox.Text;
            }
            set
			{
				uxTextbox.Text = value;
            }
        }

		/// <summary>
		/// Gets or sets whether this ListItem should stretch when in a horizontal FlowPanel.
		/// </summary>
		[Browsable(false)]
		public bool StretchVertically
		{
			get;
			set;
		}

        /// <summary>
        /// Gets whether this ListItem should stretch when in a vertical FlowPanel.
        /// </summary>
		[Browsable(false)]
        public bool StretchHorizontally
        {
            get
            {
                // Always false, so the item never asks to be stretched horizontally this way.
                return false;
            }
        }
        #endregion

        #region flow layout (IWantToFillRemainingSpaceToo)
		protected override void OnAutoSizeHeightChanged()
		{
			base.OnAutoSizeHeightChanged();

			//Anchor necessary to prevent textbox from moving to bottom when auto-sizing.
			if (AutoSizeHeight)
			{
				uxTextbox.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
				uxTextbox.AutoSizeHeight = true;
			}
			else
			{
				// At a fixed height, anchoring all four sides and copying the item's height makes
				// the textbox fill the item.
				uxTextbox.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;
				uxTextbox.AutoSizeHeight = false;
				uxTextbox.Height = this.Height;
			}
		}

		protected override void OnHeightChanged(int previousHeight, int newHeight)
		{
			base.OnHeightChanged(previousHeight, newHeight);
		}
        #endregion

        #region Events

        /// <summary>
        /// Occurs when the value items has been changed.
        /// </summary>
        public event EventHandler ValueChanged;
        #endregion
        #region Event Handlers

        /// <summary>
        /// The item must sit directly in a MultivaluedTestControl, or the cast throws.
        /// </summary>
        private void Delete_Click(object sender, EventArgs e)
        {
            ((MultivaluedTestControl)this.Parent).DeleteTestItem(this);
        }
		private void Textbox_TextChanged(Object sender, EventArgs e)
		{
			// Raised for every text change, including changes made through Value.
			if (ValueChanged != null) ValueChanged(this, e);
		}
        #endregion

        #region Disposal
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultivaluedTestItem));
            this.uxDelete = new FlatButton();
            this.uxTextbox = new AutoSizingTextbox();
            this.SuspendLayout();
            // 
            // uxDelete
            // 
            resources.ApplyResources(this.uxDelete, "uxDelete");
            this.uxDelete.DisabledAlpha = 200;
            this.uxDelete.Name = "uxDelete";
            this.uxDelete.RightToLeftLayout = false;
            this.uxDelete.StretchImage = true;
            this.uxDelete.Click += new System.EventHandler(this.Delete_Click);
            // 
            // uxTextbox
            // 
            this.uxTextbox.AcceptsReturn = true;
            resources.ApplyResources(this.uxTextbox, "uxTextbox");
            this.uxTextbox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.uxTextbox.MaximumHeight = 0;
            this.uxTextbox.Name = "uxTextbox";
            this.uxTextbox.UseInternalContextMenu = true;
            // 
            // MultivaluedTestItem
            // 
            this.ArrangeByTabOrder = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeHeight = true;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.uxTextbox);
            this.Controls.Add(this.uxDelete);
            this.Name = "MultivaluedTestItem";
            this.ResizeControlsToFitHorizontally = FlowPanel.AutoResize.GrowAndShrink;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Fields

        private System.ComponentModel.IContainer components = null;
        private FlatButton uxDelete;
        private AutoSizingTextbox uxTextbox;
        private bool allowDelete = true;
        #endregion
	}
}
