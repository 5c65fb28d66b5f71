/*
 * Edits an int document length. Zero means documents are split by identification, and a positive
 * number is a fixed page count from a spin box limited to 1–999999999. A radio button change, or
 * the spin box losing focus, calls Save. A new value calls Load, which sets the spin box and
 * radios back. EditProperty and EditValue move keyboard focus between the radios and the spin box.
 */
using System;
using System.Windows.Forms;

namespace Obnevio.BatchProcessor.UI
{
    public partial class DocumentLengthEditControl : Obnevio.UI.EditPanel.EditPanelControlBase
    {
        public DocumentLengthEditControl()
        {
            this.InitializeComponent();

            // Edits typed into the spin box are saved when it loses focus, since its value changes
            // are not hooked.
            this.uxPageCount.LostFocus += this.HandleValueChanged;
        }

        #region Properties

        public int TotalPages
        {
            get { return Decimal.ToInt32(this.uxPageCount.Value); }
            // NumericUpDown throws ArgumentOutOfRangeException for values outside its range, so 0
            // or 1000000000 cannot be set here.
            set { this.uxPageCount.Value = value; }
        }

        public bool ByIdentification
        {
            get
            {
                return this.uxNewDoc.Checked;
            }
            set
            {
                // Each radio change raises HandleValueChanged, which saves and enables or disables
                // the spin box.
                this.uxNewDoc.Checked = value;
                this.uxTotalPages.Checked = !value;
            }
        }
        #endregion Properties

        public override Type ExpectedValueType
        {
            get
            {
                return typeof(int);
            }
        }

        void HandleValueChanged(object sender, EventArgs e)
        {
            // While the spin box has focus a half-typed number is not stored. Its LostFocus saves
            // it later.
            if (!this.uxPageCount.ContainsFocus)
            {
                this.Save();
            }
            this.uxPageCount.Enabled = this.uxTotalPages.Checked;
        }

        public override void Save()
        {
            if (ByIdentification)
            {
                // Zero is the marker for by-identification mode.
                this.Value = 0;
            }
            else
            {
                this.Value = this.TotalPages;
            }
        }

        public override void Load()
        {
            // The cast expects Value to hold a boxed int.
            int numPages = (int)Value;
            // Any value of 0 or less, such as -1, selects by identification. The spin box then
            // keeps its previous number.
            // The page count goes in before the mode: switching the mode saves the count shown.
            if (numPages > 0)
            {
                this.TotalPages = numPages;
            }
            this.ByIdentification = numPages <= 0;
            if (this.ByIdentification)
            {
                // Done explicitly because when uxNewDoc is already checked no CheckedChanged
                // fires, so the handler would not disable the box.
                this.uxPageCount.Enabled = false;
            }
        }

        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            this.Load();
        }

        protected override void OnReadOnlyChanged()
        {
            this.uxNewDoc.Enabled = !ReadOnly;
            this.uxTotalPages.Enabled = !ReadOnly;

            // Read-only disables everything. Otherwise the spin box follows the selected mode.
            if (ReadOnly)
            {
                this.uxPageCount.Enabled = false;
            }
            else
            {
                this.uxPageCount.Enabled = this.uxTotalPages.Checked;
            }
        }

        public override void EditProperty()
        {
            if (this.uxNewDoc.Checked)
            {
                this.uxNewDoc.Focus();
            }
            else
            {
                this.uxTotalPages.Focus();
            }
        }

        /// <summary>
        /// Repeated calls step forward. In identification mode the first call focuses the radio and
        /// the next moves on. In page mode, focus goes from the radio to the spin box, then to the
        /// next property.
        /// </summary>
        public override void EditValue()
        {
            if (this.uxNewDoc.Checked)
            {
                if (this.uxNewDoc.Focused)
                {
                    this.SelectNextProperty();
                }
                else
                {
                    this.uxNewDoc.Focus();
                }
            }
            else
            {
                if (this.uxTotalPages.Focused)
                {
                    // Selects the whole number, so for 120 this selects characters 0–3, "120",
                    // ready to be overtyped.
                    this.uxPageCount.Select(0, this.uxPageCount.Value.ToString().Length);
                    this.uxPageCount.Select();
                }
                else if (this.uxPageCount.ContainsFocus)
                {
                    this.SelectNextProperty();
                }
                else
                {
                    this.uxTotalPages.Focus();
                }
            }
        }
    }
}
