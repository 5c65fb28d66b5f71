namespace Obnevio.QuickFields.Scripting
{
    partial class ScriptLanguageSelectionDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScriptLanguageSelectionDialog));
            this.uxMessage = new System.Windows.Forms.Label();
            this.uxUseAsDefault = new System.Windows.Forms.CheckBox();
            this.uxVB = new System.Windows.Forms.Button();
            this.uxCSharp = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // uxMessage
            // 
            resources.ApplyResources(this.uxMessage, "uxMessage");
            this.uxMessage.Name = "uxMessage";
            // 
            // uxUseAsDefault
            // 
            resources.ApplyResources(this.uxUseAsDefault, "uxUseAsDefault");
            this.uxUseAsDefault.Name = "uxUseAsDefault";
            this.uxUseAsDefault.UseVisualStyleBackColor = true;
            // 
            // uxVB
            // 
            resources.ApplyResources(this.uxVB, "uxVB");
            this.uxVB.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.uxVB.Name = "uxVB";
            this.uxVB.UseVisualStyleBackColor = true;
            // 
            // uxCSharp
            // 
            resources.ApplyResources(this.uxCSharp, "uxCSharp");
            this.uxCSharp.DialogResult = System.Windows.Forms.DialogResult.No;
            this.uxCSharp.Name = "uxCSharp";
            this.uxCSharp.UseVisualStyleBackColor = true;
            // 
            // ScriptLanguageSelectionDialog
            // 
            this.AcceptButton = this.uxVB;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxCSharp);
            this.Controls.Add(this.uxVB);
            this.Controls.Add(this.uxUseAsDefault);
            this.Controls.Add(this.uxMessage);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScriptLanguageSelectionDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label uxMessage;
        private System.Windows.Forms.CheckBox uxUseAsDefault;
        private System.Windows.Forms.Button uxVB;
        private System.Windows.Forms.Button uxCSharp;
    }
}
