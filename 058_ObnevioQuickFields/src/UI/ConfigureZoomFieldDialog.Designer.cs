namespace Obnevio.QuickFields.UI
{
    partial class ConfigureZoomFieldDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigureZoomFieldDialog));
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxHelp = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.uxDialogImage = new System.Windows.Forms.PictureBox();
            this.groupBox1 = new Obnevio.UI.RtlGroupBox();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.uxZoomMultiplier = new System.Windows.Forms.NumericUpDown();
            this.uxEnabled = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.uxColor = new System.Windows.Forms.RadioButton();
            this.uxTransparent = new System.Windows.Forms.RadioButton();
            this.uxSpecificColor = new Obnevio.UI.ColorCombo();
            this.label1 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.uxHeight = new System.Windows.Forms.NumericUpDown();
            this.label9 = new System.Windows.Forms.Label();
            this.uxWidth = new System.Windows.Forms.NumericUpDown();
            this.label8 = new System.Windows.Forms.Label();
            this.uxLeft = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.uxTop = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.uxPageNumber = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.uxGotoPage = new System.Windows.Forms.RadioButton();
            this.uxSelectedPage = new System.Windows.Forms.RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.uxDialogImage)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxZoomMultiplier)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxTop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxPageNumber)).BeginInit();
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
            this.uxHelp.Click += new System.EventHandler(this.HandleHelpClicked);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // uxDialogImage
            // 
            resources.ApplyResources(this.uxDialogImage, "uxDialogImage");
            this.uxDialogImage.Name = "uxDialogImage";
            this.uxDialogImage.TabStop = false;
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.label13);
            this.groupBox1.Controls.Add(this.label12);
            this.groupBox1.Controls.Add(this.label11);
            this.groupBox1.Controls.Add(this.uxZoomMultiplier);
            this.groupBox1.Controls.Add(this.uxEnabled);
            this.groupBox1.Controls.Add(this.panel1);
            this.groupBox1.Controls.Add(this.label10);
            this.groupBox1.Controls.Add(this.uxHeight);
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.uxWidth);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.uxLeft);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.uxTop);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.uxPageNumber);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.uxGotoPage);
            this.groupBox1.Controls.Add(this.uxSelectedPage);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.RightToLeftLayout = false;
            this.groupBox1.TabStop = false;
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // uxZoomMultiplier
            // 
            this.uxZoomMultiplier.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
            resources.ApplyResources(this.uxZoomMultiplier, "uxZoomMultiplier");
            this.uxZoomMultiplier.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.uxZoomMultiplier.Name = "uxZoomMultiplier";
            this.uxZoomMultiplier.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // uxEnabled
            // 
            resources.ApplyResources(this.uxEnabled, "uxEnabled");
            this.uxEnabled.Name = "uxEnabled";
            this.uxEnabled.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.uxColor);
            this.panel1.Controls.Add(this.uxTransparent);
            this.panel1.Controls.Add(this.uxSpecificColor);
            this.panel1.Controls.Add(this.label1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // uxColor
            // 
            resources.ApplyResources(this.uxColor, "uxColor");
            this.uxColor.Name = "uxColor";
            this.uxColor.UseVisualStyleBackColor = true;
            this.uxColor.CheckedChanged += new System.EventHandler(this.HandleColorCheckedChanged);
            // 
            // uxTransparent
            // 
            resources.ApplyResources(this.uxTransparent, "uxTransparent");
            this.uxTransparent.Name = "uxTransparent";
            this.uxTransparent.TabStop = true;
            this.uxTransparent.UseVisualStyleBackColor = true;
            // 
            // uxSpecificColor
            // 
            this.uxSpecificColor.AllowChooseAnyColor = false;
            this.uxSpecificColor.AllowChooseTransparent = false;
            this.uxSpecificColor.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.uxSpecificColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.uxSpecificColor, "uxSpecificColor");
            this.uxSpecificColor.FormattingEnabled = true;
            this.uxSpecificColor.MoreItemLabel = Resources.KeepIndependentFields;
            this.uxSpecificColor.Name = "uxSpecificColor";
            this.uxSpecificColor.TransparentItemLabel = Resources.KeepIndependentFields;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label10
            // 
            this.label10.AutoEllipsis = true;
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // uxHeight
            // 
            resources.ApplyResources(this.uxHeight, "uxHeight");
            this.uxHeight.Name = "uxHeight";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // uxWidth
            // 
            resources.ApplyResources(this.uxWidth, "uxWidth");
            this.uxWidth.Name = "uxWidth";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // uxLeft
            // 
            resources.ApplyResources(this.uxLeft, "uxLeft");
            this.uxLeft.Name = "uxLeft";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // uxTop
            // 
            resources.ApplyResources(this.uxTop, "uxTop");
            this.uxTop.Name = "uxTop";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label3.Name = "label3";
            // 
            // uxPageNumber
            // 
            resources.ApplyResources(this.uxPageNumber, "uxPageNumber");
            this.uxPageNumber.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.uxPageNumber.Name = "uxPageNumber";
            this.uxPageNumber.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // uxGotoPage
            // 
            resources.ApplyResources(this.uxGotoPage, "uxGotoPage");
            this.uxGotoPage.Name = "uxGotoPage";
            this.uxGotoPage.UseVisualStyleBackColor = true;
            this.uxGotoPage.CheckedChanged += new System.EventHandler(this.HandleGotoPageCheckedChanged);
            // 
            // uxSelectedPage
            // 
            resources.ApplyResources(this.uxSelectedPage, "uxSelectedPage");
            this.uxSelectedPage.Name = "uxSelectedPage";
            this.uxSelectedPage.TabStop = true;
            this.uxSelectedPage.UseVisualStyleBackColor = true;
            // 
            // ConfigureZoomFieldDialog
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.uxDialogImage);
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigureZoomFieldDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.uxDialogImage)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxZoomMultiplier)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxTop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxPageNumber)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Button uxHelp;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.PictureBox uxDialogImage;
        private Obnevio.UI.RtlGroupBox groupBox1;
        private System.Windows.Forms.RadioButton uxGotoPage;
        private System.Windows.Forms.RadioButton uxSelectedPage;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown uxPageNumber;
        private System.Windows.Forms.NumericUpDown uxTop;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.NumericUpDown uxHeight;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.NumericUpDown uxWidth;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.NumericUpDown uxLeft;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.RadioButton uxColor;
        private System.Windows.Forms.RadioButton uxTransparent;
        private Obnevio.UI.ColorCombo uxSpecificColor;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox uxEnabled;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.NumericUpDown uxZoomMultiplier;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
    }
}
