using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// Modal picker for one object from ItemList. Set ItemList before showing the dialog, because
    /// Load enumerates it and fails if it is null. Items appear in the combo box by their ToString
    /// text.
    /// </summary>
    public class ChooseItemDialog : Form
    {
        #region Public Fields

        /// <summary>
        /// A list of items to be put in the combo box to be chosen. These items should
        /// have a user-friendly (and unique to this list) ToString() method,
        /// and no two list items should have the same ToString() return value!
        /// </summary>
        public IList<object> ItemList
        {
            set { this.internalList = value; }
        }

        /// <summary>
        /// The item in the drop down box that was selected.
        /// If you pass this in as an item that exists in the list, this will
        /// select it by default when the dialog shows up. If the selected item is
        /// not in the ItemList, the combo box will simply not have anything selected.
        /// Use this property to find out what the user selected from this dialog.
        /// </summary>
        public object SelectedItem
        {
            get { return selectedItem; }
            set { selectedItem = value; }
        }

        public string Instructions
        {
            get
            {
                return this.label1.Text;
            }
            set
            {
                this.label1.Text = value;
            }
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// private copy of the items in the list to be put in the combo box.
        /// </summary>
        private IList<object> internalList;

        /// <summary>
        /// the selected item in the combo box that will be put in the public field.
        /// </summary>
        private object selectedItem;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox comboBoxItems;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label label1;

        #endregion

        #region Public Methods

        /// <summary>
        /// Instantiates a new item chosing dialog.
        /// </summary>
        public ChooseItemDialog()
        {
            InitializeComponent();
        }

        #endregion

        #region Private Methods

        // When the ok button is clicked, the selected item is saved to the field
        // to be returned to the caller.
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Only OK copies the combo selection back; Cancel leaves SelectedItem as the caller
            // passed it. Setting DialogResult also closes the modal dialog.
            this.selectedItem = this.comboBoxItems.SelectedItem;
            this.DialogResult = DialogResult.OK;
        }

        // the job of setting up the items to be chosen is done when this dialog
        // loads and inserts the list into the combo box here.
        private void ChooseItemDialog_Load(object sender, EventArgs e)
        {
            // Defaults to the first item when no preselection matches.
            int selectedItemIndex = 0;

            foreach (object o in this.internalList)
            {
                int index = this.comboBoxItems.Items.Add(o);

                // Matching is by reference. The preselected object must be the very instance held
                // in the list; an equal but distinct object is not matched.
                if ((this.selectedItem != null) && (o == selectedItem))
                {
                    selectedItemIndex = index;
                }
            }

            // An empty list leaves nothing selected, since setting SelectedIndex 0 on an empty
            // combo box would throw.
            if (this.comboBoxItems.Items.Count > 0)
                this.comboBoxItems.SelectedIndex = selectedItemIndex;
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Designer code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseItemDialog));
            this.comboBoxItems = new System.Windows.Forms.ComboBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // comboBoxItems
            // 
            resources.ApplyResources(this.comboBoxItems, "comboBoxItems");
            this.comboBoxItems.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxItems.FormattingEnabled = true;
            this.comboBoxItems.Name = "comboBoxItems";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.AutoEllipsis = true;
            this.label1.Name = "label1";
            // 
            // ChooseItemDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.comboBoxItems);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.label1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChooseItemDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.ChooseItemDialog_Load);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
