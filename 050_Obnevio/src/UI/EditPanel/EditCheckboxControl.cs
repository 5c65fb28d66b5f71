/*
 * Edits a Boolean property with a single check box whose caption comes from the property's
 * InstructionsAttribute. Each check change is written straight to Value through Save, and each
 * value change reads Value back into the check box through Load. The loading flag keeps that
 * second path from feeding back into Save.
 */
using System;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using System.ComponentModel;

namespace Obnevio.UI.EditPanel
{
    public class EditCheckboxControl : EditPanelControlBase
    {
        /// <summary>
        /// True only while Load sets Checked, so the CheckedChanged event it raises doesn't write
        /// the same value back through Save.
        /// </summary>
        private bool loading = false;
        #region Component Designer generated code
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private AutoSizingCheckBox uxCheckbox;
        private void InitializeComponent ()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager (typeof (EditCheckboxControl));
            this.uxCheckbox = new AutoSizingCheckBox();
            this.SuspendLayout();
            // 
            // uxCheckbox
            // 
            this.uxCheckbox.AutoEllipsis = true;
            resources.ApplyResources (this.uxCheckbox, "uxCheckbox");
            this.uxCheckbox.Name = "uxCheckbox";
            this.uxCheckbox.UseVisualStyleBackColor = true;
            // Every check change saves at once; there is no separate commit step.
            this.uxCheckbox.CheckedChanged += new System.EventHandler (this.HandleCheckChanged);
            // 
            // EditCheckboxControl
            // 
            resources.ApplyResources (this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add (this.uxCheckbox);
            this.Name = "EditCheckboxControl";
            this.ResumeLayout (false);
        }

        protected override void Dispose (bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose ();
            }
            base.Dispose (disposing);
        }
        #endregion

        #region Constructor
        public EditCheckboxControl()
        {
            // This call is required by the Microsoft Windows Form Designer.
            InitializeComponent();
        }
        #endregion

        #region Properties
        public override Type ExpectedValueType
        {
            get
            {
                return typeof(Boolean);
            }
        }
        #endregion

        /// <summary>
        /// Height follows the check box's own wrapped height for the given width, so long
        /// instruction text can make the row taller.
        /// </summary>
        public override int GetHeight (int proposedWidth)
        {
            return this.uxCheckbox.GetHeight (proposedWidth);
        }
        
        #region Save/Load/Overrides
        /// <summary>
        /// A second EditValue while the check box already has focus moves on to the next property;
        /// otherwise it only focuses the check box.
        /// </summary>
        public override void EditValue()
        {
            if (this.uxCheckbox.ContainsFocus)
            {
                SelectNextProperty();
            }
            else
            {
                this.EditProperty();
            }
        }
        public override void EditProperty()
        {
            this.uxCheckbox.Focus();
        }

        public override void Save()
        {
            if (!this.loading)
            {
                this.Value = this.uxCheckbox.Checked;
            }
        }

        public override void Load()
        {
            this.loading = true;
            try
            {
                // Value must be a boxed Boolean; unboxing null or any other type throws, and the
                // finally still clears loading.
                this.uxCheckbox.Checked = (bool) Value;
            }
            finally
            {
                this.loading = false;
            }
        }
        protected override void OnReadOnlyChanged ()
        {
            // Read-only disables the whole control, check box included.
            this.Enabled = !this.ReadOnly;
        }

        protected override void OnValueChanged(PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged (e);
            // Value changes from elsewhere are shown at once; loading stops this from saving
            // again.
            this.Load();
        }

        protected override void OnLoad(EventArgs e)
        {
            if(this.Context != null)
            {
                // Only the first InstructionsAttribute is used as the caption; with no Context or
                // no such attribute the caption from resources stays.
                foreach(Attribute attr in this.Context.PropertyDescriptor.Attributes)
                {
                    InstructionsAttribute iattr = attr as InstructionsAttribute;
                    if(iattr != null)
                    {
                        this.uxCheckbox.Text = iattr.Instructions;
                        break;
                    }
                }
            }
            base.OnLoad (e);
        }
        #endregion

        #region Form Events
        private void HandleCheckChanged(object sender, System.EventArgs e)
        {
            this.Save();
        }
        #endregion
    }
}
