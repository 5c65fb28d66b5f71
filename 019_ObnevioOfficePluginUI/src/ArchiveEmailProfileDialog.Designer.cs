using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.OfficePlugin.UI
{
	partial class ArchiveEmailProfileDialog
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ArchiveEmailProfileDialog));
			this.lbProfile = new System.Windows.Forms.ListBox();
			this.bnOK = new System.Windows.Forms.Button();
			this.lbProfiles = new System.Windows.Forms.Label();
			this.bnDelete = new System.Windows.Forms.Button();
			this.bnEdit = new System.Windows.Forms.Button();
			this.bnAdd = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lbProfile
			// 
			resources.ApplyResources(this.lbProfile, "lbProfile");
			this.lbProfile.FormattingEnabled = true;
			this.lbProfile.Name = "lbProfile";
			this.lbProfile.SelectedIndexChanged += new System.EventHandler(this.lbProfile_SelectedIndexChanged);
			// 
			// bnOK
			// 
			resources.ApplyResources(this.bnOK, "bnOK");
			this.bnOK.Name = "bnOK";
			this.bnOK.UseVisualStyleBackColor = true;
			this.bnOK.Click += new System.EventHandler(this.bnOK_Click);
			// 
			// lbProfiles
			// 
			resources.ApplyResources(this.lbProfiles, "lbProfiles");
			this.lbProfiles.Name = "lbProfiles";
			// 
			// bnDelete
			// 
			resources.ApplyResources(this.bnDelete, "bnDelete");
			this.bnDelete.Name = "bnDelete";
			this.bnDelete.UseVisualStyleBackColor = true;
			this.bnDelete.Click += new System.EventHandler(this.bnDelete_Click);
			// 
			// bnEdit
			// 
			resources.ApplyResources(this.bnEdit, "bnEdit");
			this.bnEdit.Name = "bnEdit";
			this.bnEdit.UseVisualStyleBackColor = true;
			this.bnEdit.Click += new System.EventHandler(this.bnEdit_Click);
			// 
			// bnAdd
			// 
			resources.ApplyResources(this.bnAdd, "bnAdd");
			this.bnAdd.Name = "bnAdd";
			this.bnAdd.UseVisualStyleBackColor = true;
			this.bnAdd.Click += new System.EventHandler(this.bnAdd_Click);
			// 
			// ArchiveEmailProfileDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.bnAdd);
			this.Controls.Add(this.bnEdit);
			this.Controls.Add(this.bnDelete);
			this.Controls.Add(this.lbProfiles);
			this.Controls.Add(this.bnOK);
			this.Controls.Add(this.lbProfile);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ArchiveEmailProfileDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Load += new System.EventHandler(this.ArchiveEmailProfileDialog_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
        #endregion

        private System.Windows.Forms.ListBox lbProfile;
		private System.Windows.Forms.Button bnOK;
		private System.Windows.Forms.Label lbProfiles;
		private System.Windows.Forms.Button bnDelete;
		private System.Windows.Forms.Button bnEdit;
		private System.Windows.Forms.Button bnAdd;
    }
}
