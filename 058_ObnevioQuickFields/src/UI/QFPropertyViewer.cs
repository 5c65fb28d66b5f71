using Obnevio.ComponentModel;
using Obnevio.BatchProcessor;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.UI;
using Obnevio.UI;
using Obnevio.UI.EditPanel;
using Obnevio.UI.Properties;
using Obnevio.Project;
using Obnevio.Threading;

using Obnevio.QuickFields.ComponentModel;
using PropertyValueChangedEventArgs = Obnevio.ComponentModel.PropertyValueChangedEventArgs;

namespace Obnevio.QuickFields.UI
{
    /// <summary>
    /// Provides a property viewer user interface for QuickFields.
    /// </summary>
    public class QFPropertyViewer : PropertyViewer
    {
        // Control to focus after SetItem is complete
        private Control controlToFocus = null;

        private Dictionary<SessionItemType, string> selectedCategories = new Dictionary<SessionItemType, string>();
        private Dictionary<SessionItemType, string> selectedProperties = new Dictionary<SessionItemType, string>();

        /// <summary>
        /// Creates a property viewer that is specific to QuickFields.
        /// </summary>
        public QFPropertyViewer()
        {
            // Reads the session tree viewer only for the side effect of the getter; the value is
            // discarded.
            _ = BPManager.Instance.SessionTreeViewer;

            //Enable process links in property viewer
            ProcessListContainer.ProcessList.DisableToolTips = false;

            //Track it when the user changes SelectedCategory or SelectedProperty
            this.PropertiesControl.CategoryChanged += new EventHandler(PropertiesControl_CategoryChanged);
            this.PropertiesControl.SelectedPropertyChanged += new EventHandler<ChangedEventArgs<PropertyEditPanel>>(PropertiesControl_SelectedPropertyChanged);
            this.PropertiesControl.PropertyValueChanged += new EventHandler<PropertyValueChangedEventArgs>(PropertiesControl_PropertyValueChanged);
        }

        protected override ProcessLinkListContainer CreateProcessListContainer()
        {
            return new QFProcessLinkListContainer();
        }

        /// <summary>
        /// Gets/sets the item that is displayed in this PropertyViewer.
        /// </summary>
        private ISessionItem Item
        {
            // Returns null when the base item is not an ISessionItem, which the event handlers
            // treat as nothing to record.
            get => base.Item as ISessionItem;
            set => base.Item = value;
        }

        private void PropertiesControl_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
        {
            // We won't allow a QFSession to be out of date if the user makes changes via the Property Viewer

            if (QFManager.CurrentSession != null && BPManager.Instance.CurrentItem is QFSession && e.Context.PropertyDescriptor.Name == "Name")
            {
                // This is the same as the PropertyViewer serializer updating the out of sync field
                QFManager.CurrentSession.UsingDefaultName = false;
            }
        }

        private void PropertiesControl_SelectedPropertyChanged(object sender, ChangedEventArgs<PropertyEditPanel> e)
        {
            if(Item != null)
            {
                // A cleared selection is stored as null for this item type, so the next document
                // of this type selects nothing on the third tab.
                string newValue = e.NewValue == null ? null : e.NewValue.PropertyInfo.Name;
                if (!selectedProperties.ContainsKey(Item.ItemType))
                    selectedProperties.Add(Item.ItemType, newValue);
                else
                    selectedProperties[Item.ItemType] = newValue;
            }
        }

        private void PropertiesControl_CategoryChanged(object sender, EventArgs e)
        {
            // Choices are remembered per item type, so each kind of item reopens on its own last
            // tab and property.
            if (Item != null) // Ignore initialization
            {
                if (!selectedCategories.ContainsKey(Item.ItemType))
                    selectedCategories.Add(Item.ItemType, this.PropertiesControl.SelectedCategory);
                else
                    selectedCategories[Item.ItemType] = this.PropertiesControl.SelectedCategory;
            }
        }

        private void SessionTreeViewer_StoleFocus(object sender, EventArgs<Control> e)
        {
            // Several PropertyViewers can receive this event; only the one showing the current
            // item reacts.
            if (BPManager.Instance.CurrentItem != this.Item)
            {
                // This is in regards to another PropertyViewer
                return;
            }

            // Documents follow the same rule as in SetItem: when the tree item is not to be
            // selected, focus moves to the property.
            if (Item is IDocument && !QFSettings.Current.SelectDocumentTreeItem)
            {
                FocusOnSelectedProperty();
            }
            else if (!(Item is IRevisionItem))
            {
                // 1. This can happen when process list is selected and the 1st process is deleted
                // 2. Basically if this is turned on, it will always focus on the selected property, for process PVs, this could be collapsed
                if (QFSettings.Current.SelectPropertiesOnSelect)
                {
                    // A process list has no property to focus, so its list container takes focus
                    // instead.
                    if (Item is Obnevio.BatchProcessor.ComponentModel.ProcessList)
                        ProcessListContainer.Focus();
                    else if (IsPropertySelected)
                        FocusOnSelectedProperty();
                }
            }
        }

