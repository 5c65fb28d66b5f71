using System;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.UI.EditPanel;
using PropertyValueChangedEventArgs = Obnevio.ComponentModel.PropertyValueChangedEventArgs;
namespace Obnevio.QuickFields.UI
{
    /// <summary>
    /// Represents an edit control for managing document classes.
    /// </summary>
    public class ClassManagerEditControl : EditPanelControlBase, ICustomSelectionFocus
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListBox uxClassList;
        private System.Windows.Forms.Button uxUp;
        private System.Windows.Forms.Button uxDown;
        private System.Windows.Forms.ToolTip toolTip1;

        /// <summary>
        /// Initializes a new instance of the ClassManagerEditControl class.
        /// </summary>
        public ClassManagerEditControl()
        {
            InitializeComponent();

            SetupIcons();
        }

        /// <summary>
        /// Sets up icons for the control.
        /// </summary>
        protected virtual void SetupIcons()
        {
            // Disposing the Icon is safe because ToBitmap returns a separate Bitmap; the 16x16
            // size picks that image size from the icon resource.
            using (Icon upIcon = new Icon(Resources.UpArrow, 16, 16))
            {
                uxUp.Image = upIcon.ToBitmap();
            }
            using (Icon downIcon = new Icon(Resources.DownArrow, 16, 16))
            {
                uxDown.Image = downIcon.ToBitmap();
            }
        }

        /// <summary>
        /// Refreshes the displayed value of the control.
        /// </summary>
        public override void RefreshValue()
        {
            RefreshClassList();
            base.RefreshValue();
        }

        /// <summary>
        /// Saves the current state of the control.
        /// </summary>
        public override void Save()
        {

        }

        /// <summary>
        /// Loads the control with the current data.
        /// </summary>
        public override void Load()
        {
            RefreshClassList();
        }

