namespace Obnevio.QuickFields.Processes.Proxies
{
    partial class AutoOMRFormatEditControl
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoOMRFormatEditControl));
            this.uxFormatLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.uxFormatStart = new System.Windows.Forms.NumericUpDown();
            this.uxTokenControl = new Obnevio.UI.ControlWithTokens();
            this.uxFormatString = new Obnevio.UI.SelneDorBox();
            ((System.ComponentModel.ISupportInitialize)(this.uxFormatStart)).BeginInit();
            this.uxTokenControl.SuspendLayout();
            this.SuspendLayout();
            // uxFormatLabel
            // 
            resources.ApplyResources(this.uxFormatLabel, "uxFormatLabel");
            this.uxFormatLabel.Name = "uxFormatLabel";
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // uxFormatStart
            // 
            resources.ApplyResources(this.uxFormatStart, "uxFormatStart");
            this.uxFormatStart.Maximum = new decimal(new int[] {
            9999999,
            0,
            0,
            0});
            this.uxFormatStart.Name = "uxFormatStart";
            this.uxFormatStart.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.uxFormatStart.ValueChanged += new System.EventHandler(this.ValueChanged);
            // uxTokenControl
            // 
            resources.ApplyResources(this.uxTokenControl, "uxTokenControl");
            this.uxTokenControl.BackColor = System.Drawing.Color.Transparent;
            this.uxTokenControl.Controls.Add(this.uxFormatString);
            this.uxTokenControl.InputControl = null;
            this.uxTokenControl.Name = "uxTokenControl";
            this.uxTokenControl.ReadOnly = false;
            this.uxTokenControl.RightToLeftLayout = false;
            this.uxTokenControl.ShowTokenList = true;
            this.uxTokenControl.ShowTokenDialogItem = true;
            this.uxTokenControl.GetAvailableTokens += new System.EventHandler<Obnevio.RequestEventArgs<Obnevio.UI.ControlWithTokens.TokenListMenuItem[]>>(this.uxTokenControl_GetTokens);
            // uxFormatString
            // 
            resources.ApplyResources(this.uxFormatString, "uxFormatString");
            this.uxFormatString.Name = "uxFormatString";
            this.uxFormatString.UseInternalContextMenu = true;
            this.uxFormatString.TextChanged += new System.EventHandler(this.ValueChanged);
            // AutoOMRFormatEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.uxTokenControl);
            this.Controls.Add(this.uxFormatStart);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.uxFormatLabel);
            this.Name = "AutoOMRFormatEditControl";
            ((System.ComponentModel.ISupportInitialize)(this.uxFormatStart)).EndInit();
            this.uxTokenControl.ResumeLayout(false);
            this.uxTokenControl.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label uxFormatLabel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown uxFormatStart;
        private Obnevio.UI.ControlWithTokens uxTokenControl;
        private Obnevio.UI.SelneDorBox uxFormatString;
    }
}