        public override void SelectItem(ISessionItem selectedItem, SelectItemOptions selectOptions)
        {
            // The options are cast to ItemProcessorOptions; any other non-null options type throws
            // InvalidCastException here.
            if (selectOptions != null)
                controlToFocus = ((ItemProcessorOptions)selectOptions).SuggestedFocus;
            base.SelectItem(selectedItem, selectOptions); 
        }

        protected override void OnReadOnlyChanged()
        {
            if (!ReadOnly)
            {
                // When not read only, properties are always enabled, whatever the item is.
                this.PropertiesControl.Enabled = true; // Always enable for QF (especially ScratchPad)
                return;
            }

            // Read only is used to make things appear disabled, but there are certain items that
            // are allowed to be interacted with while the session is busy, namely RevisionItem. 
            if (!(Item is IRevisionItem))
                this.PropertiesControl.Enabled = !ReadOnly; // Allow changing properties on LongOperation for some (especially documents and process list, but apparently also document and its children)
        }

        protected override void SetItem(object item)
        {
            try
            {
                // Documents are not set here: the base call is made further down, only after
                // NoShowCategories is set, because hidden categories must be in place before the
                // panel is populated.
                if (!(item is IDocument))
                    base.SetItem(item);

                // Enabled is set on every SetItem, since a revision item may have forced it on for
                // the previous item.
                if (item is IRevisionItem)
                    this.PropertiesControl.Enabled = true;
                else
                    this.PropertiesControl.Enabled = !ReadOnly;

                // QF: RunProcessWrapperDesigner has own viewers, so we do not need to do any of this
                if (item is ProcessProxy && BPManager.Instance.CurrentItemDesigner is Obnevio.QuickFields.ComponentModel.Design.RunProcessWrapperDesigner)
                    return;

                if (item is IDocument)
                {
                    List<string> CategoriesToHide = new List<string>();
                    CategoriesToHide.AddRange(new string[] { "Fields","Tags","Volume","Settings"});

                    // A page drop keeps focus on the thumbnail viewer; the flag is cleared so only
                    // the one SetItem call that follows the drop takes this path.
                    if (LastSetItemCallDueToPageDrop && BPManager.Instance.ThumbnailViewer != null)
                    {
                        base.SetItem(item);
                        LastSetItemCallDueToPageDrop = false;
                        BPManager.Instance.ThumbnailViewer.Control.Focus();
                        return;
                    }

                    // If the revision tree holds selection, the document is shown without choosing
                    // a tab or property and focus returns to a tree.
                    bool RevisionTreeSelected = (bool)BPManager.Instance.RevisionTree.GetControlProperty("IsControlSelected", false);
                    if (RevisionTreeSelected)
                    {
                        // Property Viewer will be empty if it doesn't have category
                        base.SetItem(item);
                        FocusOnSessionTree();
                        return;
                    }

                    // Viewing Properties based on the L R Select
                    SessionItemType itemType = ((ISessionItem)item).ItemType;
                    string focusedCategory = selectedCategories.ContainsKey(itemType)? selectedCategories[itemType] : string.Empty;
                    // An unknown or empty category gives whatever IndexOfCategory returns for a
                    // miss, so none of the index branches below match and no property is chosen
                    // unless SelectDocumentName is set.
                    int selectedIndex = this.PropertiesControl.IndexOfCategory(focusedCategory);
                    // With the Fields tab shown, the remembered tab is ignored and index 0 drives
                    // the property choice below.
                    if (QFSettings.Current.ShowFieldsTab)
                    {
                        // Always start on the first tab
                        this.PropertiesControl.SelectedCategory = this.PropertiesControl.CategoryAtIndex(0);
                        selectedIndex = 0;
                    }

                    // Decide which property to select
                    if (!QFSettings.Current.SelectDocumentTreeItem)
                    {
                        // Using Selected Tab Or Property instead 

                        string propertyToSelect = string.Empty;

                        if (QFSettings.Current.SelectDocumentName)
                            propertyToSelect = "Name";
                            
                        else if (selectedIndex == 0)
                        {
                            // An empty template with no fields points the user at Template;
                            // otherwise Fields is chosen.
                            if (((IDocument)item).Template.IsEmptyTemplate && ((IDocument)item).Fields.Fields.Count == 0)
                                propertyToSelect = "Template";
                            else
                                propertyToSelect = "Fields";
                        }
                        else if (selectedIndex == 1)
                            propertyToSelect = "Tags";
                        else if (selectedIndex == 2)
                        {
                            // Only the third tab restores the last property picked for this item
                            // type; a stored null leaves propertyToSelect null, which the
                            // IsNullOrEmpty check below skips.
                            if (selectedProperties.ContainsKey(itemType))
                                propertyToSelect = selectedProperties[itemType];
                            else
                                propertyToSelect = "Volume";
                        }

                        // When the property comes from selectedProperties it may not be a category
                        // name, so this Remove can find nothing and all four categories stay
                        // hidden.
                        CategoriesToHide.Remove(propertyToSelect); // We don't want to hide the category if the focused property is inside of it
                        this.PropertiesControl.NoShowCategories = CategoriesToHide;

                        base.SetItem(item);

                        if(!string.IsNullOrEmpty(propertyToSelect))
                        {
                            base.SelectProperty(propertyToSelect);
                        }

                        // FocusOnSelectedProperty can cause scrolling issues (to the bottom) since the firstproperty is selected while the PV is populating
                        if (this.PropertiesControl.SelectedProperty != null)
                            FocusOnSelectedProperty();
                        else
                            FocusOnSessionTree();
                    }
                    else
                    {
                        // Selecting either Fields tab (shouldn't matter if its empty because it is auto selected) or Template Property
                        CategoriesToHide.Remove("Fields"); // We don't want to hide the category if the focused property is inside of it
                        this.PropertiesControl.NoShowCategories = CategoriesToHide;

                        base.SetItem(item);

                        FocusOnSessionTree();
                    }
                }
                else if (item is IRevisionItem)
                {
                    // Revision items never move focus into the properties; focus goes to the
                    // revision tree.
                    FocusOnSessionTree();
                }
                else if (item == BPManager.Instance.CurrentItem)
                {
                    // Selecting things other than L or R:
                    if (QFSettings.Current.SelectPropertiesOnSelect)
                    {
                        if (item is Obnevio.BatchProcessor.ComponentModel.ProcessList)
                            this.ProcessListContainer.Focus();
                        else if (this.PropertiesControl.SettingPanels.Count > 0)
                        {
                            // Document classes open on DocumentName; other items on their first
                            // property.
                            SelectFirstProperty(item);
                            FocusOnSelectedProperty();
                        }
                        else
                            FocusOnSessionTree();
                    }
                    else
                        FocusOnSessionTree();
                }
            }
            catch (Exception ex)
            {
                // Any failure while showing an item is reported to the user instead of propagating
                // out of the selection change.
                BaseProject.ShowErrorMessage(ex);
            }
        }

