namespace Obnevio.QuickFields.Processes.Proxies
{
    partial class CheckBoxWithTokensEditControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CheckBoxWithTokensEditControl));
            this.uxUsePath = new Obnevio.UI.AutoSizingCheckBox();
            this.uxPath = new Obnevio.UI.TokenTextBox();
            this.uxTokens = new Obnevio.UI.ControlWithTokens();
            this.uxTokens.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxUsePath
            // 
            resources.ApplyResources(this.uxUsePath, "uxUsePath");
            this.uxUsePath.AutoEllipsis = true;
            this.uxUsePath.Name = "uxUsePath";
            this.uxUsePath.UseVisualStyleBackColor = true;
            // 
            // uxPath
            // 
            this.uxPath.AllowDrop = true;
            resources.ApplyResources(this.uxPath, "uxPath");
            this.uxPath.CaptionText = null;
            this.uxPath.Name = "uxPath";
            this.uxPath.UseInternalContextMenu = true;
            // 
            // uxTokens
            // 
            resources.ApplyResources(this.uxTokens, "uxTokens");
            this.uxTokens.BackColor = System.Drawing.Color.Transparent;
            this.uxTokens.Controls.Add(this.uxPath);
            this.uxTokens.InputControl = this.uxPath;
            this.uxTokens.Name = "uxTokens";
            this.uxTokens.ReadOnly = false;
            this.uxTokens.RightToLeftLayout = false;
            this.uxTokens.ShowTokenList = true;
            this.uxTokens.ShowTokenDialogItem = true;
            this.uxTokens.GetAvailableTokens += new System.EventHandler<Obnevio.RequestEventArgs<Obnevio.UI.ControlWithTokens.TokenListMenuItem[]>>(this.uxTokens_GetTokens);
            // 
            // CheckBoxWithTokensEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxUsePath);
            this.Controls.Add(this.uxTokens);
            this.MinimumSize = new System.Drawing.Size(80, 43);
            this.Name = "CheckBoxWithTokensEditControl";
            this.uxTokens.ResumeLayout(false);
            this.uxTokens.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Handles the Obnevio Tokenized text box
        /// </summary>
        private Obnevio.UI.TokenTextBox uxPath;

        /// <summary>
        /// The check box that indicates that tokens work for this control
        /// </summary>
        private Obnevio.UI.AutoSizingCheckBox uxUsePath;

        /// <summary>
        /// Puts the TokenTextBox into a ControlWithTokens
        /// </summary>
        private Obnevio.UI.ControlWithTokens uxTokens;


    }
}
