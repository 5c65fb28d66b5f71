namespace Obnevio.BatchProcessor.UI
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Obnevio.BatchProcessor;
    using Obnevio.BatchProcessor.ComponentModel;
    using Obnevio.BatchProcessor.ComponentModel.Design;
    using Obnevio.ComponentModel;
    using Obnevio.Project;
    using Obnevio.UI;
    using Obnevio.UI.EditPanel;
    using EventArgs = System.EventArgs;
    using PropertyValueChangedEventArgs = Obnevio.ComponentModel.PropertyValueChangedEventArgs;
    using Message = System.Windows.Forms.Message;

    /// <summary>
    /// A control to edit TemplateProperties values.
    /// </summary>
    public class TemplateComboBox : EditPanelControlBase, ISupportEditMenu
    {
        /// <summary>
        /// False until the template list has been fetched; reset when the project data cache is
        /// cleared, so the next key press or drop-down fetches the list again.
        /// </summary>
        bool delayLoaded;

        System.ComponentModel.IContainer components;
        Obnevio.Metadata.UI.EditMenuComboBox uxTemplateCombo;
        System.Windows.Forms.Timer timerUpdate;

        /// <summary>
        /// Restarts the timer that commits the selected template.
        /// </summary>
        private void UpdateTemplate()
        {
            // Stop then Start restarts the countdown, so rapid selections commit once. With the
            // 650 ms interval, selections at 0 ms and 400 ms commit once at 1050 ms.
            this.timerUpdate.Stop();
            this.timerUpdate.Start();
        }
        string inputString = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateComboBox"/> class.
        /// </summary>
        public TemplateComboBox()
        {
            this.InitializeComponent();
            // Subscribes to a static event, so the project class holds a reference to this
            // control.
            Obnevio.Project.BaseProject.ProjectDataCacheReset += this.BaseProject_ProjectDataCacheReset;
        }

        /// <summary>
        /// Initializes a new instance that starts read-only or not.
        /// </summary>
        public TemplateComboBox(bool readOnly)
            : this()
        {
            this.ReadOnly = readOnly;
        }

        /// <summary>
        /// Reset Delay loaded so we know to reload the templates.
        /// </summary>
        /// <param name="sender"><see cref="System.Object"/>.</param>
        /// <param name="e"><see cref="EventArgs"/>.</param>
        private void BaseProject_ProjectDataCacheReset(object sender, EventArgs e)
        {
            this.delayLoaded = false;
        }

        /// <summary>
        /// Called when we can delay load.
        /// </summary>
        /// <param name="sender"><see cref="System.Object"/>.</param>
        /// <param name="e"><see cref="EventArgs"/>.</param>
        private void HandleDelayLoad(object sender, EventArgs e)
        {
            this.DelayLoadTemplates();
        }

        /// <summary>
        /// Handles keyboard input.
        /// </summary>
        /// <param name="msg"><see cref="Message"/>.</param>
        /// <param name="keyData"><see cref="Keys"/>.</param>
        /// <returns>Whether the cmd was processed.</returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // We want to load the templates if the user is doing a keyboard edit. The user won't get an event like HandleDelayLoad or DropDown.


            if ((keyData != Keys.Tab) ||
                (keyData != Keys.Enter) ||
                ((keyData & Keys.Control) != Keys.Control) ||
                ((keyData & Keys.Alt) != Keys.Alt))
            {
                this.DelayLoadTemplates();
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// What happens when the user selects a different template.
        /// </summary>
        /// <param name="sender">The change committed <see cref="ComboBox"/>.</param>
        /// <param name="e"><see cref="EventArgs"/>.</param>
        private void HandleChangeCommited(object sender, System.EventArgs e)
        {
            this.UpdateTemplate();
        }

        /// <summary>
        /// Updates the entire property on the <see cref="EditPanel"/>.
        /// </summary>
        private void UpdateTitle()
        {
            TemplateProperties template = this.Value as TemplateProperties;

            // The title names the template only when the control is read-only and the combo box is
            // hidden; this runs only on load.
            if (template != null && this.ReadOnly)
            {
                EditPanel p = this.Parent as EditPanel;
                if (p != null)
                {
                    p.Title = string.Format(Resources.ReadOnlyTemplateTitle, template.DisplayName);
                }
            }
        }

        /// <summary>
        /// Called when the panel is loaded.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            this.UpdateTitle();

            base.OnLoad(e);
        }

        /// <summary>
        /// Handles the <see cref="PanelProperty.ReadOnlyChanged" /> event.
        /// </summary>
        protected override void OnReadOnlyChanged()
        {
            this.uxTemplateCombo.Visible = !this.ReadOnly;
        }

        /// <summary>
        /// Saves changes to the associated property on the associated control.
        /// </summary>
        public override void Save()
        {
            // Picking the blank first entry stores that placeholder TemplateProperties instance,
            // not null.
            this.Value = this.uxTemplateCombo.SelectedItem;
        }

        /// <summary>
        /// Loads the associated property into the associated control.
        /// </summary>
        public override void Load()
        {
            bool found = false;

            if (this.Value == null)
            {
                this.uxTemplateCombo.SelectedItem = null;
            }
            else
            {
                TemplateProperties selectedTemplate = this.Value as TemplateProperties;

                // The display name is trusted only when both sides have one; otherwise templates
                // match by Name, so two templates without display names do not match just for
                // that.
                foreach (TemplateProperties t in this.uxTemplateCombo.Items)
                {
                    // If the display names are null or empty, then rely on matching the templates by their names
                    // to prevent a match with two null or empty templates when this is not true.
                    if ((!String.IsNullOrEmpty(t.DisplayName) &&
                        !String.IsNullOrEmpty(selectedTemplate.DisplayName) &&
                        t.DisplayName == selectedTemplate.DisplayName) ||
                        t.Name == selectedTemplate.Name)
                    {
                        found = true;
                        selectedTemplate = t;
                        break;
                    }
                }

                if (!found && this.Value != null)
                {
                    // A value missing from the list is appended so it can still be shown as
                    // selected.
                    this.uxTemplateCombo.Items.Add(this.Value);
                }

                this.uxTemplateCombo.SelectedItem = selectedTemplate;
            }

        }

        /// <summary>
        /// Edit the associated property on the associated control.
        /// </summary>
        public override void EditProperty()
        {
            this.uxTemplateCombo.Focus();
            // Opening the drop-down raises DropDown, which loads the template list on demand.
            this.uxTemplateCombo.DroppedDown = true;
        }

        /// <summary>
        /// Edits the value associated with the property on the associated control.
        /// </summary>
        public override void EditValue()
        {
            if (this.uxTemplateCombo.ContainsFocus)
            {
                // A second call while the combo box has focus moves on to the next property.
                this.SelectNextProperty();
            }
            else
            {
                this.uxTemplateCombo.Focus();
            }
        }

        /// <summary>
        /// Raises the <see cref="E:Obnevio.Configuration.PanelProperty.ValueChanged" /> event.
        /// </summary>
        /// <param name="e">An <see cref="Obnevio.ComponentModel.PropertyValueChangedEventArgs" />
        /// that contains the event data.</param>
        protected override void OnValueChanged(PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            this.Load();
        }

        /// <summary>
        /// Gets the type of values expected by this control.
        /// </summary>
        /// <value>The type of values expected by this control.</value>
        public override Type ExpectedValueType
        {
            get
            {
                return typeof(TemplateProperties);
            }
        }

        /// <summary>
        /// Processes a key message and generates the appropriate control events.
        /// </summary>
        /// <param name="keyData">One of the <see cref="System.Windows.Forms.Keys" /> values that represents the key to process.</param>
        /// <returns><c>true</c> if the character was processed by the control; otherwise, <c>false</c>.</returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Escape clears the type-ahead buffer and still goes to the base handler.
            if (keyData == Keys.Escape)
            {
                this.inputString = string.Empty;
            }
            else if (keyData == Keys.Enter)
            {
                ((IPropertySelector)this.Context.Container).SelectNextProperty();
                // Enter is consumed here, so the combo box never sees it.
                return true;
            }
            else if (((int)keyData) < 0xFFFF)
            {
                this.DelayLoadTemplates();

                if (!Char.IsControl((Char)keyData))
                {
                    // Type-ahead: FindString matches the buffer as a case-insensitive prefix of an
                    // item's text.
                    this.inputString += ((Char)keyData).ToString();

                    int initialIndex = this.uxTemplateCombo.SelectedIndex;
                    int index = this.uxTemplateCombo.FindString(this.inputString);
                    if (index == -1)
                    {
                        // this means the template being searched for doesn't exist, so instead search for the key being pressed (Template Test != Templ)
                        this.inputString = keyData.ToString();

                        // start at the next index position, that way we can cycle through each template beginning with the same character
                        index = this.uxTemplateCombo.FindString(this.inputString, initialIndex);
                    }

                    if (index != -1)
                    {
                        if (this.uxTemplateCombo.SelectedIndex != index)
                        {
                            // Only an actual change of selection starts the delayed commit.
                            this.uxTemplateCombo.SelectedIndex = index;
                            this.UpdateTemplate();
                        }
                    }
                    else
                    {
                        // if we have items in the inputString, delete the last one entered, so we can select templates 
                        // that already exist in the drop down
                        if (inputString.Length > 0)
                        {
                            // Trims the failed last key, e.g. buffer "Tex" finds nothing, falls
                            // back to "X", still nothing, and ends up "".
                            inputString = inputString.Remove(inputString.Length - 1);
                        }
                    }

                    // Printable keys are always consumed, even when nothing matches.
                    return true;
                }
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Clears the typed input when the control is entered.
        /// </summary>
        /// <param name="e"><see cref="EventArgs"/>.</param>
        protected override void OnEnter(EventArgs e)
        {
            // When we are forced to select a different value, clear the input stream.
            this.inputString = string.Empty;

            base.OnEnter(e);
        }

        /// <summary>
        /// Delay loads all the templates from the project.
        /// </summary>
        private void DelayLoadTemplates()
        {
            if (this.delayLoaded == false)
            {
                var service = (IItemDelayLoadService)base.Provider.GetService(typeof(IItemDelayLoadService));
                if (service == null)
                {
                    // An early return leaves delayLoaded false, so a later key press or drop-down
                    // retries.
                    return;
                }

                var templates = service.GetDelayLoadedData(base.Context.PropertyDescriptor.Name) as System.Collections.IEnumerable;
                if (templates == null)
                {
                    return;
                }

                // create a temporary template object to store the value since MeasuredComboBox seems to reset this.SelectedItem when we empty or fill it.
                var tempTemplate = this.uxTemplateCombo.SelectedItem as TemplateProperties;
                if ((tempTemplate == null) && (this.uxTemplateCombo.Items.Count > 0))
                {
                    tempTemplate = this.uxTemplateCombo.Items[0] as TemplateProperties;
                }

                // The first entry is always a fresh blank TemplateProperties; it stays selected
                // when no loaded template has the previous display name.
                var nullTemplate = new TemplateProperties();
                var oldTemplate = nullTemplate;

                this.uxTemplateCombo.Items.Clear();

                this.uxTemplateCombo.Items.Add(nullTemplate);

                foreach (TemplateProperties t in templates)
                {
                    // Matches by DisplayName only. With several matches the last one wins.
                    if (tempTemplate != null && t.DisplayName == tempTemplate.DisplayName)
                    {
                        oldTemplate = t;
                    }

                    this.uxTemplateCombo.Items.Add(t);
                }

                // restore the previously selected template
                this.uxTemplateCombo.SelectedItem = oldTemplate;

                this.delayLoaded = true;
            }
        }

        private void timerUpdate_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer fire once per restart.
            this.timerUpdate.Stop();

            // Save only runs when the selection differs from the stored value, so an unchanged
            // pick does not raise ValueChanged.
            if (!TemplateProperties.TemplatesAreEquivalent(Value, this.uxTemplateCombo.SelectedItem))
            {
                this.Save();
            }
        }

        #region ISupportEditMenu Members

        /// <summary>
        /// Determines whether an undo operation can be performed.
        /// </summary>
        /// <returns><c>true</c> if an undo can be performed. </returns>
        bool ISupportEditMenu.CanUndo()
        {
            // Every Can* method returns false, so the edit menu never calls the operations below,
            // which all throw.
            return false;
        }

        /// <summary>
        /// Determines whether a redo operation can be performed.
        /// </summary>
        /// <returns><c>true</c> if a redo can be performed. </returns>
        bool ISupportEditMenu.CanRedo()
        {
            return false;
        }

        /// <summary>
        /// Determines whether a cut operation can be performed.
        /// </summary>
        /// <returns><c>true</c> if a cut can be performed. </returns>
        bool ISupportEditMenu.CanCut()
        {
            return false;
        }

        /// <summary>
        /// Determines whether a copy operation can be performed.
        /// </summary>
        /// <returns><c>true</c> if a copy can be performed. </returns>
        bool ISupportEditMenu.CanCopy()
        {
            return false;
        }

        /// <summary>
        /// Determines whether a paste operation can be performed.
        /// </summary>
        /// <returns><c>true</c> if a paste can be performed. </returns>
        bool ISupportEditMenu.CanPaste()
        {
            return false;
        }

        /// <summary>
        /// Determines whether a delete operation can be performed.
        /// </summary>
        /// <returns><c>true</c> if a delete can be performed. </returns>
        bool ISupportEditMenu.CanDelete()
        {
            return false;
        }

        /// <summary>
        /// Determines whether a select all operation can be performed.
        /// </summary>
        /// <returns><c>true</c> if a select all can be performed. </returns>
        bool ISupportEditMenu.CanSelectAll()
        {
            return false;
        }

        /// <summary>
        /// Performs an undo operation.
        /// </summary>
        void ISupportEditMenu.Undo()
        {
            throw ER.NewNotSupportedException();
        }

        /// <summary>
        /// Performs a redo operation.
        /// </summary>
        void ISupportEditMenu.Redo()
        {
            throw ER.NewNotSupportedException();
        }

        /// <summary>
        /// Performs a cut operation.
        /// </summary>
        void ISupportEditMenu.Cut()
        {
            throw ER.NewNotSupportedException();
        }

        /// <summary>
        /// Performs a copy operation.
        /// </summary>
        void ISupportEditMenu.Copy()
        {
            throw ER.NewNotSupportedException();
        }

        /// <summary>
        /// Performs a paste operation.
        /// </summary>
        void ISupportEditMenu.Paste()
        {
            throw ER.NewNotSupportedException();
        }

        /// <summary>
        /// Performs a delete operation.
        /// </summary>
        void ISupportEditMenu.Delete()
        {
            throw ER.NewNotSupportedException();
        }

        /// <summary>
        /// Performs a select all operation.
        /// </summary>
        void ISupportEditMenu.SelectAll()
        {
            throw ER.NewNotSupportedException();
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">If true, disposes only of managed resources, if false also of native resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Obnevio.Project.BaseProject.ProjectDataCacheReset -= this.BaseProject_ProjectDataCacheReset;

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TemplateComboBox));
            this.uxTemplateCombo = new Obnevio.Metadata.UI.EditMenuComboBox();
            this.timerUpdate = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // uxTemplateCombo
            // 
            resources.ApplyResources(this.uxTemplateCombo, "uxTemplateCombo");
            this.uxTemplateCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxTemplateCombo.FormattingEnabled = true;
            this.uxTemplateCombo.Name = "uxTemplateCombo";
            this.uxTemplateCombo.DropDown += new System.EventHandler(this.HandleDelayLoad);
            this.uxTemplateCombo.SelectionChangeCommitted += new System.EventHandler(this.HandleChangeCommited);
            // 
            // timerUpdate
            // 
            this.timerUpdate.Interval = 650;
            this.timerUpdate.Tick += new System.EventHandler(this.timerUpdate_Tick);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxTemplateCombo);
            this.Name = "TemplateComboBox";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
