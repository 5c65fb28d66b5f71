using System.ComponentModel;
using System.Windows.Forms;

using Obnevio.UI;

namespace Obnevio.QuickFields.Processes.Proxies
{
    partial class SetFieldsControl : ProcessingBaseControl
    {
        private IContainer components;

        /// <summary>
        /// Release any resources used by this instance.
        /// </summary>
        /// <param name="disposing">True to release managed and unmanaged resources</param>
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
        /// Create the layout for this instance.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(SetFieldsControl));
            this.uxAssignFields = new Obnevio.UI.FlowPanelWithLabels();
            this.uxAssignFieldsLabel = new System.Windows.Forms.Label();
            this.uxValidation = new Obnevio.UI.ValidationButton();
            this.uxEdit = new Obnevio.UI.EvsaTroLabel();
            this.uxAssignFieldsContainer = new Obnevio.UI.FlowPanel();
            this.uxAssignFieldsContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxAssignFields
            // 
            resources.ApplyResources(this.uxAssignFields, "uxAssignFields");
            this.uxAssignFields.AutoSizeHeight = true;
            this.uxAssignFields.MinimumControlWidth = 0;
            this.uxAssignFields.Name = "uxAssignFields";
            // 
            // uxAssignFieldsLabel
            // 
            resources.ApplyResources(this.uxAssignFieldsLabel, "uxAssignFieldsLabel");
            this.uxAssignFieldsLabel.Name = "uxAssignFieldsLabel";
            // 
            // uxValidation
            // 
            resources.ApplyResources(this.uxValidation, "uxValidation");
            ((Obnevio.UI.FlatButton)(this.uxValidation)).DisabledAlpha = ((byte)(200));
            this.uxValidation.Name = "uxValidation";
            this.uxValidation.RightToLeftLayout = false;
            // 
            // uxEdit
            // 
            resources.ApplyResources(this.uxEdit, "uxEdit");
            this.uxEdit.Cursor = System.Windows.Forms.Cursors.Hand;
            this.uxEdit.LookStupidLikeStandardLinkLabel = true;
            this.uxEdit.Name = "uxEdit";
            this.uxEdit.SpaceClicksLink = true;
            this.uxEdit.TabStop = true;
            this.uxEdit.UseSystemPainting = true;
            this.uxEdit.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleEdit_LinkClicked);
            // 
            // uxAssignFieldsContainer
            // 
            this.uxAssignFieldsContainer.ArrangeByTabOrder = true;
            this.uxAssignFieldsContainer.Controls.Add(this.uxEdit);
            this.uxAssignFieldsContainer.Controls.Add(this.uxAssignFieldsLabel);
            resources.ApplyResources(this.uxAssignFieldsContainer, "uxAssignFieldsContainer");
            this.uxAssignFieldsContainer.Name = "uxAssignFieldsContainer";
            // 
            // SetFieldsControl
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.uxAssignFields);
            this.Controls.Add(this.uxValidation);
            this.Controls.Add(this.uxAssignFieldsContainer);
            this.Name = "SetFieldsControl";
            this.Controls.SetChildIndex(this.uxAssignFieldsContainer, 0);
            this.Controls.SetChildIndex(this.uxValidation, 0);
            this.Controls.SetChildIndex(this.uxAssignFields, 0);
            this.uxAssignFieldsContainer.ResumeLayout(false);
            this.uxAssignFieldsContainer.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private Obnevio.UI.FlowPanelWithLabels uxAssignFields;
        private Label uxAssignFieldsLabel;
        private ValidationButton uxValidation;
        private EvsaTroLabel uxEdit;
        private FlowPanel uxAssignFieldsContainer;

    }
}
