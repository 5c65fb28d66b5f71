/*
 * Builds and edits an ordered list of data revision processes, showing the selected one in a
 * step-by-step property panel container with wizard-style navigation. Processes come in through
 * SetProcesses or through the Add menu, whose entries AddProcess creates from licensed type
 * configuration files. GetConfiguredProcesses returns them in list order. Selecting a process in
 * the nested ProcessList binds it to the property container, using a cached per-process designer
 * as service provider, and rebuilds the panels list that the step buttons and the
 * Next/Previous/Skip/Finish links navigate. The panels list, the designer cache and the list of
 * not-yet-opened processes are shared state that must stay in step with the list's selection.
 */
using Obnevio.ComponentModel;
using Obnevio.Configuration;
using Obnevio.Project.Data;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.Configuration;
using Obnevio.QuickFields.Processes.Revision.Design;
using Obnevio.UI;
using Obnevio.UI.EditPanel;
using Obnevio.UI.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Processes.Revision.UI
{
    /// <summary>
    /// Tabbed user control used to configure data source processes.
    /// </summary>
    [HelpTopic(Keyword = "Real-Time Processes")]
    public class DataRevisionProcessControl2 : RtlUserControl, INameValidation
    {
        #region Private Fields

        /// <summary>
        /// Maps each key passed to AddProcess to its configuration file; a later call with the same
        /// key replaces the stored file.
        /// </summary>
        private Dictionary<string, TypeConfigurationFile> processTypes = new Dictionary<string, TypeConfigurationFile>();
        /// <summary>
        /// Processes created from the Add menu that have not been selected yet; their first
        /// selection opens the Source panel instead of Summary, and they are then removed from this
        /// list.
        /// </summary>
        private List<DataRevisionProcess> unconfiguredProcesses = new List<DataRevisionProcess>();
        /// <summary>
        /// Caches, per concrete process type, the properties the container exposed the first time a
        /// process of that type was selected, so step-button visibility is computed only once per
        /// type.
        /// </summary>
        private Dictionary<Type, PropertyInfo[]> propertiesByType = new Dictionary<Type, PropertyInfo[]>();
        /// <summary>
        /// Panels of the selected process that the container includes in sequential mode, in the
        /// container's order; CurrentPropertyIndex and the Next/Previous links index into this
        /// list.
        /// </summary>
        private List<PropertyEditPanel> panels = new List<PropertyEditPanel>();
        /// <summary>
        /// Passed to DataProcessDesigner.Create when a designer is first built for a process.
        /// </summary>
        private IServiceProvider serviceProvider;
        /// <summary>
        /// One designer per process, created lazily on selection and disposed when the process is
        /// deleted, when the list is cleared, or when the control is disposed.
        /// </summary>
        private Dictionary<DataRevisionProcess, DataProcessDesigner> designerMap = new Dictionary<DataRevisionProcess, DataProcessDesigner>();

        /// <summary>
        /// Bitmaps for the wizard links, built in the constructor and disposed in Dispose.
        /// </summary>
        private Image wizardNextImage;
        private Image wizardPrevImage;
        private Image wizardCancelImage;
        private Image wizardFinishImage;
        /// <summary>
        /// True while MoveUp_Click or MoveDown_Click reorders the list, so the selection events
        /// those moves raise do not rebind the property editor.
        /// </summary>
        private bool suspendSelectionChange;

        private IContainer components;
        private Label uxTitle;
        private ToolStrip uxProcessToolStrip;
        private ToolStripDropDownButton uxAddMenu;
        private ToolStripButton uxDeleteItem;
        private ToolStripSeparator uxProcessActionsSeparator;
        private ToolStripButton uxMoveUp;
        private ToolStripButton uxMoveDown;
        private BorderedPanel uxLinkPanel;
        private PictureBox uxAction2Image;
        private PictureBox uxAction1Image;
        private LinkLabel uxAction2;
        private LinkLabel uxAction1;
        private PropertyEditPanelContainer uxProcessProperties;
        private PictureBox uxTitlePicture;
        private ToolStrip uxPropertiesToolStrip;
        private ToolStripButton uxStepTrigger;
        private ToolStripButton uxStepOptions;
        private ToolStripButton uxStepSource;
        private ToolStripButton uxStepCriteria;
        private ToolStripButton uxStepAction;
        private HelpLink uxHelpHowDoI;
        private HelpLink uxHelpWhat;
        private ImageList uxProcessImages;
        private ToolStripLabel uxStepOptionsArrow;
        private ToolStripLabel uxStepCriteriaArrow;
        private ToolStripLabel uxStepActionsArrow;
        private ToolStripLabel uxStepTriggerArrow;
        private ProcessList uxProcesses;
        private ToolStripButton uxStepSummary;
        private Label uxNoProcessesLabel;
        private Panel uxPropertiesSpacer;
        private ContextMenuStrip uxProcessContextMenu;
        private ToolStripMenuItem uxItemCut;
        private ToolStripMenuItem uxItemPaste;
        private ToolStripMenuItem uxItemDelete;
        private ToolStripSeparator uxItemSeparator;
        private ToolStripMenuItem uxItemMoveUp;
        private ToolStripMenuItem uxItemMoveDown;
        private ToolStripMenuItem uxItemCopy;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator uxItemSeparator2;
        private ToolStripMenuItem uxItemEnabled;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="DataRevisionProcessControl2" /> class.
        /// </summary>
        public DataRevisionProcessControl2()
        {
            InitializeComponent();
            // Each icon is converted to a bitmap inside a using block, so only the converted
            // bitmap outlives the temporary Icon.
            using (Icon icon = new Icon(Resources.DataSourceTab, 32, 32))
            { uxTitlePicture.Image = icon.ToBitmap(); }
            using (Icon icon = new Icon(Resources.UpArrow, 16, 16))
            {
                // ToBitmap is called once for the toolbar button and once for the menu item, so
                // the two items get separate bitmaps.
                uxMoveUp.Image = icon.ToBitmap();
                uxItemMoveUp.Image = icon.ToBitmap();
            }
            using (Icon icon = new Icon(Resources.DownArrow, 16, 16))
            {
                uxMoveDown.Image = icon.ToBitmap();
                uxItemMoveDown.Image = icon.ToBitmap();
            }
            using (Icon icon = new Icon(Resources.SourceInformationIcon, 16, 16))
            { uxAddMenu.Image = icon.ToBitmap(); }
            using (Icon icon = new Icon(Resources.DeleteIcon, 16, 16))
            {
                uxDeleteItem.Image = icon.ToBitmap();
                uxItemDelete.Image = icon.ToBitmap();
            }
            using (Icon icon = new Icon(Resources.CutIcon, 16, 16))
            { uxItemCut.Image = icon.ToBitmap(); }
            using (Icon icon = new Icon(Resources.CopyIcon, 16, 16))
            { uxItemCopy.Image = icon.ToBitmap(); }
            using (Icon icon = new Icon(Resources.PasteIcon, 16, 16))
            { uxItemPaste.Image = icon.ToBitmap(); }

            // The next and previous arrows come from one source image: a 90° rotation gives next,
            // and a 90° rotation with a horizontal flip gives previous as its mirror.
            wizardNextImage = new Bitmap(Resources.Arrow, 16, 16);
            wizardNextImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
            wizardPrevImage = new Bitmap(Resources.Arrow, 16, 16);
            wizardPrevImage.RotateFlip(RotateFlipType.Rotate90FlipX);
            wizardFinishImage = new Bitmap(Resources.Finish, 16, 16);
            using (Icon icon = new Icon(Resources.SkipWizard, 16, 16))
            { wizardCancelImage = icon.ToBitmap(); }

            // Keeps the container in sequential mode, which Processes_SelectedIndexChanged relies
            // on when it asks which panels to include in the panels list.
            uxProcessProperties.AutoResetIsSequential = false;
            uxProcessProperties.IsSequential = true;
            uxProcessProperties.SelectedPropertyChanged += ProcessProperties_SelectedPropertyChanged;
            uxProcessProperties.PropertyValueChanged += ProcessProperties_PropertyValueChanged;

            // Tags must equal property names: StepButton_Click looks up a panel by Tag,
            // UpdateStepItems checks the button whose Tag equals the shown property, and
            // UpdateStepItemVisibility matches Tags against a type's property names.
            uxStepSource.Tag = "Source";
            uxStepOptions.Tag = "Options";
            uxStepCriteria.Tag = "Criteria";
            uxStepAction.Tag = "Action";
            uxStepTrigger.Tag = "Trigger";
            uxStepSummary.Tag = "Summary";

            //Remove the margin around toolstrip corners
            uxPropertiesToolStrip.Renderer = ToolStripWithCornersRenderer.Default;
            uxProcessToolStrip.Renderer = ToolStripWithCornersRenderer.Default;

            // With no processes yet, this hides the wizard links and places the two toolstrips.
            UpdateActionLinks();
            UpdateControlLayout();
        }
        #region Public Properties

        /// <summary>
        /// Gets or sets the service provider.
        /// </summary>
        /// <value>The service provider.</value>
        public IServiceProvider ServiceProvider
        {
            get { return serviceProvider; }
            // Must be set before a process is first selected, because each designer is created
            // with the value current at that moment and then reused from designerMap.
            set { serviceProvider = value; }
        }

        #endregion

        #region Internal Properties

        /// <summary>
        /// Returns the position in panels of the first panel the container reports as visible, or
        /// -1 when none is visible, for example while panels is empty.
        /// </summary>
        private int CurrentPropertyIndex
        {
            get
            {
                for (int i = 0; i < panels.Count; i++)
                {
                    if (uxProcessProperties.IsPanelVisible(panels[i]))
                    {
                        return i;
                    }
                }
                return -1;
            }
        }

        private TypeConfigurationFile ConfigureDataWizardFile
        {
            get
            {
                // Fetches the default type configuration registered under the "dataSourceWizard"
                // key.
                return QFConfigurationFileManager.RetrieveDefaultType("dataSourceWizard");
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds the process.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="file">The file.</param>
        public void AddProcess(string key, TypeConfigurationFile file)
        {
            // Don't add any processes that aren't licensed.
            if (LicenseManager.CheckIfObjectIsLicensed(file.Type, typeof(DataRevisionProcess)) == true)
            {
                // Only types that pass the license check are stored or offered in the Add menu.
                processTypes[key] = file;

                // The type's display-name attribute wins over file.DisplayName, and the
                // description becomes the menu tooltip.
                string name = AttributeHelper.GetDisplayName(file.Type, file.DisplayName);
                string description = AttributeHelper.GetDescription(file.Type, string.Empty);
                BitmapAttribute bitmapAttribute = AttributeHelper.GetAttribute<BitmapAttribute>(file.Type);

                ToolStripMenuItem menuItem = new ToolStripMenuItem(name);
                menuItem.Name = key;
                menuItem.Text = name;
                menuItem.ToolTipText = description;
                // The click handler reads the configuration file back from the Tag to create the
                // new process.
                menuItem.Tag = file;
                if (bitmapAttribute != null)
                {
                    menuItem.Image = bitmapAttribute.Image;
                }
                menuItem.Click += ProcessTypeMenuItem_Clicked;
                uxAddMenu.DropDownItems.Add(menuItem);
                // The Add menu only becomes enabled once at least one licensed type has been
                // added.
                uxAddMenu.Enabled = true;
            }
        }

        /// <summary>
        /// Returns the key for the current process type.
        /// </summary>
        /// <value>The current process type.</value>
        public string CurrentProcessType
        {
            get
            {
                // Returns an empty string with no selection; otherwise it returns the selected
                // process's ToString text.
                if (uxProcesses.SelectedItem == null)
                {
                    return string.Empty;
                }
                else
                {
                    return uxProcesses.SelectedItem.ToString();
                }
            }
        }

        /// <summary>
        /// Sets the processes.
        /// </summary>
        /// <param name="revisionProcesses">The revision processes.</param>
        public void SetProcesses(IList<RevisionProcess> revisionProcesses)
        {
            // ClearProcesses disposes existing designers and empties the panels and unconfigured
            // lists before the new set is loaded.
            ClearProcesses();

            foreach (RevisionProcess process in revisionProcesses)
            {
                if (process is DataRevisionProcess)
                {
                    // Only DataRevisionProcess entries are shown. ProcessList.AddProcess selects
                    // each one as it is added, so the last loaded process ends up selected.
                    uxProcesses.AddProcess((DataRevisionProcess)process);
                }
            }
            // The empty-list hint shows only when no process was loaded.
            uxNoProcessesLabel.Visible = uxProcesses.Items.Count == 0;
        }

        /// <summary>
        /// Gets the processes.
        /// </summary>
        /// <returns>IList&lt;DataProcess&gt;.</returns>
        public IList<DataRevisionProcess> GetConfiguredProcesses()
        {
            // Commits the value being edited in the open panel so the returned processes include
            // it.
            uxProcessProperties.SaveCurrentValue();
            List<DataRevisionProcess> results = new List<DataRevisionProcess>();
            // Walks the list's items, so the result follows the order the user arranged with Move
            // Up/Down or drag/drop.
            foreach (object item in uxProcesses.Items)
            {
                if (item is DataRevisionProcess)
                {
                    results.Add((DataRevisionProcess)item);
                }
            }
            return results;
        }

        /// <summary>
        /// Gets the lone sources for this project.
        /// </summary>
        /// <returns>A <see cref="IList{T}"/> containing the lone sources for this project, an empty list if there are no lone sources.</returns>
        public IList<SourceInformation> GetLoneSources()
        {
            // Returns a new empty list on every call.
            return new List<SourceInformation>();
        }

        /// <summary>
        /// Sets the lone sources that should be handled if this control is included in <see cref="ProjectWizard"/>.
        /// </summary>
        /// <param name="sources">A <see cref="List{T}"/> containing the lone sources.</param>
        public void SetLoneSources(List<SourceInformation> sources)
        {
        }

        /// <summary>
        /// Called before this control is being shown in the project wizard.
        /// </summary>
        /// <remarks>This will cause the property editor to update the selected object.</remarks>
        internal void NotifyBeforeShow()
        {
            // Setting the object to null and back makes the container bind the same object again,
            // so its panels are refreshed before the wizard shows the control.
            object selectedObject = uxProcessProperties.SelectedObject;
            uxProcessProperties.SelectedObject = null;
            uxProcessProperties.SelectedObject = selectedObject;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Releases the unmanaged resources used by the System.Windows.Forms.Control and
        /// its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources;
        /// false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                // Disposes each cached designer and the four wizard link images; the container and
                // its controls are released through components and the base class.
                processTypes.Clear();
                unconfiguredProcesses.Clear();
                propertiesByType.Clear();
                panels.Clear();
                foreach (DataProcessDesigner designer in designerMap.Values)
                {
                    designer.Dispose();
                }
                designerMap.Clear();

                if (wizardCancelImage != null)
                {
                    wizardCancelImage.Dispose();
                }
                if (wizardFinishImage != null)
                {
                    wizardFinishImage.Dispose();
                }
                if (wizardNextImage != null)
                {
                    wizardNextImage.Dispose();
                }
                if (wizardPrevImage != null)
                {
                    wizardPrevImage.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets a value indicating whether right to left layout should be performed on RightToLeftChanged.
        /// </summary>
        /// <remarks>
        /// We set this to false to avoid other controls being right to left converted unexpectedly.
        /// </remarks>
        /// <value><c>true</c> if right to left layout; otherwise, <c>false</c>.</value>
        protected override bool RightToLeftAutoLayout
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        ///Raises the RightToLeftChanged event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);

            // The context menu is not a child control, so its direction is copied here.
            uxProcessContextMenu.RightToLeft = this.RightToLeft;

            // The step arrows point in reading direction: ► for left-to-right, ◄ for
            // right-to-left.
            string arrowText = this.RightToLeft == System.Windows.Forms.RightToLeft.Yes ? "◄" : "►";
            uxStepCriteriaArrow.Text = arrowText;
            uxStepActionsArrow.Text = arrowText;
            uxStepTriggerArrow.Text = arrowText;
            uxStepOptionsArrow.Text = arrowText;

            // UpdateActionLinks afterwards repositions the links and swaps the arrow images for
            // the new direction.
            RtlConverter.ConvertChildren(this, false);

            // Note: we are converting these to RTL manually in this case as we do not want the child controls
            // of the tool strip to be accidentally RTL converted, and the tool strip items do not use RTL properly.
            UpdateActionLinks();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Loops on the first item because DeleteProcess removes it, so the count shrinks by one
        /// each pass until the list is empty.
        /// </summary>
        private void ClearProcesses()
        {
            // Always take the first item since DeleteProcess() removes this item.
            while (uxProcesses.Items.Count > 0)
            {
                DataRevisionProcess revisionProcess = (DataRevisionProcess)uxProcesses.Items[0];
                DeleteProcess(revisionProcess);
            }
            unconfiguredProcesses.Clear();
            panels.Clear();
        }

        /// <summary>
        /// Returns null for a null process. Otherwise it creates the designer on first request and
        /// returns the cached one after that.
        /// </summary>
        private DataProcessDesigner GetProcessDesginer(DataRevisionProcess process)
        {
            if (process == null)
            {
                return null;
            }
            if (!designerMap.ContainsKey(process))
            {
                designerMap[process] = DataProcessDesigner.Create(process, serviceProvider);
            }
            return designerMap[process];
        }

        private void StepButton_Click(object sender, EventArgs e)
        {
            // The button's Tag holds the property name of the panel it opens.
            ToolStripButton button = (ToolStripButton)sender;

            // The current edit is saved before another panel is shown, so switching steps does not
            // lose it.
            uxProcessProperties.SaveCurrentValue();
            PropertyEditPanel panel = uxProcessProperties.FindPropertyPanel((string)button.Tag);
            uxProcessProperties.ShowPanel(panel);
            UpdateStepItems();
        }

        private void ProcessTypeMenuItem_Clicked(object sender, EventArgs e)
        {
            if (sender is ToolStripMenuItem)
            {
                TypeConfigurationFile file = ((ToolStripMenuItem)sender).Tag as TypeConfigurationFile;
                if (file != null)
                {
                    // Creates the new process from the configuration file stored in the clicked
                    // menu item's Tag.
                    DataRevisionProcess process = file.CreateInstance<DataRevisionProcess>();

                    bool uniqueName = true;
                    // Suffixes start at 2. Example: display name "Email" with existing "Email" and
                    // "email 2" gives "Email 2" after the first pass, then "Email 3" after the
                    // second, since the comparison ignores case.
                    int nameCounter = 2;
                    string displayName = AttributeHelper.GetDisplayName(file.Type, file.DisplayName);
                    string name = displayName;

                    do
                    {
                        uniqueName = true;
                        foreach (object item in uxProcesses.Items)
                        {
                            // Uses the same case-insensitive comparison as
                            // INameValidation.ValidateName, so generated names pass that check.
                            if ((item is DataRevisionProcess) && 0 == string.Compare(((DataRevisionProcess)item).Name, name, StringComparison.CurrentCultureIgnoreCase))
                            {
                                uniqueName = false;
                                // On a clash, the scan starts over with the next numbered
                                // candidate.
                                name = $"{displayName} {nameCounter++}";
                                break;
                            }
                        }
                    } while (!uniqueName);

                    process.Name = name;
                    uxNoProcessesLabel.Visible = false;
                    // Must come before AddProcess: adding selects the item, which raises
                    // SelectedIndexChanged, and that handler opens the Source panel only for
                    // processes already in this list.
                    unconfiguredProcesses.Add(process);
                    uxProcesses.AddProcess(process);
                }
            }
        }

        private void ProcessProperties_PropertyValueChanged(object sender, Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            // The list shows each process's summary, so it is redrawn when that property changes.
            if (e.Context.PropertyDescriptor.Name == "Summary")
            {
                uxProcesses.RefreshItems();
            }
        }

        private void ProcessProperties_SelectedPropertyChanged(object sender, ChangedEventArgs<PropertyEditPanel> e)
        {
            // Refreshes the wizard links and step-button highlighting for the newly shown panel,
            // then asks the container to update that panel's property value.
            if (e.NewValue != null)
            {
                UpdateActionLinks();
                UpdateStepItems();
                if (e.NewValue != null && e.NewValue.PropertyInfo != null)
                {
                    uxProcessProperties.UpdatePropertyValue(e.NewValue.PropertyInfo.Name);
                }
            }
        }

        private void HandleQueryPropertyReadOnly(object sender, PropertyEditPanelContainer.QueryPropertyReadOnlyEventArgs e)
        {
            DataRevisionProcess dataProcess = uxProcesses.SelectedItem as DataRevisionProcess;
            // A disabled process shows all its properties read-only; with no selection, nothing is
            // read-only.
            e.IsReadOnly = dataProcess != null && !dataProcess.Enabled;
        }

        private void Processes_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skips the rebinding when the list selection already matches the edited object, or
            // while a move operation is reordering items.
            if (uxProcesses.SelectedItem != uxProcessProperties.SelectedObject && !suspendSelectionChange)
            {
                DataRevisionProcess selectedProcess = uxProcesses.SelectedItem as DataRevisionProcess;
                DataProcessDesigner designer = GetProcessDesginer(selectedProcess);

                // Saves the edit on the previous process before the container switches objects;
                // the designer is set as service provider before the new object is bound.
                uxProcessProperties.SaveCurrentValue();
                uxProcessProperties.ServiceProvider = designer;
                uxProcessProperties.SelectedObject = selectedProcess;

                // Rebuilds panels from scratch for the new object and remembers the Source and
                // Summary panels, if present, as landing pages.
                panels.Clear();
                PropertyEditPanel sourcePanel = null;
                PropertyEditPanel summaryPanel = null;
                ReadOnlyCollection<PropertyEditPanel> panelItems = uxProcessProperties.GetProperties();
                for (int i = 0; i < panelItems.Count; i++)
                {
                    // Only panels the container includes in sequential mode become navigation
                    // steps.
                    if (uxProcessProperties.IncludePanelInSequentialMode(panelItems[i]))
                    {
                        if (panelItems[i].PropertyInfo.Name == "Source")
                        {
                            sourcePanel = panelItems[i];
                        }
                        else if (panelItems[i].PropertyInfo.Name == "Summary")
                        {
                            summaryPanel = panelItems[i];
                        }
                        panels.Add(panelItems[i]);
                    }
                }

                if (selectedProcess != null)
                {
                    // Runs after SelectedObject is set, because UpdateStepItemVisibility reads the
                    // container's current panels when it first sees a type.
                    UpdateStepItemVisibility(selectedProcess);

                    // A newly added process opens at Source to start configuration; an existing
                    // one opens at Summary. Either falls back to the container's first panel when
                    // the named panel is missing.
                    if (unconfiguredProcesses.Contains(selectedProcess))
                    {
                        uxProcessProperties.ShowPanel(sourcePanel ?? panelItems[0]);
                        unconfiguredProcesses.Remove(selectedProcess);
                    }
                    else
                    {
                        uxProcessProperties.ShowPanel(summaryPanel ?? panelItems[0]);
                    }
                }

                UpdateActionLinks();
                UpdateStepItems();
            }

            // These run even when rebinding was skipped, so buttons stay correct after a move.
            // Example: with 3 items and index 2 selected, Move Down is disabled because 2 < 2 is
            // false.
            uxDeleteItem.Enabled = uxProcesses.CanDelete();
            uxMoveUp.Enabled = uxProcesses.SelectedItem != null && uxProcesses.SelectedIndex > 0;
            uxMoveDown.Enabled = uxProcesses.SelectedItem != null && uxProcesses.SelectedIndex < uxProcesses.Items.Count - 1;
        }

        /// <summary>
        /// Builds up to two links from the current panel position. Example with 5 panels: at index
        /// 0 only "start wizard" shows; at 1, Next plus Skip; at 2 and 3, Next plus Previous; at 4,
        /// Finish plus Previous. With 2 panels, index 1 shows Finish plus Skip.
        /// </summary>
        private void UpdateActionLinks()
        {
            // False only when the first link is Finish, which changes how that link's text and
            // image are ordered below.
            bool useWizardNext = true;
            if (uxProcesses.Items.Count == 0 || uxProcesses.SelectedItem == null)
            {
                uxAction1.Visible = false;
                uxAction1Image.Visible = false;
                uxAction1.Tag = null;

                uxAction2.Visible = false;
                uxAction2Image.Visible = false;
                uxAction2.Tag = null;

                uxLinkPanel.Visible = false;
            }
            else
            {
                int propertyIndex = CurrentPropertyIndex;
                // Hides both links when no panel in panels is visible.
                if (propertyIndex < 0 || propertyIndex >= panels.Count)
                {
                    uxAction1.Visible = false;
                    uxAction1Image.Visible = false;
                    uxAction1.Tag = null;

                    uxAction2.Visible = false;
                    uxAction2Image.Visible = false;
                    uxAction2.Tag = null;
                    return;
                }

                if (propertyIndex > 0 && propertyIndex < panels.Count)
                {
                    // The last panel offers Finish instead of Next.
                    if (propertyIndex == panels.Count - 1)
                    {
                        uxAction1.Text = Resources.DataSourceProperty_Finish;
                        uxAction1Image.Image = wizardFinishImage;
                        uxAction1.Tag = LinkAction.FinishWizard;
                        useWizardNext = false;
                    }
                    else
                    {
                        uxAction1.Text = string.Format(Resources.DataSourceProperty_Next, panels[propertyIndex + 1].Title);
                        // In right-to-left layout the arrow images are swapped so they point along
                        // the reading direction.
                        uxAction1Image.Image = RightToLeft == System.Windows.Forms.RightToLeft.No ? wizardNextImage : wizardPrevImage;
                        uxAction1.Tag = LinkAction.Next;
                    }
                    // From the first step after index 0, the second link skips the wizard instead
                    // of going back.
                    if (propertyIndex == 1)
                    {
                        uxAction2.Text = Resources.DataSourceProperty_Skip;
                        uxAction2Image.Image = wizardCancelImage;
                        uxAction2.Tag = LinkAction.CancelWizard;
                    }
                    else
                    {
                        uxAction2.Text = string.Format(Resources.DataSourceProperty_Previous, panels[propertyIndex - 1].Title);
                        uxAction2Image.Image = RightToLeft == System.Windows.Forms.RightToLeft.No ? wizardPrevImage : wizardNextImage;
                        uxAction2.Tag = LinkAction.Previous;
                    }
                    uxAction1.Visible = true;
                    uxAction1Image.Visible = true;
                }
                else
                {
                    // At index 0 the only link starts the wizard, which jumps to the Source panel.
                    uxAction2.Text = Resources.DataSourceProperty_Wizard;
                    uxAction2Image.Image = Resources.ProcessWizard;
                    uxAction2.Tag = LinkAction.StartWizard;
                    uxAction1.Visible = false;
                    uxAction1Image.Visible = false;
                    uxAction1.Tag = null;
                }

                uxAction2.Visible = true;
                uxAction2Image.Visible = true;

                uxLinkPanel.Visible = true;
            }

            // Calculate the positions based on right to left
            if (RightToLeft == System.Windows.Forms.RightToLeft.No)
            {
                // Left-to-right: the first link is right-aligned inside the panel padding, with
                // the arrow image outside the text for Next and before the text for Finish; the
                // second link keeps its layout position.
                if (useWizardNext)
                {
                    uxAction1Image.Left = uxLinkPanel.Width - uxLinkPanel.Padding.Right - uxAction1Image.Width;
                    uxAction1.Left = uxAction1Image.Left - uxAction1.Width;
                }
                else
                {
                    uxAction1.Left = uxLinkPanel.Width - uxLinkPanel.Padding.Right - uxAction1.Width;
                    uxAction1Image.Left = uxAction1.Left - uxAction1Image.Width;
                }
            }
            else
            {
                // Right-to-left mirrors the first link to the left padding and right-aligns the
                // second link with its image outermost.
                if (useWizardNext)
                {
                    uxAction1Image.Left = uxLinkPanel.Padding.Left;
                    uxAction1.Left = uxAction1Image.Right;
                }
                else
                {
                    uxAction1.Left = uxLinkPanel.Padding.Left;
                    uxAction1Image.Left = uxAction1.Right;
                }

                uxAction2Image.Left = uxLinkPanel.Width - uxLinkPanel.Padding.Right - uxAction2Image.Width;
                uxAction2.Left = uxAction2Image.Left - uxAction2.Width;
            }

            // Assume the tags haven't change as we are only performing layout
            uxAction1Image.Tag = uxAction1.Tag;
            // Each image carries the same action as its link, so clicking either one runs the same
            // handler.
            uxAction2Image.Tag = uxAction2.Tag;
        }

        private void UpdateStepItems()
        {
            // Handle case where all items are removed while Properties showing Source Information
            if (uxProcesses.Items.Count == 0)
            {
                // Disables and unchecks every step item, arrow labels included, because there is
                // no process left to edit.
                foreach (ToolStripItem item in uxPropertiesToolStrip.Items)
                {
                    item.Enabled = false;
                    if (item is ToolStripButton)
                    {
                        ((ToolStripButton)item).Checked = false;
                    }
                }
                return;
            }

            int propertyIndex = CurrentPropertyIndex;
            // Reports the state in debug builds and returns without changing the buttons.
            if (propertyIndex < 0 || propertyIndex >= panels.Count)
            {
                Debug.Assert(false, "No properties are selected");
                return;
            }
            PropertyEditPanel selectedPanel = panels[propertyIndex];
            string selectedProperty = selectedPanel != null ? selectedPanel.PropertyInfo.Name : null;
            foreach (ToolStripItem item in uxPropertiesToolStrip.Items)
            {
                // All items are enabled only while the container has an object, and just the
                // button whose Tag equals the shown property is checked.
                item.Enabled = uxProcessProperties.SelectedObject != null;
                if (item is ToolStripButton)
                {
                    ((ToolStripButton)item).Checked = item.Enabled && selectedProperty == (string)item.Tag;
                }
            }
        }

        private void UpdateStepItemVisibility(DataRevisionProcess process)
        {
            // The first time a type is seen, its property list is taken from the panels the
            // container currently shows for this process and cached by type.
            Type type = process.GetType();
            if (!propertiesByType.ContainsKey(type))
            {
                List<PropertyInfo> properties = new List<PropertyInfo>();
                foreach (PropertyEditPanel panel in uxProcessProperties.GetProperties())
                {
                    properties.Add(panel.PropertyInfo);
                }
                propertiesByType.Add(type, properties.ToArray());
            }

            // A step button is kept visible only if its Tag names one of the type's properties;
            // the Summary button is never hidden here.
            List<ToolStripItem> visibleItems = new List<ToolStripItem>();
            foreach (PropertyInfo prop in propertiesByType[type])
            {
                foreach (ToolStripItem item in uxPropertiesToolStrip.Items)
                {
                    if ((item is ToolStripButton) && item != uxStepSummary && ((string)item.Tag == prop.Name))
                    {
                        visibleItems.Add(item);
                        break;
                    }
                }
            }
            foreach (ToolStripItem item in uxPropertiesToolStrip.Items)
            {
                if ((item is ToolStripButton) && item != uxStepSummary)
                {
                    item.Visible = visibleItems.Contains(item);

                    // Each arrow label follows its button's visibility by naming convention, for
                    // example uxStepCriteria and uxStepCriteriaArrow.
                    string arrowName = $"{item.Name}Arrow";
                    foreach (ToolStripItem arrowItem in uxPropertiesToolStrip.Items)
                    {
                        if (arrowItem.Name == arrowName)
                        {
                            arrowItem.Visible = item.Visible;
                        }
                    }
                }
            }
        }

        private void DeleteProcess(DataRevisionProcess process)
        {
            // The process's designer is disposed before the item leaves the list, so no cached
            // designer outlives its process.
            if (designerMap.ContainsKey(process))
            {
                designerMap[process].Dispose();
                designerMap.Remove(process);
            }

            // RemoveProcess selects a neighbouring item, which raises SelectedIndexChanged and
            // rebinds the editor to it.
            uxProcesses.RemoveProcess(process);
            uxNoProcessesLabel.Visible = uxProcesses.Items.Count == 0;
        }

        private void ActionLinkImage_Clicked(object sender, EventArgs e)
        {
            PictureBox imagePictureBox = sender as PictureBox;
            // Ignores clicks on images whose Tag holds no action, such as while the links are
            // hidden.
            if (imagePictureBox != null && imagePictureBox.Tag is LinkAction)
            {
                DoLinkAction((LinkAction)imagePictureBox.Tag);
            }
        }

        private void ActionLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LinkLabel linkLabel = sender as LinkLabel;
            if (linkLabel != null && linkLabel.Tag is LinkAction)
            {
                DoLinkAction((LinkAction)linkLabel.Tag);
            }
        }

        /// <summary>
        /// Each case saves the current edit before changing panels. Next and Previous do nothing
        /// when there is no neighbouring panel, for example Next on the last panel.
        /// </summary>
        private void DoLinkAction(LinkAction action)
        {
            switch (action)
            {
                case LinkAction.StartWizard:
                    {
                        // Starting the wizard jumps to the Source panel.
                        uxProcessProperties.SaveCurrentValue();
                        PropertyEditPanel sourcePanel = uxProcessProperties.FindPropertyPanel("Source");
                        uxProcessProperties.ShowPanel(sourcePanel);
                        break;
                    }
                case LinkAction.CancelWizard:
                case LinkAction.FinishWizard:
                    {
                        // Skip and Finish both leave the wizard by showing the Summary panel.
                        uxProcessProperties.SaveCurrentValue();
                        PropertyEditPanel summaryPanel = uxProcessProperties.FindPropertyPanel("Summary");
                        uxProcessProperties.ShowPanel(summaryPanel);
                        break;
                    }
                case LinkAction.Next:
                    {
                        uxProcessProperties.SaveCurrentValue();
                        int propertyIndex = CurrentPropertyIndex;
                        if (propertyIndex >= 0 && propertyIndex < panels.Count - 1)
                        {
                            uxProcessProperties.ShowPanel(panels[propertyIndex + 1]);
                        }
                        break;
                    }
                case LinkAction.Previous:
                    {
                        uxProcessProperties.SaveCurrentValue();
                        int propertyIndex = CurrentPropertyIndex;
                        if (propertyIndex > 0 && propertyIndex < panels.Count)
                        {
                            uxProcessProperties.ShowPanel(panels[propertyIndex - 1]);
                        }
                        break;
                    }
            }
        }

        private void DeleteItem_Click(object sender, EventArgs e)
        {
            // Relies on the Delete button being enabled only when the list reports CanDelete.
            DeleteProcess((DataRevisionProcess)uxProcesses.SelectedItem);
        }

        private void MoveUp_Click(object sender, EventArgs e)
        {
            // The flag makes SelectedIndexChanged, raised by the remove, insert and reselect, skip
            // rebinding the editor; the handler still updates the button states.
            suspendSelectionChange = true;
            object item = uxProcesses.SelectedItem;
            int index = uxProcesses.SelectedIndex;
            // Relies on Move Up being enabled only when SelectedIndex > 0, so index - 1 is a valid
            // position.
            uxProcesses.Items.RemoveAt(index);
            uxProcesses.Items.Insert(index - 1, item);
            uxProcesses.SelectedItem = item;
            suspendSelectionChange = false;
        }

        private void MoveDown_Click(object sender, EventArgs e)
        {
            suspendSelectionChange = true;
            object item = uxProcesses.SelectedItem;
            int index = uxProcesses.SelectedIndex;
            uxProcesses.Items.RemoveAt(index);
            // Relies on Move Down being enabled only when the item is not last, so index + 1 is at
            // most the shortened list's count.
            uxProcesses.Items.Insert(index + 1, item);
            uxProcesses.SelectedItem = item;
            suspendSelectionChange = false;
        }

        private void UpdateControlLayout()
        {
            // Reduce spacing between items to eliminate visual gap.
            uxProcessProperties.Spacing = 0;

            // Position groups in a two-column layout.
            const int contentLeft = 12;
            const int contentTop = 54;
            // The process toolstrip is placed at the fixed content origin and given the process
            // list's width.
            uxProcessToolStrip.Bounds = new Rectangle(contentLeft, contentTop, uxProcesses.Width, uxProcessToolStrip.Height);
            // The properties toolstrip starts just right of the process toolstrip, separated by
            // both strips' margins, at the same top and with the property container's width.
            uxPropertiesToolStrip.Bounds = new Rectangle(uxProcessToolStrip.Right + uxProcessToolStrip.Margin.Right + uxPropertiesToolStrip.Margin.Left, uxProcessToolStrip.Top, uxProcessProperties.Width, uxPropertiesToolStrip.Height);
        }

        private void Processes_MouseUp(object sender, MouseEventArgs e)
        {
            // The context menu opens only when a right-click lands on an item's rectangle; clicks
            // on empty list space show nothing.
            if (e.Button == MouseButtons.Right)
            {
                for (int i = 0; i < uxProcesses.Items.Count; i++)
                {
                    Rectangle bounds = uxProcesses.GetItemRectangle(i);
                    if (bounds.Contains(e.Location))
                    {
                        uxProcessContextMenu.Show(uxProcesses, e.Location);
                    }
                }
            }
        }

        private void ProcessContextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Delete and the move items call the toolbar handlers, so the menu and the toolbar
            // share the same behaviour.
            if (e.ClickedItem == uxItemCut)
            {
                uxProcesses.Cut();
            }
            else if (e.ClickedItem == uxItemCopy)
            {
                uxProcesses.Copy();
            }
            else if (e.ClickedItem == uxItemPaste)
            {
                uxProcesses.Paste();
            }
            else if (e.ClickedItem == uxItemDelete)
            {
                DeleteItem_Click(uxDeleteItem, EventArgs.Empty);
            }
            else if (e.ClickedItem == uxItemMoveUp)
            {
                MoveUp_Click(uxMoveUp, EventArgs.Empty);
            }
            else if (e.ClickedItem == uxItemMoveDown)
            {
                MoveDown_Click(uxMoveDown, EventArgs.Empty);
            }
            else if (e.ClickedItem == uxItemEnabled)
            {
                // Toggles the selected process's Enabled flag, which the Opening handler only
                // allows for processes not marked AlwaysDisabled.
                DataRevisionProcess revisionSource = (DataRevisionProcess)uxProcesses.SelectedItem;
                revisionSource.Enabled = !revisionSource.Enabled;
                // Only that item's rectangle is redrawn, and GetItemEnabled gives it the new
                // enabled look.
                uxProcesses.Invalidate(uxProcesses.GetItemRectangle(uxProcesses.SelectedIndex));
            }
        }

        private void ProcessContextMenu_Opening(object sender, CancelEventArgs e)
        {
            // Enables items from the current selection each time the menu opens, mirroring the
            // toolbar's rules for delete and move.
            uxItemCut.Enabled = uxProcesses.CanCut();
            uxItemCopy.Enabled = uxProcesses.CanCopy();
            uxItemPaste.Enabled = uxProcesses.CanPaste();
            uxItemDelete.Enabled = uxProcesses.CanDelete();
            uxItemMoveUp.Enabled = uxProcesses.SelectedItem != null && uxProcesses.SelectedIndex > 0;
            uxItemMoveDown.Enabled = uxProcesses.SelectedItem != null && uxProcesses.SelectedIndex < uxProcesses.Items.Count - 1;
            // The Enabled item is disabled for processes marked AlwaysDisabled, and its check mark
            // shows the process's current Enabled value.
            uxItemEnabled.Enabled = uxProcesses.SelectedItem is DataRevisionProcess && !((DataRevisionProcess)uxProcesses.SelectedItem).AlwaysDisabled;
            uxItemEnabled.Checked = uxProcesses.SelectedItem is DataRevisionProcess && ((DataRevisionProcess)uxProcesses.SelectedItem).Enabled;
        }
        #endregion

        #region INameValidation Members

        /// <summary>
        /// Rejects a name that matches any listed process by case-insensitive current-culture
        /// comparison and returns the formatted error; otherwise it returns true with a null error.
        /// </summary>
        bool INameValidation.ValidateName(string name, out string validationError)
        {
            foreach (object item in uxProcesses.Items)
            {
                if ((item is DataRevisionProcess) && 0 == string.Compare(((DataRevisionProcess)item).Name, name, StringComparison.CurrentCultureIgnoreCase))
                {
                    validationError = string.Format(Resources.ProcessNameExists, name);
                    return false;
                }
            }
            validationError = null;
            return true;
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Creates the child controls, applies localized resources and wires the event handlers
        /// used above; the step buttons' Tags are set afterwards in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DataRevisionProcessControl2));
            uxTitlePicture = new PictureBox();
            uxTitle = new Label();
            uxProcessToolStrip = new ToolStrip();
            uxAddMenu = new ToolStripDropDownButton();
            uxDeleteItem = new ToolStripButton();
            uxProcessActionsSeparator = new ToolStripSeparator();
            uxMoveUp = new ToolStripButton();
            uxMoveDown = new ToolStripButton();
            uxLinkPanel = new BorderedPanel();
            uxAction2Image = new PictureBox();
            uxAction2 = new LinkLabel();
            uxAction1Image = new PictureBox();
            uxAction1 = new LinkLabel();
            uxProcessProperties = new PropertyEditPanelContainer();
            uxPropertiesToolStrip = new ToolStrip();
            uxStepSummary = new ToolStripButton();
            toolStripSeparator1 = new ToolStripSeparator();
            uxStepSource = new ToolStripButton();
            uxStepCriteriaArrow = new ToolStripLabel();
            uxStepCriteria = new ToolStripButton();
            uxStepActionsArrow = new ToolStripLabel();
            uxStepAction = new ToolStripButton();
            uxStepTriggerArrow = new ToolStripLabel();
            uxStepTrigger = new ToolStripButton();
            uxStepOptionsArrow = new ToolStripLabel();
            uxStepOptions = new ToolStripButton();
            uxProcessImages = new ImageList(components);
            uxHelpHowDoI = new HelpLink();
            uxHelpWhat = new HelpLink();
            uxProcesses = new ProcessList();
            uxNoProcessesLabel = new Label();
            uxPropertiesSpacer = new Panel();
            uxProcessContextMenu = new ContextMenuStrip(components);
            uxItemCut = new ToolStripMenuItem();
            uxItemCopy = new ToolStripMenuItem();
            uxItemPaste = new ToolStripMenuItem();
            uxItemDelete = new ToolStripMenuItem();
            uxItemSeparator = new ToolStripSeparator();
            uxItemMoveUp = new ToolStripMenuItem();
            uxItemMoveDown = new ToolStripMenuItem();
            uxItemSeparator2 = new ToolStripSeparator();
            uxItemEnabled = new ToolStripMenuItem();
            ((ISupportInitialize)uxTitlePicture).BeginInit();
            uxProcessToolStrip.SuspendLayout();
            uxLinkPanel.SuspendLayout();
            ((ISupportInitialize)uxAction2Image).BeginInit();
            ((ISupportInitialize)uxAction1Image).BeginInit();
            uxPropertiesToolStrip.SuspendLayout();
            uxProcessContextMenu.SuspendLayout();
            SuspendLayout();
            //
            // uxTitlePicture
            //
            resources.ApplyResources(uxTitlePicture, "uxTitlePicture");
            uxTitlePicture.Name = "uxTitlePicture";
            uxTitlePicture.TabStop = false;
            //
            // uxTitle
            //
            uxTitle.AutoEllipsis = true;
            resources.ApplyResources(uxTitle, "uxTitle");
            uxTitle.Name = "uxTitle";
            //
            // uxProcessToolStrip
            //
            resources.ApplyResources(uxProcessToolStrip, "uxProcessToolStrip");
            uxProcessToolStrip.GripStyle = ToolStripGripStyle.Hidden;
            uxProcessToolStrip.Items.AddRange(new ToolStripItem[] { uxAddMenu, uxDeleteItem, uxProcessActionsSeparator, uxMoveUp, uxMoveDown });
            uxProcessToolStrip.Name = "uxProcessToolStrip";
            uxProcessToolStrip.TabStop = true;
            //
            // uxAddMenu
            //
            resources.ApplyResources(uxAddMenu, "uxAddMenu");
            uxAddMenu.Name = "uxAddMenu";
            //
            // uxDeleteItem
            //
            uxDeleteItem.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(uxDeleteItem, "uxDeleteItem");
            uxDeleteItem.Name = "uxDeleteItem";
            uxDeleteItem.Click += DeleteItem_Click;
            //
            // uxProcessActionsSeparator
            //
            uxProcessActionsSeparator.Name = "uxProcessActionsSeparator";
            resources.ApplyResources(uxProcessActionsSeparator, "uxProcessActionsSeparator");
            //
            // uxMoveUp
            //
            uxMoveUp.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(uxMoveUp, "uxMoveUp");
            uxMoveUp.Name = "uxMoveUp";
            uxMoveUp.Click += MoveUp_Click;
            //
            // uxMoveDown
            //
            uxMoveDown.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(uxMoveDown, "uxMoveDown");
            uxMoveDown.Name = "uxMoveDown";
            uxMoveDown.Click += MoveDown_Click;
            //
            // uxLinkPanel
            //
            resources.ApplyResources(uxLinkPanel, "uxLinkPanel");
            uxLinkPanel.BackColor = SystemColors.Window;
            uxLinkPanel.BorderColor = Color.FromArgb(24, 84, 179);
            uxLinkPanel.Controls.Add(uxAction2Image);
            uxLinkPanel.Controls.Add(uxAction2);
            uxLinkPanel.Controls.Add(uxAction1Image);
            uxLinkPanel.Controls.Add(uxAction1);
            uxLinkPanel.Name = "uxLinkPanel";
            //
            // uxAction2Image
            //
            uxAction2Image.Cursor = Cursors.Hand;
            resources.ApplyResources(uxAction2Image, "uxAction2Image");
            uxAction2Image.Name = "uxAction2Image";
            uxAction2Image.TabStop = false;
            uxAction2Image.Click += ActionLinkImage_Clicked;
            //
            // uxAction2
            //
            uxAction2.AutoEllipsis = true;
            resources.ApplyResources(uxAction2, "uxAction2");
            uxAction2.MaximumSize = new Size(150, 13);
            uxAction2.Name = "uxAction2";
            uxAction2.TabStop = true;
            uxAction2.LinkClicked += ActionLink_LinkClicked;
            //
            // uxAction1Image
            //
            resources.ApplyResources(uxAction1Image, "uxAction1Image");
            uxAction1Image.Cursor = Cursors.Hand;
            uxAction1Image.Name = "uxAction1Image";
            uxAction1Image.TabStop = false;
            uxAction1Image.Click += ActionLinkImage_Clicked;
            //
            // uxAction1
            //
            resources.ApplyResources(uxAction1, "uxAction1");
            uxAction1.AutoEllipsis = true;
            uxAction1.MaximumSize = new Size(150, 13);
            uxAction1.Name = "uxAction1";
            uxAction1.TabStop = true;
            uxAction1.LinkClicked += ActionLink_LinkClicked;
            //
            // uxProcessProperties
            //
            uxProcessProperties.AllowCustomTypes = false;
            uxProcessProperties.AllowVScroll = true;
            resources.ApplyResources(uxProcessProperties, "uxProcessProperties");
            uxProcessProperties.BackColor = Color.FromArgb(219, 235, 253);
            uxProcessProperties.DropDownMenuVisible = true;
            uxProcessProperties.MaxLineLengthForValidationMessages = 125;
            uxProcessProperties.Name = "uxProcessProperties";
            uxProcessProperties.QueryPropertyReadOnly += HandleQueryPropertyReadOnly;
            //
            // uxPropertiesToolStrip
            //
            resources.ApplyResources(uxPropertiesToolStrip, "uxPropertiesToolStrip");
            uxPropertiesToolStrip.CanOverflow = false;
            uxPropertiesToolStrip.GripStyle = ToolStripGripStyle.Hidden;
            uxPropertiesToolStrip.Items.AddRange(new ToolStripItem[] { uxStepSummary, toolStripSeparator1, uxStepSource, uxStepCriteriaArrow, uxStepCriteria, uxStepActionsArrow, uxStepAction, uxStepTriggerArrow, uxStepTrigger, uxStepOptionsArrow, uxStepOptions });
            uxPropertiesToolStrip.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
            uxPropertiesToolStrip.Name = "uxPropertiesToolStrip";
            //
            // uxStepSummary
            //
            uxStepSummary.DisplayStyle = ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(uxStepSummary, "uxStepSummary");
            uxStepSummary.Name = "uxStepSummary";
            uxStepSummary.Overflow = ToolStripItemOverflow.Never;
            uxStepSummary.Click += StepButton_Click;
            //
            // toolStripSeparator1
            //
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Overflow = ToolStripItemOverflow.Never;
            resources.ApplyResources(toolStripSeparator1, "toolStripSeparator1");
            //
            // uxStepSource
            //
            uxStepSource.DisplayStyle = ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(uxStepSource, "uxStepSource");
            uxStepSource.Name = "uxStepSource";
            uxStepSource.Overflow = ToolStripItemOverflow.Never;
            uxStepSource.Click += StepButton_Click;
            //
            // uxStepCriteriaArrow
            //
            resources.ApplyResources(uxStepCriteriaArrow, "uxStepCriteriaArrow");
            uxStepCriteriaArrow.Name = "uxStepCriteriaArrow";
            uxStepCriteriaArrow.Overflow = ToolStripItemOverflow.Never;
            //
            // uxStepCriteria
            //
            uxStepCriteria.DisplayStyle = ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(uxStepCriteria, "uxStepCriteria");
            uxStepCriteria.Name = "uxStepCriteria";
            uxStepCriteria.Overflow = ToolStripItemOverflow.Never;
            uxStepCriteria.Click += StepButton_Click;
            //
            // uxStepActionsArrow
            //
            resources.ApplyResources(uxStepActionsArrow, "uxStepActionsArrow");
            uxStepActionsArrow.Name = "uxStepActionsArrow";
            uxStepActionsArrow.Overflow = ToolStripItemOverflow.Never;
            //
            // uxStepAction
            //
            uxStepAction.DisplayStyle = ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(uxStepAction, "uxStepAction");
            uxStepAction.Name = "uxStepAction";
            uxStepAction.Overflow = ToolStripItemOverflow.Never;
            uxStepAction.Click += StepButton_Click;
            //
            // uxStepTriggerArrow
            //
            resources.ApplyResources(uxStepTriggerArrow, "uxStepTriggerArrow");
            uxStepTriggerArrow.Name = "uxStepTriggerArrow";
            uxStepTriggerArrow.Overflow = ToolStripItemOverflow.Never;
            //
            // uxStepTrigger
            //
            uxStepTrigger.DisplayStyle = ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(uxStepTrigger, "uxStepTrigger");
            uxStepTrigger.Name = "uxStepTrigger";
            uxStepTrigger.Overflow = ToolStripItemOverflow.Never;
            uxStepTrigger.Click += StepButton_Click;
            //
            // uxStepOptionsArrow
            //
            resources.ApplyResources(uxStepOptionsArrow, "uxStepOptionsArrow");
            uxStepOptionsArrow.Name = "uxStepOptionsArrow";
            uxStepOptionsArrow.Overflow = ToolStripItemOverflow.Never;
            //
            // uxStepOptions
            //
            uxStepOptions.DisplayStyle = ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(uxStepOptions, "uxStepOptions");
            uxStepOptions.Name = "uxStepOptions";
            uxStepOptions.Overflow = ToolStripItemOverflow.Never;
            uxStepOptions.Click += StepButton_Click;
            //
            // uxProcessImages
            //
            uxProcessImages.ColorDepth = ColorDepth.Depth32Bit;
            resources.ApplyResources(uxProcessImages, "uxProcessImages");
            uxProcessImages.TransparentColor = Color.Transparent;
            //
            // uxHelpHowDoI
            //
            resources.ApplyResources(uxHelpHowDoI, "uxHelpHowDoI");
            uxHelpHowDoI.HelpKeyword = "Configuring a Data Source";
            uxHelpHowDoI.Name = "uxHelpHowDoI";
            uxHelpHowDoI.SpaceBarClicksLink = false;
            uxHelpHowDoI.TabStop = false;
            uxHelpHowDoI.VideoUrl = null;
            uxHelpHowDoI.WebsiteUrl = null;
            //
            // uxHelpWhat
            //
            resources.ApplyResources(uxHelpWhat, "uxHelpWhat");
            uxHelpWhat.HelpKeyword = "Real-Time Processes";
            uxHelpWhat.Name = "uxHelpWhat";
            uxHelpWhat.SpaceBarClicksLink = false;
            uxHelpWhat.TabStop = false;
            uxHelpWhat.VideoUrl = null;
            uxHelpWhat.WebsiteUrl = null;
            //
            // uxProcesses
            //
            uxProcesses.AllowDrop = true;
            resources.ApplyResources(uxProcesses, "uxProcesses");
            uxProcesses.DrawMode = DrawMode.OwnerDrawVariable;
            uxProcesses.FormattingEnabled = true;
            uxProcesses.HorizontalLayout = false;
            uxProcesses.Name = "uxProcesses";
            uxProcesses.ShouldHandleDelete = true;
            uxProcesses.SelectedIndexChanged += Processes_SelectedIndexChanged;
            uxProcesses.MouseUp += Processes_MouseUp;
            //
            // uxNoProcessesLabel
            //
            resources.ApplyResources(uxNoProcessesLabel, "uxNoProcessesLabel");
            uxNoProcessesLabel.BackColor = SystemColors.Window;
            uxNoProcessesLabel.Name = "uxNoProcessesLabel";
            //
            // uxPropertiesSpacer
            //
            resources.ApplyResources(uxPropertiesSpacer, "uxPropertiesSpacer");
            uxPropertiesSpacer.BackColor = Color.FromArgb(219, 235, 253);
            uxPropertiesSpacer.Name = "uxPropertiesSpacer";
            //
            // uxProcessContextMenu
            //
            uxProcessContextMenu.Items.AddRange(new ToolStripItem[] { uxItemCut, uxItemCopy, uxItemPaste, uxItemDelete, uxItemSeparator, uxItemMoveUp, uxItemMoveDown, uxItemSeparator2, uxItemEnabled });
            uxProcessContextMenu.Name = "uxProcessContextMenu";
            resources.ApplyResources(uxProcessContextMenu, "uxProcessContextMenu");
            uxProcessContextMenu.Opening += ProcessContextMenu_Opening;
            uxProcessContextMenu.ItemClicked += ProcessContextMenu_ItemClicked;
            //
            // uxItemCut
            //
            uxItemCut.Name = "uxItemCut";
            resources.ApplyResources(uxItemCut, "uxItemCut");
            //
            // uxItemCopy
            //
            uxItemCopy.Name = "uxItemCopy";
            resources.ApplyResources(uxItemCopy, "uxItemCopy");
            //
            // uxItemPaste
            //
            uxItemPaste.Name = "uxItemPaste";
            resources.ApplyResources(uxItemPaste, "uxItemPaste");
            //
            // uxItemDelete
            //
            uxItemDelete.Name = "uxItemDelete";
            resources.ApplyResources(uxItemDelete, "uxItemDelete");
            //
            // uxItemSeparator
            //
            uxItemSeparator.Name = "uxItemSeparator";
            resources.ApplyResources(uxItemSeparator, "uxItemSeparator");
            //
            // uxItemMoveUp
            //
            uxItemMoveUp.Name = "uxItemMoveUp";
            resources.ApplyResources(uxItemMoveUp, "uxItemMoveUp");
            //
            // uxItemMoveDown
            //
            uxItemMoveDown.Name = "uxItemMoveDown";
            resources.ApplyResources(uxItemMoveDown, "uxItemMoveDown");
            //
            // uxItemSeparator2
            //
            uxItemSeparator2.Name = "uxItemSeparator2";
            resources.ApplyResources(uxItemSeparator2, "uxItemSeparator2");
            //
            // uxItemEnabled
            //
            uxItemEnabled.Checked = true;
            uxItemEnabled.CheckState = CheckState.Checked;
            uxItemEnabled.Name = "uxItemEnabled";
            resources.ApplyResources(uxItemEnabled, "uxItemEnabled");
            //
            // DataRevisionProcessControl2
            //
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(uxPropertiesSpacer);
            Controls.Add(uxNoProcessesLabel);
            Controls.Add(uxProcessProperties);
            Controls.Add(uxProcesses);
            Controls.Add(uxLinkPanel);
            Controls.Add(uxTitlePicture);
            Controls.Add(uxTitle);
            Controls.Add(uxProcessToolStrip);
            Controls.Add(uxPropertiesToolStrip);
            Controls.Add(uxHelpWhat);
            Controls.Add(uxHelpHowDoI);
            MinimumSize = new Size(684, 374);
            Name = "DataRevisionProcessControl2";
            ((ISupportInitialize)uxTitlePicture).EndInit();
            uxProcessToolStrip.ResumeLayout(false);
            uxProcessToolStrip.PerformLayout();
            uxLinkPanel.ResumeLayout(false);
            uxLinkPanel.PerformLayout();
            ((ISupportInitialize)uxAction2Image).EndInit();
            ((ISupportInitialize)uxAction1Image).EndInit();
            uxPropertiesToolStrip.ResumeLayout(false);
            uxPropertiesToolStrip.PerformLayout();
            uxProcessContextMenu.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        #region ProcessList Implementation

        /// <summary>
        /// Implementation of an LfListBox that displays a list of data processes.
        /// </summary>
        public class ProcessList : DragDropListBox
        {
            #region Private Fields

            /// <summary>
            /// Each added process gets a generated GUID string key; GetItemKey and GetItemFromKey
            /// translate between items and keys through this map.
            /// </summary>
            private Dictionary<string, DataRevisionProcess> processes = new Dictionary<string, DataRevisionProcess>();
            /// <summary>
            /// Caches each process type's bitmap attribute image, storing null when the type has
            /// none, so the attribute is read once per type.
            /// </summary>
            private Dictionary<Type, Image> processTypeImages = new Dictionary<Type, Image>();

            #endregion

            #region Public Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="ProcessList"/> class.
            /// </summary>
            public ProcessList()
            {
                // Only single selection is allowed, which the owner's SelectedItem and
                // SelectedIndex logic expects.
                this.SelectionMode = SelectionMode.One;

                // ContextMenu handling is customized by wrapping code so don't let
                // the default ContextMenuStrip interfere.
                if (this.ContextMenuStrip != null)
                {
                    // Removes any default context menu, so the owner's menu shown from MouseUp is
                    // the only one.
                    this.ContextMenuStrip.Dispose();
                    this.ContextMenuStrip = null;
                }
            }
            #endregion

            #region Public Methods

            /// <summary>
            /// Adds the process.
            /// </summary>
            /// <param name="process">The process.</param>
            public void AddProcess(DataRevisionProcess process)
            {
                Type type = process.GetType();
                if (!processTypeImages.ContainsKey(type))
                {
                    BitmapAttribute attribute = AttributeHelper.GetAttribute<BitmapAttribute>(type);
                    processTypeImages.Add(type, attribute != null ? attribute.Image : null);
                }

                // Adding also selects the new item, which raises SelectedIndexChanged in the
                // owning control.
                processes.Add(Guid.NewGuid().ToString(), process);
                Items.Add(process);
                SelectedItem = process;
            }

            /// <summary>
            /// Removes the process.
            /// </summary>
            /// <param name="process">The process.</param>
            public void RemoveProcess(DataRevisionProcess process)
            {
                // Looks up the process's key by value before the item is removed.
                string key = null;
                foreach (KeyValuePair<string, DataRevisionProcess> item in processes)
                {
                    if (item.Value == process)
                    {
                        key = item.Key;
                        break;
                    }
                }
                // Keeps the old position for reselection. Example: removing index 2 of 3 leaves 2
                // items, so index 1 is selected; removing index 0 selects the new first item.
                int index = Items.IndexOf(process);
                Items.Remove(process);
                processes.Remove(key);
                if (Items.Count > 0 && index >= 0)
                {
                    SelectedIndex = index < Items.Count ? index : (index - 1);
                }
            }

            /// <summary>
            /// Determines whether the select all command can be executed.
            /// </summary>
            /// <returns>true if the system can execute the select all command for this list; otherwise, false.</returns>
            public override bool CanSelectAll()
            {
                // Select-all is never offered, matching the single-selection mode.
                return false;
            }

            #endregion

            #region Protected Methods

            /// <summary>
            /// Releases the unmanaged resources used by the System.Windows.Forms.Control and
            /// its child controls and optionally releases the managed resources.
            /// </summary>
            /// <param name="disposing">true to release both managed and unmanaged resources;
            /// false to release only unmanaged resources.</param>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    processes.Clear();

                    // Disposes the cached type images; types without an image stored null and are
                    // skipped.
                    foreach (Image image in processTypeImages.Values)
                    {
                        if (image != null)
                        {
                            image.Dispose();
                        }
                    }
                    processTypeImages.Clear();
                }
                base.Dispose(disposing);
            }

            /// <summary>
            /// Returns a value indicating if the specified item can be copied.
            /// </summary>
            /// <param name="item">The item.</param>
            /// <returns>true if this item can be copied to the clipboard; otherwise, false.</returns>
            protected override bool CanCopy(object item)
            {
                // Reports that no item can be copied.
                return false;
            }

            /// <summary>
            /// A copy of a process is a clone with a key of its own.
            /// </summary>
            protected override object Copy(object item)
            {
                // Builds a copy by calling the process's Clone with false.
                return ((DataRevisionProcess)item).Clone(false);
            }

            /// <summary>
            /// Gets the item for the specified key.
            /// </summary>
            protected override object GetItemFromKey(string key)
            {
                // Returns null for a key that is not in the map.
                if (processes.ContainsKey(key))
                {
                    return processes[key];
                }
                return null;
            }

            /// <summary>
            /// Gets the item description.
            /// </summary>
            protected override string GetItemDescription(object item)
            {
                if (item is DataRevisionProcess)
                {
                    return ((DataRevisionProcess)item).Description;
                }
                else
                {
                    return string.Empty;
                }
            }

            /// <summary>
            /// Gets the item enabled state.
            /// </summary>
            protected override bool GetItemEnabled(object item)
            {
                // Items that are not processes count as enabled; processes are drawn with their
                // Enabled flag.
                return !(item is DataRevisionProcess) || ((DataRevisionProcess)item).Enabled;
            }

            /// <summary>
            /// Gets the image displayed for the specified item.
            /// </summary>
            /// <param name="item">The item.</param>
            /// <returns>The image.</returns>
            protected override Image GetItemImage(object item)
            {
                // Returns the cached image for the process's type, or null when the type was never
                // added or has no image.
                if (item is DataRevisionProcess)
                {
                    Type type = ((DataRevisionProcess)item).GetType();
                    if (processTypeImages.ContainsKey(type))
                    {
                        return processTypeImages[type];
                    }
                    return null;
                }
                return null;
            }

            /// <summary>
            /// Gets the item key for the specified item.
            /// </summary>
            protected override string GetItemKey(object item)
            {
                // Scans the map for the item's key by reference and returns null when it is not a
                // registered process.
                if (item is DataRevisionProcess)
                {
                    foreach (KeyValuePair<string, DataRevisionProcess> kvp in processes)
                    {
                        if (kvp.Value == (DataRevisionProcess)item)
                        {
                            return kvp.Key;
                        }
                    }
                }
                return null;
            }

            /// <summary>
            /// Returns a value indicating if the drag/drop automatically copies the source to the target.
            /// </summary>
            /// <param name="source">The source.</param>
            /// <param name="target">The target.</param>
            protected override bool IsDragCopyAllowed(object source, object target)
            {
                // Drag/drop never copies the source item automatically.
                return false;
            }

            #endregion
        }
        #endregion

        /// <summary>
        /// Actions stored in the Tag of each wizard link and its image; DoLinkAction dispatches on
        /// them.
        /// </summary>
        private enum LinkAction
        {
            /// <summary>
            /// Offered only on the first panel, index 0; it jumps to Source.
            /// </summary>
            StartWizard,
            /// <summary>
            /// The Skip link on panel index 1; it shows Summary.
            /// </summary>
            CancelWizard,
            /// <summary>
            /// Replaces Next on the last panel; it shows Summary.
            /// </summary>
            FinishWizard,
            /// <summary>
            /// Shows the panel after the current one.
            /// </summary>
            Next,
            /// <summary>
            /// Shows the panel before the current one.
            /// </summary>
            Previous
        }
    }
}
