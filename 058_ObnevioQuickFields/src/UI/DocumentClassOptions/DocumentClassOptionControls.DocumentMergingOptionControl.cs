/*
 * Edits a document class's merge settings. Initialize copies the class's SendingDocumentOptions,
 * UpdatePageOptions and MetadataUpdateOptions into radio buttons, combo boxes and a two-column
 * exception list. User edits fire handlers that recompute enabled states through
 * UpdateEnabledStates and set IsModified. ApplyChanges writes the control values back and passes
 * the class to the current session's MarkModified. The repository captured by Initialize feeds the
 * delay-loaded field and link pickers, so Initialize must run before either picker drops down.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.Project;
using Obnevio.UI;

namespace Obnevio.QuickFields.UI.DocumentClassOptions
{
    /// <summary>
    /// Provides a user interface for QuickFields document merging options.
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    [DesignerVisible(false)]
    public class DocumentMergingOptionControl : RtlUserControl, IDocumentClassOptionControl
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentMergingOptionControl"/> class.
        /// </summary>
        public DocumentMergingOptionControl()
        {
            // The designer-built controls must exist before any of the lines below touch them.
            InitializeComponent();
            uxPagesPageRangeHelp.ShowImage = false;

            // Clearing first leaves exactly three merge actions, whatever the designer put in the
            // list.
            uxPagesMergeAction.Items.Clear();
            uxPagesMergeAction.Items.Add(new Display<UpdatePageOptions.MergeAction>(UpdatePageOptions.MergeAction.Append, Resources.DocumentMerging_Append));
            uxPagesMergeAction.Items.Add(new Display<UpdatePageOptions.MergeAction>(UpdatePageOptions.MergeAction.Prepend, Resources.DocumentMerging_Prepend));
            uxPagesMergeAction.Items.Add(new Display<UpdatePageOptions.MergeAction>(UpdatePageOptions.MergeAction.Replace, Resources.DocumentMerging_Replace));
            // Index 0 is Append. Initialize keeps it when no entry matches the stored
            // PagesMergeAction.
            uxPagesMergeAction.SelectedIndex = 0;

            //Single Value Fields Options
            uxFieldsMergeSingle.Items.Add(new Display<MetadataUpdateOptions.FieldOverwriteOptions>(MetadataUpdateOptions.FieldOverwriteOptions.Overwrite, Resources.DocumentMerging_Overwrite));
            // Single-valued fields get four choices. Unlike the merge action combo, this list gets
            // no default selection here, so Initialize has to select one before ApplyChanges casts
            // SelectedItem.
            uxFieldsMergeSingle.Items.Add(new Display<MetadataUpdateOptions.FieldOverwriteOptions>(MetadataUpdateOptions.FieldOverwriteOptions.OverwriteIfNotEmpty, Resources.DocumentMerging_OverwriteIfNotEmpty));
            uxFieldsMergeSingle.Items.Add(new Display<MetadataUpdateOptions.FieldOverwriteOptions>(MetadataUpdateOptions.FieldOverwriteOptions.RetainExisting, Resources.DocumentMerging_Existing));
            uxFieldsMergeSingle.Items.Add(new Display<MetadataUpdateOptions.FieldOverwriteOptions>(MetadataUpdateOptions.FieldOverwriteOptions.RetainExistingIfNotEmpty, Resources.DocumentMerging_ExistingIfNotEmpty));

            //Multi Value Fields Options
            uxFieldsMergeMulti.Items.Add(new Display<MetadataUpdateOptions.FieldOverwriteOptions>(MetadataUpdateOptions.FieldOverwriteOptions.Overwrite, Resources.DocumentMerging_Overwrite));
            uxFieldsMergeMulti.Items.Add(new Display<MetadataUpdateOptions.FieldOverwriteOptions>(MetadataUpdateOptions.FieldOverwriteOptions.OverwriteIfNotEmpty, Resources.DocumentMerging_OverwriteIfNotEmpty));
            uxFieldsMergeMulti.Items.Add(new Display<MetadataUpdateOptions.FieldOverwriteOptions>(MetadataUpdateOptions.FieldOverwriteOptions.RetainExisting, Resources.DocumentMerging_Existing));
            uxFieldsMergeMulti.Items.Add(new Display<MetadataUpdateOptions.FieldOverwriteOptions>(MetadataUpdateOptions.FieldOverwriteOptions.RetainExistingIfNotEmpty, Resources.DocumentMerging_ExistingIfNotEmpty));
            // Only the multi-valued list offers Append, which makes it the fifth entry here.
            uxFieldsMergeMulti.Items.Add(new Display<MetadataUpdateOptions.FieldOverwriteOptions>(MetadataUpdateOptions.FieldOverwriteOptions.Append, Resources.DocumentMerging_MVAppend));
        }

        #endregion

        #region Events

        /// <summary>
        /// Occurs when the value of the <see cref="P:IsValid"/> property changes.
        /// </summary>
        public event EventHandler IsValidChanged;

        /// <summary>
        /// Occurs when an error occurs in an asynchronous operation while the control is open.
        /// </summary>
        public event EventHandler<EventArgs<Exception>> ErrorOccurred;

        #endregion

        #region Methods

        /// <summary>
        /// Raises the <see cref="IsValidChanged"/> event.
        /// </summary>
        protected virtual void OnIsValidChanged()
        {
            // Only the IsValid setter calls this, and only when the stored value actually changes.
            IsValidChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="ErrorOccurred"/> event.
        /// </summary>
        /// <param name="ex">The exception.</param>
        protected virtual void OnErrorOccurred(Exception ex)
        {
            ErrorOccurred?.Invoke(this, new EventArgs<Exception>(ex));
        }

        /// <summary>
        /// Updates the <see cref="P:IsValid"/> property based on checks on 
        /// the configured values for the control.
        /// </summary>
        protected void ValidateConfiguration()
        {
            // No control value is examined here. IsValid becomes true, and the setter raises
            // IsValidChanged only if it was false before.
            IsValid = true;
        }

        #endregion

        /// <summary>
        /// Gets or sets a value indicating whether document class option is valid.
        /// </summary>
        /// <value><c>true</c> if document class option is valid; otherwise, <c>false</c>.</value>
        public bool IsValid
        {
            get { return isValid; }
            protected set
            {
                // The equality guard keeps repeated assignments of the same value from raising
                // IsValidChanged again.
                if (isValid != value)
                {
                    isValid = value;
                    OnIsValidChanged();
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the value of any property has been modified since
        /// the last call to <see cref="M:Initialize"/> or <see cref="M:ApplyChanges"/>.
        /// </summary>
        public bool IsModified { get; protected set; }

        /// <summary>
        /// Set by Initialize and read by both delay-load handlers, so those handlers depend on
        /// Initialize having run first.
        /// </summary>
        private RepositoryInfo repo;
        private bool readOnly;
        /// <summary>
        /// Starts at true, so a first ValidateConfiguration call raises no event.
        /// </summary>
        private bool isValid = true;

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the control should be displayed in read-only mode.   
        /// </summary>
        /// <value><c>false</c>, false to let the user edit the control's option.
        /// This property can be dynamically changed.     
        /// </value>
        public bool ReadOnly
        {
            get
            {
                return readOnly;
            }
            set
            {
                // Enabled states are recomputed only on a real change. ReadOnly can be toggled
                // while the control is shown.
                if (readOnly != value)
                {
                    readOnly = value;
                    UpdateEnabledStates();
                }
            }
        }

        /// <summary>
        /// Gets the help topic ID for the control.
        /// </summary>
        /// <value>A value that can be passed as an argument to enable context sensitive help
        /// for this control using the same context as when you pressed F1 while not in the
        /// control.</value>
        public string HelpTopicID
        {
            get
            {
                // A fixed topic string that does not depend on the document class or on the
                // control's state.
                return "Document Merging";
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes the controls with the specified document class
        /// </summary>
        /// <param name="docClass">The document class.</param>
        /// <param name="serviceProvider">The service provider.</param>
        public void Initialize(QF8DocumentClass docClass, IServiceProvider serviceProvider)
        {
            repo = docClass.Repository;
            // Create and merge are a radio pair, so both take their value from the single
            // ReplaceExisting flag: false checks create, true checks merge.
            uxCreate.Checked = !docClass.SendingDocumentOptions.ReplaceExisting;
            uxMerge.Checked = docClass.SendingDocumentOptions.ReplaceExisting;
            uxVersionOnMerge.Checked = docClass.SendingDocumentOptions.VersionMergedDocuments;

            // This is a linear search by enum value. If no entry matches, the loop ends without a
            // break and the previous selection stays.
            foreach (Display<UpdatePageOptions.MergeAction> item in uxPagesMergeAction.Items)
            {
                if (item.Value == docClass.UpdatePageOptions.PagesMergeAction)
                {
                    uxPagesMergeAction.SelectedItem = item;
                    break;
                }
            }
            // The range text is loaded even when empty. The checkbox is derived from it, so a
            // stored range of "1-3" checks Specify Pages and an empty one leaves it unchecked.
            uxPagesPageRange.Text = docClass.UpdatePageOptions.PageRange;
            uxPagesSpecifyPages.Checked = !String.IsNullOrEmpty(docClass.UpdatePageOptions.PageRange);
            uxPagesStore.Checked = docClass.UpdatePageOptions.StorePages;
            uxPagesDoNotStore.Checked = !docClass.UpdatePageOptions.StorePages;
            // The three store radios map two flags onto one choice. For example, image=true and
            // text=false checks only uxStoreImage. With both flags false, none of the three ends
            // up checked.
            uxStoreImage.Checked = ((docClass.UpdatePageOptions.StorePageImage) && (!docClass.UpdatePageOptions.StorePageText));
            uxStoreText.Checked = ((docClass.UpdatePageOptions.StorePageText) && (!docClass.UpdatePageOptions.StorePageImage));
            uxStoreTextImage.Checked = ((docClass.UpdatePageOptions.StorePageImage) && (docClass.UpdatePageOptions.StorePageText));
            // The Obnevio and QuickFields template buttons are a pair, so exactly one follows
            // from PreserveTemplate.
            uxTemplateObnevio.Checked = docClass.MetadataUpdateOptions.PreserveTemplate;
            uxTemplateQuickFields.Checked = !docClass.MetadataUpdateOptions.PreserveTemplate;
            // Discard and add are a radio pair driven by the single AddIndependentFields flag.
            uxTemplateFieldDiscard.Checked = !docClass.MetadataUpdateOptions.AddIndependentFields;
            uxTemplateFieldAdd.Checked = docClass.MetadataUpdateOptions.AddIndependentFields;
            foreach (Display<MetadataUpdateOptions.FieldOverwriteOptions> item in uxFieldsMergeSingle.Items)
            {
                if (item.Value == docClass.MetadataUpdateOptions.FieldOptions)
                {
                    uxFieldsMergeSingle.SelectedItem = item;
                    break;
                }
            }
            foreach (Display<MetadataUpdateOptions.FieldOverwriteOptions> item in uxFieldsMergeMulti.Items)
            {
                if (item.Value == docClass.MetadataUpdateOptions.MVFieldOptions)
                {
                    uxFieldsMergeMulti.SelectedItem = item;
                    break;
                }
            }
            //Fields Options Exceptions
            uxFieldsExceptions.Items.Clear();
            // Each row holds two subitems: the field name, and the action, whose Tag holds the
            // enum. ApplyChanges reads the Tag, not the displayed text.
            foreach (System.Collections.Generic.KeyValuePair<string, MetadataUpdateOptions.FieldOverwriteOptions> item in docClass.MetadataUpdateOptions.FieldExceptions)
            {
                ListViewItem.ListViewSubItem fieldNameSubItem = new ListViewItem.ListViewSubItem();
                fieldNameSubItem.Text = item.Key;
                ListViewItem.ListViewSubItem actionSubItem = new ListViewItem.ListViewSubItem();
                actionSubItem.Text = DocumentMergingOption.GetFieldMergeActionDisplayName(item.Value);
                actionSubItem.Tag = item.Value;
                // The image index -1 means the row shows no icon.
                ListViewItem lvItem = new ListViewItem(new ListViewItem.ListViewSubItem[] { fieldNameSubItem, actionSubItem }, -1);
                uxFieldsExceptions.Items.Add(lvItem);
            }
            //Multivalue Fields Options Exceptions
            foreach (System.Collections.Generic.KeyValuePair<string, MetadataUpdateOptions.FieldOverwriteOptions> item in docClass.MetadataUpdateOptions.MultiValueFieldExceptions)
            {
                ListViewItem.ListViewSubItem fieldNameSubItem = new ListViewItem.ListViewSubItem();
                fieldNameSubItem.Text = item.Key;
                // Tag true marks the row as a multi-valued exception. ApplyChanges uses this mark
                // to route the row back to MultiValueFieldExceptions.
                fieldNameSubItem.Tag = true;
                ListViewItem.ListViewSubItem actionSubItem = new ListViewItem.ListViewSubItem();
                actionSubItem.Text = DocumentMergingOption.GetFieldMergeActionDisplayName(item.Value);
                actionSubItem.Tag = item.Value;
                ListViewItem lvItem = new ListViewItem(new ListViewItem.ListViewSubItem[] { fieldNameSubItem, actionSubItem }, -1);
                uxFieldsExceptions.Items.Add(lvItem);
            }
            // Fits the Field column to the longest name that was just loaded.
            uxFieldsExceptions.AutoResizeColumn(uxFieldsExceptionsFieldColumn.Index, ColumnHeaderAutoResizeStyle.ColumnContent);

            // A non-null Link checks the box. With no link, the options combo stays empty until it
            // delay-loads.
            uxCreateLink.Checked = docClass.SendingDocumentOptions.Link != null;
            uxCreateLinkOptions.Items.Clear();
            // Temporarily add the link in document class and it won't be picked up when dropping down
            if (uxCreateLink.Checked)
            {
                // Because this selection is made in code, HandleSelectedLinkIndexChanged runs and
                // sets IsModified. The reset at the end of this method clears it.
                uxCreateLinkOptions.Items.Add(docClass.SendingDocumentOptions.Link);
                uxCreateLinkOptions.SelectedIndex = 0;
            }

            // Runs after every value is loaded, so the enabled states reflect the stored settings
            // rather than the designer defaults.
            UpdateEnabledStates();

            // Must come last: the Checked, Text and SelectedItem assignments above fire handlers
            // that set IsModified to true.
            IsModified = false;
        }

        /// <summary>
        /// Applies the user selected value to the Document Class.
        /// </summary>
        /// <param name="docClass">Document Class.</param>
        public void ApplyChanges(QF8DocumentClass docClass)
        {
            // Only uxCreate is read. Because uxMerge is its radio partner, merge checked means
            // ReplaceExisting is true.
            docClass.SendingDocumentOptions.ReplaceExisting = !uxCreate.Checked;
            docClass.SendingDocumentOptions.VersionMergedDocuments = uxVersionOnMerge.Checked;
            // The cast and .Value assume a selection exists. The constructor's index 0 guarantees
            // one for this combo.
            docClass.UpdatePageOptions.PagesMergeAction = ((Display<UpdatePageOptions.MergeAction>)uxPagesMergeAction.SelectedItem).Value;
            // When Specify Pages is unchecked, any typed range is discarded and an empty string is
            // stored.
            docClass.UpdatePageOptions.PageRange = (uxPagesSpecifyPages.Checked ? uxPagesPageRange.Text : string.Empty);
            docClass.UpdatePageOptions.StorePages = uxPagesStore.Checked;
            //(image) or (image and text)
            docClass.UpdatePageOptions.StorePageImage = (uxStoreImage.Checked || uxStoreTextImage.Checked);
            //(text) or (image and text)
            docClass.UpdatePageOptions.StorePageText = (uxStoreText.Checked || uxStoreTextImage.Checked);
            docClass.MetadataUpdateOptions.PreserveTemplate = uxTemplateObnevio.Checked;
            docClass.MetadataUpdateOptions.AddIndependentFields = uxTemplateFieldAdd.Checked;
            // The single and multi combos have no constructor default. They rely on Initialize
            // having matched the stored options.
            docClass.MetadataUpdateOptions.FieldOptions = ((Display<MetadataUpdateOptions.FieldOverwriteOptions>)uxFieldsMergeSingle.SelectedItem).Value;
            docClass.MetadataUpdateOptions.MVFieldOptions = ((Display<MetadataUpdateOptions.FieldOverwriteOptions>)uxFieldsMergeMulti.SelectedItem).Value;

            // Both dictionaries are rebuilt from the list, so rows removed in the UI disappear
            // from the class.
            docClass.MetadataUpdateOptions.FieldExceptions.Clear();
            docClass.MetadataUpdateOptions.MultiValueFieldExceptions.Clear();
            foreach (ListViewItem item in uxFieldsExceptions.Items)
            {
                // Rows whose action subitem carries no enum Tag are skipped entirely.
                if (item.SubItems[1].Tag is MetadataUpdateOptions.FieldOverwriteOptions)
                {
                    // Only rows loaded from MultiValueFieldExceptions carry the true Tag. Rows
                    // added through the Add button have no name Tag, so they are written to
                    // FieldExceptions.
                    if (item.SubItems[0].Tag is bool && (bool)item.SubItems[0].Tag)
                    {
                        // Assignment through the indexer means a later row with the same name
                        // replaces an earlier one instead of throwing.
                        docClass.MetadataUpdateOptions.MultiValueFieldExceptions[item.SubItems[0].Text] = (MetadataUpdateOptions.FieldOverwriteOptions)item.SubItems[1].Tag;
                    }
                    else
                    {
                        docClass.MetadataUpdateOptions.FieldExceptions[item.SubItems[0].Text] = (MetadataUpdateOptions.FieldOverwriteOptions)item.SubItems[1].Tag;
                    }
                }
            }
            // The as-cast yields null when nothing is selected or the item is not a
            // LinkProperties, so a checked box with no choice still stores null.
            docClass.SendingDocumentOptions.Link = (uxCreateLink.Checked ? uxCreateLinkOptions.SelectedItem as LinkProperties : null);
            BPManager.Instance.CurrentSession.MarkModified(docClass);
            // After a successful write, the control and the class agree again.
            IsModified = false;
        }
        #endregion

        #region Private Methods


        /// <summary>
        /// Updates the labels, enabled states, etc of our subcontrols based on their current values.
        /// </summary>
        private void UpdateEnabledStates()
        {
            // set state based on ReadOnly
            uxCreate.Enabled = !ReadOnly;
            uxMerge.Enabled = !ReadOnly;

            // set state based on Consolidate and Merge
            uxCreateLink.Enabled = !ReadOnly && uxCreate.Checked;
            // The link picker needs all three conditions. For example, create checked with the
            // link box unchecked enables the checkbox but not the picker.
            uxCreateLinkOptions.Enabled = !ReadOnly && uxCreate.Checked && uxCreateLink.Checked;
            uxVersionOnMerge.Enabled = !ReadOnly && uxMerge.Checked;

            // set state based on Merge
            uxPagesContainer.Enabled = uxMerge.Checked;
            // The store radios follow only ReadOnly. When merge is off, the disabled parent
            // container already greys them out.
            uxPagesDoNotStore.Enabled = !ReadOnly;
            uxPagesStore.Enabled = !ReadOnly;
            // Labels follow only the store choice, not ReadOnly, so they stay readable in
            // read-only mode.
            uxForEachPageLabel.Enabled = uxPagesStore.Checked;
            uxPagesMergeAction.Enabled = !ReadOnly && uxPagesStore.Checked;
            uxPagesMergeActionLabel.Enabled = uxPagesStore.Checked;
            // The range box is disabled unless both store and Specify Pages are checked. Under
            // ReadOnly it is made read-only instead of disabled.
            uxPagesPageRange.Enabled = uxPagesStore.Checked && uxPagesSpecifyPages.Checked;
            uxPagesPageRange.ReadOnly = ReadOnly;
            uxPagesPageRangeHelp.Enabled = uxPagesStore.Checked;
            uxPagesSpecifyPages.Enabled = !ReadOnly && uxPagesStore.Checked;
            uxStoreImage.Enabled = !ReadOnly && uxPagesStore.Checked;
            uxStoreText.Enabled = !ReadOnly && uxPagesStore.Checked;
            uxStoreTextImage.Enabled = !ReadOnly && uxPagesStore.Checked;

            uxTemplateContainer.Enabled = uxMerge.Checked;
            uxTemplateObnevio.Enabled = !ReadOnly;
            uxTemplateQuickFields.Enabled = !ReadOnly;
            uxTemplateFieldAdd.Enabled = !ReadOnly;
            uxTemplateFieldDiscard.Enabled = !ReadOnly;

            uxFieldsContainer.Enabled = uxMerge.Checked;
            uxFieldsFieldPicker.Enabled = !ReadOnly;
            uxFieldsExceptionAction.Enabled = !ReadOnly;
            uxFieldsMergeSingle.Enabled = !ReadOnly;
            uxFieldsMergeMulti.Enabled = !ReadOnly;
            //Exceptions options
            uxFieldsExceptionAdd.Enabled = !ReadOnly && uxFieldsFieldPicker.SelectedItem is Display<FieldProperties> && !(uxFieldsExceptionAction.SelectedIndex == -1);
            // The list allows a single selection, so Remove depends on whether any row is
            // selected.
            uxFieldsExceptionRemove.Enabled = !ReadOnly && uxFieldsExceptions.SelectedIndices.Count > 0;
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles the CheckedChanged event of the <see cref="uxPagesStore"/>.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        private void HandlePagesStoreCheckChanged(object sender, EventArgs e)
        {
            // Both store radios share this handler, so one click runs it twice: once for the radio
            // being unchecked and once for the one being checked.
            UpdateEnabledStates();
            IsModified = true;
        }

        /// <summary>
        /// Handle the Check changed Event for <see cref="uxCreate"/>.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event parameters.</param>
        private void HandleCreateCheckedChanged(object sender, EventArgs e)
        {
            // Create and merge both recompute enabled states, because the link, version and tab
            // containers depend on which of them is checked.
            UpdateEnabledStates();
            IsModified = true;
        }

        /// <summary>
        /// Handle the Check changed Event for <see cref="uxMerge"/>.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event parameters.</param>
        private void HandleMergeCheckChanged(object sender, EventArgs e)
        {
            UpdateEnabledStates();
            IsModified = true;
        }

        /// <summary>
        /// Handle Checked Changed event for <see cref="uxPagesSpecifyPages"/>.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event parameters.</param>
        private void HandlePagesSpecifyPagesCheckChanged(object sender, EventArgs e)
        {
            UpdateEnabledStates();
            IsModified = true;
        }

        private void HandleFieldsFieldPickerSelectionChanged(object sender, EventArgs e)
        {
            // The action list is rebuilt for every picked field. Clearing it also clears the
            // action selection, so Add stays disabled until an action is chosen.
            uxFieldsExceptionAction.Items.Clear();
            object selectedItem = uxFieldsFieldPicker.SelectedItem;
            if (selectedItem is Display<FieldProperties>)
            {
                // A single-valued field gets four actions. A multi-valued one gets the same four
                // plus Append.
                if (!((Display<FieldProperties>)selectedItem).Value.IsMultiValued)
                {
                    uxFieldsExceptionAction.Items.Add(new Display<MetadataUpdateOptions.FieldOverwriteOptions>(MetadataUpdateOptions.FieldOverwriteOptions.Overwrite, Resources.DocumentMerging_Overwrite));
                    uxFieldsExceptionAction.Items.Add(new Display<MetadataUpdateOptions.FieldOverwriteOptions>(MetadataUpdateOptions.FieldOverwriteOptions.OverwriteIfNotEmpty, Resources.DocumentMerging_OverwriteIfNotEmpty));
                    uxFieldsExceptionAction.Items.Add(new Display<MetadataUpdateOptions.FieldOverwriteOptions>(MetadataUpdateOptions.FieldOverwriteOptions.RetainExisting, Resources.DocumentMerging_Existing));
                    uxFieldsExceptionAction.Items.Add(new Display<MetadataUpdateOptions.FieldOverwriteOptions>(MetadataUpdateOptions.FieldOverwriteOptions.RetainExistingIfNotEmpty, Resources.DocumentMerging_ExistingIfNotEmpty));
                }
                else
                {
                    uxFieldsExceptionAction.Items.Add(new Display<MetadataUpdateOptions.FieldOverwriteOptions>(MetadataUpdateOptions.FieldOverwriteOptions.Overwrite, Resources.DocumentMerging_Overwrite));
                    uxFieldsExceptionAction.Items.Add(new Display<MetadataUpdateOptions.FieldOverwriteOptions>(MetadataUpdateOptions.FieldOverwriteOptions.OverwriteIfNotEmpty, Resources.DocumentMerging_OverwriteIfNotEmpty));
                    uxFieldsExceptionAction.Items.Add(new Display<MetadataUpdateOptions.FieldOverwriteOptions>(MetadataUpdateOptions.FieldOverwriteOptions.RetainExisting, Resources.DocumentMerging_Existing));
                    uxFieldsExceptionAction.Items.Add(new Display<MetadataUpdateOptions.FieldOverwriteOptions>(MetadataUpdateOptions.FieldOverwriteOptions.RetainExistingIfNotEmpty, Resources.DocumentMerging_ExistingIfNotEmpty));
                    uxFieldsExceptionAction.Items.Add(new Display<MetadataUpdateOptions.FieldOverwriteOptions>(MetadataUpdateOptions.FieldOverwriteOptions.Append, Resources.DocumentMerging_MVAppend));
                }
            }
            // Refreshes the Add button, whose state depends on both the picker and the action
            // selection.
            UpdateEnabledStates();
        }

        private void HandleFieldsExceptionActionSelectionChanged(object sender, EventArgs e)
        {
            UpdateEnabledStates();
        }
        /// <summary>
        /// Gives the Action column whatever width the Field column leaves. For example, a 400-pixel
        /// list with a 120-pixel Field column and a 17-pixel scrollbar gives 400 - (120 + 17 + 4) =
        /// 259.
        /// </summary>
        private void HandleFieldExceptionsResized(object sender, EventArgs e)
        {
            // Size Action column subitem to take up all space remaining after the Field column.
            uxFieldsExceptionsActionColumn.Width = uxFieldsExceptions.Width - (uxFieldsExceptionsFieldColumn.Width
                + SystemInformation.VerticalScrollBarWidth + 4);
        }
        private void HandleAddFieldExceptionClicked(object sender, EventArgs e)
        {
            // Nothing happens unless the picker holds a loaded field entry.
            if (uxFieldsFieldPicker.SelectedItem is Display<FieldProperties>)
            {
                ListViewItem.ListViewSubItem field = new ListViewItem.ListViewSubItem();
                field.Text = ((Display<FieldProperties>)uxFieldsFieldPicker.SelectedItem).DisplayValue;

                // reject duplicates
                foreach (ListViewItem item in uxFieldsExceptions.Items)
                {
                    // Duplicates are detected by ordinal, case-sensitive comparison of the row's
                    // first subitem text, which is the field's display name.
                    if (field.Text.Equals(item.Text))
                    {
                        // duplicate!  error!
                        BPManager.ShowMessageBox(
                            string.Format(Resources.FieldExceptionAlreadyExists, field.Text),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                        // Returns before anything is added or marked modified.
                        return;
                    }
                }

                // If no action is selected, the action subitem gets no Tag, and ApplyChanges later
                // skips that row.
                ListViewItem.ListViewSubItem action = new ListViewItem.ListViewSubItem();
                if (uxFieldsExceptionAction.SelectedItem is Display<MetadataUpdateOptions.FieldOverwriteOptions>)
                {
                    Display<MetadataUpdateOptions.FieldOverwriteOptions> fldOpt = (Display<MetadataUpdateOptions.FieldOverwriteOptions>)uxFieldsExceptionAction.SelectedItem;
                    action.Text = fldOpt.DisplayValue;
                    action.Tag = fldOpt.Value;
                }

                ListViewItem lvItem = new ListViewItem(new ListViewItem.ListViewSubItem[] { field, action }, -1);

                uxFieldsExceptions.Items.Add(lvItem);
                // Selecting the new row and focusing the list enables Remove through the
                // selection-changed handler.
                uxFieldsExceptions.AutoResizeColumn(uxFieldsExceptionsFieldColumn.Index, ColumnHeaderAutoResizeStyle.ColumnContent);
                lvItem.Selected = true;
                uxFieldsExceptions.Focus();
                IsModified = true;
            }
        }

        private void HandleRemoveFieldExceptionClicked(object sender, EventArgs e)
        {
            if (uxFieldsExceptions.SelectedIndices.Count > 0)
            {
                // The list is single-select, so index 0 is the only selected row.
                int oldSelectedIndex = uxFieldsExceptions.SelectedIndices[0];
                uxFieldsExceptions.Items.RemoveAt(oldSelectedIndex);
                uxFieldsExceptions.AutoResizeColumn(uxFieldsExceptionsFieldColumn.Index, ColumnHeaderAutoResizeStyle.ColumnContent);
                // Selection moves to the row that takes the removed row's place, or to the last
                // row. For example, removing index 2 of 3 rows leaves 2 rows, so index 1 is
                // selected.
                if (oldSelectedIndex >= uxFieldsExceptions.Items.Count)
                {
                    oldSelectedIndex = uxFieldsExceptions.Items.Count - 1;
                }

                // After the last remaining row is removed, the index is -1 and nothing is
                // selected.
                if (oldSelectedIndex >= 0 && oldSelectedIndex < uxFieldsExceptions.Items.Count)
                {
                    uxFieldsExceptions.Items[oldSelectedIndex].Selected = true;
                    uxFieldsExceptions.Focus();
                }
            }
            IsModified = true;
        }
        private void HandleSelectedFielExceptionIndexChanged(object sender, EventArgs e)
        {
            UpdateEnabledStates();
        }

        private void HandleFieldExceptionsKeyUp(object sender, KeyEventArgs e)
        {
            // Checking Enabled keeps the Delete key under the same rules as the Remove button,
            // including ReadOnly.
            if (e.KeyData == Keys.Delete && uxFieldsExceptionRemove.Enabled)
            {
                uxFieldsExceptionRemove.PerformClick();
            }
        }

        private void HandleSelectedLinkIndexChanged(object sender, EventArgs e)
        {
            // Any real link choice also checks the link box. A reset to index -1 leaves the box as
            // it is.
            if (uxCreateLinkOptions.SelectedIndex != -1)
            {
                uxCreateLink.Checked = true;
            }
            IsModified = true;
        }

        private void HandleDelayLoadFields(object sender, ComboBoxEx.DelayLoadEventArgs e)
        {
            // Every repository field is offered, wrapped in a Display entry whose text is the
            // field's Name.
            foreach (FieldProperties field in repo.GetAllFields())
            {
                e.Add(new Display<FieldProperties>(field, field.Name));
            }
        }

        private void HandleDelayLoadLinks(object sender, ComboBoxEx.DelayLoadEventArgs e)
        {
            // The combo receives the LinkProperties objects themselves. ApplyChanges then reads
            // them back through an as-cast.
            foreach (LinkProperties lnkTypes in repo.GetLinkTypes(true, false))
            {
                e.Add(lnkTypes);
            }
        }

        private void HandleCreateLinkCheckChanged(object sender, EventArgs e)
        {
            UpdateEnabledStates();
            IsModified = true;
        }

        private void HandlePagesMergeAction_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Every remaining handler only flags the edit. Their controls have no effect on
            // enabled states.
            IsModified = true;
        }

        private void HandlePagesPageRange_TextChanged(object sender, EventArgs e)
        {
            IsModified = true;
        }

        private void HandleStoreText_CheckedChanged(object sender, EventArgs e)
        {
            IsModified = true;
        }

        private void HandleStoreImage_CheckedChanged(object sender, EventArgs e)
        {
            IsModified = true;
        }

        private void HandleStoreTextImage_CheckedChanged(object sender, EventArgs e)
        {
            IsModified = true;
        }

        private void HandleTemplateObnevio_CheckedChanged(object sender, EventArgs e)
        {
            IsModified = true;
        }

        private void HandleTemplateQuickFields_CheckedChanged(object sender, EventArgs e)
        {
            IsModified = true;
        }

        private void HandleTemplateFieldDiscard_CheckedChanged(object sender, EventArgs e)
        {
            IsModified = true;
        }

        private void HandleTemplateFieldAdd_CheckedChanged(object sender, EventArgs e)
        {
            IsModified = true;
        }

        private void HandleFieldsMergeSingle_SelectedIndexChanged(object sender, EventArgs e)
        {
            IsModified = true;
        }

        private void HandleFieldsMergeMulti_SelectedIndexChanged(object sender, EventArgs e)
        {
            IsModified = true;
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            DordaRio.UnregisterControl(this);
            // The designer's components are disposed only on explicit disposal, not during
            // finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;
        private RadioButton uxCreate;
        private CheckBox uxCreateLink;
        private RadioButton uxMerge;
        /// <summary>
        /// Delay-loaded through HandleDelayLoadLinks. Until it loads, the combo holds at most the
        /// link placed there by Initialize.
        /// </summary>
        private ComboBoxEx uxCreateLinkOptions;
        private CheckBox uxVersionOnMerge;
        private TabControl uxTabsContainer;
        private TabPage uxPages;
        private Panel uxPagesContainer;
        private Label uxForEachPageLabel;
        private RadioButton uxStoreTextImage;
        private RadioButton uxStoreImage;
        private RadioButton uxStoreText;
        private HelpLink uxPagesPageRangeHelp;
        private Label uxPagesLabel;
        /// <summary>
        /// Its text is written back only while Specify Pages is checked.
        /// </summary>
        private SelneDorBox uxPagesPageRange;
        private CheckBox uxPagesSpecifyPages;
        private RadioButton uxPagesDoNotStore;
        private RadioButton uxPagesStore;
        /// <summary>
        /// Filled once in the constructor with the three page merge actions.
        /// </summary>
        private ComboBoxEx uxPagesMergeAction;
        private Label uxPagesMergeActionLabel;
        private TabPage uxTemplate;
        private Panel uxTemplateContainer;
        private Label uxTemplateFieldMergeLabel;
        private Label uxTemplateLabel;
        private Panel uxTemplateFieldContainer;
        private RadioButton uxTemplateFieldAdd;
        private RadioButton uxTemplateFieldDiscard;
        private RadioButton uxTemplateObnevio;
        private RadioButton uxTemplateQuickFields;
        private TabPage uxFields;
        private Panel uxFieldsContainer;
        private Label uxFieldsMergeMultiLabel;
        private ComboBoxEx uxFieldsMergeMulti;
        private Label uxFieldsMergeSingleLabel;
        private ComboBoxEx uxFieldsMergeSingle;
        private Label uxFieldsMergeLabel;
        private ComboBoxEx uxFieldsExceptionAction;
        private Button uxFieldsExceptionRemove;
        private Button uxFieldsExceptionAdd;
        /// <summary>
        /// Delay-loaded through HandleDelayLoadFields from the repository captured in Initialize.
        /// </summary>
        private ComboBoxEx uxFieldsFieldPicker;
        /// <summary>
        /// Configured for single selection with full-row select. The remove logic relies on
        /// SelectedIndices holding at most one index.
        /// </summary>
        private ListView uxFieldsExceptions;
        private ColumnHeader uxFieldsExceptionsFieldColumn;
        private ColumnHeader uxFieldsExceptionsActionColumn;
        private Label uxFieldsExceptionsLabel;
        private Panel uxStorePageContainer;
        private HelpLink uxMergeActionHelp;
        private FlowPanel uxCreateLinkContainer;
        private FlowPanelWithLabels uxFieldsMergeContainer;
        private FlowPanel uxMergeActionContainer;
        private FlowPanel uxPageRangeContainer;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Label uxDuplicateNameLabel;
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DocumentMergingOptionControl));
            uxCreate = new RadioButton();
            uxCreateLink = new CheckBox();
            uxMerge = new RadioButton();
            uxCreateLinkOptions = new ComboBoxEx();
            uxVersionOnMerge = new CheckBox();
            uxTabsContainer = new TabControl();
            uxPages = new TabPage();
            uxPagesContainer = new Panel();
            uxStorePageContainer = new Panel();
            uxForEachPageLabel = new Label();
            uxStoreText = new RadioButton();
            uxStoreTextImage = new RadioButton();
            uxStoreImage = new RadioButton();
            uxPagesLabel = new Label();
            uxPagesDoNotStore = new RadioButton();
            uxPagesStore = new RadioButton();
            uxMergeActionContainer = new FlowPanel();
            uxMergeActionHelp = new HelpLink();
            uxPagesMergeActionLabel = new Label();
            uxPagesMergeAction = new ComboBoxEx();
            uxPageRangeContainer = new FlowPanel();
            uxPagesSpecifyPages = new CheckBox();
            uxPagesPageRangeHelp = new HelpLink();
            uxPagesPageRange = new SelneDorBox();
            uxTemplate = new TabPage();
            uxTemplateContainer = new Panel();
            uxTemplateFieldMergeLabel = new Label();
            uxTemplateLabel = new Label();
            uxTemplateFieldContainer = new Panel();
            uxTemplateFieldAdd = new RadioButton();
            uxTemplateFieldDiscard = new RadioButton();
            uxTemplateObnevio = new RadioButton();
            uxTemplateQuickFields = new RadioButton();
            uxFields = new TabPage();
            uxFieldsContainer = new Panel();
            uxFieldsMergeLabel = new Label();
            uxFieldsExceptionAction = new ComboBoxEx();
            uxFieldsExceptionRemove = new Button();
            uxFieldsExceptionAdd = new Button();
            uxFieldsFieldPicker = new ComboBoxEx();
            uxFieldsExceptions = new ListView();
            uxFieldsExceptionsFieldColumn = new ColumnHeader();
            uxFieldsExceptionsActionColumn = new ColumnHeader();
            uxFieldsExceptionsLabel = new Label();
            uxFieldsMergeContainer = new FlowPanelWithLabels();
            uxFieldsMergeSingle = new ComboBoxEx();
            uxFieldsMergeMulti = new ComboBoxEx();
            uxFieldsMergeSingleLabel = new Label();
            uxFieldsMergeMultiLabel = new Label();
            uxCreateLinkContainer = new FlowPanel();
            uxDuplicateNameLabel = new Label();
            uxTabsContainer.SuspendLayout();
            uxPages.SuspendLayout();
            uxPagesContainer.SuspendLayout();
            uxStorePageContainer.SuspendLayout();
            uxMergeActionContainer.SuspendLayout();
            uxPageRangeContainer.SuspendLayout();
            uxTemplate.SuspendLayout();
            uxTemplateContainer.SuspendLayout();
            uxTemplateFieldContainer.SuspendLayout();
            uxFields.SuspendLayout();
            uxFieldsContainer.SuspendLayout();
            uxFieldsMergeContainer.SuspendLayout();
            uxCreateLinkContainer.SuspendLayout();
            SuspendLayout();
            // 
            // uxDuplicateNameLabel
            // 
            resources.ApplyResources(uxDuplicateNameLabel, "uxDuplicateNameLabel");
            uxDuplicateNameLabel.AutoEllipsis = true;
            uxDuplicateNameLabel.Name = "uxDuplicateNameLabel";
            // 
            // uxCreate
            // 
            resources.ApplyResources(uxCreate, "uxCreate");
            uxCreate.AutoEllipsis = true;
            uxCreate.Checked = true;
            uxCreate.Name = "uxCreate";
            uxCreate.TabStop = true;
            uxCreate.UseVisualStyleBackColor = true;
            uxCreate.CheckedChanged += new EventHandler(HandleCreateCheckedChanged);
            // 
            // uxCreateLink
            // 
            resources.ApplyResources(uxCreateLink, "uxCreateLink");
            uxCreateLink.Name = "uxCreateLink";
            uxCreateLink.UseVisualStyleBackColor = true;
            uxCreateLink.CheckedChanged += new EventHandler(HandleCreateLinkCheckChanged);
            // 
            // uxMerge
            // 
            resources.ApplyResources(uxMerge, "uxMerge");
            uxMerge.AutoEllipsis = true;
            uxMerge.Name = "uxMerge";
            uxMerge.UseVisualStyleBackColor = true;
            uxMerge.CheckedChanged += new EventHandler(HandleMergeCheckChanged);
            // 
            // uxCreateLinkOptions
            // 
            uxCreateLinkOptions.DropDownStyle = ComboBoxStyle.DropDownList;
            uxCreateLinkOptions.DropDownWidth = 152;
            resources.ApplyResources(uxCreateLinkOptions, "uxCreateLinkOptions");
            uxCreateLinkOptions.FormattingEnabled = true;
            uxCreateLinkOptions.InstructionTextColor = SystemColors.GrayText;
            uxCreateLinkOptions.IsDataLoaded = false;
            uxCreateLinkOptions.Name = "uxCreateLinkOptions";
            uxCreateLinkOptions.ShouldDelayLoad = true;
            uxCreateLinkOptions.ShowMessageBoxOnDelayLoadError = true;
            uxCreateLinkOptions.UserDelayLoadData = null;
            uxCreateLinkOptions.DelayLoadData += new EventHandler<ComboBoxEx.DelayLoadEventArgs>(HandleDelayLoadLinks);
            uxCreateLinkOptions.SelectedIndexChanged += new EventHandler(HandleSelectedLinkIndexChanged);
            // 
            // uxVersionOnMerge
            // 
            resources.ApplyResources(uxVersionOnMerge, "uxVersionOnMerge");
            uxVersionOnMerge.AutoEllipsis = true;
            uxVersionOnMerge.Name = "uxVersionOnMerge";
            uxVersionOnMerge.UseVisualStyleBackColor = true;
            // 
            // uxTabsContainer
            // 
            resources.ApplyResources(uxTabsContainer, "uxTabsContainer");
            uxTabsContainer.Controls.Add(uxPages);
            uxTabsContainer.Controls.Add(uxTemplate);
            uxTabsContainer.Controls.Add(uxFields);
            uxTabsContainer.Name = "uxTabsContainer";
            uxTabsContainer.SelectedIndex = 0;
            // 
            // uxPages
            // 
            uxPages.Controls.Add(uxPagesContainer);
            resources.ApplyResources(uxPages, "uxPages");
            uxPages.Name = "uxPages";
            uxPages.UseVisualStyleBackColor = true;
            // 
            // uxPagesContainer
            // 
            uxPagesContainer.Controls.Add(uxStorePageContainer);
            uxPagesContainer.Controls.Add(uxPagesLabel);
            uxPagesContainer.Controls.Add(uxPagesDoNotStore);
            uxPagesContainer.Controls.Add(uxPagesStore);
            uxPagesContainer.Controls.Add(uxMergeActionContainer);
            uxPagesContainer.Controls.Add(uxPageRangeContainer);
            resources.ApplyResources(uxPagesContainer, "uxPagesContainer");
            uxPagesContainer.Name = "uxPagesContainer";
            // 
            // uxStorePageContainer
            // 
            uxStorePageContainer.Controls.Add(uxForEachPageLabel);
            uxStorePageContainer.Controls.Add(uxStoreText);
            uxStorePageContainer.Controls.Add(uxStoreTextImage);
            uxStorePageContainer.Controls.Add(uxStoreImage);
            resources.ApplyResources(uxStorePageContainer, "uxStorePageContainer");
            uxStorePageContainer.Name = "uxStorePageContainer";
            // 
            // uxForEachPageLabel
            // 
            resources.ApplyResources(uxForEachPageLabel, "uxForEachPageLabel");
            uxForEachPageLabel.Name = "uxForEachPageLabel";
            // 
            // uxStoreText
            // 
            resources.ApplyResources(uxStoreText, "uxStoreText");
            uxStoreText.Checked = true;
            uxStoreText.Name = "uxStoreText";
            uxStoreText.TabStop = true;
            uxStoreText.UseVisualStyleBackColor = true;
            uxStoreText.CheckedChanged += new EventHandler(HandleStoreText_CheckedChanged);
            // 
            // uxStoreTextImage
            // 
            resources.ApplyResources(uxStoreTextImage, "uxStoreTextImage");
            uxStoreTextImage.Name = "uxStoreTextImage";
            uxStoreTextImage.UseVisualStyleBackColor = true;
            uxStoreTextImage.CheckedChanged += new EventHandler(HandleStoreTextImage_CheckedChanged);
            // 
            // uxStoreImage
            // 
            resources.ApplyResources(uxStoreImage, "uxStoreImage");
            uxStoreImage.Name = "uxStoreImage";
            uxStoreImage.UseVisualStyleBackColor = true;
            uxStoreImage.CheckedChanged += new EventHandler(HandleStoreImage_CheckedChanged);
            // 
            // uxPagesLabel
            // 
            resources.ApplyResources(uxPagesLabel, "uxPagesLabel");
            uxPagesLabel.Name = "uxPagesLabel";
            // 
            // uxPagesDoNotStore
            // 
            resources.ApplyResources(uxPagesDoNotStore, "uxPagesDoNotStore");
            uxPagesDoNotStore.Checked = true;
            uxPagesDoNotStore.Name = "uxPagesDoNotStore";
            uxPagesDoNotStore.TabStop = true;
            uxPagesDoNotStore.UseVisualStyleBackColor = true;
            uxPagesDoNotStore.CheckedChanged += new EventHandler(HandlePagesStoreCheckChanged);
            // 
            // uxPagesStore
            // 
            resources.ApplyResources(uxPagesStore, "uxPagesStore");
            uxPagesStore.Name = "uxPagesStore";
            uxPagesStore.UseVisualStyleBackColor = true;
            uxPagesStore.CheckedChanged += new EventHandler(HandlePagesStoreCheckChanged);
            // 
            // uxMergeActionContainer
            // 
            uxMergeActionContainer.ArrangeByTabOrder = true;
            uxMergeActionContainer.Controls.Add(uxMergeActionHelp);
            uxMergeActionContainer.Controls.Add(uxPagesMergeActionLabel);
            uxMergeActionContainer.Controls.Add(uxPagesMergeAction);
            resources.ApplyResources(uxMergeActionContainer, "uxMergeActionContainer");
            uxMergeActionContainer.Name = "uxMergeActionContainer";
            // 
            // uxMergeActionHelp
            // 
            resources.ApplyResources(uxMergeActionHelp, "uxMergeActionHelp");
            uxMergeActionHelp.HelpLinkStyle = default(HelpLinkStyle);
            uxMergeActionHelp.LinkBehavior = LinkBehavior.HoverUnderline;
            uxMergeActionHelp.Name = "uxMergeActionHelp";
            uxMergeActionHelp.SpaceBarClicksLink = true;
            uxMergeActionHelp.TabStop = false;
            uxMergeActionHelp.VideoUrl = null;
            uxMergeActionHelp.WebsiteUrl = null;
            // 
            // uxPagesMergeActionLabel
            // 
            resources.ApplyResources(uxPagesMergeActionLabel, "uxPagesMergeActionLabel");
            uxPagesMergeActionLabel.Name = "uxPagesMergeActionLabel";
            // 
            // uxPagesMergeAction
            // 
            uxPagesMergeAction.DropDownStyle = ComboBoxStyle.DropDownList;
            uxPagesMergeAction.DropDownWidth = 121;
            resources.ApplyResources(uxPagesMergeAction, "uxPagesMergeAction");
            uxPagesMergeAction.FormattingEnabled = true;
            uxPagesMergeAction.InstructionTextColor = SystemColors.GrayText;
            uxPagesMergeAction.IsDataLoaded = false;
            uxPagesMergeAction.Name = "uxPagesMergeAction";
            uxPagesMergeAction.UserDelayLoadData = null;
            uxPagesMergeAction.SelectedIndexChanged += new EventHandler(HandlePagesMergeAction_SelectedIndexChanged);
            // 
            // uxPageRangeContainer
            // 
            uxPageRangeContainer.ArrangeByTabOrder = true;
            uxPageRangeContainer.Controls.Add(uxPagesSpecifyPages);
            uxPageRangeContainer.Controls.Add(uxPagesPageRangeHelp);
            uxPageRangeContainer.Controls.Add(uxPagesPageRange);
            resources.ApplyResources(uxPageRangeContainer, "uxPageRangeContainer");
            uxPageRangeContainer.Name = "uxPageRangeContainer";
            // 
            // uxPagesSpecifyPages
            // 
            resources.ApplyResources(uxPagesSpecifyPages, "uxPagesSpecifyPages");
            uxPagesSpecifyPages.Name = "uxPagesSpecifyPages";
            uxPagesSpecifyPages.UseVisualStyleBackColor = true;
            uxPagesSpecifyPages.CheckedChanged += new EventHandler(HandlePagesSpecifyPagesCheckChanged);
            // 
            // uxPagesPageRangeHelp
            // 
            resources.ApplyResources(uxPagesPageRangeHelp, "uxPagesPageRangeHelp");
            uxPagesPageRangeHelp.HelpLinkStyle = default(HelpLinkStyle);
            uxPagesPageRangeHelp.LinkBehavior = LinkBehavior.HoverUnderline;
            uxPagesPageRangeHelp.Name = "uxPagesPageRangeHelp";
            uxPagesPageRangeHelp.SpaceBarClicksLink = true;
            uxPagesPageRangeHelp.TabStop = false;
            uxPagesPageRangeHelp.VideoUrl = null;
            uxPagesPageRangeHelp.WebsiteUrl = null;
            // 
            // uxPagesPageRange
            // 
            resources.ApplyResources(uxPagesPageRange, "uxPagesPageRange");
            uxPagesPageRange.Name = "uxPagesPageRange";
            uxPagesPageRange.UseInternalContextMenu = true;
            uxPagesPageRange.TextChanged += new EventHandler(HandlePagesPageRange_TextChanged);
            // 
            // uxTemplate
            // 
            uxTemplate.Controls.Add(uxTemplateContainer);
            resources.ApplyResources(uxTemplate, "uxTemplate");
            uxTemplate.Name = "uxTemplate";
            uxTemplate.UseVisualStyleBackColor = true;
            // 
            // uxTemplateContainer
            // 
            uxTemplateContainer.Controls.Add(uxTemplateFieldMergeLabel);
            uxTemplateContainer.Controls.Add(uxTemplateLabel);
            uxTemplateContainer.Controls.Add(uxTemplateFieldContainer);
            uxTemplateContainer.Controls.Add(uxTemplateObnevio);
            uxTemplateContainer.Controls.Add(uxTemplateQuickFields);
            resources.ApplyResources(uxTemplateContainer, "uxTemplateContainer");
            uxTemplateContainer.Name = "uxTemplateContainer";
            // 
            // uxTemplateFieldMergeLabel
            // 
            resources.ApplyResources(uxTemplateFieldMergeLabel, "uxTemplateFieldMergeLabel");
            uxTemplateFieldMergeLabel.AutoEllipsis = true;
            uxTemplateFieldMergeLabel.Name = "uxTemplateFieldMergeLabel";
            // 
            // uxTemplateLabel
            // 
            resources.ApplyResources(uxTemplateLabel, "uxTemplateLabel");
            uxTemplateLabel.AutoEllipsis = true;
            uxTemplateLabel.Name = "uxTemplateLabel";
            // 
            // uxTemplateFieldContainer
            // 
            uxTemplateFieldContainer.Controls.Add(uxTemplateFieldAdd);
            uxTemplateFieldContainer.Controls.Add(uxTemplateFieldDiscard);
            resources.ApplyResources(uxTemplateFieldContainer, "uxTemplateFieldContainer");
            uxTemplateFieldContainer.Name = "uxTemplateFieldContainer";
            // 
            // uxTemplateFieldAdd
            // 
            resources.ApplyResources(uxTemplateFieldAdd, "uxTemplateFieldAdd");
            uxTemplateFieldAdd.AutoEllipsis = true;
            uxTemplateFieldAdd.Name = "uxTemplateFieldAdd";
            uxTemplateFieldAdd.UseVisualStyleBackColor = true;
            uxTemplateFieldAdd.CheckedChanged += new EventHandler(HandleTemplateFieldAdd_CheckedChanged);
            // 
            // uxTemplateFieldDiscard
            // 
            resources.ApplyResources(uxTemplateFieldDiscard, "uxTemplateFieldDiscard");
            uxTemplateFieldDiscard.AutoEllipsis = true;
            uxTemplateFieldDiscard.Checked = true;
            uxTemplateFieldDiscard.Name = "uxTemplateFieldDiscard";
            uxTemplateFieldDiscard.TabStop = true;
            uxTemplateFieldDiscard.UseVisualStyleBackColor = true;
            uxTemplateFieldDiscard.CheckedChanged += new EventHandler(HandleTemplateFieldDiscard_CheckedChanged);
            // 
            // uxTemplateObnevio
            // 
            resources.ApplyResources(uxTemplateObnevio, "uxTemplateObnevio");
            uxTemplateObnevio.AutoEllipsis = true;
            uxTemplateObnevio.Checked = true;
            uxTemplateObnevio.Name = "uxTemplateObnevio";
            uxTemplateObnevio.TabStop = true;
            uxTemplateObnevio.UseVisualStyleBackColor = true;
            uxTemplateObnevio.CheckedChanged += new EventHandler(HandleTemplateObnevio_CheckedChanged);
            // 
            // uxTemplateQuickFields
            // 
            resources.ApplyResources(uxTemplateQuickFields, "uxTemplateQuickFields");
            uxTemplateQuickFields.AutoEllipsis = true;
            uxTemplateQuickFields.Name = "uxTemplateQuickFields";
            uxTemplateQuickFields.UseVisualStyleBackColor = true;
            uxTemplateQuickFields.CheckedChanged += new EventHandler(HandleTemplateQuickFields_CheckedChanged);
            // 
            // uxFields
            // 
            uxFields.Controls.Add(uxFieldsContainer);
            resources.ApplyResources(uxFields, "uxFields");
            uxFields.Name = "uxFields";
            uxFields.UseVisualStyleBackColor = true;
            // 
            // uxFieldsContainer
            // 
            uxFieldsContainer.Controls.Add(uxFieldsMergeLabel);
            uxFieldsContainer.Controls.Add(uxFieldsExceptionAction);
            uxFieldsContainer.Controls.Add(uxFieldsExceptionRemove);
            uxFieldsContainer.Controls.Add(uxFieldsExceptionAdd);
            uxFieldsContainer.Controls.Add(uxFieldsFieldPicker);
            uxFieldsContainer.Controls.Add(uxFieldsExceptions);
            uxFieldsContainer.Controls.Add(uxFieldsExceptionsLabel);
            uxFieldsContainer.Controls.Add(uxFieldsMergeContainer);
            resources.ApplyResources(uxFieldsContainer, "uxFieldsContainer");
            uxFieldsContainer.Name = "uxFieldsContainer";
            // 
            // uxFieldsMergeLabel
            // 
            resources.ApplyResources(uxFieldsMergeLabel, "uxFieldsMergeLabel");
            uxFieldsMergeLabel.AutoEllipsis = true;
            uxFieldsMergeLabel.Name = "uxFieldsMergeLabel";
            // 
            // uxFieldsExceptionAction
            // 
            resources.ApplyResources(uxFieldsExceptionAction, "uxFieldsExceptionAction");
            uxFieldsExceptionAction.DropDownStyle = ComboBoxStyle.DropDownList;
            uxFieldsExceptionAction.DropDownWidth = 269;
            uxFieldsExceptionAction.FormattingEnabled = true;
            uxFieldsExceptionAction.InstructionTextColor = SystemColors.GrayText;
            uxFieldsExceptionAction.IsDataLoaded = false;
            uxFieldsExceptionAction.Name = "uxFieldsExceptionAction";
            uxFieldsExceptionAction.UserDelayLoadData = null;
            uxFieldsExceptionAction.SelectedIndexChanged += new EventHandler(HandleFieldsExceptionActionSelectionChanged);
            // 
            // uxFieldsExceptionRemove
            // 
            resources.ApplyResources(uxFieldsExceptionRemove, "uxFieldsExceptionRemove");
            uxFieldsExceptionRemove.Name = "uxFieldsExceptionRemove";
            uxFieldsExceptionRemove.UseVisualStyleBackColor = true;
            uxFieldsExceptionRemove.Click += new EventHandler(HandleRemoveFieldExceptionClicked);
            // 
            // uxFieldsExceptionAdd
            // 
            resources.ApplyResources(uxFieldsExceptionAdd, "uxFieldsExceptionAdd");
            uxFieldsExceptionAdd.Name = "uxFieldsExceptionAdd";
            uxFieldsExceptionAdd.UseVisualStyleBackColor = true;
            uxFieldsExceptionAdd.Click += new EventHandler(HandleAddFieldExceptionClicked);
            // 
            // uxFieldsFieldPicker
            // 
            uxFieldsFieldPicker.DropDownStyle = ComboBoxStyle.DropDownList;
            uxFieldsFieldPicker.DropDownWidth = 128;
            uxFieldsFieldPicker.FormattingEnabled = true;
            resources.ApplyResources(uxFieldsFieldPicker, "uxFieldsFieldPicker");
            uxFieldsFieldPicker.InstructionTextColor = SystemColors.GrayText;
            uxFieldsFieldPicker.IsDataLoaded = false;
            uxFieldsFieldPicker.Name = "uxFieldsFieldPicker";
            uxFieldsFieldPicker.ShouldDelayLoad = true;
            uxFieldsFieldPicker.ShowMessageBoxOnDelayLoadError = true;
            uxFieldsFieldPicker.UserDelayLoadData = null;
            uxFieldsFieldPicker.DelayLoadData += new EventHandler<ComboBoxEx.DelayLoadEventArgs>(HandleDelayLoadFields);
            uxFieldsFieldPicker.SelectedIndexChanged += new EventHandler(HandleFieldsFieldPickerSelectionChanged);
            // 
            // uxFieldsExceptions
            // 
            resources.ApplyResources(uxFieldsExceptions, "uxFieldsExceptions");
            uxFieldsExceptions.Columns.AddRange(new ColumnHeader[] { uxFieldsExceptionsFieldColumn, uxFieldsExceptionsActionColumn });
            uxFieldsExceptions.FullRowSelect = true;
            uxFieldsExceptions.HeaderStyle = ColumnHeaderStyle.None;
            uxFieldsExceptions.MultiSelect = false;
            uxFieldsExceptions.Name = "uxFieldsExceptions";
            uxFieldsExceptions.ShowGroups = false;
            uxFieldsExceptions.ShowItemToolTips = true;
            uxFieldsExceptions.UseCompatibleStateImageBehavior = false;
            uxFieldsExceptions.View = View.Details;
            uxFieldsExceptions.SelectedIndexChanged += new EventHandler(HandleSelectedFielExceptionIndexChanged);
            uxFieldsExceptions.KeyUp += new KeyEventHandler(HandleFieldExceptionsKeyUp);
            uxFieldsExceptions.Resize += new EventHandler(HandleFieldExceptionsResized);
            // 
            // uxFieldsExceptionsFieldColumn
            // 
            resources.ApplyResources(uxFieldsExceptionsFieldColumn, "uxFieldsExceptionsFieldColumn");
            // 
            // uxFieldsExceptionsActionColumn
            // 
            resources.ApplyResources(uxFieldsExceptionsActionColumn, "uxFieldsExceptionsActionColumn");
            // 
            // uxFieldsExceptionsLabel
            // 
            resources.ApplyResources(uxFieldsExceptionsLabel, "uxFieldsExceptionsLabel");
            uxFieldsExceptionsLabel.Name = "uxFieldsExceptionsLabel";
            // 
            // uxFieldsMergeContainer
            // 
            resources.ApplyResources(uxFieldsMergeContainer, "uxFieldsMergeContainer");
            uxFieldsMergeContainer.Control1 = uxFieldsMergeSingle;
            uxFieldsMergeContainer.Control2 = uxFieldsMergeMulti;
            uxFieldsMergeContainer.Controls.Add(uxFieldsMergeSingle);
            uxFieldsMergeContainer.Controls.Add(uxFieldsMergeMulti);
            uxFieldsMergeContainer.Controls.Add(uxFieldsMergeSingleLabel);
            uxFieldsMergeContainer.Controls.Add(uxFieldsMergeMultiLabel);
            uxFieldsMergeContainer.Label1 = uxFieldsMergeSingleLabel;
            uxFieldsMergeContainer.Label2 = uxFieldsMergeMultiLabel;
            uxFieldsMergeContainer.MinimumControlWidth = 0;
            uxFieldsMergeContainer.Name = "uxFieldsMergeContainer";
            // 
            // uxFieldsMergeSingle
            // 
            resources.ApplyResources(uxFieldsMergeSingle, "uxFieldsMergeSingle");
            uxFieldsMergeSingle.DropDownStyle = ComboBoxStyle.DropDownList;
            uxFieldsMergeSingle.DropDownWidth = 284;
            uxFieldsMergeSingle.FormattingEnabled = true;
            uxFieldsMergeSingle.InstructionTextColor = SystemColors.GrayText;
            uxFieldsMergeSingle.IsDataLoaded = false;
            uxFieldsMergeSingle.Name = "uxFieldsMergeSingle";
            uxFieldsMergeSingle.UserDelayLoadData = null;
            uxFieldsMergeSingle.SelectedIndexChanged += new EventHandler(HandleFieldsMergeSingle_SelectedIndexChanged);
            // 
            // uxFieldsMergeMulti
            // 
            resources.ApplyResources(uxFieldsMergeMulti, "uxFieldsMergeMulti");
            uxFieldsMergeMulti.DropDownStyle = ComboBoxStyle.DropDownList;
            uxFieldsMergeMulti.DropDownWidth = 284;
            uxFieldsMergeMulti.FormattingEnabled = true;
            uxFieldsMergeMulti.InstructionTextColor = SystemColors.GrayText;
            uxFieldsMergeMulti.IsDataLoaded = false;
            uxFieldsMergeMulti.Name = "uxFieldsMergeMulti";
            uxFieldsMergeMulti.UserDelayLoadData = null;
            uxFieldsMergeMulti.SelectedIndexChanged += new EventHandler(HandleFieldsMergeMulti_SelectedIndexChanged);
            // 
            // uxFieldsMergeSingleLabel
            // 
            resources.ApplyResources(uxFieldsMergeSingleLabel, "uxFieldsMergeSingleLabel");
            uxFieldsMergeSingleLabel.Name = "uxFieldsMergeSingleLabel";
            // 
            // uxFieldsMergeMultiLabel
            // 
            resources.ApplyResources(uxFieldsMergeMultiLabel, "uxFieldsMergeMultiLabel");
            uxFieldsMergeMultiLabel.Name = "uxFieldsMergeMultiLabel";
            // 
            // uxCreateLinkContainer
            // 
            resources.ApplyResources(uxCreateLinkContainer, "uxCreateLinkContainer");
            uxCreateLinkContainer.ArrangeByTabOrder = true;
            uxCreateLinkContainer.Controls.Add(uxCreateLink);
            uxCreateLinkContainer.Controls.Add(uxCreateLinkOptions);
            uxCreateLinkContainer.Name = "uxCreateLinkContainer";
            // 
            // DocumentMergingOptionControl
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(uxVersionOnMerge);
            Controls.Add(uxTabsContainer);
            Controls.Add(uxDuplicateNameLabel);
            Controls.Add(uxCreate);
            Controls.Add(uxMerge);
            Controls.Add(uxCreateLinkContainer);
            Name = "DocumentMergingOptionControl";
            uxTabsContainer.ResumeLayout(false);
            uxPages.ResumeLayout(false);
            uxPagesContainer.ResumeLayout(false);
            uxStorePageContainer.ResumeLayout(false);
            uxStorePageContainer.PerformLayout();
            uxMergeActionContainer.ResumeLayout(false);
            uxMergeActionContainer.PerformLayout();
            uxPageRangeContainer.ResumeLayout(false);
            uxPageRangeContainer.PerformLayout();
            uxTemplate.ResumeLayout(false);
            uxTemplateContainer.ResumeLayout(false);
            uxTemplateFieldContainer.ResumeLayout(false);
            uxFields.ResumeLayout(false);
            uxFieldsContainer.ResumeLayout(false);
            uxFieldsContainer.PerformLayout();
            uxFieldsMergeContainer.ResumeLayout(false);
            uxFieldsMergeContainer.PerformLayout();
            uxCreateLinkContainer.ResumeLayout(false);
            uxCreateLinkContainer.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
    }
}
