using System.ComponentModel;

namespace Obnevio.QuickFields.Scripting
{
    partial class ScriptSecurityWarning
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(ScriptSecurityWarning));
            this.uxEnable = new System.Windows.Forms.Button();
            this.uxDisable = new System.Windows.Forms.Button();
            this.uxDoNotShowAgain = new System.Windows.Forms.CheckBox();
            this.uxMessage = new System.Windows.Forms.Label();
            this.uxInfo = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // uxEnable
            // 
            this.uxEnable.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.uxEnable, "uxEnable");
            this.uxEnable.Name = "uxEnable";
            this.uxEnable.UseVisualStyleBackColor = true;
            // 
            // uxDisable
            // 
            this.uxDisable.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.uxDisable, "uxDisable");
            this.uxDisable.Name = "uxDisable";
            this.uxDisable.UseVisualStyleBackColor = true;
            // 
            // uxDoNotShowAgain
            // 
            resources.ApplyResources(this.uxDoNotShowAgain, "uxDoNotShowAgain");
            this.uxDoNotShowAgain.Name = "uxDoNotShowAgain";
            this.uxDoNotShowAgain.UseVisualStyleBackColor = true;
            // 
            // uxMessage
            // 
            resources.ApplyResources(this.uxMessage, "uxMessage");
            this.uxMessage.AutoEllipsis = true;
            this.uxMessage.Name = "uxMessage";
            // 
            // uxInfo
            // 
            resources.ApplyResources(this.uxInfo, "uxInfo");
            this.uxInfo.AutoEllipsis = true;
            this.uxInfo.Name = "uxInfo";
            // 
            // ScriptSecurityWarning
            // 
            this.AcceptButton = this.uxDisable;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxInfo);
            this.Controls.Add(this.uxMessage);
            this.Controls.Add(this.uxDoNotShowAgain);
            this.Controls.Add(this.uxDisable);
            this.Controls.Add(this.uxEnable);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScriptSecurityWarning";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button uxEnable;
        private System.Windows.Forms.Button uxDisable;
        private System.Windows.Forms.CheckBox uxDoNotShowAgain;
        private System.Windows.Forms.Label uxMessage;
        private System.Windows.Forms.Label uxInfo;
    }
}