        private void FocusOnSessionTree()
        {
            ISessionItem focusedItem = Item;

            // The suggested focus is used once and then cleared, so a later SetItem without
            // options falls back to the tree for the item's kind.
            Control controlToSelect = this.controlToFocus;
            this.controlToFocus = null;

            if (controlToSelect == null)
            {
                // SelectedControl is basically the only difference between the Revision Tree and the QFTreeViewer
                if (focusedItem is IRevisionItem)
                    controlToSelect = BPManager.Instance.RevisionTree.Control;
                else
                    controlToSelect = BPManager.Instance.SessionTree.Control;
            }

            // Controls with custom selection focus are asked to focus their selection rather than
            // taking plain focus.
            if (controlToSelect is ICustomSelectionFocus selectionFocus)
                selectionFocus.SetSelectionFocus(false);
            else if (controlToSelect != null)
                controlToSelect.Focus();
        }

        private void FocusOnSelectedProperty()
        {
            if (this.PropertiesControl.SelectedProperty != null)
            {
                if (this.PropertiesControl.SelectedProperty.EditControl is ICustomSelectionFocus)
                    ((ICustomSelectionFocus)this.PropertiesControl.SelectedProperty.EditControl).SetSelectionFocus(false);
                else
                    this.PropertiesControl.SelectedProperty.EditControl.Focus();
            }
            else
            {
                // With nothing selected the panel itself takes focus, so focus still leaves the
                // tree.
                this.PropertiesControl.Focus();
            }
        }

        private void SelectFirstProperty(object Item)
        {
            if (Item is DocumentClass)
                this.PropertiesControl.SelectProperty(nameof(DocumentClass.DocumentName));
            else
                this.PropertiesControl.SelectFirstProperty();
        }
	}
}
