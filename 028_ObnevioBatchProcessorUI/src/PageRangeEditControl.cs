/*
 * Edits a string page-range property with two radio buttons, one for all pages and one for a range
 * typed into a text box. The PageRange property converts between the controls and the stored
 * string: empty means all pages, BLANKPAGERANGE means the range option with an empty box, and any
 * other text is the range itself. Edits reach Value through Save, which runs when rbAllPages
 * changes state and when the text box loses focus. Save writes only if ValidatePageRange passes,
 * and that check hands the text to a COM page-range object. Load, RefreshValue and OnValueChanged
 * copy Value back into the controls.
 */
using System;
using System.ComponentModel;
using Obnevio.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.UI.EditPanel;
using Obnevio.UI;

namespace Obnevio.BatchProcessor.UI
{
	/// <summary>
    /// The property grid edit control for the PageRange property of the ExportPdf action (String)
    /// that represents the page range of a PDF.
	/// </summary>
    [Obnevio.ComponentModel.HelpTopic(Keyword = "Page Ranges")]
    public class PageRangeEditControl : EditPanelControlBase, ICustomSelectionFocus
	{
        /// <summary>
        /// Stored value for "range chosen but box empty". It keeps that state apart from
        /// string.Empty, which means all pages.
        /// </summary>
        private const string BLANKPAGERANGE = " ";
        /// <summary>
        /// Filled on first use by PageRangeObject and reused by every later validation.
        /// </summary>
        private SelsaTo.IBPPageRange pageRangeObject;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.RadioButton rbAllPages;
        private System.Windows.Forms.RadioButton rbPages;
        private Obnevio.UI.SelneDorBox uxPageRange;
        private Obnevio.UI.AutoSizingLabel labelPageRangeDescription;

		/// <summary>
		/// Constructor for PageRangeEditControl
		/// </summary>
		public PageRangeEditControl()
		{
            this.InitializeComponent();
            // The designer leaves both radio buttons unchecked, so this checks rbAllPages. That
            // raises its CheckedChanged handler, which disables the text box.
            this.PageRange = null;
			this.uxPageRange.UseInternalContextMenu = true;
            // Lets typed text reach Value without any explicit apply step.
            this.uxPageRange.LostFocus += new EventHandler(this.uxPageRange_LostFocus);
		}

		/// <summary>
		/// The page range to display in the PageRange EditControl
		/// </summary>
		public string PageRange
		{
			// Example: with rbPages checked and "1-3" typed, this returns "1-3". With the box
			// empty it returns " ", and with rbAllPages checked it returns string.Empty.
			get
			{
				if(this.rbAllPages.Checked)
				{
					return string.Empty;
				}
				else if (string.IsNullOrEmpty(this.uxPageRange.Text))
				{
					return PageRangeEditControl.BLANKPAGERANGE;
				}
                else
                {
                    return this.uxPageRange.Text;
                }
			}
			// Reverses the getter, so a value round-trips. For example, " " gives rbPages with an
			// empty box. Null or empty checks rbAllPages but leaves the box text as it was.
			set
			{
				string pageRange = value;
				if(string.IsNullOrEmpty(pageRange))
				{
					this.rbAllPages.Checked = true;
                }
                else
                {
                    if (PageRangeEditControl.BLANKPAGERANGE == pageRange)
                    {
                        this.uxPageRange.Text = string.Empty;
                    }
                    else
                    {
                        this.uxPageRange.Text = pageRange;
                    }
                    this.rbPages.Checked = true;
                }
            }
        }

		/// <summary>
		/// Creates the Page Range object only if it does not exist already
		/// </summary>
        protected SelsaTo.IBPPageRange PageRangeObject
        {
            // The COM object is created from its ProgID through LicensedCOMBuilder on first access
            // only.
            get
            {
                if (this.pageRangeObject == null)
                {
                    Type type = Obnevio.Project.LicensedCOMBuilder.GetTypeFromProgID("BPObjectsClient91.BPPageRange");
                    this.pageRangeObject = (SelsaTo.IBPPageRange)Activator.CreateInstance(type);
                }

                return this.pageRangeObject;
            }
        }

        #region events

