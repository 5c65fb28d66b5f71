using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;

using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Collections;
using Obnevio.Project;
using Obnevio.QuickFields.ComponentModel.Design;

namespace Obnevio.QuickFields.ComponentModel
{
    /// <summary>
    /// Defines the commands that can be used for the selection of master forms.
    /// </summary>
    public class MasterFormCommands : IEnumerable<Command>
    {
        #region Fields

        /// <summary>
        /// Set once from the RightToLeft passed to the constructor; only RightToLeft.Yes counts as
        /// right-to-left, so Inherit and No both leave this false.
        /// </summary>
        private bool rtl;

        private List<Command> commands = new List<Command>();

        /// <summary>
        /// Key of the session item whose master forms currently fill the choice list. A different
        /// key means the list belongs to another item and is rebuilt.
        /// </summary>
        private string selectedKey = string.Empty;

        /// <summary>
        /// True while the choice list is being rebuilt or reselected in MasterFormCommand_Updated,
        /// so the selection changes made there can be told apart from user picks.
        /// </summary>
        private bool updating = false;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new instance of the <see cref="MasterFormCommands"/> class.
        /// </summary>
        public MasterFormCommands(RightToLeft rightToLeft)
            : base()
        {
            this.rtl = (rightToLeft == RightToLeft.Yes);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether this instance of the command manager is updating
        /// the commands in preparation for execution.
        /// </summary>
        /// <value><see langword="true"/> if the command manager is updating the commands; otherwise, <see langword="false"/>.</value>
        protected internal bool IsUpdating
        {
            get { return this.updating; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Executes a set of statements to create the set of master form commands.
        /// </summary>
        public virtual void Create()
        {
            this.CreateAddMasterFormCommand();
            this.CreateRemoveMasterFormCommand();
            this.CreateImportMasterFormCommand();
            this.CreateScanMasterFormCommand();
            this.CreateCopyFromSampleMasterFormCommand();
            this.CreateViewMasterFormCommand();
            this.CreateOtherMasterFormCommands();
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.IEnumerator`1"></see> that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<Command> GetEnumerator()
        {
            return this.commands.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.IEnumerator`1"></see> that can be used to iterate through the collection.
        /// </returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.commands.GetEnumerator();
        }

        /// <summary>
        /// Adds the specified command to the command list and command manager.
        /// </summary>
        /// <param name="command">The command to add.</param>
        protected void AddCommand(Command command)
        {
            // A derived class can veto a command here. A vetoed command is kept out of both this
            // list and the global command manager, so it is never enumerated and never registered.
            if (this.OnBeforeAddCommand(command))
            {
                this.commands.Add(command);
                BaseProject.CommandManager.Add(command);
            }
        }

        /// <summary>
        /// Raised before a command is added to the command list.
        /// </summary>
        /// <param name="command">The command to add.</param>
        /// <returns><see langword="true" /> to add the command to the command list;
        /// otherwise <see langword="false" />.</returns>
        protected virtual bool OnBeforeAddCommand(Command command)
        {
            return true;
        }

        /// <summary>
        /// Creates any additional commands necessary to control the selection of
        /// master forms.
        /// </summary>
        protected virtual void CreateOtherMasterFormCommands()
        {
            // No other commands added by default.
        }

        /// <summary>
        /// Creates a command for specifying the master form to view.
        /// </summary>
        protected virtual void CreateViewMasterFormCommand()
        {
            // Choice command whose first entry is always the sample image (empty key); every later
            // entry is one master form keyed by its Id.
            CommandChoice command = new CommandChoice();
            command.AllowCustomEdit = false;
            command.Description = Obnevio.QuickFields.Resources.Command_ViewMasterImage_Description;
            command.DisplayName = Obnevio.QuickFields.Resources.Command_ViewMasterForm_Name;
            command.ID = "Process.MasterForm";
            command.AddMetadata(Resources.MasterFormCommand);
            command.SuggestedRank = 1;
            command.Choices.Add(new Display<string>(string.Empty, Resources.SampleImage));
            // The handlers are attached after AddCommand, so they are attached even when
            // OnBeforeAddCommand rejects the command.
            this.AddCommand(command);

            command.SelectionChanged += new EventHandler(this.MasterFormCommand_SelectionChanged);
            command.Update += new CommandUpdateHandler(this.MasterFormCommand_Updated);
        }

        /// <summary>
        /// Creates a command for copying a new master form from the current sample image.
        /// </summary>
        protected virtual void CreateCopyFromSampleMasterFormCommand()
        {
            Command command = new Command();
            command.DisplayName = Obnevio.QuickFields.Resources.Command_MasterFormCopy_Name;
            command.Description = Obnevio.QuickFields.Resources.Command_MasterFormCopy_Description;
            command.ID = "Process.CopyMasterForm";
            command.IconFile = Resources.CopyMasterFormFromSampleImage;
            command.AddMetadata(Resources.MasterFormCommand);
            this.AddCommand(command);
            command.Update += new CommandUpdateHandler(this.MasterFormCommand_Updated);
            command.Clicked += new CommandClickHandler(this.MasterFormCommand_Clicked);
        }

        /// <summary>
        /// Creates a command for scanning a new master form.
        /// </summary>
        protected virtual void CreateScanMasterFormCommand()
        {
            Command command = new Command();
            command.DisplayName = Obnevio.QuickFields.Resources.Command_MasterFormScan_Name;
            command.Description = Obnevio.QuickFields.Resources.Command_MasterFormScan_Desc;
            command.ID = "Process.ScanMasterForm";
            command.IconFile = Resources.ScanMasterFormImage;
            command.AddMetadata(Resources.MasterFormCommand);
            this.AddCommand(command);
            command.Update += new CommandUpdateHandler(this.MasterFormCommand_Updated);
            command.Clicked += new CommandClickHandler(this.MasterFormCommand_Clicked);
        }

        /// <summary>
        /// Creates a command for importing a new master form.
        /// </summary>
        protected virtual void CreateImportMasterFormCommand()
        {
            Command command = new Command();
            command.DisplayName = Obnevio.QuickFields.Resources.Command_MasterFormImport_Name;
            command.Description = Obnevio.QuickFields.Resources.Command_MasterFormImport_Desc;
            command.ID = "Process.ImportMasterForm";
            command.IconFile = Resources.ImportMasterFormImage;
            command.AddMetadata(Resources.MasterFormCommand);
            this.AddCommand(command);
            command.Update += new CommandUpdateHandler(this.MasterFormCommand_Updated);
            command.Clicked += new CommandClickHandler(this.MasterFormCommand_Clicked);
        }

        /// <summary>
        /// Creates a command for removing the currently selected master form.
        /// </summary>
        protected virtual void CreateRemoveMasterFormCommand()
        {
            Command command = new Command();
            command.DisplayName = Obnevio.QuickFields.Resources.Command_MasterForm_Remove_Name;
            command.Description = Obnevio.QuickFields.Resources.Command_MasterForm_Remove_Description;
            command.ID = "Process.RemoveMasterForm";
            command.IconFile = Resources.DeleteMasterForm;
            command.AddMetadata(Resources.MasterFormCommand);
            this.AddCommand(command);
            command.Update += new CommandUpdateHandler(this.MasterFormCommand_Updated);
            command.Clicked += new CommandClickHandler(this.MasterFormCommand_Clicked);
        }

        /// <summary>
        /// Creates a command for adding a new master form.
        /// </summary>
        protected virtual void CreateAddMasterFormCommand()
        {
            Command command = new Command();
            command.DisplayName = Obnevio.QuickFields.Resources.Command_MasterForm_Add_Name;
            command.Description = Obnevio.QuickFields.Resources.Command_MasterForm_Add_Desc;
            command.ID = "Process.AddMasterForm";
            command.IconFile = Resources.AddMasterForm;
            command.AddMetadata(Resources.MasterFormCommand);
            this.AddCommand(command);
            command.Update += new CommandUpdateHandler(this.MasterFormCommand_Updated);
            command.Clicked += new CommandClickHandler(this.MasterFormCommand_Clicked);
        }

        /// <summary>
        /// Raised when a master form command is clicked.
        /// </summary>
        /// <param name="sender">The command that raised the event.</param>
        /// <param name="args">A <see cref="CommandClickedArgs"/> describing the arguments of the event.</param>
        protected void MasterFormCommand_Clicked(object sender, CommandClickedArgs args)
        {
            // A derived class that returns true takes over the click completely and the default
            // handling below is skipped.
            if (this.OnMasterFormCommandClicked(sender, args))
            {
                return;
            }

            // The designer is used without a null check, so these commands must only be clickable
            // when the current designer holds master forms; the Update handler enforces this by
            // disabling them otherwise.
            IMasterFormContainerDesigner designer = BPManager.Instance.CurrentItemDesigner as IMasterFormContainerDesigner;
            MasterForm form;
            switch (args.Command.ID)
            {
                case "Process.AddMasterForm":
                    // A default form of the designer's type is added to the current item and shown.
                    form = designer.CreateDefaultForm(true);
                    ((IMasterFormContainer)BPManager.Instance.CurrentItem).MasterForms.Add(form);
                    designer.SelectedMasterForm = form;
                    designer.ShowMasterForm(form);
                    BPManager.Instance.ItemProcessor.UpdateItem(form.Parent);
                    break;

                case "Process.RemoveMasterForm":
                    // The selected form is removed; as in the master form list, the form after it,
                    // or else the one before it, is selected next. With none selected, nothing is
                    // removed.
                    MasterFormContainer forms = ((IMasterFormContainer)BPManager.Instance.CurrentItem).MasterForms;
                    int index = forms.SelectedIndex;
                    if (index != -1)
                    {
                        forms.RemoveAt(index);
                        forms.SelectedIndex = index < forms.Count ? index : index - 1;
                        designer.ShowMasterForm(designer.SelectedMasterForm);
                        BPManager.Instance.ItemProcessor.UpdateItem(BPManager.Instance.CurrentItem);
                    }
                    break;

                case "Process.ImportMasterForm":
                    form = designer.SelectedMasterForm;
                    if (MasterFormManager.ImportMasterForm(form, designer))
                    {
                        designer.ShowMasterForm(form);
                    }
                    break;

                case "Process.ScanMasterForm":
                    form = designer.SelectedMasterForm;
                    if (MasterFormManager.ScanMasterForm(form, designer))
                    {
                        designer.ShowMasterForm(form);
                    }
                    break;

                case "Process.CopyMasterForm":
                    form = designer.SelectedMasterForm;
                    // UserData may carry the sample to copy from. When it is not a SampleImage,
                    // the manager picks the sample itself or asks the user to choose one.
                    SampleImage sample = args.UserData as SampleImage;
                    if (MasterFormManager.CreateMasterFormFromSampleImage(form, designer, sample))
                    {
                        designer.ShowMasterForm(form);
                    }
                    break;
            }
        }

        /// <summary>
        /// Raised when a master form command is clicked.
        /// </summary>
        /// <param name="sender">The command that raised the event.</param>
        /// <param name="args">A <see cref="CommandClickedArgs"/> describing the arguments of the event.</param>
        /// <returns>
        /// <see langword="true"/> if the event was handled; otherwise, <see langword="false"/>.
        /// </returns>
        protected virtual bool OnMasterFormCommandClicked(object sender, CommandClickedArgs args)
        {
            return false;
        }

        /// <summary>
        /// Raised when the master for dcommands needs to be updated.
        /// </summary>
        protected void MasterFormCommand_Updated(object source, CommandUpdateArgs e)
        {
            BPItemDesigner designer = BPManager.Instance.CurrentItemDesigner;
            IMasterFormContainerDesigner mfDesigner = designer as IMasterFormContainerDesigner;

            ISessionItem item = BPManager.Instance.CurrentItem;
            IMasterFormContainer container = item as IMasterFormContainer;

            // The designer and container are looked up before the override hook so a derived class
            // receives the same designer values the default logic would use.
            if (this.OnMasterFormCommandUpdated(source, e, designer, mfDesigner))
            {
                return;
            }

            switch (e.ID)
            {
                // enable the master form choices menu if the current item holds master forms.
                case "Process.MasterForm":
                    CommandChoice choice = e.Command as CommandChoice;
                    // Enabled only when the current item holds master forms. When disabled, the
                    // choice list is left as it is and not cleared.
                    e.Enabled = container != null;
                    if (!e.Enabled)
                    {
                        return;
                    }

                    // Set before any change to the list so that handlers fired by the edits below
                    // can see an update is in progress.
                    this.updating = true;
                    string key = item.Key;
                    // When the selected item changes, the old item's entries are dropped. The
                    // count check below then always rebuilds the list for the new item.
                    if (this.selectedKey != key)
                    {
                        choice.Choices.Clear();
                        this.selectedKey = key;
                    }

                    MasterForm selectedForm = mfDesigner.SelectedMasterForm;
                    object selectedChoice = choice.SelectedObject;
                    // The list holds the sample entry plus one entry per master form. For example,
                    // 3 forms need 4 choices; any other count means forms were added or removed,
                    // so the list is rebuilt.
                    if (choice.Choices.Count != container.MasterForms.Count + 1)
                    {
                        choice.Choices.Clear();
                        // Cleared before rebuilding so the old selection does not refer to an
                        // entry that no longer exists.
                        choice.SelectedObject = null;
                        object sampleChoice = new Display<string>(string.Empty, mfDesigner.SampleImageText);
                        if (selectedForm == null)
                        {
                            selectedChoice = sampleChoice;
                        }

                        choice.Choices.Add(sampleChoice);
                        foreach (MasterForm form in container.MasterForms)
                        {
                            object formChoice = new Display<string>(form.Id, form.UserId);
                            choice.Choices.Add(formChoice);
                            if (selectedForm != null && form.Id == selectedForm.Id)
                            {
                                selectedChoice = formChoice;
                            }
                        }

                        // If the previously selected form is gone, the selection falls back to the
                        // sample entry.
                        if (selectedChoice == null)
                        {
                            selectedChoice = sampleChoice;
                        }

                        // Cleared before the selection is assigned, so the SelectionChanged raised
                        // by these assignments is handled as a normal pick. The text is set to
                        // empty first so that assigning the same text still counts as a change.
                        this.updating = false;
                        choice.SelectedText = string.Empty;
                        choice.SelectedText = selectedChoice.ToString();
                        choice.SelectedObject = selectedChoice;
                        return;
                    }

                    // From here on the list already has the right size and only the selection may
                    // need syncing to the designer's form.
                    Display<string> selectedDisplay = selectedChoice as Display<string>;
                    // When no master form is selected, the sample entry at index 0 becomes the
                    // selection.
                    if (selectedForm == null)
                    {
                        this.updating = false;
                        choice.SelectedText = choice.Choices[0].ToString();
                        choice.SelectedObject = choice.Choices[0];
                        return;
                    }

                    // The list already shows the designer's form, so nothing is reassigned. This
                    // path leaves updating set to true.
                    if (selectedDisplay != null && selectedForm.Id == selectedDisplay.Value)
                    {
                        return;
                    }

                    // Assumes every entry is a Display<string>, which holds for lists built above.
                    // If no entry matches, updating stays true.
                    foreach (Display<string> display in choice.Choices)
                    {
                        if (display.Value == selectedForm.Id)
                        {
                            this.updating = false;
                            choice.SelectedText = display.ToString();
                            choice.SelectedObject = display;
                            return;
                        }
                    }
                    break;

                case "Process.ScanMasterForm":
                case "Process.CopyMasterForm":
                case "Process.ImportMasterForm":
                    e.Enabled = mfDesigner != null && mfDesigner.SelectedMasterForm != null;
                    break;

                case "Process.AddMasterForm":
                    if (mfDesigner != null)
                    {
                        IMasterFormContainer container2 = BPManager.Instance.CurrentItem as IMasterFormContainer;
                        // Adding needs room under MaxMasterForms, and is never allowed when the
                        // designer limits the item to a single form. For example, with a maximum
                        // of 3 and 2 existing forms, Add is enabled.
                        e.Enabled = container2 != null && container2.MasterForms.Count < mfDesigner.MaxMasterForms && mfDesigner.MaxMasterForms > 1;
                    }
                    else
                    {
                        e.Enabled = false;
                    }
                    break;

                case "Process.RemoveMasterForm":
                    if (mfDesigner != null)
                    {
                        IMasterFormContainer container2 = BPManager.Instance.CurrentItem as IMasterFormContainer;
                        // A required master form must keep at least one: with 1 form, Remove is
                        // enabled only when forms are not required; with 2 or more, it is always
                        // enabled.
                        e.Enabled = ((container2 != null) &&
                                     ((mfDesigner.MasterFormRequired && container2.MasterForms.Count > 1) ||
                                      (!mfDesigner.MasterFormRequired && container2.MasterForms.Count > 0)));
                    }
                    else
                    {
                        e.Enabled = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Raised when a master form command is being updated.
        /// </summary>
        /// <param name="source">The command being updated.</param>
        /// <param name="e">A <see cref="CommandUpdateArgs"/> describing the event arguments.</param>
        /// <param name="designer">The current item designer.</param>
        /// <param name="mfDesigner">The current item designer as a master form designer.</param>
        /// <returns>
        /// <see langword="true" /> if the event was handled; otherwise, <see langword="false" />.
        /// </returns>
        protected virtual bool OnMasterFormCommandUpdated(object source, CommandUpdateArgs e, BPItemDesigner designer, IMasterFormContainerDesigner mfDesigner)
        {
            return false;
        }

        /// <summary>
        /// Raised when a masterform command's selection has changed.
        /// </summary>
        protected void MasterFormCommand_SelectionChanged(object sender, System.EventArgs e)
        {
            if (this.OnMasterFormCommandSelectionChanged(sender, e))
            {
                return;
            }

            // Assumes the sender is a CommandChoice; another sender type throws here. The sample
            // entry's empty key is passed to ShowMasterForm as it is, and its result becomes the
            // selection.
            Display<string> selected = (sender as CommandChoice).SelectedObject as Display<string>;
            IMasterFormContainerDesigner designer = BPManager.Instance.CurrentItemDesigner as IMasterFormContainerDesigner;
            if (selected != null && designer != null)
            {
                MasterForm form = designer.ShowMasterForm(selected.Value);
                designer.SelectedMasterForm = form;
            }
        }

        /// <summary>
        /// Raised when a masterform command's selection has changed.
        /// </summary>
        /// <returns>
        /// <see langword="true" /> if the event was handled; otherwise, <see langword="false" />.
        /// </returns>
        protected virtual bool OnMasterFormCommandSelectionChanged(object sender, System.EventArgs e)
        {
            return false;
        }
        #endregion
    }
}