        /// <summary>
        /// Occurs when the value of the control changes.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected override void OnValueChanged(PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // Reload so the list shows the classes of the new value rather than the previous one.
            Load();
        }

        /// <summary>
        /// Occurs when the read-only state of the control changes.
        /// </summary>
        protected override void OnReadOnlyChanged()
        {
            // UpdateUI sets these again from the current selection on the next refresh or
            // selection change.
            this.uxUp.Enabled = !ReadOnly;
            this.uxDown.Enabled = !ReadOnly;
        }
        public override void EditProperty()
        {
            this.uxUp.Focus();
        }
        public override void EditValue()
        {
            SelectNextProperty();
        }

        /// <summary>
        /// Occurs when the context changes.
        /// </summary>
        protected override void OnContextChanged()
        {
            base.OnContextChanged();

            RefreshClassList();
        }

        /// <summary>
        /// Gets the class manager associated with the control.
        /// </summary>
        /// <value>
        /// The class manager associated with the control.
        /// </value>
        protected virtual ClassManager ClassManager
        {
            get
            {
                // Null when Value is not a ClassManager; callers below check for that.
                return Value as ClassManager;
            }
        }

        /// <summary>
        /// Refreshes the list of document classes.
        /// </summary>
        private void RefreshClassList()
        {
            // The selection is read before Clear because Clear drops it.
            Display<DocumentClass> selectedClass = uxClassList.SelectedItem as Display<DocumentClass>;
            Display<DocumentClass> newSelectedClass = null;

            //Clean display 
            uxClassList.Items.Clear();

            //Rebuild the display
            ClassManager classManager = Value as ClassManager;
            if (classManager != null)
            {
                foreach (DocumentClass item in classManager)
                {
                    Display<DocumentClass> classInlist = new Display<DocumentClass>(item, item.Name);

                    if (selectedClass != null)
                    {
                        // Reselect by name because the rebuilt Display wrappers are new objects.
                        // If two classes share a name, the last one wins.
                        if (selectedClass.DisplayValue == item.Name)
                        {
                            newSelectedClass = classInlist;
                        }
                    }

                    uxClassList.Items.Add(classInlist);
                }


            }

            // With fewer than two classes there is nothing to reorder, so the arrows are hidden.
            uxUp.Visible = uxClassList.Items.Count > 1;
            uxDown.Visible = uxClassList.Items.Count > 1;

            if (newSelectedClass != null)
            {
                uxClassList.SelectedItem = newSelectedClass;
            }

            // Called even when nothing was reselected, so the arrows are disabled after a rebuild
            // that lost the selection.
            UpdateUI();
        }
        /// <summary>
        /// Moves the selected class up in the list.
        /// </summary>
        /// <param name="sender">The object that triggered the event.</param>
        /// <param name="e">The event data.</param>
        private void uxUp_Click(object sender, EventArgs e)
        {
            Display<DocumentClass> selectedClassDisplay = uxClassList.SelectedItem as Display<DocumentClass>;
            if (selectedClassDisplay != null)
            {
                int index = ClassManager.IndexOf(selectedClassDisplay.Value);
                // The top class cannot move further up, so only the list is refreshed.
                if (index != 0)
                {
                    // The move is applied through the item processor right away, not at Save.
                    BPManager.Instance.ItemProcessor.MoveItem(selectedClassDisplay.Value, ClassManager, index - 1);
                }
            }

            // The rebuild reselects the moved class by name, so repeated clicks keep moving the
            // same class.
            RefreshClassList();
        }


        /// <summary>
        /// Moves the selected class down in the list.
        /// </summary>
        /// <param name="sender">The object that triggered the event.</param>
        /// <param name="e">The event data.</param>
        private void uxDown_Click(object sender, EventArgs e)
        {
            Display<DocumentClass> selectedClassDisplay = uxClassList.SelectedItem as Display<DocumentClass>;
            if (selectedClassDisplay != null)
            {
                int index = ClassManager.IndexOf(selectedClassDisplay.Value);
                // The last class cannot move further down.
                if (index != ClassManager.Count - 1)
                {
                    BPManager.Instance.ItemProcessor.MoveItem(selectedClassDisplay.Value, ClassManager, index + 1);
                }
            }

            RefreshClassList();
        }

        /// <summary>
        /// Updates the UI based on the selection state.
        /// </summary>
        private void UpdateUI()
        {
            ClassManager classManager = ClassManager;

            Display<DocumentClass> selectedClassDisplay = uxClassList.SelectedItem as Display<DocumentClass>;

            int index = -1;
            if (selectedClassDisplay != null && classManager != null)
            {
                index = classManager.IndexOf(selectedClassDisplay.Value);
            }

            // Index stays -1 when nothing is selected or there is no ClassManager, and both arrows
            // are disabled.
            this.uxUp.Enabled = (index != -1) && (index > 0) && !ReadOnly;
            // The index test comes first, so Count is never read while classManager is null.
            this.uxDown.Enabled = (index != -1) && (index < classManager.Count - 1) && !ReadOnly;

            // The control resizes to fit the list, so its height follows the number of classes.
            this.Height = this.uxClassList.PreferredHeight;
        }

        /// <summary>
        /// Handles the selected index change event of the class list box.
        /// </summary>
        /// <param name="sender">The object that triggered the event.</param>
        /// <param name="e">The event data.</param>
        private void uxClassList_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        /// <summary>
        /// Sets the focus for the selection.
        /// </summary>
        /// <param name="fromBack">A boolean value indicating whether the focus is coming from behind.</param>
        public void SetSelectionFocus(bool fromBack)
        {
            // Select the first class when none is selected, so keyboard focus lands on an item.
            if (uxClassList.SelectedIndex == -1 && uxClassList.Items.Count > 0)
            {
                uxClassList.SelectedIndex = 0;
            }
            uxClassList.Focus();
        }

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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClassManagerEditControl));
            this.uxClassList = new System.Windows.Forms.ListBox();
            this.uxUp = new System.Windows.Forms.Button();
            this.uxDown = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // uxClassList
            // 
            resources.ApplyResources(this.uxClassList, "uxClassList");
            this.uxClassList.FormattingEnabled = true;
            this.uxClassList.MaximumSize = new System.Drawing.Size(99999, 650);
            this.uxClassList.MinimumSize = new System.Drawing.Size(1, 95);
            this.uxClassList.Name = "uxClassList";
            this.uxClassList.SelectedIndexChanged += new System.EventHandler(this.uxClassList_SelectedIndexChanged);
            // 
            // uxUp
            // 
            resources.ApplyResources(this.uxUp, "uxUp");
            this.uxUp.FlatAppearance.BorderSize = 0;
            this.uxUp.Name = "uxUp";
            this.toolTip1.SetToolTip(this.uxUp, resources.GetString("uxUp.ToolTip"));
            this.uxUp.UseVisualStyleBackColor = true;
            this.uxUp.Click += new System.EventHandler(this.uxUp_Click);
            // 
            // uxDown
            // 
            resources.ApplyResources(this.uxDown, "uxDown");
            this.uxDown.FlatAppearance.BorderSize = 0;
            this.uxDown.Name = "uxDown";
            this.toolTip1.SetToolTip(this.uxDown, resources.GetString("uxDown.ToolTip"));
            this.uxDown.UseVisualStyleBackColor = true;
            this.uxDown.Click += new System.EventHandler(this.uxDown_Click);
            // 
            // ClassManagerEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxDown);
            this.Controls.Add(this.uxUp);
            this.Controls.Add(this.uxClassList);
            this.Name = "ClassManagerEditControl";
            this.ResumeLayout(false);

        }

        #endregion


    }
}