        /// <summary>
        /// rbPages has no handler of its own. Checking it unchecks rbAllPages, so this handler runs
        /// for either choice, saves, and leaves the box enabled only while rbPages is checked.
        /// </summary>
        private void rbAllPages_CheckedChanged(object sender, EventArgs e)
        {
            this.Save();
            this.uxPageRange.Enabled = this.rbPages.Checked;
        }

        private void uxPageRange_LostFocus(object sender, EventArgs e)
        {
            this.Save();
        }
        #endregion
        
        /// <inheritdoc />
        public override int GetHeight(int proposedWidth)
        {
            // The label is measured at the width left after its leading offset. Example: label
            // Left 20 and proposedWidth 200 measure it at 180. In right-to-left layout the offset
            // is the gap between the label's right edge and the control's right edge.
            int relativeWidth = this.RightToLeft == RightToLeft.Yes ? this.Width - this.labelPageRangeDescription.Right : this.labelPageRangeDescription.Left;
            int secondRelativeHeight = this.labelPageRangeDescription.GetHeight(proposedWidth - relativeWidth);

            return this.labelPageRangeDescription.Top + secondRelativeHeight;
        }

		/// <inheritdoc cref="EditPanelControlBase.EditValue" />
		public override void EditValue()
		{
			// Repeated calls step through the control. With rbPages checked, focus goes from the
			// radio to the selected box text, then on to the next property. With rbAllPages
			// checked, focus goes to that radio first, then to the next property.
			if(this.rbPages.Checked)
			{
				if(this.rbPages.Focused)
				{
					// Select all of the text in the textbox and set focus
					this.uxPageRange.SelectAll();
					this.uxPageRange.Select();
				}
				else
				{
					// Move the the value of the next property
					this.SelectNextProperty();
				}
			}
			else
			{
				if(this.rbAllPages.Focused)
				{
					// Move the the value of the next property
					this.SelectNextProperty();
				}
				else
				{
					// Set the edit focus
					this.rbAllPages.Focus();
				}
			}
		}
		
		/// <inheritdoc region="EditPanelControlBaseDocComments" />
		public override void EditProperty()
		{
			// Puts focus on whichever option is currently chosen.
			if(this.rbPages.Checked)
			{
				this.rbPages.Focus();
			}
			else
			{
				this.rbAllPages.Focus();
			}
		}

		/// <inheritdoc cref="EditPanelControlBase.Save" />
		public override void Save()
		{
			// When validation fails, Value keeps its last valid content and ValidationMessage
			// holds the error text.
			if (this.ValidatePageRange())
			{
				this.Value = this.PageRange;
			}
        }

		/// <summary>
		/// Validates the page range textbox is correct
		/// </summary>
        /// <returns>True if the page range is a valid range</returns>
		public bool ValidatePageRange()
		{
            // "All pages" or an empty box counts as valid without asking the COM object.
            if (!this.rbAllPages.Checked && !string.IsNullOrEmpty(this.uxPageRange.Text))
            {
                // Assigning Range to the COM object is the test. Text it rejects throws, and the
                // exception message is shown as the validation error.
                try
                {
                    this.PageRangeObject.Range = this.uxPageRange.Text;
                    this.ValidationMessage = null;
                }
                catch (Exception ex)
                {
                    this.ValidationMessage = ex.Message;
                    return false;
                }
            }
            else
            {
                this.ValidationMessage = null;
            }

            return true;
		}

		#region Controller Methods
		/// <inheritdoc cref="EditPanelControlBase.RefreshValue" />
		public override void RefreshValue()
		{
			// The controls are reloaded before the base refresh runs.
			this.Load();
			base.RefreshValue();
		}

		/// <inheritdoc cref="EditPanelControlBase.Load" />
		public override void Load()
		{
			this.ValidationMessage = null;
            object o = this.Value;
			// A null value maps to all pages through the PageRange setter.
			this.PageRange = (string)o;
        }

        /// <inheritdoc cref="EditPanelControlBase.OnValueChanged"/>
        /// <param name="e"><see cref="PropertyValueChangedEventArgs"/> object.</param>
        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // Keeps the controls in step when Value is changed from outside this control.
            this.Load();
        }

        #endregion

