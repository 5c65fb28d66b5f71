namespace Obnevio.OfficePlugin.UI.Dialogs
{
    partial class CommentTextBoxDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.uxQuestion = new System.Windows.Forms.RichTextBox();
            this.uxIcon = new System.Windows.Forms.PictureBox();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxTextToCopy = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.uxIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // uxQuestion
            // 
            this.uxQuestion.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uxQuestion.BackColor = System.Drawing.SystemColors.Control;
            this.uxQuestion.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.uxQuestion.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.uxQuestion.Location = new System.Drawing.Point(64, 12);
            this.uxQuestion.Name = "uxQuestion";
            this.uxQuestion.ReadOnly = true;
            this.uxQuestion.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.uxQuestion.Size = new System.Drawing.Size(344, 51);
            this.uxQuestion.TabIndex = 1;
            this.uxQuestion.TabStop = false;
            this.uxQuestion.Text = "Question";
            // 
            // uxIcon
            // 
            this.uxIcon.Location = new System.Drawing.Point(13, 13);
            this.uxIcon.Name = "uxIcon";
            this.uxIcon.Size = new System.Drawing.Size(40, 40);
            this.uxIcon.TabIndex = 2;
            this.uxIcon.TabStop = false;
            // 
            // uxOK
            // 
            this.uxOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.uxOK.Location = new System.Drawing.Point(333, 121);
            this.uxOK.Name = "uxOK";
            this.uxOK.Size = new System.Drawing.Size(75, 23);
            this.uxOK.TabIndex = 3;
            this.uxOK.Text = "OK";
            this.uxOK.UseVisualStyleBackColor = true;
            this.uxOK.Click += new System.EventHandler(this.uxOK_Click);
            // 
            // uxTextToCopy
            // 
            this.uxTextToCopy.BackColor = System.Drawing.SystemColors.Control;
            this.uxTextToCopy.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.uxTextToCopy.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.uxTextToCopy.Location = new System.Drawing.Point(64, 70);
            this.uxTextToCopy.Multiline = true;
            this.uxTextToCopy.Name = "uxTextToCopy";
            this.uxTextToCopy.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.uxTextToCopy.Size = new System.Drawing.Size(344, 44);
            this.uxTextToCopy.TabIndex = 4;
            this.uxTextToCopy.Text = "Text To Copy";
            // 
            // CommentTextBoxDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(420, 155);
            this.Controls.Add(this.uxTextToCopy);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxIcon);
            this.Controls.Add(this.uxQuestion);
            this.Name = "CommentTextBoxDialog";
            this.ShowIcon = false;
            this.Text = "Dialog Title";
            this.Load += new System.EventHandler(this.CommentTextBoxDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.uxIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.RichTextBox uxQuestion;
        private System.Windows.Forms.PictureBox uxIcon;
        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.TextBox uxTextToCopy;
    }
}
