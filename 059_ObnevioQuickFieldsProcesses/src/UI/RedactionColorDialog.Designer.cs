namespace Obnevio.QuickFields.Processes.UI
{
    public partial class RedactionColorDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Obnevio.UI.RtlGroupBox groupBox1;
        private System.Windows.Forms.RadioButton uxWhiteRedaction;
        private System.Windows.Forms.RadioButton uxBlackRedaction;
        private System.Windows.Forms.Button uxOk;
        private System.Windows.Forms.Button uxCancel;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RedactionColorDialog));
            this.groupBox1 = new Obnevio.UI.RtlGroupBox();
            this.uxWhiteRedaction = new System.Windows.Forms.RadioButton();
            this.uxBlackRedaction = new System.Windows.Forms.RadioButton();
            this.uxOk = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.uxWhiteRedaction);
            this.groupBox1.Controls.Add(this.uxBlackRedaction);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.RightToLeftLayout = false;
            this.groupBox1.TabStop = false;
            // 
            // uxWhiteRedaction
            // 
            resources.ApplyResources(this.uxWhiteRedaction, "uxWhiteRedaction");
            this.uxWhiteRedaction.Name = "uxWhiteRedaction";
            this.uxWhiteRedaction.TabStop = true;
            this.uxWhiteRedaction.UseVisualStyleBackColor = true;
            // 
            // uxBlackRedaction
            // 
            resources.ApplyResources(this.uxBlackRedaction, "uxBlackRedaction");
            this.uxBlackRedaction.Name = "uxBlackRedaction";
            this.uxBlackRedaction.TabStop = true;
            this.uxBlackRedaction.UseVisualStyleBackColor = true;
            // 
            // uxOk
            // 
            resources.ApplyResources(this.uxOk, "uxOk");
            this.uxOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOk.Name = "uxOk";
            this.uxOk.UseVisualStyleBackColor = true;
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // RedactionColorDialog
            // 
            this.AcceptButton = this.uxOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOk);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RedactionColorDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
