using Obnevio.UI;
namespace Obnevio.QuickFields.Wizards.Pages
{
    partial class DocClassEndPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocClassEndPage));
            this.uxSettingColumn = new System.Windows.Forms.ColumnHeader();
            this.uxValueColumn = new System.Windows.Forms.ColumnHeader();
            this.uxInfoPage = new Obnevio.UI.Wizard.InfoPage();
            this.uxInstructions = new System.Windows.Forms.Label();
            this.uxSummary = new System.Windows.Forms.ListView();
            this.uxInfoPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxSettingColumn
            // 
            resources.ApplyResources(this.uxSettingColumn, "uxSettingColumn");
            // 
            // uxValueColumn
            // 
            resources.ApplyResources(this.uxValueColumn, "uxValueColumn");
            // 
            // uxInfoPage
            // 
            this.uxInfoPage.BackColor = System.Drawing.SystemColors.Window;
            this.uxInfoPage.Controls.Add(this.uxInstructions);
            this.uxInfoPage.Controls.Add(this.uxSummary);
            resources.ApplyResources(this.uxInfoPage, "uxInfoPage");
            this.uxInfoPage.Image = ((System.Drawing.Image)(resources.GetObject("uxInfoPage.Image")));
            this.uxInfoPage.Name = "uxInfoPage";
            this.uxInfoPage.RightToLeftLayout = false;
            // 
            // uxInstructions
            // 
            resources.ApplyResources(this.uxInstructions, "uxInstructions");
            this.uxInstructions.Name = "uxInstructions";
            // 
            // uxSummary
            // 
            resources.ApplyResources(this.uxSummary, "uxSummary");
            this.uxSummary.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.uxSettingColumn,
            this.uxValueColumn});
            this.uxSummary.FullRowSelect = true;
            this.uxSummary.Name = "uxSummary";
            this.uxSummary.UseCompatibleStateImageBehavior = false;
            this.uxSummary.View = System.Windows.Forms.View.Details;
            this.uxSummary.Resize += new System.EventHandler(this.uxSummary_Resize);
            // 
            // DocClassEndPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxInfoPage);
            this.IsFinishPage = true;
            this.Name = "DocClassEndPage";
            this.uxInfoPage.ResumeLayout(false);
            this.uxInfoPage.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private Obnevio.UI.Wizard.InfoPage uxInfoPage;
        private System.Windows.Forms.Label uxInstructions;
        private System.Windows.Forms.ListView uxSummary;
        private System.Windows.Forms.ColumnHeader uxSettingColumn;
        private System.Windows.Forms.ColumnHeader uxValueColumn;
    }
}
