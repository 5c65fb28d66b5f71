namespace Obnevio.OfficePlugin.WebAccess.Monitor.WinFormsUI
{
    partial class MsgBoxForm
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
            this.buttonYes = new System.Windows.Forms.Button();
            this.buttonNo = new System.Windows.Forms.Button();
            this.textBoxMessage = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.pictureBoxIco = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIco)).BeginInit();
            this.SuspendLayout();
            //
            // buttonYes
            //
            this.buttonYes.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.buttonYes.AutoSize = true;
            this.buttonYes.Location = new System.Drawing.Point(174, 112);
            this.buttonYes.MinimumSize = new System.Drawing.Size(110, 28);
            this.buttonYes.Name = "buttonYes";
            this.buttonYes.Padding = new System.Windows.Forms.Padding(12, 0, 12, 0);
            this.buttonYes.Size = new System.Drawing.Size(110, 28);
            this.buttonYes.TabIndex = 2;
            this.buttonYes.Text = "_YES_";
            this.buttonYes.UseVisualStyleBackColor = true;
            this.buttonYes.Click += new System.EventHandler(this.buttonYes_Click);
            //
            // buttonNo
            //
            this.buttonNo.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.buttonNo.AutoSize = true;
            this.buttonNo.Location = new System.Drawing.Point(290, 112);
            this.buttonNo.MinimumSize = new System.Drawing.Size(110, 28);
            this.buttonNo.Name = "buttonNo";
            this.buttonNo.Padding = new System.Windows.Forms.Padding(12, 0, 12, 0);
            this.buttonNo.Size = new System.Drawing.Size(110, 28);
            this.buttonNo.TabIndex = 0;
            this.buttonNo.Text = "_NO_";
            this.buttonNo.UseVisualStyleBackColor = true;
            this.buttonNo.Click += new System.EventHandler(this.buttonNo_Click);
            //
            // textBoxMessage
            //
            this.textBoxMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxMessage.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxMessage.Location = new System.Drawing.Point(55, 12);
            this.textBoxMessage.Multiline = true;
            this.textBoxMessage.Name = "textBoxMessage";
            this.textBoxMessage.ReadOnly = true;
            this.textBoxMessage.Size = new System.Drawing.Size(357, 94);
            this.textBoxMessage.TabIndex = 3;
            this.textBoxMessage.Text = "MESSAGE GOES HERE";
            //
            // buttonOK
            //
            this.buttonOK.AutoSize = true;
            this.buttonOK.Location = new System.Drawing.Point(32, 112);
            this.buttonOK.MinimumSize = new System.Drawing.Size(110, 28);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Padding = new System.Windows.Forms.Padding(12, 0, 12, 0);
            this.buttonOK.Size = new System.Drawing.Size(110, 28);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "_OK_";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            //
            // pictureBoxIco
            //
            this.pictureBoxIco.ErrorImage = null;
            this.pictureBoxIco.Location = new System.Drawing.Point(12, 12);
            this.pictureBoxIco.Name = "pictureBoxIco";
            this.pictureBoxIco.Size = new System.Drawing.Size(32, 32);
            this.pictureBoxIco.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxIco.TabIndex = 7;
            this.pictureBoxIco.TabStop = false;
            //
            // MsgBoxForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(421, 157);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonNo);
            this.Controls.Add(this.buttonYes);
            this.Controls.Add(this.pictureBoxIco);
            this.Controls.Add(this.textBoxMessage);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MsgBoxForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MsgBoxForm";
            this.TopMost = true;
            this.Deactivate += new System.EventHandler(this.MsgBoxForm_Deactivate);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIco)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button buttonYes;
        private System.Windows.Forms.Button buttonNo;
        private System.Windows.Forms.TextBox textBoxMessage;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.PictureBox pictureBoxIco;
    }
}
