using System.ComponentModel;
using Obnevio.QuickFields.ComponentModel;

namespace Obnevio.QuickFields.UI.DocumentClassOptions
{
    partial class TagsOptionControl
    {
        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TagsOptionControl));
            this.uxReset = new System.Windows.Forms.Button();
            this.uxMoveDown = new System.Windows.Forms.Button();
            this.uxMoveUp = new System.Windows.Forms.Button();
            this.uxSetTagTokens = new System.Windows.Forms.CheckBox();
            this.uxTags = new Obnevio.QuickFields.UI.DocumentClassOptions.TagsControlHost();
            this.SuspendLayout();
            // 
            // uxReset
            // 
            resources.ApplyResources(this.uxReset, "uxReset");
            this.uxReset.Name = "uxReset";
            this.uxReset.UseVisualStyleBackColor = true;
            this.uxReset.Click += new System.EventHandler(this.HandleTags_ResetRequested);
            // 
            // uxMoveDown
            // 
            resources.ApplyResources(this.uxMoveDown, "uxMoveDown");
            this.uxMoveDown.Name = "uxMoveDown";
            this.uxMoveDown.UseVisualStyleBackColor = true;
            this.uxMoveDown.Click += new System.EventHandler(this.HandleMoveDownClicked);
            // 
            // uxMoveUp
            // 
            resources.ApplyResources(this.uxMoveUp, "uxMoveUp");
            this.uxMoveUp.Name = "uxMoveUp";
            this.uxMoveUp.UseVisualStyleBackColor = true;
            this.uxMoveUp.Click += new System.EventHandler(this.HandleMoveUpClicked);
            // 
            // uxSetTagTokens
            // 
            resources.ApplyResources(this.uxSetTagTokens, "uxSetTagTokens");
            this.uxSetTagTokens.AutoEllipsis = true;
            this.uxSetTagTokens.Name = "uxSetTagTokens";
            this.uxSetTagTokens.UseVisualStyleBackColor = true;
            this.uxSetTagTokens.CheckedChanged += new System.EventHandler(this.HandleSetTagTokens_CheckedChanged);
            // 
            // uxTags
            // 
            resources.ApplyResources(this.uxTags, "uxTags");
            this.uxTags.Name = "uxTags";
            this.uxTags.RightToLeftLayout = false;
            // 
            // TagsOptionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxTags);
            this.Controls.Add(this.uxSetTagTokens);
            this.Controls.Add(this.uxMoveDown);
            this.Controls.Add(this.uxMoveUp);
            this.Controls.Add(this.uxReset);
            this.Name = "TagsOptionControl";
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.Button uxReset;
        private System.Windows.Forms.Button uxMoveDown;
        private System.Windows.Forms.Button uxMoveUp;
        private System.Windows.Forms.CheckBox uxSetTagTokens;
        private TagsControlHost uxTags;
    }
}
