using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// Base of the filter panels of the capture engine setup: a check box titled with the filter's
    /// name selects the filter; a selected filter shows its own controls below the check box, an
    /// unselected one collapses to the check box.
    /// </summary>
    public class FilterBaseControl : UserControl, ILFCEFilterControl
    {
        private readonly CheckBox uxSelected;
        private bool isValid = true;

        public FilterBaseControl()
        {
            uxSelected = new CheckBox();
            uxSelected.AutoSize = true;
            uxSelected.Location = new System.Drawing.Point(0, 0);
            uxSelected.Name = "uxSelected";
            uxSelected.CheckedChanged += HandleSelectedChanged;
            Controls.Add(uxSelected);
        }

        public event EventHandler ValueChanged;

        public event EventHandler IsValidChanged;

        /// <summary>
        /// The text of the check box that selects the filter.
        /// </summary>
        [Browsable(false)]
        public string FilterName
        {
            get => uxSelected.Text;
            set => uxSelected.Text = value;
        }

        /// <summary>
        /// The setup dialog whose connection supplies the repository's folders, templates, tags
        /// and fields.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SELDEVEXSetupDialog ParentDialog { get; set; }

        [Browsable(false)]
        public bool IsSelected
        {
            get => uxSelected.Checked;
            set => uxSelected.Checked = value;
        }

        /// <summary>
        /// The height that shows only the check box.
        /// </summary>
        protected int CollapsedHeight => uxSelected.Bottom;

        [Browsable(false)]
        public virtual bool IsConfigured => false;

        [Browsable(false)]
        public bool IsValid
        {
            get => isValid;
            protected set
            {
                if (isValid != value)
                {
                    isValid = value;
                    IsValidChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public virtual void GetValue(SELDEVEXFilter value)
        {
        }

        public virtual void SetValue(SELDEVEXFilter value)
        {
        }

        protected virtual void OnIsSelectedChanged()
        {
        }

        protected void OnValueChanged()
        {
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        private void HandleSelectedChanged(object sender, EventArgs e)
        {
            OnIsSelectedChanged();
            OnValueChanged();
        }
    }
}
