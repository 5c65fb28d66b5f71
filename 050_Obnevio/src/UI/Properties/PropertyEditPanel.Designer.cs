using System.ComponentModel;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace Obnevio.UI.Properties
{
    partial class PropertyEditPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.Windows.Forms.Label DependencyLabel;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
			this.DependencyLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// DependencyLabel
			// 
			this.DependencyLabel.Location = new System.Drawing.Point(1, 22);
			this.DependencyLabel.Name = "DependencyLabel";
			this.DependencyLabel.Size = new System.Drawing.Size(259, 179);
			this.DependencyLabel.TabIndex = 3;
			this.DependencyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.DependencyLabel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.PropertyViewBase_MouseClick);
			// 
			// PropertyViewBase
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.DependencyLabel);
			this.Margin = new System.Windows.Forms.Padding(6, 6, 6, 0);
			this.Name = "PropertyViewBase";
			this.Size = new System.Drawing.Size(261, 202);
            this.ResumeLayout(false);
        }

        #endregion

    }
}
