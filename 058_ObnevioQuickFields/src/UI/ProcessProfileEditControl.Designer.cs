namespace Obnevio.QuickFields.UI
{
    partial class ProcessProfileEditControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProcessProfileEditControl));
            this.uxProcessList = new System.Windows.Forms.ListBox();
            this.uxUp = new System.Windows.Forms.Button();
            this.uxDown = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // uxProcessList
            // 
            resources.ApplyResources(this.uxProcessList, "uxProcessList");
            this.uxProcessList.FormattingEnabled = true;
            this.uxProcessList.Name = "uxProcessList";
            this.uxProcessList.SelectedIndexChanged += new System.EventHandler(this.uxProcessList_SelectedIndexChanged);
            // 
            // uxUp
            // 
            resources.ApplyResources(this.uxUp, "uxUp");
            this.uxUp.FlatAppearance.BorderSize = 0;
            this.uxUp.Name = "uxUp";
            this.uxUp.UseVisualStyleBackColor = true;
            this.uxUp.Click += new System.EventHandler(this.uxUp_Click);
            resources.ApplyResources(this.uxDown, "uxDown");
            this.uxDown.FlatAppearance.BorderSize = 0;
            this.uxDown.Name = "uxDown";
            this.uxDown.UseVisualStyleBackColor = true;
            this.uxDown.Click += new System.EventHandler(this.uxDown_Click);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxDown);
            this.Controls.Add(this.uxUp);
            this.Controls.Add(this.uxProcessList);
            this.Name = "ProcessProfileEditControl";
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.ListBox uxProcessList;
        private System.Windows.Forms.Button uxUp;
        private System.Windows.Forms.Button uxDown;
    }
}
