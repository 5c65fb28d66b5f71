namespace Obnevio.UI
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A scrolling container that supports the input of a variable number of text values.
    /// </summary>
    public class MultivaluedTestControl : FlowPanel
    {
        private bool readOnly;
        private System.ComponentModel.IContainer components;
        private bool allowMultipleValues = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultivaluedTestControl"/> class.
        /// </summary>
        public MultivaluedTestControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Fires when the test values have changed.
        /// </summary>
        public event EventHandler TestValuesChanged;

        /// <summary>
        /// Gets or sets an array which contains the current test values.
        /// </summary>
        /// <value>Array of test values.  The value of rows without valid values are null.</value>
        [System.ComponentModel.Browsable(false)]
        public string[] TestValues
        {
            get
            {
                List<string> values = new List<string>();

                for (int i = 0; i < this.Controls.Count; i++)
                {
                    MultivaluedTestItem item = (MultivaluedTestItem)this.Controls[i];

                    // do not include last item in getter if it is not modified
                    if (i < this.Controls.Count - 1 || !string.IsNullOrEmpty(item.Value))
                    {
                        values.Add(item.Value);
                    }
                }

                return values.ToArray();
            }

            set
            {
                // A null array is ignored and the current rows stay; an empty array removes every
                // row.
                if (value != null)
                {
                    this.SuspendLayout();

                    // reuse existing controls for the new values and remove the surplus ones
                    List<string> newValue = new List<string>(value);
                    List<MultivaluedTestItem> deadControlList = new List<MultivaluedTestItem>();

                    for (int i = 0; i < this.Controls.Count; i++)
                    {
                        MultivaluedTestItem item = (MultivaluedTestItem)this.Controls[i];
                        // Existing rows are filled in order with the new values, and whatever rows
                        // are left over are removed after the loop so Controls is not changed
                        // while it is being iterated.
                        if (newValue.Count > 0)
                        {
                            item.Value = newValue[0];
                            newValue.RemoveAt(0);
                        }
                        else
                        {
                            deadControlList.Add(item);
                        }
                    }

                    foreach (MultivaluedTestItem item in deadControlList)
                    {
                        this.Controls.Remove(item);
                        item.Dispose();
                    }

                    foreach (string v in newValue)
                    {
                        // add new items if there's more items
                        this.AddNewTestItem(v);
                    }

                    // The rows added here each raise TestValuesChanged through AddNewTestItem;
                    // reused rows raise nothing from here.
                    this.EnsureBlankItem();
                    this.UpdateItems();
                    this.ResumeLayout(true);
                }
            }
        }

        [System.ComponentModel.DefaultValue(true)]
        public bool AllowMultipleValues
        {
            get
            {
                return this.allowMultipleValues;
            }

            set
            {
                if (this.allowMultipleValues != value)
                {
                    // Only stored; it takes effect at the next EnsureBlankItem call.
                    this.allowMultipleValues = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the control is read only.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public bool ReadOnly
        {
            get
            {
                return this.readOnly;
            }

            set
            {
                if (this.readOnly != value)
                {
                    this.readOnly = value;
                    this.UpdateItems();
                }
            }
        }

        private void EnsureBlankItem()
        {
            // With read-only set no blank row is ever added; with only one value allowed, a row is
            // added only when the control is empty.
            if (!this.ReadOnly && (this.AllowMultipleValues || this.Controls.Count == 0))
            {
                bool needAdd = false;
                if (this.Controls.Count > 0)
                {
                    // needAdd is true when the last row is already empty, and then nothing is
                    // added; despite its name, a blank row is added only when it is false, which
                    // includes an empty control.
                    needAdd = string.IsNullOrEmpty(((MultivaluedTestItem)this.Controls[this.Controls.Count - 1]).Value);
                }

                if (!needAdd)
                {
                    this.AddNewTestItem(string.Empty);
                }
            }
        }

        /// <summary>
        /// Deletes a test item.
        /// </summary>
        /// <param name="item">The test item to delete.</param>
        public void DeleteTestItem(MultivaluedTestItem item)
        {
            // Unlike the base control, event handlers are not detached; the row is simply
            // disposed.
            this.Controls.Remove(item);
            this.UpdateItems();

            item.Dispose();

            this.OnTestValuesChanged();
        }

        public void AddNewTestItem(string value)
        {
            this.SuspendLayout();
            MultivaluedTestItem newItem = new MultivaluedTestItem();
            newItem.Value = value;

            newItem.ValueChanged += this.Item_ValueChanged;
            this.Controls.Add(newItem);
            // Layout flags are set again for every row, because the row that used to be last loses
            // its blank-row settings.
            this.UpdateItems();

            this.ResumeLayout(true);
            // Raised for every added row, including the blank ones from EnsureBlankItem.
            this.OnTestValuesChanged();
        }

        protected virtual void OnTestValuesChanged()
        {
            if (this.TestValuesChanged != null)
            {
                this.TestValuesChanged(this, System.EventArgs.Empty);
            }
        }

        private void Item_ValueChanged(object sender, EventArgs e)
        {
            // Editing the last row gives it text, so a new blank row is appended after it.
            this.EnsureBlankItem();
            this.OnTestValuesChanged();
        }

        private void UpdateItems()
        {
            this.SuspendLayout();

            for (int i = 0; i < this.Controls.Count; i++)
            {
                bool isLast = i == this.Controls.Count - 1;
                MultivaluedTestItem item = (MultivaluedTestItem)this.Controls[i];
                item.TabIndex = i;
                item.ReadOnly = this.ReadOnly;
                item.Margin = new System.Windows.Forms.Padding(0, 0, 0, isLast ? 0 : 1);
                // The last row is the blank input row and cannot be deleted; in read-only mode no
                // row can be deleted.
                item.AllowDelete = !this.ReadOnly && !isLast;
                item.AutoSizeHeight = !isLast;
                item.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top;

                // force the item to be tall enough to fit the entire contents and any future character
                item.MinimumSize = isLast ? new System.Drawing.Size(50, 17) : System.Drawing.Size.Empty;
                // Only the last row stretches to fill the remaining height; the others size to
                // their content.
                item.StretchVertically = isLast;
            }

            this.ResumeLayout(true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultivaluedTestControl));
            this.SuspendLayout();

            // this
            this.ArrangeByTabOrder = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.Name = "MultivaluedTestControl";
            this.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.ResizeControlsToFitHorizontally = FlowPanel.AutoResize.GrowAndShrink;
            this.ResizeControlsToFitVertically = FlowPanel.AutoResize.GrowAndShrink;
            this.ResumeLayout(false);
        }
    }
}
