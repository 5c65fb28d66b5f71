/*
 * Hosts a PropertyGrid that edits whatever object is assigned to Value, sorted by category and
 * without a toolbar, beside instruction text and two link labels. Clicks on those links are raised
 * as ResetRequested and SetDefaultsRequested for the caller to handle. The dialog registers itself
 * with DordaRio when built, unregisters in Dispose, and its help button passes it to
 * DordaRio.ShowHelp. When shown, it shifts space between two of the grid's internal child controls
 * and focuses the grid.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.Project;

namespace Obnevio.BatchProcessor.UI
{
    [HelpTopic(Keyword = "Zone OCR Advanced Options")]

    /// <summary>
    /// Represents a dialog for editing advanced options.
    /// </summary>
    public class AdvancedOptionsDialog : Form
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AdvancedOptionsDialog"/> class.
        /// </summary>
        public AdvancedOptionsDialog()
        {
            InitializeComponent();
            // Paired with the UnregisterControl call in Dispose.
            DordaRio.RegisterControl(this);
        }

        /// <summary>
        /// This event occurs when the reset link label is clicked.
        /// </summary>
        public event EventHandler ResetRequested;

        /// <summary>
        /// This event occurs when the set defaults link label is clicked.
        /// </summary>
        public event EventHandler SetDefaultsRequested;

        /// <summary>
        /// The object from which the advanced options properties will be selected.
        /// </summary>
        public Object Value
        {
            // Reads and writes the grid's selected object directly, so edits made in the grid act
            // on that object itself.
            get { return uxPropertyGrid.SelectedObject; }
            set { uxPropertyGrid.SelectedObject = value; }
        }

        /// <summary>
        /// Text displayed in the instructions section.
        /// </summary>
        public string InstructionText
        {
            get { return uxInstructions.Text; }
            set { uxInstructions.Text = value; }
        }

        private bool readOnly;

        /// <summary>
        /// Sets the control to read-only mode if set to true.
        /// </summary>
        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                // The guard skips work when the value is unchanged. Only the grid and the reset
                // link are disabled; the set-defaults link and the OK button stay usable in
                // read-only mode.
                if (readOnly != value)
                {
                    readOnly = value;
                    uxPropertyGrid.Enabled = !readOnly;
                    uxResetProperties.Enabled = !readOnly;
                }
            }
        }

        /// <summary>
        /// Invoked when the form is initially shown.
        /// </summary>
        protected override void OnShown(System.EventArgs e)
        {
            base.OnShown(e);

            // Magic alignment code to make the grid line up with the description.
            Control descriptionControl = uxPropertyGrid.Controls[2];
            Control splitter = uxPropertyGrid.Controls[0];
            splitter.Bounds = new Rectangle(splitter.Left, splitter.Top - 15, splitter.Width, splitter.Height + 15);
            descriptionControl.Height -= 15;

            // Then set the focus on the property grid
            uxPropertyGrid.Focus();
        }

        private void HandleResetRequested(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Raises the event with the dialog as sender, not the link label, and empty arguments;
            // with no subscribers the click does nothing.
            if (ResetRequested != null)
            {
                ResetRequested(this, System.EventArgs.Empty);
            }
        }

        private void HandleSetDefaultsRequested(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (SetDefaultsRequested != null)
            {
                SetDefaultsRequested(this, System.EventArgs.Empty);
            }
        }

        private void uxHelp_Click(object sender, System.EventArgs e)
        {
            DordaRio.ShowHelp(this);
        }

        /// <summary>
        /// Redraws the whole grid after any edit so other displayed rows show their current values.
        /// </summary>
        private void uxPropertyGrid_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
        {
            uxPropertyGrid.Refresh();
        }

        /// <summary>
        /// Clean up resources.
        /// </summary>
        /// <param name="disposing">If true, dispose of resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Unregistration runs on every Dispose call, whether disposing is true or false.
            DordaRio.UnregisterControl(this);
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdvancedOptionsDialog));
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxPropertyGrid = new System.Windows.Forms.PropertyGrid();
            this.uxInstructions = new System.Windows.Forms.Label();
            this.uxResetProperties = new System.Windows.Forms.LinkLabel();
            this.uxSetDefaults = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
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
            this.uxHelp.Click += new System.EventHandler(this.uxHelp_Click);
            // 
            // uxPropertyGrid
            // 
            resources.ApplyResources(this.uxPropertyGrid, "uxPropertyGrid");
            this.uxPropertyGrid.Name = "uxPropertyGrid";
            this.uxPropertyGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.uxPropertyGrid.ToolbarVisible = false;
            this.uxPropertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.uxPropertyGrid_PropertyValueChanged);
            // 
            // uxInstructions
            // 
            resources.ApplyResources(this.uxInstructions, "uxInstructions");
            this.uxInstructions.Name = "uxInstructions";
            // 
            // uxResetProperties
            // 
            resources.ApplyResources(this.uxResetProperties, "uxResetProperties");
            this.uxResetProperties.Name = "uxResetProperties";
            this.uxResetProperties.TabStop = true;
            this.uxResetProperties.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleResetRequested);
            // 
            // uxSetDefaults
            // 
            resources.ApplyResources(this.uxSetDefaults, "uxSetDefaults");
            this.uxSetDefaults.Name = "uxSetDefaults";
            this.uxSetDefaults.TabStop = true;
            this.uxSetDefaults.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleSetDefaultsRequested);
            // 
            // AdvancedOptionsDialog
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxSetDefaults);
            this.Controls.Add(this.uxResetProperties);
            this.Controls.Add(this.uxInstructions);
            this.Controls.Add(this.uxPropertyGrid);
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AdvancedOptionsDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Button uxHelp;
        private System.Windows.Forms.PropertyGrid uxPropertyGrid;
        private System.Windows.Forms.Label uxInstructions;
        private System.Windows.Forms.LinkLabel uxResetProperties;
        private System.Windows.Forms.LinkLabel uxSetDefaults;
    }
}
