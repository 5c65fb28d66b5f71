namespace Obnevio.BatchProcessor.UI
{
    partial class StampTypeEditControl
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StampTypeEditControl));
            this.fontDialog1 = new System.Windows.Forms.FontDialog();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.rbText = new System.Windows.Forms.RadioButton();
            this.rbImage = new System.Windows.Forms.RadioButton();
            this.controlWithTokens1 = new Obnevio.UI.ControlWithTokens();
            this.textBox1 = new Obnevio.UI.SelneDorBox();
            this.lnkChangeFont = new System.Windows.Forms.LinkLabel();
            this.lblLocation = new System.Windows.Forms.Label();
            this.textBox2 = new Obnevio.UI.SelneDorBox();
            this.lnkSelectImage = new System.Windows.Forms.LinkLabel();
            this.controlWithTokens1.SuspendLayout();
            this.SuspendLayout();
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            this.openFileDialog1.Filter = Resources.ImageFileFilter;
            // 
            // rbText
            // 
            resources.ApplyResources(this.rbText, "rbText");
            this.rbText.Checked = true;
            this.rbText.Name = "rbText";
            this.rbText.TabStop = true;
            this.rbText.UseVisualStyleBackColor = true;
            this.rbText.CheckedChanged += new System.EventHandler(this.rbText_CheckedChanged);
            // 
            // rbImage
            // 
            resources.ApplyResources(this.rbImage, "rbImage");
            this.rbImage.Name = "rbImage";
            this.rbImage.UseVisualStyleBackColor = true;
            this.rbImage.CheckedChanged += new System.EventHandler(this.rbImage_CheckedChanged);
            // 
            // controlWithTokens1
            // 
            resources.ApplyResources(this.controlWithTokens1, "controlWithTokens1");
            this.controlWithTokens1.BackColor = System.Drawing.Color.Transparent;
            this.controlWithTokens1.Controls.Add(this.textBox1);
            this.controlWithTokens1.InputControl = this.textBox1;
            this.controlWithTokens1.MenuTokenList = ((System.Collections.Generic.List<Obnevio.UI.ControlWithTokens.TokenListMenuItem>)(resources.GetObject("controlWithTokens1.MenuTokenList")));
            this.controlWithTokens1.Name = "controlWithTokens1";
            this.controlWithTokens1.RightToLeftLayout = false;
            this.controlWithTokens1.ShowTokenDialogItem = false;
            this.controlWithTokens1.ShowTokenList = true;
            this.controlWithTokens1.TokenList = null;
            // 
            // textBox1
            // 
            this.textBox1.AllowDrop = true;
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            // 
            // lnkChangeFont
            // 
            this.lnkChangeFont.Image = Resources.FontImage;
            resources.ApplyResources(this.lnkChangeFont, "lnkChangeFont");
            this.lnkChangeFont.Name = "lnkChangeFont";
            this.lnkChangeFont.TabStop = true;
            this.lnkChangeFont.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkChangeFont_LinkClicked);
            // 
            // lblLocation
            // 
            resources.ApplyResources(this.lblLocation, "lblLocation");
            this.lblLocation.Name = "lblLocation";
            // 
            // textBox2
            // 
            this.textBox2.AllowDrop = true;
            resources.ApplyResources(this.textBox2, "textBox2");
            this.textBox2.Name = "textBox2";
            // 
            // lnkSelectImage
            // 
            resources.ApplyResources(this.lnkSelectImage, "lnkSelectImage");
            this.lnkSelectImage.Image = Resources.ImageImage;
            this.lnkSelectImage.Name = "lnkSelectImage";
            this.lnkSelectImage.TabStop = true;
            this.lnkSelectImage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkSelectImage_LinkClicked);
            // 
            // StampTypeEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lnkSelectImage);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.lblLocation);
            this.Controls.Add(this.lnkChangeFont);
            this.Controls.Add(this.controlWithTokens1);
            this.Controls.Add(this.rbImage);
            this.Controls.Add(this.rbText);
            this.MinimumSize = new System.Drawing.Size(127, 147);
            this.Name = "StampTypeEditControl";
            this.controlWithTokens1.ResumeLayout(false);
            this.controlWithTokens1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.FontDialog fontDialog1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.RadioButton rbText;
        private System.Windows.Forms.RadioButton rbImage;
        private Obnevio.UI.ControlWithTokens controlWithTokens1;
        private Obnevio.UI.SelneDorBox textBox1;
        private System.Windows.Forms.LinkLabel lnkChangeFont;
        private System.Windows.Forms.Label lblLocation;
        private Obnevio.UI.SelneDorBox textBox2;
        private System.Windows.Forms.LinkLabel lnkSelectImage;
    }
}
