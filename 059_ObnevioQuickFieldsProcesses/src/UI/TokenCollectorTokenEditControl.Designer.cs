namespace Obnevio.QuickFields.Processes.UI
{
    partial class TokenCollectorTokenEditControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TokenCollectorTokenEditControl));
            this.uxToken = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // uxToken
            // 
            resources.ApplyResources(this.uxToken, "uxToken");
            this.uxToken.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxToken.FormattingEnabled = true;
            this.uxToken.Name = "uxToken";
            this.uxToken.SelectedIndexChanged += new System.EventHandler(this.uxToken_SelectedIndexChanged);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxToken);
            this.Name = "TokenCollectorTokenEditControl";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ComboBox uxToken;
    }
}
