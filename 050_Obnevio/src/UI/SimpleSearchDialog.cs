namespace Obnevio.UI
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Xml;
    using Obnevio.Serialization;

    /// <summary>
    /// This class is a Windows Form that supports simple search and retain last used state.
    /// </summary>
    public class SimpleSearchDialog : AbstractDialogForm
    {
        /// <summary>
        /// Event that is invoked when the search button is clicked.
        /// </summary>
        public event EventHandler<SimpleSearchEventArgs> Search;

        /// <summary>
        /// The element names below are written in this order by WriteCustomXmlElements, and
        /// ReadCustomXmlElements expects the same order.
        /// </summary>
        private const string XmlElementText = "Text";
        private const string XmlElementUp = "Up";
        private const string XmlElementCase = "Case";
        private const string XmlElementWrap = "Wrap";

        private string layoutKey;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label uxFindLabel;
        private FlowPanel uxFlowPanel;
        private SelneDorBox uxFindTextBox;
        private System.Windows.Forms.CheckBox uxMatchCase;
        private System.Windows.Forms.Button uxClose;
        private System.Windows.Forms.Button uxFindNext;
        private System.Windows.Forms.CheckBox uxWrap;
        private System.Windows.Forms.CheckBox uxSearchUp;

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleSearchDialog"/> class.
        /// </summary>
        public SimpleSearchDialog()
        {
            this.InitializeComponent();

            // Without a key, the form Name is used, so every instance built this way shares one
            // saved state.
            if (this.layoutKey == null)
            {
                this.layoutKey = this.Name;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleSearchDialog"/> class with a unique identifier.
        /// </summary>
        /// <param name="layoutKey">A unique identifier used to differentiate the state of this dialog with other instances.</param>
        public SimpleSearchDialog(string layoutKey)
            : this()
        {
            // This runs after the parameterless constructor and replaces its Name-only key. For
            // example, a Name of "SimpleSearchDialog" and a key of "Docs" give
            // "SimpleSearchDialog_Docs".
            this.layoutKey = string.Format("{0}_{1}", this.Name, layoutKey);
        }

        /// <summary>
        /// Gets the value of the key that should be used to recall the state of this form.
        /// </summary>
        protected override string LayoutKey
        {
            get { return this.layoutKey; }
        }

        /// <summary>
        /// Gets a value indicating whether search dialog has any text.
        /// </summary>
        public bool HasText
        {
            get { return !string.IsNullOrEmpty(this.uxFindTextBox.Text); }
        }

        private void uxFindNext_Click(object sender, EventArgs e)
        {
            this.FindNext();
        }

        private void uxFindTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Return in the text box starts a search the same way the Find Next button
            // does.
            if (e.KeyData == Keys.Return)
            {
                this.FindNext();
            }
        }

        /// <summary>
        /// Invokes search with the settings in the <see cref="SimpleSearchDialog"/>.
        /// </summary>
        public void FindNext()
        {
            // Nothing is raised when the text is empty or nobody has subscribed to Search.
            if (!string.IsNullOrEmpty(this.uxFindTextBox.Text) && this.Search != null)
            {
                // The event reports direction as Down, so the search-up check box is inverted
                // here.
                this.Search(this, new SimpleSearchEventArgs(this.uxFindTextBox.Text, this.uxMatchCase.Checked, !this.uxSearchUp.Checked, this.uxWrap.Checked));
            }
        }

        /// <inheritdoc />
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // F3 searches again, and the key is still passed to the base so other handling of it
            // goes on as usual.
            if (keyData == Keys.F3)
            {
                this.FindNext();
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <inheritdoc />
        protected override void ReadCustomXmlElements(XmlReader reader)
        {
            base.ReadCustomXmlElements(reader);
            // The block is read only when the reader is on this form's element, so state saved
            // without it leaves the controls at their defaults.
            if (reader.Name == XmlElementName)
            {
                reader.ReadStartElement(XmlElementName);
                // Each read moves the reader forward, so the checks must follow the order Text,
                // Case, Up, Wrap. An element that is absent is skipped, and its control keeps its
                // current value.
                if (reader.Name == XmlElementText)
                {
                    this.uxFindTextBox.Text = reader.ReadElementContentAsString();
                }

                if (reader.Name == XmlElementCase)
                {
                    this.uxMatchCase.Checked = reader.ReadElementContentAsBoolean();
                }

                if (reader.Name == XmlElementUp)
                {
                    this.uxSearchUp.Checked = reader.ReadElementContentAsBoolean();
                }

                if (reader.Name == XmlElementWrap)
                {
                    this.uxWrap.Checked = reader.ReadElementContentAsBoolean();
                }

                reader.ReadEndElement();
            }
        }

        /// <inheritdoc />
        protected override void WriteCustomXmlElements(XmlWriter writer)
        {
            base.WriteCustomXmlElements(writer);
            // Keep this order in step with ReadCustomXmlElements, which reads the elements in
            // sequence.
            writer.WriteStartElement(XmlElementName);
            writer.WriteElementString(XmlElementText, this.uxFindTextBox.Text);
            XmlUtility.WriteElementString(writer, XmlElementCase, this.uxMatchCase.Checked);
            XmlUtility.WriteElementString(writer, XmlElementUp, this.uxSearchUp.Checked);
            XmlUtility.WriteElementString(writer, XmlElementWrap, this.uxWrap.Checked);
            writer.WriteEndElement();
        }

        private void uxFindTextBox_TextChanged(object sender, EventArgs e)
        {
            // This keeps the button in step with the empty-text guard in FindNext.
            this.uxFindNext.Enabled = !string.IsNullOrEmpty(this.uxFindTextBox.Text);
        }

        private void uxClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <inheritdoc />
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // The close is cancelled and the form is only hidden, so the same instance keeps its
            // text and options for the next use. The layout is saved each time the dialog is
            // dismissed.
            e.Cancel = true;

            this.Hide();
            this.SaveFormLayout();
        }

        /// <inheritdoc />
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SimpleSearchDialog));
            this.uxFindLabel = new System.Windows.Forms.Label();
            this.uxFlowPanel = new Obnevio.UI.FlowPanel();
            this.uxFindTextBox = new Obnevio.UI.SelneDorBox();
            this.uxMatchCase = new System.Windows.Forms.CheckBox();
            this.uxClose = new System.Windows.Forms.Button();
            this.uxFindNext = new System.Windows.Forms.Button();
            this.uxWrap = new System.Windows.Forms.CheckBox();
            this.uxSearchUp = new System.Windows.Forms.CheckBox();
            this.uxFlowPanel.SuspendLayout();
            this.SuspendLayout();

            resources.ApplyResources(this.uxFindLabel, "uxFindLabel");
            this.uxFindLabel.Name = "uxFindLabel";

            resources.ApplyResources(this.uxFlowPanel, "uxFlowPanel");
            this.uxFlowPanel.Controls.Add(this.uxFindLabel);
            this.uxFlowPanel.Controls.Add(this.uxFindTextBox);
            this.uxFlowPanel.Name = "uxFlowPanel";
            this.uxFlowPanel.ResizeControlsToFitHorizontally = Obnevio.UI.FlowPanel.AutoResize.Shrink;

            resources.ApplyResources(this.uxFindTextBox, "uxFindTextBox");
            this.uxFindTextBox.Name = "uxFindTextBox";
            this.uxFindTextBox.UseInternalContextMenu = true;
            this.uxFindTextBox.TextChanged += new System.EventHandler(this.uxFindTextBox_TextChanged);
            this.uxFindTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.uxFindTextBox_KeyDown);

            resources.ApplyResources(this.uxMatchCase, "uxMatchCase");
            this.uxMatchCase.Name = "uxMatchCase";
            this.uxMatchCase.UseVisualStyleBackColor = true;
            
            resources.ApplyResources(this.uxClose, "uxClose");
            this.uxClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxClose.Name = "uxClose";
            this.uxClose.UseVisualStyleBackColor = true;
            this.uxClose.Click += new System.EventHandler(this.uxClose_Click);

            resources.ApplyResources(this.uxFindNext, "uxFindNext");
            this.uxFindNext.Name = "uxFindNext";
            this.uxFindNext.UseVisualStyleBackColor = true;
            this.uxFindNext.Click += new System.EventHandler(this.uxFindNext_Click);

            resources.ApplyResources(this.uxWrap, "uxWrap");
            this.uxWrap.Name = "uxWrap";
            this.uxWrap.UseVisualStyleBackColor = true;

            resources.ApplyResources(this.uxSearchUp, "uxSearchUp");
            this.uxSearchUp.Name = "uxSearchUp";
            this.uxSearchUp.UseVisualStyleBackColor = true;

            this.AcceptButton = this.uxFindNext;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxClose;
            this.Controls.Add(this.uxSearchUp);
            this.Controls.Add(this.uxWrap);
            this.Controls.Add(this.uxFindNext);
            this.Controls.Add(this.uxClose);
            this.Controls.Add(this.uxMatchCase);
            this.Controls.Add(this.uxFlowPanel);
            this.Name = "SimpleSearchDialog";
            this.uxFlowPanel.ResumeLayout(false);
            this.uxFlowPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Event arguments indicating state of the search performed in SimpleSearchDialog thru the <see cref="SimpleSearchDialog.Search"/> event.
        /// </summary>
        public class SimpleSearchEventArgs : EventArgs
        {
            /// <summary>
            /// Gets or sets the text that was searched.
            /// </summary>
            public string Text { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether the search was case sensitive.
            /// </summary>
            public bool MatchCase { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether the search was down the list.
            /// </summary>
            public bool Down { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether the search was to wrap around.
            /// </summary>
            public bool Wrap { get; set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="SimpleSearchEventArgs"/> class.
            /// </summary>
            /// <param name="text">The text that was searched.</param>
            /// <param name="matchCase">True if the search was case sensitive.</param>
            /// <param name="down">True if the search was down the list.</param>
            /// <param name="wrap">True if the search was to wrap around.</param>
            public SimpleSearchEventArgs(string text, bool matchCase, bool down, bool wrap)
            {
                this.Text = text;
                this.MatchCase = matchCase;
                this.Down = down;
                this.Wrap = wrap;
            }
        }
    }
}
