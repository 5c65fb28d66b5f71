namespace Obnevio.QuickFields.UI.DocumentClassOptions
{
    partial class FormattedCountControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.uxButtons = new Obnevio.UI.LfNumericUpDown();
            this.uxValue = new FormattedCountControl.FilteredTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.uxButtons)).BeginInit();
            this.SuspendLayout();
            // 
            // uxButtons
            // 
            this.uxButtons.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.uxButtons.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.uxButtons.Location = new System.Drawing.Point(69, 1);
            this.uxButtons.Margin = new System.Windows.Forms.Padding(0, 1, 1, 1);
            this.uxButtons.Name = "uxButtons";
            this.uxButtons.Size = new System.Drawing.Size(16, 18);
            this.uxButtons.TabIndex = 1;
            this.uxButtons.TabStop = false;
            this.uxButtons.UseCustomContextMenu = true;
            this.uxButtons.ValueChanged += new System.EventHandler(this.HandleButtons_ValueChanged);
            // 
            // uxValue
            // 
            this.uxValue.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.uxValue.Location = new System.Drawing.Point(2, 3);
            this.uxValue.Margin = new System.Windows.Forms.Padding(2, 3, 2, 4);
            this.uxValue.MaxLength = 10;
            this.uxValue.MaxValue = int.MaxValue;
            this.uxValue.Name = "uxValue";
            this.uxValue.Size = new System.Drawing.Size(65, 13);
            this.uxValue.TabIndex = 0;
            this.uxValue.Text = "2000000000";
            this.uxValue.UseInternalContextMenu = true;
            this.uxValue.TextChanged += new System.EventHandler(this.HandleValue_TextChanged);
            // 
            // FormattedCountControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxButtons);
            this.Controls.Add(this.uxValue);
            this.Name = "FormattedCountControl";
            this.Size = new System.Drawing.Size(86, 20);
            ((System.ComponentModel.ISupportInitialize)(this.uxButtons)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Obnevio.UI.LfNumericUpDown uxButtons;
        private FormattedCountControl.FilteredTextBox uxValue;
    }
}