        #region Control Events
        /// <inheritdoc cref="EditPanelControlBase.OnReadOnlyChanged"/>
        protected override void OnReadOnlyChanged()
        {
            // The text box is made read-only rather than disabled, while the radio buttons and
            // label are disabled.
            this.uxPageRange.ReadOnly = this.ReadOnly;
            this.rbAllPages.Enabled = !this.ReadOnly;
            this.rbPages.Enabled = !this.ReadOnly;
            this.labelPageRangeDescription.Enabled = !this.ReadOnly;
        }
        #endregion

        #region Properties

        /// <inheritdoc cref="EditPanelControlBase.ExpectedValueType" />
        public override Type ExpectedValueType
        {
            get
            {
                return typeof(string);
            }
        }

        /// <summary>
        /// The text of the rbAllPages control.
        /// </summary>
        protected string AllPagesText
        {
            get
            {
                return this.rbAllPages.Text;
            }
            set
            {
                this.rbAllPages.Text = value;
            }
        }

        /// <summary>
        /// The text of the rbPages control. The X extent of the uxPageRange control is changed
        /// to follow rbPages.
        /// </summary>
        protected string PagesText
        {
            get
            {
                return this.rbPages.Text;
            }
            set
            {
                // The box is moved only when the text changes. It then starts at the radio's right
                // edge and stretches to the control's right edge.
                if (this.rbPages.Text != value)
                {
                    this.rbPages.Text = value;
                    this.uxPageRange.Left = this.rbPages.Right;
                    this.uxPageRange.Width = this.Width - this.uxPageRange.Left;
                }
            }
        }

        /// <summary>
        /// The text of the labelPageRangeDescription control.
        /// </summary>
        protected string PagesDescription 
        { 
            get
            {
                return this.labelPageRangeDescription.Text;
            }
            set
            {
                this.labelPageRangeDescription.Text = value;
            }
        }
        #endregion

        #region ICustomSelectionFocus Members

        /// <summary>
        /// Focus goes to the checked radio button, whatever the value of fromBack.
        /// </summary>
        void ICustomSelectionFocus.SetSelectionFocus(bool fromBack)
        {
            if (this.rbAllPages.Checked)
            {
                this.rbAllPages.Focus();
            }
            else if (this.rbPages.Checked)
            {
                this.rbPages.Focus();
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit dispose, not from a finalizer.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Text, positions and sizes come from the resource file under each key. The text box uses
        /// the key "textBoxPageRange", which is also its Name.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageRangeEditControl));
            this.rbAllPages = new System.Windows.Forms.RadioButton();
            this.rbPages = new System.Windows.Forms.RadioButton();
            this.uxPageRange = new Obnevio.UI.SelneDorBox();
            this.labelPageRangeDescription = new Obnevio.UI.AutoSizingLabel();
            this.SuspendLayout();
            // 
            // rbAllPages
            // 
            resources.ApplyResources(this.rbAllPages, "rbAllPages");
            this.rbAllPages.Name = "rbAllPages";
            this.rbAllPages.TabStop = true;
            this.rbAllPages.UseVisualStyleBackColor = true;
            this.rbAllPages.CheckedChanged += new System.EventHandler(this.rbAllPages_CheckedChanged);
            // 
            // rbPages
            // 
            resources.ApplyResources(this.rbPages, "rbPages");
            this.rbPages.Name = "rbPages";
            this.rbPages.TabStop = true;
            this.rbPages.UseVisualStyleBackColor = true;
            // 
            // textBoxPageRange
            // 
            resources.ApplyResources(this.uxPageRange, "textBoxPageRange");
            this.uxPageRange.Name = "textBoxPageRange";
            // 
            // labelPageRangeDescription
            // 
            resources.ApplyResources(this.labelPageRangeDescription, "labelPageRangeDescription");
            this.labelPageRangeDescription.Name = "labelPageRangeDescription";
            // 
            // PageRangeEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.labelPageRangeDescription);
            this.Controls.Add(this.uxPageRange);
            this.Controls.Add(this.rbPages);
            this.Controls.Add(this.rbAllPages);
            this.MinimumSize = new System.Drawing.Size(133, 54);
            this.Name = "PageRangeEditControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
