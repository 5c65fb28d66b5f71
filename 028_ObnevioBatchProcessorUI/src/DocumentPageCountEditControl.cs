/*
 * Edits a page count where a Value of 0 means a single document and a positive count splits input
 * into documents of that many pages. A check box switches to multi-document mode, and a numeric
 * box (1 to 10,000,000) is enabled only while it is checked and editable. Save writes 0 or the
 * page count, on check changes and when the numeric box is left. Load sets both controls from
 * Value under a flag that stops the resulting CheckedChanged from saving again.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using Obnevio.FieldsViewer;
using Obnevio.UI.EditPanel;
using Obnevio.ComponentModel;
using PropertyValueChangedEventArgs = Obnevio.ComponentModel.PropertyValueChangedEventArgs;


namespace Obnevio.BatchProcessor.UI
{
    public partial class DocumentPageCountEditControl : EditPanelControlBase
    {
        public DocumentPageCountEditControl()
        {
            InitializeComponent();
            // The numeric box is excluded from the base class's right-to-left automatic layout.
            RightToLeftAutoLayoutIgnoreList.Add(uxPageCount);
        }

        /// <summary>
        /// Always true here; subclasses may override it.
        /// </summary>
        public virtual bool HideIfReadOnly
        {
            get
            {
                return true;
            }
        }

        public override Type ExpectedValueType
        {
            get { return typeof(int); }
        }

        public bool SingleDocument
        {
            get
            {
                return !this.uxMultiDocument.Checked;
            }
            set
            {
                this.uxMultiDocument.Checked = !value;
            }
        }

        public int TotalPages
        {
            get
            {
                return (int)uxPageCount.Value;
            }
            set
            {
                // Out-of-range values are clamped rather than rejected, e.g. 0 becomes 1 and
                // 20,000,000 becomes 10,000,000.
                if (value < uxPageCount.Minimum)
                    uxPageCount.Value = uxPageCount.Minimum;
                else
                {
                    if (value > uxPageCount.Maximum)
                        uxPageCount.Value = uxPageCount.Maximum;
                    else
                        uxPageCount.Value = value;
                }
            }
        }

        void HandleValueChanged(object sender, EventArgs e)
        {
            Save();
        }

        void HandleCheckChanged(object sender, EventArgs e)
        {
            Save();
            UpdateControls();
        }

        #region EditPanelControlBase overrides

        public override void EditProperty()
        {
            this.uxMultiDocument.Focus();    
                    
        }

        public override void EditValue()
        {
            // In multi-document mode, a call while the check box has focus moves into the page
            // count with its digits selected; otherwise focus moves on. In single mode, the check
            // box is focused first, then the next property.
            if (this.uxMultiDocument.Checked)
            {
                if (this.uxMultiDocument.ContainsFocus)
                {
                    this.uxPageCount.Select(0, this.uxPageCount.Value.ToString().Length);
                    this.uxPageCount.Select();
                }
                else
                    this.SelectNextProperty();
            }
            else
            {
                if (this.uxMultiDocument.ContainsFocus)
                    this.SelectNextProperty();
                else
                    this.uxMultiDocument.Focus();
            }
        }

        public override void Save()
        {
            // Suppressed during Load, where setting SingleDocument fires CheckedChanged and would
            // otherwise write Value back mid-load.
            if (!updatingControls)
            {
                if (this.SingleDocument)
                {
                    this.Value = 0;
                }
                else
                {
                    this.Value = this.TotalPages;
                }
            }
        }

        // Prevent shenanigans when updating to prevent non-existent saves due to programmatic updates
        private bool updatingControls;

        public override void Load()
        {
            updatingControls = true;

            // A null Value is treated as 0, i.e. single document.
            int pages = ((this.Value == null) ? 0 : (int)this.Value);

            this.SingleDocument = (pages == 0);
            // In single mode the numeric box keeps its previous number, so switching back to multi
            // restores it.
            if (!this.SingleDocument)
                this.TotalPages = pages;

            UpdateControls();

            updatingControls = false;
        }

        protected override void OnValueChanged(PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            this.Load();
        }

        protected override void OnReadOnlyChanged()
        {
            this.uxMultiDocument.Enabled = !this.ReadOnly;
            this.uxPageCount.Enabled = !this.ReadOnly;
        }

        #endregion EditPanelControlBase overrides

        private void UpdateControls()
        {
            // Also re-applied after OnReadOnlyChanged enables the box, once Load or a check change
            // runs.
            this.uxPageCount.Enabled = this.uxMultiDocument.Checked && !this.ReadOnly;
        }
    }
}
