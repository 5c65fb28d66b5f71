namespace Obnevio.QuickFields.Options
{
    partial class ConfigurationTreeOptions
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigurationTreeOptions));
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.uxAutoSelectProperties = new System.Windows.Forms.CheckBox();
            this.uxCollapseDocumentClasses = new System.Windows.Forms.CheckBox();
            this.uxAutoTestZones = new System.Windows.Forms.CheckBox();
            this.uxAutoTest = new System.Windows.Forms.CheckBox();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.uxAutoSelectProperties);
            this.groupBox2.Controls.Add(this.uxCollapseDocumentClasses);
            this.groupBox2.Controls.Add(this.uxAutoTestZones);
            this.groupBox2.Controls.Add(this.uxAutoTest);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // uxAutoSelectProperties
            // 
            resources.ApplyResources(this.uxAutoSelectProperties, "uxAutoSelectProperties");
            this.uxAutoSelectProperties.Name = "uxAutoSelectProperties";
            this.uxAutoSelectProperties.UseVisualStyleBackColor = true;
            this.uxAutoSelectProperties.CheckedChanged += new System.EventHandler(this.uxAutoSelectProperties_CheckedChanged);
            // 
            // uxCollapseDocumentClasses
            // 
            resources.ApplyResources(this.uxCollapseDocumentClasses, "uxCollapseDocumentClasses");
            this.uxCollapseDocumentClasses.Checked = true;
            this.uxCollapseDocumentClasses.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxCollapseDocumentClasses.Name = "uxCollapseDocumentClasses";
            this.uxCollapseDocumentClasses.UseVisualStyleBackColor = true;
            this.uxCollapseDocumentClasses.CheckedChanged += new System.EventHandler(this.uxCollapseDocumentClasses_CheckedChanged);
            // 
            // uxAutoTestZones
            // 
            resources.ApplyResources(this.uxAutoTestZones, "uxAutoTestZones");
            this.uxAutoTestZones.Checked = true;
            this.uxAutoTestZones.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxAutoTestZones.Name = "uxAutoTestZones";
            this.uxAutoTestZones.UseVisualStyleBackColor = true;
            this.uxAutoTestZones.CheckedChanged += new System.EventHandler(this.uxAutoTestZones_CheckedChanged);
            // 
            // uxAutoTest
            // 
            resources.ApplyResources(this.uxAutoTest, "uxAutoTest");
            this.uxAutoTest.Checked = true;
            this.uxAutoTest.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxAutoTest.Name = "uxAutoTest";
            this.uxAutoTest.UseVisualStyleBackColor = true;
            this.uxAutoTest.CheckedChanged += new System.EventHandler(this.uxAutoTest_CheckedChanged);
            // 
            // ConfigurationTreeOptions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Name = "ConfigurationTreeOptions";
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

    }
}
