/*
 * Dialog that collects a trimmed check-in or check-out comment for a named document. The caller
 * reads CheckInOutComment after it closes: OK sets DialogResult.OK and keeps the text, while
 * Cancel clears it and sets Cancel.
 */
using Obnevio.OfficePlugin.WebAccess.Monitor.Properties;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.OfficePlugin.WebAccess.Monitor.WinFormsUI
{
    public class CheckInOutCommentForm : FormBase
    {
        public CheckInOutCommentForm(bool isCheckOut, string documentName)
        {
            InitializeComponent();

            Text = NoTranslateResources.Obnevio_Office_Integration;
            labelDocumentName.Text = string.Format(Resources.Document_0, documentName);
            // isCheckOut only chooses the caption; the rest of the form is the same either way.
            labelVersionCommentCaption.Text = isCheckOut ? Resources.CheckOutComment : Resources.CheckInComment;
            // The accessible name joins the document label and the caption, so the text box is
            // announced with both.
            TextBoxVersionComment.AccessibleName = labelDocumentName.Text + " " + labelVersionCommentCaption.Text;
            Button_OK.Text = Button_OK.AccessibleName = Resources.Button_OK;
            Button_Cancel.Text = Button_Cancel.AccessibleName = Resources.Button_Cancel;

            // Buttons are packed after Button_OK's left edge, and the form is widened to the last
            // button's right edge plus 20 px.
            this.AdjustButtonsPositionAndFormSize(centerAll: false, Button_OK, Button_Cancel);
        }
        private void Button_OK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }
        /// <summary>
        /// Esc also arrives here, since Button_Cancel is the CancelButton and Esc clicks it.
        /// </summary>
        private void Button_Cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            CheckInOutComment = null;
            Close();
        }
        /// <summary>
        /// Trimmed both when read and when set, so a comment of only spaces reads as empty.
        /// </summary>
        public string CheckInOutComment
        {
            get { return TextBoxVersionComment.Text?.Trim(); }
            set { TextBoxVersionComment.Text = value?.Trim(); }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelVersionCommentCaption = new System.Windows.Forms.Label();
            this.TextBoxVersionComment = new System.Windows.Forms.TextBox();
            this.Button_OK = new System.Windows.Forms.Button();
            this.Button_Cancel = new System.Windows.Forms.Button();
            this.labelDocumentName = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelVersionCommentCaption
            // 
            this.labelVersionCommentCaption.AutoSize = true;
            this.labelVersionCommentCaption.Location = new System.Drawing.Point(9, 27);
            this.labelVersionCommentCaption.Name = "labelVersionCommentCaption";
            this.labelVersionCommentCaption.Size = new System.Drawing.Size(103, 14);
            this.labelVersionCommentCaption.TabIndex = 2;
            this.labelVersionCommentCaption.Text = "Version comment";
            // 
            // TextBoxVersionComment
            // 
            this.TextBoxVersionComment.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TextBoxVersionComment.Location = new System.Drawing.Point(9, 46);
            this.TextBoxVersionComment.Multiline = true;
            this.TextBoxVersionComment.Name = "TextBoxVersionComment";
            this.TextBoxVersionComment.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.TextBoxVersionComment.Size = new System.Drawing.Size(402, 96);
            this.TextBoxVersionComment.TabIndex = 0;
            // 
            // Button_OK
            // 
            this.Button_OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.Button_OK.AutoSize = true;
            this.Button_OK.Location = new System.Drawing.Point(161, 154);
            this.Button_OK.MinimumSize = new System.Drawing.Size(110, 28);
            this.Button_OK.Name = "Button_OK";
            this.Button_OK.Padding = new System.Windows.Forms.Padding(12, 0, 12, 0);
            this.Button_OK.Size = new System.Drawing.Size(110, 28);
            this.Button_OK.TabIndex = 1;
            this.Button_OK.Text = "OK";
            this.Button_OK.UseVisualStyleBackColor = true;
            this.Button_OK.Click += new System.EventHandler(this.Button_OK_Click);
            // 
            // Button_Cancel
            // 
            this.Button_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.Button_Cancel.AutoSize = true;
            this.Button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Button_Cancel.Location = new System.Drawing.Point(291, 154);
            this.Button_Cancel.MinimumSize = new System.Drawing.Size(110, 28);
            this.Button_Cancel.Name = "Button_Cancel";
            this.Button_Cancel.Padding = new System.Windows.Forms.Padding(12, 0, 12, 0);
            this.Button_Cancel.Size = new System.Drawing.Size(110, 28);
            this.Button_Cancel.TabIndex = 2;
            this.Button_Cancel.Text = "Cancel";
            this.Button_Cancel.UseVisualStyleBackColor = true;
            this.Button_Cancel.Click += new System.EventHandler(this.Button_Cancel_Click);
            // 
            // labelDocumentName
            // 
            this.labelDocumentName.AutoSize = true;
            this.labelDocumentName.Location = new System.Drawing.Point(9, 9);
            this.labelDocumentName.Name = "labelDocumentName";
            this.labelDocumentName.Size = new System.Drawing.Size(99, 14);
            this.labelDocumentName.TabIndex = 3;
            this.labelDocumentName.Text = "Document Name";
            // 
            // CheckInOutCommentForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.CancelButton = this.Button_Cancel;
            this.ClientSize = new System.Drawing.Size(423, 190);
            this.Controls.Add(this.labelDocumentName);
            this.Controls.Add(this.Button_Cancel);
            this.Controls.Add(this.Button_OK);
            this.Controls.Add(this.TextBoxVersionComment);
            this.Controls.Add(this.labelVersionCommentCaption);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CheckInOutCommentForm";
            this.Text = "CheckOutCommentForm";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region Fields
        private IContainer components;
        private Label labelVersionCommentCaption;
        private TextBox TextBoxVersionComment;
        private Button Button_OK;
        private Button Button_Cancel;
        private Label labelDocumentName;
        #endregion
    }
}
