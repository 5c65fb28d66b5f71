namespace Obnevio.QuickFields.Processes.Proxies
{
    partial class TextBoxAnnotationForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            Obnevio.Project.DordaRio.UnregisterControl(this);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextBoxAnnotationForm));
            this.uxTextDescription = new System.Windows.Forms.Label();
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxColorLabel = new System.Windows.Forms.Label();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxOK = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.uxFontLabel = new System.Windows.Forms.Label();
            this.uxFontSize = new System.Windows.Forms.NumericUpDown();
            this.groupBox1 = new Obnevio.UI.RtlGroupBox();
            this.uxRotationLabel = new System.Windows.Forms.Label();
            this.uxRotation = new System.Windows.Forms.ComboBox();
            this.uxOpacity = new System.Windows.Forms.NumericUpDown();
            this.uxOpacityLabel = new System.Windows.Forms.Label();
            this.uxFillColor = new Obnevio.UI.ColorCombo();
            this.groupBox2 = new Obnevio.UI.RtlGroupBox();
            this.uxLineStyle = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.uxLineThickness = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.uxLineColor = new Obnevio.UI.ColorCombo();
            this.controlWithTokens1 = new Obnevio.BatchProcessor.UI.BPControlWithTokens();
            this.uxAnnotationText = new Obnevio.UI.TokenTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.uxFontSize)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxOpacity)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxLineThickness)).BeginInit();
            this.controlWithTokens1.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxTextDescription
            // 
            resources.ApplyResources(this.uxTextDescription, "uxTextDescription");
            this.uxTextDescription.Name = "uxTextDescription";
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.uxHelp_Click);
            // 
            // uxColorLabel
            // 
            resources.ApplyResources(this.uxColorLabel, "uxColorLabel");
            this.uxColorLabel.Name = "uxColorLabel";
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            // 
            // textBox1
            // 
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            // 
            // uxFontLabel
            // 
            resources.ApplyResources(this.uxFontLabel, "uxFontLabel");
            this.uxFontLabel.Name = "uxFontLabel";
            // 
            // uxFontSize
            // 
            resources.ApplyResources(this.uxFontSize, "uxFontSize");
            this.uxFontSize.Maximum = new decimal(new int[] { 144, 0, 0, 0 });
            this.uxFontSize.Minimum = new decimal(new int[] { 8, 0, 0, 0 });
            this.uxFontSize.Name = "uxFontSize";
            this.uxFontSize.Value = new decimal(new int[] { 12, 0, 0, 0 });
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.uxRotationLabel);
            this.groupBox1.Controls.Add(this.uxRotation);
            this.groupBox1.Controls.Add(this.uxOpacity);
            this.groupBox1.Controls.Add(this.uxOpacityLabel);
            this.groupBox1.Controls.Add(this.uxColorLabel);
            this.groupBox1.Controls.Add(this.uxFontSize);
            this.groupBox1.Controls.Add(this.uxFillColor);
            this.groupBox1.Controls.Add(this.uxFontLabel);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.RightToLeftLayout = false;
            this.groupBox1.TabStop = false;
            // 
            // uxRotationLabel
            // 
            resources.ApplyResources(this.uxRotationLabel, "uxRotationLabel");
            this.uxRotationLabel.Name = "uxRotationLabel";
            // 
            // uxRotation
            // 
            resources.ApplyResources(this.uxRotation, "uxRotation");
            this.uxRotation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxRotation.FormattingEnabled = true;
            this.uxRotation.Items.AddRange(new object[] {
                resources.GetString("uxRotation.Items"),
                resources.GetString("uxRotation.Items1"),
                resources.GetString("uxRotation.Items2"),
                resources.GetString("uxRotation.Items3"),
                resources.GetString("uxRotation.Items4")});
            this.uxRotation.Name = "uxRotation";
            this.uxRotation.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.uxRotation_Format);
            // 
            // uxOpacity
            // 
            resources.ApplyResources(this.uxOpacity, "uxOpacity");
            this.uxOpacity.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.uxOpacity.Name = "uxOpacity";
            this.uxOpacity.Value = new decimal(new int[] { 100, 0, 0, 0 });
            // 
            // uxOpacityLabel
            // 
            resources.ApplyResources(this.uxOpacityLabel, "uxOpacityLabel");
            this.uxOpacityLabel.Name = "uxOpacityLabel";
            // 
            // uxFillColor
            // 
            this.uxFillColor.AllowChooseAnyColor = false;
            this.uxFillColor.AllowChooseTransparent = false;
            resources.ApplyResources(this.uxFillColor, "uxFillColor");
            this.uxFillColor.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.uxFillColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxFillColor.Name = "uxFillColor";
            this.uxFillColor.TransparentItemLabel = null;
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.uxLineStyle);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.uxLineThickness);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.uxLineColor);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.RightToLeftLayout = false;
            this.groupBox2.TabStop = false;
            // 
            // uxLineStyle
            // 
            this.uxLineStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxLineStyle.FormattingEnabled = true;
            this.uxLineStyle.Items.AddRange(new object[] {
                resources.GetString("uxLineStyle.Items"),
                resources.GetString("uxLineStyle.Items1"),
                resources.GetString("uxLineStyle.Items2"),
                resources.GetString("uxLineStyle.Items3"),
                resources.GetString("uxLineStyle.Items4")});
            resources.ApplyResources(this.uxLineStyle, "uxLineStyle");
            this.uxLineStyle.Name = "uxLineStyle";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // uxLineThickness
            // 
            resources.ApplyResources(this.uxLineThickness, "uxLineThickness");
            this.uxLineThickness.Maximum = new decimal(new int[] { 9999, 0, 0, 0 });
            this.uxLineThickness.Name = "uxLineThickness";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // uxLineColor
            // 
            this.uxLineColor.AllowChooseAnyColor = false;
            this.uxLineColor.AllowChooseTransparent = false;
            resources.ApplyResources(this.uxLineColor, "uxLineColor");
            this.uxLineColor.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.uxLineColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxLineColor.Name = "uxLineColor";
            this.uxLineColor.TransparentItemLabel = null;
            // 
            // controlWithTokens1
            // 
            resources.ApplyResources(this.controlWithTokens1, "controlWithTokens1");
            this.controlWithTokens1.BackColor = System.Drawing.Color.Transparent;
            this.controlWithTokens1.Controls.Add(this.uxAnnotationText);
            this.controlWithTokens1.InputControl = this.uxAnnotationText;
            this.controlWithTokens1.Name = "controlWithTokens1";
            this.controlWithTokens1.RightToLeftLayout = false;
            this.controlWithTokens1.ShowTokenDialogItem = true;
            // 
            // uxAnnotationText
            // 
            this.uxAnnotationText.AcceptsReturn = true;
            this.uxAnnotationText.AllowDrop = true;
            resources.ApplyResources(this.uxAnnotationText, "uxAnnotationText");
            this.uxAnnotationText.CaptionText = null;
            this.uxAnnotationText.Name = "uxAnnotationText";
            this.uxAnnotationText.SupportsTokenEditor = true;
            this.uxAnnotationText.UseInternalContextMenu = true;
            this.uxAnnotationText.WarningTokenColor = System.Drawing.Color.FromArgb(255, 100, 0);
            // 
            // TextBoxAnnotationForm
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.uxTextDescription);
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.controlWithTokens1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TextBoxAnnotationForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.uxFontSize)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxOpacity)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxLineThickness)).EndInit();
            this.controlWithTokens1.ResumeLayout(false);
            this.controlWithTokens1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label uxTextDescription;
        private System.Windows.Forms.Button uxHelp;
        private System.Windows.Forms.Label uxColorLabel;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Button uxOK;
        private Obnevio.UI.ColorCombo uxFillColor;
        private Obnevio.BatchProcessor.UI.BPControlWithTokens controlWithTokens1;
        private Obnevio.UI.TokenTextBox uxAnnotationText;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Label uxFontLabel;
        private System.Windows.Forms.NumericUpDown uxFontSize;
        private Obnevio.UI.RtlGroupBox groupBox1;
        private System.Windows.Forms.NumericUpDown uxOpacity;
        private System.Windows.Forms.Label uxOpacityLabel;
        private System.Windows.Forms.Label uxRotationLabel;
        private System.Windows.Forms.ComboBox uxRotation;
        private Obnevio.UI.RtlGroupBox groupBox2;
        private System.Windows.Forms.Label label1;
        private Obnevio.UI.ColorCombo uxLineColor;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown uxLineThickness;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox uxLineStyle;
    }
}
