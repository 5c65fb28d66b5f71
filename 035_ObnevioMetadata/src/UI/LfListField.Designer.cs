namespace Obnevio.Metadata.UI
{
    partial class LfListField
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
            this.uxBorder = new Obnevio.Metadata.UI.LfListField.ComboBoxOutline();
            this.uxTextBox = new Obnevio.Metadata.UI.LfListField.SingleLineTextbox();
            this.uxComboBox = new Obnevio.Metadata.UI.ComboBoxEx();
            this.SuspendLayout();
            // 
            // uxBorder
            // 
            this.uxBorder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uxBorder.BackColor = System.Drawing.SystemColors.Window;
            this.uxBorder.Location = new System.Drawing.Point(0, 0);
            this.uxBorder.Margin = new System.Windows.Forms.Padding(0);
            this.uxBorder.Name = "uxBorder";
            this.uxBorder.Size = new System.Drawing.Size(102, 21);
            this.uxBorder.TabIndex = 3;
            this.uxBorder.TabStop = false;
            this.uxBorder.TextBox = null;
            // 
            // uxTextBox
            // 
            this.uxTextBox.AllowDrop = true;
            this.uxTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uxTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.uxTextBox.ComboBox = null;
            this.uxTextBox.Location = new System.Drawing.Point(3, 3);
            this.uxTextBox.Margin = new System.Windows.Forms.Padding(3, 3, 21, 1);
            this.uxTextBox.Multiline = true;
            this.uxTextBox.Name = "uxTextBox";
            this.uxTextBox.Size = new System.Drawing.Size(95, 16);
            this.uxTextBox.TabIndex = 0;
            this.uxTextBox.WordWrap = false;
            this.uxTextBox.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
            // 
            // uxComboBox
            // 
            this.uxComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uxComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxComboBox.FormattingEnabled = true;
            this.uxComboBox.IsDataLoaded = false;
            this.uxComboBox.Location = new System.Drawing.Point(0, 0);
            this.uxComboBox.Name = "uxComboBox";
            this.uxComboBox.Size = new System.Drawing.Size(119, 21);
            this.uxComboBox.TabIndex = 1;
            this.uxComboBox.TabStop = false;
            this.uxComboBox.UserDelayLoadData = null;
            this.uxComboBox.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
            // 
            // LfListField
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxTextBox);
            this.Controls.Add(this.uxBorder);
            this.Controls.Add(this.uxComboBox);
            this.Name = "LfListField";
            this.Size = new System.Drawing.Size(119, 21);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private LfListField.SingleLineTextbox uxTextBox;
        private ComboBoxEx uxComboBox;
        private LfListField.ComboBoxOutline uxBorder;
    }
}
