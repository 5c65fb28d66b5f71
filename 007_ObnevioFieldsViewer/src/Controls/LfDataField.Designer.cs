using System.Windows.Forms;
using System.Drawing;

namespace Obnevio.FieldsViewer.Controls
{
    partial class LfDataField
    {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Label label1;

        private System.Windows.Forms.Label uxByteSize;

        private Obnevio.FieldsViewer.Controls.EvsaTroLabel uxEditLink;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LfDataField));
            this.label1 = new System.Windows.Forms.Label();
            this.uxByteSize = new System.Windows.Forms.Label();
            this.uxEditLink = new Obnevio.FieldsViewer.Controls.EvsaTroLabel();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxByteSize
            // 
            resources.ApplyResources(this.uxByteSize, "uxByteSize");
            this.uxByteSize.AutoEllipsis = true;
            this.uxByteSize.Name = "uxByteSize";
            // 
            // uxEditLink
            // 
            resources.ApplyResources(this.uxEditLink, "uxEditLink");
            this.uxEditLink.Name = "uxEditLink";
            this.uxEditLink.SpaceClicksLink = true;
            this.uxEditLink.TabStop = true;
            this.uxEditLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.uxEditLink_LinkClicked);
            // 
            // LfDataField
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxEditLink);
            this.Controls.Add(this.uxByteSize);
            this.Controls.Add(this.label1);
            this.Name = "LfDataField";
            this.ResumeLayout(false);
        }
    }
}
