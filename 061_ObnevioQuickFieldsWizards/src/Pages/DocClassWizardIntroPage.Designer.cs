using Obnevio.UI;
namespace Obnevio.QuickFields.Wizards.Pages
{
    partial class DocClassWizardIntroPage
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
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocClassWizardIntroPage));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.uxDocumentClassName = new Obnevio.UI.SelneDorBox();
            this.label3 = new System.Windows.Forms.Label();
            this.uxInfo = new Obnevio.UI.Wizard.InfoPage();
            this.uxErrorIcon = new Obnevio.UI.HelpLink();
            this.uxDocumentClasses = new System.Windows.Forms.ComboBox();
            this.uxAdvancedLabel = new System.Windows.Forms.Label();
            this.uxStandardWizard = new System.Windows.Forms.RadioButton();
            this.uxFullWizard = new System.Windows.Forms.RadioButton();
            this.uxInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.SystemColors.Window;
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.SystemColors.Window;
            this.label2.Name = "label2";
            // 
            // uxDocumentClassName
            // 
            resources.ApplyResources(this.uxDocumentClassName, "uxDocumentClassName");
            this.uxDocumentClassName.Name = "uxDocumentClassName";
            this.uxDocumentClassName.UseInternalContextMenu = true;
            this.uxDocumentClassName.TextChanged += new System.EventHandler(this.uxDocumentClassName_TextChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.BackColor = System.Drawing.SystemColors.Window;
            this.label3.Name = "label3";
            // 
            // uxInfo
            // 
            this.uxInfo.BackColor = System.Drawing.SystemColors.Window;
            this.uxInfo.Controls.Add(this.label2);
            this.uxInfo.Controls.Add(this.uxErrorIcon);
            this.uxInfo.Controls.Add(this.uxDocumentClassName);
            this.uxInfo.Controls.Add(this.uxDocumentClasses);
            this.uxInfo.Controls.Add(this.label3);
            this.uxInfo.Controls.Add(this.uxAdvancedLabel);
            this.uxInfo.Controls.Add(this.uxStandardWizard);
            this.uxInfo.Controls.Add(this.uxFullWizard);
            resources.ApplyResources(this.uxInfo, "uxInfo");
            this.uxInfo.Image = ((System.Drawing.Image)(resources.GetObject("uxInfo.Image")));
            this.uxInfo.Name = "uxInfo";
            this.uxInfo.RightToLeftLayout = false;
            // 
            // uxErrorIcon
            // 
            this.uxErrorIcon.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.uxErrorIcon, "uxErrorIcon");
            this.uxErrorIcon.HelpLinkStyle = global::Obnevio.ComponentModel.HelpLinkStyle.Icon;
            this.uxErrorIcon.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.uxErrorIcon.Name = "uxErrorIcon";
            this.uxErrorIcon.SpaceBarClicksLink = false;
            this.uxErrorIcon.TabStop = false;
            this.uxErrorIcon.VideoUrl = null;
            this.uxErrorIcon.WebsiteUrl = null;
            // 
            // uxDocumentClasses
            // 
            this.uxDocumentClasses.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxDocumentClasses.FormattingEnabled = true;
            resources.ApplyResources(this.uxDocumentClasses, "uxDocumentClasses");
            this.uxDocumentClasses.Name = "uxDocumentClasses";
            // 
            // uxAdvancedLabel
            // 
            resources.ApplyResources(this.uxAdvancedLabel, "uxAdvancedLabel");
            this.uxAdvancedLabel.Name = "uxAdvancedLabel";
            // 
            // uxStandardWizard
            // 
            resources.ApplyResources(this.uxStandardWizard, "uxStandardWizard");
            this.uxStandardWizard.BackColor = System.Drawing.SystemColors.Window;
            this.uxStandardWizard.Name = "uxStandardWizard";
            this.uxStandardWizard.TabStop = true;
            this.uxStandardWizard.UseVisualStyleBackColor = false;
            // 
            // uxFullWizard
            // 
            resources.ApplyResources(this.uxFullWizard, "uxFullWizard");
            this.uxFullWizard.BackColor = System.Drawing.SystemColors.Window;
            this.uxFullWizard.Name = "uxFullWizard";
            this.uxFullWizard.TabStop = true;
            this.uxFullWizard.UseVisualStyleBackColor = false;
            // 
            // DocClassWizardIntroPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.uxInfo);
            this.Name = "DocClassWizardIntroPage";
            this.uxInfo.ResumeLayout(false);
            this.uxInfo.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private SelneDorBox uxDocumentClassName;
        private System.Windows.Forms.Label label3;
        private Obnevio.UI.Wizard.InfoPage uxInfo;
        private System.Windows.Forms.RadioButton uxFullWizard;
        private System.Windows.Forms.RadioButton uxStandardWizard;
        private System.Windows.Forms.ComboBox uxDocumentClasses;
        private System.Windows.Forms.Label uxAdvancedLabel;
        private HelpLink uxErrorIcon;
    }
}
