/*
 * Shows a property's value as plain text in an auto-sizing label instead of an editor. The value
 * is copied into the label on Load and again whenever the value changes. The control's height
 * follows the label's wrapped height at a given width.
 */
using Obnevio.Collections;
using Obnevio.ComponentModel;
using System.Drawing;
namespace Obnevio.UI.EditPanel
{
    public class EditPanelLabelControl : EditPanelControlBase
    {
        private System.ComponentModel.IContainer components;
        private AutoSizingLabel uxLabel;

        public EditPanelLabelControl()
        {
            InitializeComponent();
        }

        protected System.Drawing.Font Font
        {
            get
            {
                return this.uxLabel.Font;
            }
            set
            {
                this.uxLabel.Font = value;
            }
        }

        public override int GetHeight(int proposedWidth)
        {
            return uxLabel.GetHeight(proposedWidth);
        }

        /// <summary>
        /// The label cannot be edited, so a request to edit the value passes straight on to the
        /// next property.
        /// </summary>
        public override void EditValue()
        {
            this.SelectNextProperty();
        }

        public override void Load()
        {
            // A value that is not a string yields null through the as cast, and the label then
            // shows empty text.
            this.uxLabel.Text = this.Value as string;
        }

        protected override void OnValueChanged(PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            this.Load();
        }

        /// <summary>
        /// Read-only state is shown by disabling the label, which keeps its text visible.
        /// </summary>
        protected override void OnReadOnlyChanged()
        {
            this.uxLabel.Enabled = !this.ReadOnly;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditPanelLabelControl));
            this.uxLabel = new AutoSizingLabel();
            this.SuspendLayout();
            // 
            // uxLabel
            // 
            resources.ApplyResources(this.uxLabel, "uxLabel");
            this.uxLabel.Name = "uxLabel";
            // 
            // EditPanelLabelControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxLabel);
            this.Name = "EditPanelLabelControl";
            this.ResumeLayout(false);
        }
    }
}
