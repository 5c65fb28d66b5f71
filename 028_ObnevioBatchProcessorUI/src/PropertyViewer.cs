/*
 * Shows one item of the current session in either of two modes. One is a property editor, the
 * other a list of processes to add. Below either sits a list of command links. SetItem picks the
 * mode from the item's type, takes the current item designer from BPManager, gathers the wizard
 * panels and fills the links. UpdateLinkCommands rebuilds the links whenever the wizard state, the
 * shown panel or the command list changes. In wizard mode the position is the first wizard panel
 * the editor reports as visible, and Next, Back, Finish and Cancel move through the panels. During
 * each transition a covering form is laid over the control and then faded or closed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Obnevio.Project;
using Obnevio.Project.TabbedUI;
using Obnevio.UI;
using Obnevio.UI.EditPanel;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.UI.Properties;
using LfLogger = Obnevio.BatchProcessor.Scanning.Logging;

namespace Obnevio.BatchProcessor.UI
{
    ///<summary>
    /// A control where the properties of an item are viewed and edited.
    /// PropertiesMode is true when properties are shown.
    /// When properties mode is false, it is showing a process list, for adding a process.
    ///</summary>
    public partial class PropertyViewer : UserControl, IBackendItemWithKey, IBackendItem, IPropertyViewer
    {
        /// <summary>
        /// Largest area, Width × Height in pixels, over which the covering form is still used; 800
        /// × 600 = 480,000 is not above it and gets the cover, while 801 × 600 does not.
        /// </summary>
        private const int maxHideySize = 480000;
        private LinkCommandList commandList;
        private ProcessLinkListContainer processList;
        private PropertyEditPanelContainer propertiesControl;
        /// <summary>
        /// Commands shown as links outside the wizard; SetItem refills it from the designer's
        /// ItemActionCommands, and the LinkCommands setter can replace it.
        /// </summary>
        private List<Command> linkCommands;
        private EventHandler commandHandler;
        /// <summary>
        /// Editor panels the wizard steps through, in the editor's SettingPanels order, leaving out
        /// those marked SequentialModeIgnore; filled only when an item is shown in properties mode.
        /// </summary>
        private List<IEditPanel> wizardPanels;
        private Image nextImage;
        private Image backImage;
        private Image finishImage;
        private Image cancelImage;
        /// <summary>
        /// Covering form of the transition in progress; it is dropped once it is faded or closed.
        /// </summary>
        private HideyScreenForm hideyForm;
        private BPItemDesigner itemDesigner;
        /// <summary>
        /// Visibility the owner asked for through the Visible property, kept apart from
        /// base.Visible so the viewer can restore it when the base value is changed elsewhere.
        /// </summary>
        private bool visible;
        /// <summary>
        /// Guards PropertyViewer_VisibleChanged so it restores base visibility only once and does
        /// not loop on its own change.
        /// </summary>
        private bool triedToSetVisible;
        private bool propertiesMode = true;
        /// <summary>
        /// Form holding this control, found on the first covering-form request that can find one
        /// and kept after that.
        /// </summary>
        private Form form;
        private bool fadeOnTransition = true;

        public event NameChangedEventHandler NameChanged;

        public event DescriptionChangedEventHandler DescriptionChanged;

        public new event EventHandler VisibleChanged;

        /// <summary>
        /// Lets SetItem be posted to the UI thread with BeginInvoke.
        /// </summary>
        private delegate void SetItemDelegate(Object item);

        /// <summary>
        /// Builds the four wizard link images and shows the first, empty set of links; no item or
        /// designer exists yet.
        /// </summary>
        public PropertyViewer()
        {
            InitializeComponent();
            DoubleBuffered = true;
            visible = base.Visible;
            // Hooks the base event so visibility changes made outside the Visible property can be
            // undone.
            base.VisibleChanged += new EventHandler(PropertyViewer_VisibleChanged);
            commandHandler = new EventHandler(CommandClickHandler);
            wizardPanels = new List<IEditPanel>();
            // Each icon is read at 16 × 16 and copied to a bitmap; the icon is disposed at once
            // and only the bitmap is kept for the wizard links.
            using (Icon icon = new Icon(Resources.Next, 16, 16))
            {
                this.nextImage = icon.ToBitmap();
            }
            using (Icon icon = new Icon(Resources.Previous, 16, 16))
            {
                this.backImage = icon.ToBitmap();
            }
            using (Icon icon = new Icon(Resources.Finish, 16, 16))
            {
                this.finishImage = icon.ToBitmap();
            }
            using (Icon icon = new Icon(Resources.Cancel, 16, 16))
            {
                this.cancelImage = icon.ToBitmap();
            }
            // Here IsWizard is false and there are no commands or wizard panels, so only the
            // instructions header is set.
            this.UpdateLinkCommands();

            this.fadeOnTransition = true;
        }

        /// <summary>
        /// The theme must also implement IPropertyEditPanelTheme, since it is cast to that to theme
        /// the editor; the viewer's own background takes the panel border color.
        /// </summary>
        public void ChangeTheme(IPropertyViewerTheme theme)
        {
            BackColor = theme.PanelBorderColor;
            PropertiesControl.Theme = (IPropertyEditPanelTheme)theme;
        }

        public bool FadeOnTransition
        {
            get { return this.fadeOnTransition; }
            set { this.fadeOnTransition = value; }
        }

        public bool DisableProcessListToolTips
        {
            get { return this.ProcessList.DisableToolTips; }
            set { this.ProcessList.DisableToolTips = value; }
        }

        /// <summary>
        /// Set when pages were dropped in the thumbnails, so that the item shown next is shown
        /// with the focus left in the thumbnails; the viewer clears it once it has done so.
        /// </summary>
        public bool LastSetItemCallDueToPageDrop { get; set; }

        /// <summary>
        /// Shows the property values again, after something outside the viewer (a dialog of the
        /// engine, say) may have changed them; a context object given becomes the object shown.
        /// </summary>
        public void RefreshContext(object context)
        {
            if (context != null)
            {
                this.PropertiesControl.SelectedObject = context;
            }
            this.PropertiesControl.UpdatePropertyValues(false);
        }

        /// <summary>
        /// Whether the process list shows the processes of the application's own categories under
        /// one common category, with the custom categories apart.
        /// </summary>
        public bool UseProcessListMasterCategory
        {
            get { return this.ProcessList.UseMasterCategory; }
            set { this.ProcessList.UseMasterCategory = value; }
        }
        ///<summary>
        /// True to specify that properties should be shown,
        /// False to specify that the process list should be shown.
        ///</summary>
        public bool PropertiesMode
        {
            get { return propertiesMode; }
            // Acts only on a real change. It swaps which of the two children is visible and gives
            // that one the viewer's width. It takes the background from the theme: the border
            // color for properties, the process-list link color for the list. It then redoes the
            // link layout and minimum size.
            set
            {
                if (propertiesMode != value)
                {
                    propertiesMode = value;
                    // The hidden editor also leaves the tab order, so keyboard focus cannot move
                    // into it.
                    PropertiesControl.TabStop = propertiesMode;
                    PropertiesControl.Visible = propertiesMode;
                    ProcessListContainer.Visible = !propertiesMode;
                    if (propertiesMode)
                    {
                        PropertiesControl.Width = Width;
                        BackColor = PropertiesControl.Theme.PanelBorderColor;
                    }
                    else
                    {
                        ProcessListContainer.Width = Width;
                        BackColor = ((IPropertyViewerTheme)PropertiesControl.Theme).ProcessListLinkColor;
                    }
                    CommandList.UpdateLinkRects();
                    UpdateMinimumSize();
                }
            }
        }

        /// <summary>
        /// Created on first use with the default theme. Its events are wired once there: shown
        /// panel, sequential mode, value changes, selection, category and read-only queries. It is
        /// then added to this control.
        /// </summary>
        protected PropertyEditPanelContainer PropertiesControl
        {
            get
            {
                if (propertiesControl == null)
                {
                    propertiesControl = new PropertyEditPanelContainer((IPropertyEditPanelTheme)BPTheme.Default);
                    propertiesControl.Location = new System.Drawing.Point(0, 0);
                    propertiesControl.AutoSelectProperties = false;
                    propertiesControl.TabIndex = 0;
                    propertiesControl.MinimumSize = new System.Drawing.Size(0, 0);
                    propertiesControl.PanelShown += new EventHandler<Obnevio.EventArgs<IEditPanel>>(PropertiesControl_PanelShown);
                    propertiesControl.IsSequentialChanged += new EventHandler(PropertiesControl_IsSequentialChanged);
                    propertiesControl.PropertyValueChanged += new EventHandler<Obnevio.ComponentModel.PropertyValueChangedEventArgs>(PropertiesControl_PropertyValueChanged);
                    propertiesControl.SelectedPropertyChanged += new EventHandler<ChangedEventArgs<PropertyEditPanel>>(propertiesControl_SelectedPropertyChanged);
                    propertiesControl.CategoryChanged += new EventHandler(propertiesControl_CategoryChanged);
                    propertiesControl.QueryPropertyReadOnly += new EventHandler<PropertyEditPanelContainer.QueryPropertyReadOnlyEventArgs>(propertiesControl_QueryPropertyReadOnly);
                    this.Controls.Add(propertiesControl);
                }
                return propertiesControl;
            }
        }

        /// <summary>
        /// The designer decides which properties are read only; with no designer the answer in the
        /// event arguments is left as it came.
        /// </summary>
        void propertiesControl_QueryPropertyReadOnly(object sender, PropertyEditPanelContainer.QueryPropertyReadOnlyEventArgs e)
        {
            if (itemDesigner != null)
            {
                e.IsReadOnly = itemDesigner.IsPropertyReadOnly(e.Property);
            }
        }

        void propertiesControl_CategoryChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Tells the designer the name of the newly selected property; clearing the selection is
        /// not passed on.
        /// </summary>
        void propertiesControl_SelectedPropertyChanged(object sender, ChangedEventArgs<PropertyEditPanel> e)
        {
            if ((itemDesigner != null) && (e.NewValue != null))
            {
                itemDesigner.SelectedProperty = e.NewValue.PropertyInfo.Name;
            }
        }

        /// <summary>
        /// Created on first use, third in tab order; when its height changes the minimum size is
        /// worked out again.
        /// </summary>
        LinkCommandList CommandList
        {
            get
            {
                if (commandList == null)
                {
                    commandList = new LinkCommandList();
                    commandList.TabIndex = 2;
                    commandList.HeightChanged += new EventHandler<ChangedEventArgs<int>>(CommandList_HeightChanged);
                    Controls.Add(commandList);
                }
                return commandList;
            }
        }

        protected ProcessLinkList ProcessList
        {
            get { return ProcessListContainer.ProcessList; }
        }

        /// <summary>
        /// The control that holds the process list, created on first use.
        /// </summary>
        protected ProcessLinkListContainer ProcessListContainer
        {
            get
            {
                // The list container starts hidden and docked to the top; PropertiesMode makes it
                // visible when the process list is wanted.
                if (processList == null)
                {
                    processList = CreateProcessListContainer();
                    processList.TabIndex = 1;
                    processList.Visible = false;
                    processList.BringToFront();
                    processList.Dock = DockStyle.Top;
                    Controls.Add(processList);
                }
                return processList;
            }
        }

        /// <summary>
        /// Subclasses can override this to supply their own list container; it runs once, on the
        /// container's first use.
        /// </summary>
        protected virtual ProcessLinkListContainer CreateProcessListContainer()
        {
            return new ProcessLinkListContainer();
        }

        /// <summary>
        /// Entering or leaving sequential mode changes which links apply, so the links are rebuilt.
        /// </summary>
        private void PropertiesControl_IsSequentialChanged(object sender, EventArgs e)
        {
            UpdateLinkCommands();
        }

        /// <summary>
        /// A new panel shown may move the wizard position, which changes the step header and the
        /// Next and Back targets.
        /// </summary>
        private void PropertiesControl_PanelShown(object sender, Obnevio.EventArgs<IEditPanel> e)
        {
            UpdateLinkCommands();
        }

        /// <summary>
        /// Passes each edited value, with its old value, to the designer by property name.
        /// </summary>
        private void PropertiesControl_PropertyValueChanged(object sender, Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            ((IPropertyViewerItemDesigner)itemDesigner).OnPropertyChanged(e.Context.PropertyDescriptor.Name, e.OldValue, e.NewValue);
        }

        private void CommandList_HeightChanged(object sender, ChangedEventArgs<int> e)
        {
            UpdateMinimumSize();
        }

        /// <summary>
        /// Keeps the visible child as wide as the viewer, and in properties mode stops and closes
        /// any covering form at once rather than letting it fade.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (PropertiesMode)
            {
                if (hideyForm != null)
                {
                    hideyForm.StopFade();
                    hideyForm.Close();
                    hideyForm = null;
                }
                PropertiesControl.Width = Width;
            }
            else
            {
                ProcessListContainer.Width = Width;
            }
            CommandList.UpdateLinkRects();
            UpdateMinimumSize();
        }

        /// <summary>
        /// Shares the viewer's height between the child in use and the command list, and sets the
        /// minimum height. In properties mode that minimum is the visible header and footer
        /// controls plus the command list; in list mode it is the command list alone. The child
        /// gets the rest, less a one-pixel gap when the list has height: for Height 400 and a
        /// 60-pixel list, 400 − 60 − 1 = 339; with an empty list it gets all 400.
        /// </summary>
        private void UpdateMinimumSize()
        {
            int height = 0;
            if (PropertiesMode)
            {
                foreach (Control control in PropertiesControl.HeaderControls)
                {
                    if (control.Visible)
                    {
                        height += control.Height;
                    }
                }
                foreach (Control control in PropertiesControl.FooterControls)
                {
                    if (control.Visible)
                    {
                        height += control.Height;
                    }
                }
                PropertiesControl.Height = Height - CommandList.Height - ((CommandList.Height > 0) ? 1 : 0);
                height += CommandList.Height;
            }
            else
            {
                ProcessListContainer.Height = Height - CommandList.Height - ((CommandList.Height > 0) ? 1 : 0);
                height += CommandList.Height;
                // The list container is docked and brought to front by SetItem, so the command
                // list is raised over it here.
                CommandList.BringToFront();
            }
            this.MinimumSize = new System.Drawing.Size(0, height);
        }

        #region IBackendItem Members

        public new string Name
        {
            get
            {
                return base.Name;
            }
            // NameChanged is raised on every set, even with the same name. Off the UI thread it is
            // posted with BeginInvoke and runs later on the UI thread; on it, it runs before the
            // setter returns.
            set
            {
                string oldValue = base.Name;
                base.Name = value;
                if (this.InvokeRequired)
                {
                    if (NameChanged != null)
                    {
                        BeginInvoke(NameChanged, this, new NameChangedEventArgs(oldValue, value));
                    }
                    return;
                }
                if (NameChanged != null)
                {
                    NameChanged(this, new NameChangedEventArgs(oldValue, value));
                }
            }
        }

        public string Description
        {
            get
            {
                return this.Text;
            }
            // Description is the control's Text; DescriptionChanged fires only when the text
            // really differs.
            set
            {
                if (Text != value)
                {
                    string oldValue = base.Text;
                    base.Text = value;
                    if (DescriptionChanged != null)
                    {
                        DescriptionChanged(this, new DescriptionChangedEventArgs(oldValue, value));
                    }
                }
            }
        }

        public new bool Visible
        {
            get { return visible; }
            // Acts only when the stored flag changes. It sets base.Visible to match if needed,
            // then raises this class's VisibleChanged, which does not follow changes made to
            // base.Visible elsewhere.
            set
            {
                if (visible != value)
                {
                    visible = value;
                    if (base.Visible != visible)
                    {
                        base.Visible = visible;
                    }
                    if (VisibleChanged != null)
                    {
                        VisibleChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Fixed key that identifies this viewer as a backend item; the members below report no
        /// image, not a tabbed document, and the viewer itself as the control.
        /// </summary>
        public string Key
        {
            get { return "Document Properties"; }
        }

        public Image Image
        {
            get { return null; }
        }

        public bool IsTabbedDocument
        {
            get { return false; }
        }

        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Undoes one outside change of base visibility. With visible true, an outside hide sets
        /// the guard and shows the control again. That raises this handler once more, now with
        /// matching values, so the guard is cleared. An outside hide that follows starts the cycle
        /// over.
        /// </summary>
        private void PropertyViewer_VisibleChanged(object sender, EventArgs e)
        {
            if ((base.Visible != visible) && !triedToSetVisible)
            {
                triedToSetVisible = true;
                base.Visible = visible;
            }
            else
            {
                triedToSetVisible = false;
            }
        }

        #endregion

        public object Item
        {
            get
            {
                return this.PropertiesControl.SelectedObject;
            }
            // Always posted with BeginInvoke, even on the UI thread, so the new item is shown only
            // later; reading Item right after setting it still returns the previous object.
            set
            {
                BeginInvoke(new SetItemDelegate(SetItem), value);
            }
        }

        public List<Command> LinkCommands
        {
            get { return linkCommands; }
            set
            {
                linkCommands = value;
                UpdateLinkCommands();
            }
        }

        /// <summary>
        /// Writes the value being edited in the editor's current panel back to the shown object.
        /// </summary>
        public void Save()
        {
            this.propertiesControl.SaveCurrentValue();
        }

        /// <summary>
        /// Shows the named property's value anew from the shown object.
        /// </summary>
        public void Load(string propertyName)
        {
            PropertiesControl.UpdatePropertyValue(propertyName);
        }

        /// <summary>
        /// Shows the value as the named property's value; nothing when the property is not shown.
        /// </summary>
        public void Load(string propertyName, object value)
        {
            PropertiesControl.UpdatePropertyValue(propertyName, value);
        }

        /// <summary>
        /// Reloads all values, or does a full reload, then sets the header name again when the
        /// shown object has a name.
        /// </summary>
        public void Load(bool fullReload)
        {
            PropertiesControl.UpdatePropertyValues(fullReload);
            INamedItem selected = PropertiesControl.SelectedObject as INamedItem;
            if (selected != null)
            {
                PropertiesControl.SelectedObjectName = selected.Name;
            }
        }

        public bool IsWizard
        {
            get { return PropertiesControl.IsSequential; }
        }

        public void ShowWizard()
        {
            ShowWizard(false);
        }

        /// <summary>
        /// The wizard opens only if the designer allows it. With initialSet, as when SetItem opens
        /// it, no covering form of its own is used, since SetItem already has one up and a new
        /// request would close and replace it.
        /// </summary>
        public void ShowWizard(bool initialSet)
        {
            if (AllowWizard)
            {
                if (!initialSet)
                {
                    ShowHideyScreen(true);
                }

                PropertiesControl.IsSequential = true;
                UpdateLinkCommands();
                
                if (!initialSet)
                {
                    ShowHideyScreen(false);
                }
            }
        }

        public void FinishWizard()
        {
            FinishWizard(false);
        }

        /// <summary>
        /// The designer is told of the cancel or finish before sequential mode ends, while the
        /// wizard panels are still current; then the normal links return under a cover.
        /// </summary>
        public void FinishWizard(bool canceled)
        {
            if (canceled)
            {
                itemDesigner.onCancelWizard();
            }
            else
            {
                itemDesigner.OnFinishWizard();
            }
            ShowHideyScreen(true);
            PropertiesControl.IsSequential = false;
            UpdateLinkCommands();
            ShowHideyScreen(false);
        }

        public string LinkCommandInstructions
        {
            get { return CommandList.Instructions; }
            set { CommandList.Instructions = value; }
        }

        /// <summary>
        /// Rebuilds every link from scratch, with layout held until all are added. Outside the
        /// wizard it adds the item's commands and then, when there are wizard panels and the
        /// designer allows it, a link that opens the wizard. In the wizard it adds step links for
        /// the current position; if no wizard panel is visible (index −1), the list is left empty
        /// and the instructions unchanged.
        /// </summary>
        private void UpdateLinkCommands()
        {
            CommandList.RequestSuspendLayout();
            CommandList.ClearLinks();
            if (!IsWizard)
            {
                CommandList.Instructions = Resources.CommandLinksHeader;
                if (linkCommands != null)
                {
                    foreach (Command command in linkCommands)
                    {
                        CommandList.AddLink(command.ID, command.Name, command.Icon, command.Description, commandHandler);
                    }
                }
                // wizardPanels.Count is tested first, so AllowWizard, which reads the designer, is
                // not consulted while there are no wizard panels, as in the constructor's call
                // before any designer exists.
                if ((wizardPanels.Count > 0) && AllowWizard)
                {
                    CommandList.AddLink("Wizard", Resources.Wizard, Resources.SetupWizard, Resources.Wizard, WizardClickHandler);
                }
            }
            else if (CurrentPropertyIndex != -1)
            {
                // With three panels and the second shown, the header format gets 2 and 3. Finish
                // appears only on the last step unless the designer always wants it, and Next on
                // every step but the last, titled with the next panel's title. Cancel appears only
                // on the first step unless always wanted, and Back on every step but the first.
                CommandList.Instructions = string.Format(Resources.WizardHeader, CurrentPropertyIndex + 1, wizardPanels.Count);
                if (CurrentPropertyIndex == wizardPanels.Count - 1 || itemDesigner.AlwaysShowFinishInWizard)
                {
                    string finishText = itemDesigner.FinishText;
                    CommandList.AddLink("Finish", finishText, finishImage, finishText, FinishClickHandler);
                }
                if (CurrentPropertyIndex != wizardPanels.Count - 1)
                {
                    CommandList.AddLink("Next", string.Format(Resources.WizardNext, wizardPanels[CurrentPropertyIndex + 1].Title), nextImage, Resources.WizardNext, NextClickHandler);
                }
                if (CurrentPropertyIndex == 0 || itemDesigner.AlwaysShowCancelInWizard)
                {
                    string cancelText = itemDesigner.CancelText;
                    CommandList.AddLink("Cancel", cancelText, cancelImage, cancelText, CancelClickHandler);
                }
                if (CurrentPropertyIndex != 0)
                {
                    CommandList.AddLink("Back", string.Format(Resources.WizardBack, wizardPanels[CurrentPropertyIndex - 1].Title), backImage, Resources.WizardBack, BackClickHandler);
                }
            }
            CommandList.RequestResumeLayout();
            CommandList.UpdateLinkRects();
            CommandList.Invalidate();
        }

        /// <summary>
        /// Scans the wizard panels in order on each read and returns the first that the editor
        /// reports as visible, or −1 when none is; the Next and Back targets are computed from it.
        /// </summary>
        protected int CurrentPropertyIndex
        {
            get
            {
                for (int index = 0; index < wizardPanels.Count; index++)
                {
                    if (PropertiesControl.IsPanelVisible(wizardPanels[index]))
                    {
                        return index;
                    }
                }
                return -1;
            }
        }

        /// <summary>
        /// The designer decides whether the wizard may be offered or opened.
        /// </summary>
        private bool AllowWizard
        {
            get
            {
                return ((IPropertyViewerItemDesigner)itemDesigner).AllowWizard;
            }
        }

        /// <summary>
        /// A click can come from a link item, whose key names a command in the project's command
        /// manager, or from a command object; each kind runs with the shown item as context.
        /// </summary>
        void CommandClickHandler(object sender, EventArgs e)
        {
            LinkCommandItem linkCommandItem = sender as LinkCommandItem;
            if (linkCommandItem != null)
            {
                BaseProject.CommandManager[linkCommandItem.Key].Click(this, Item, Obnevio.Project.Design.CommandSource.Unknown);
            }
            Command command = sender as Command;
            if (command != null)
            {
                command.Click(this, Item, Obnevio.Project.Design.CommandSource.Unknown);
            }
        }

        void CancelClickHandler(object sender, EventArgs e)
        {
            FinishWizard(true);
        }

        void FinishClickHandler(object sender, EventArgs e)
        {
            FinishWizard(false);
        }

        /// <summary>
        /// Next and Back read the current index before showing the neighbouring panel; they are
        /// only offered when that neighbour exists.
        /// </summary>
        void NextClickHandler(object sender, EventArgs e)
        {
            ShowHideyScreen(true);
            PropertiesControl.ShowPanel(wizardPanels[CurrentPropertyIndex + 1]);
            ShowHideyScreen(false);
        }

        void BackClickHandler(object sender, EventArgs e)
        {
            ShowHideyScreen(true);
            PropertiesControl.ShowPanel(wizardPanels[CurrentPropertyIndex - 1]);
            ShowHideyScreen(false);
        }

        void WizardClickHandler(object sender, EventArgs e)
        {
            ShowWizard();
        }

        /// <summary>
        /// Covers the control with a separate form during a transition, or takes the cover away.
        /// Nothing happens when there is no session or its engine is running. A new request first
        /// closes any cover still up. Large controls and controls not yet on a form get no cover.
        /// Hiding fades the cover out when FadeOnTransition is set and otherwise closes it; the
        /// reference is dropped either way.
        /// </summary>
        private void ShowHideyScreen(bool show)
        {
            if ((BPManager.Instance.CurrentSession == null) || (BPManager.Instance.CurrentSession.EngineManager.IsEngineRunning))
            {
                return;
            }
            if (show && (hideyForm != null))
            {
                hideyForm.Close();
                hideyForm = null;
            }
            if (show)
            {
                if (Width * Height > maxHideySize)
                {
                    return;
                }
                if (form == null)
                {
                    form = FindForm();
                }
                if (form == null)
                {
                    return;
                }

                hideyForm = new HideyScreenForm();
                hideyForm.ControlToHide(this);

                if (hideyForm != null)
                {
                    // The cover remembers which control on the form has focus and is shown owned
                    // by this control.
                    hideyForm.FocusedControl = HideyScreenForm.FindFocus(form);
                    hideyForm.Show(this);
                }
            }
            else
            {
                if (hideyForm != null)
                {
                    if (FadeOnTransition)
                    {
                        hideyForm.StartFade();
                    }
                    else
                    {
                        hideyForm.Close();
                    }
                    hideyForm = null;
                }
            }
        }

        /// <summary>
        /// Shows a new item, first moving onto the UI thread if needed. A ProcessList switches to
        /// list mode: the editor panels are cleared and the factory's processes are listed in a
        /// fixed category order. Any other item is edited as properties with the designer's theme,
        /// its wizard panels are gathered, and the wizard may open. The command list and the cover
        /// frame the whole change.
        /// </summary>
        protected virtual void SetItem(object item)
        {
            if (this.InvokeRequired)
            {
                BeginInvoke(new SetItemDelegate(SetItem), item);
                return;
            }

            ShowHideyScreen(true);

            this.ProcessListContainer.SendToBack();
            this.CommandList.Enabled = false; // to disable the drawing of the commandlist
            if (item is ProcessList)
            {
                this.ChangeTheme(BPTheme.Default);
                this.PropertiesMode = false;
                this.PropertiesControl.SelectedObject = item;

                this.PropertiesControl.ClearEditPanels();
                this.PropertiesControl.DropDownMenuVisible = false;
                List<Type> processes = new List<Type>(((ProcessList)item).Factory.AvailableProcesses);

                ProcessList.CategoryOrder = new string[]
                  {
                      Resources.WizardCancel,
                      Resources.UnspecifiedCategory,
                      Resources.EnhancementsCategory,
                      Resources.ProcessesCategory
                  };

                ProcessList.SetProcesses(processes);
                ProcessListContainer.BringToFront();
                // Even in list mode the designer is looked up again, since its commands supply the
                // links.
                itemDesigner = BPManager.Instance.CurrentItemDesigner;

                if (linkCommands == null)
                {
                    linkCommands = new List<Command>();
                }
                linkCommands.Clear();
                linkCommands.AddRange(itemDesigner.ItemActionCommands);

                UpdateLinkCommands();
            }
            else
            {
                this.PropertiesMode = true;
                this.PropertiesControl.DropDownMenuVisible = true;
                // The designer is set before the object is given to the editor, so any read-only
                // query or selection event raised while showing it goes to this item's designer,
                // not the previous one.
                itemDesigner = BPManager.Instance.CurrentItemDesigner;
                PropertiesControl.SelectedObject = item;
                if (itemDesigner.SupportCustomTheme)
                {
                    this.ChangeTheme(itemDesigner.CustomTheme);
                }
                else
                {
                    this.ChangeTheme(BPTheme.Default);
                }

                wizardPanels.Clear();
                for (int i = 0; i < PropertiesControl.SettingPanels.Count; i++)
                {
                    if (!PropertiesControl.SettingPanels[i].SequentialModeIgnore)
                    {
                        wizardPanels.Add(PropertiesControl.SettingPanels[i]);
                    }
                }
                if (linkCommands == null)
                {
                    linkCommands = new List<Command>();
                }
                linkCommands.Clear();
                linkCommands.AddRange(itemDesigner.ItemActionCommands);

                // The designer also serves as the editor's service provider.
                this.PropertiesControl.ServiceProvider = itemDesigner;
                if (((IPropertyViewerItemDesigner)itemDesigner).DefaultToWizard)
                {
                    ShowWizard(true);
                }
                // Run even after ShowWizard, which only rebuilds the links when the wizard is
                // allowed.
                UpdateLinkCommands();

                ISessionItem sessionItem = item as ISessionItem;
                if (sessionItem != null)
                {
                    PropertiesControl.SelectedObjectName = BPItemDesigner.GetItemDisplayName(sessionItem);
                }
            }
            CommandList.Enabled = true;
            ShowHideyScreen(false);
        }

        /// <summary>
        /// Does nothing for a null or empty name, or when the named property is already selected or
        /// not found. Otherwise it selects the panel in the container that holds it, which may be
        /// another container than the viewer's own editor.
        /// </summary>
        public void SelectProperty(string property)
        {
            if (string.IsNullOrEmpty(property))
            {
                return;
            }
            PropertyEditPanel selected = propertiesControl.SelectedProperty;
            PropertyEditPanel newSelected = propertiesControl.FindPropertyPanel(property);
            if ((selected == null) || (selected != newSelected))
            {
                if (newSelected != null)
                {
                    PropertyEditPanelContainer container = newSelected.EditPanelContainer as PropertyEditPanelContainer;
                    if (container != null)
                    {
                        container.SelectedProperty = newSelected;
                    }
                    selected = newSelected;
                }
            }
        }
        /// <summary>
        /// Shows the item selected with the default options.
        /// </summary>
        public void SelectItem(ISessionItem selectedItem)
        {
            SelectItem(selectedItem, SelectItemOptions.Default);
        }

        /// <summary>
        /// Shows the item selected with the given options.
        /// </summary>
        public virtual void SelectItem(ISessionItem selectedItem, SelectItemOptions selectOptions)
        {
            Item = selectedItem;
        }

        private bool readOnly;

        /// <summary>
        /// Whether the shown properties may not be changed.
        /// </summary>
        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                // OnReadOnlyChanged runs only on a real change; by default the whole editor is
                // disabled while read only.
                if (readOnly != value)
                {
                    readOnly = value;
                    OnReadOnlyChanged();
                }
            }
        }

        /// <summary>
        /// Called when ReadOnly changes; the properties are disabled while read only.
        /// </summary>
        protected virtual void OnReadOnlyChanged()
        {
            PropertiesControl.Enabled = !ReadOnly;
        }

        /// <summary>
        /// True if one of the properties group is selected, false if not.
        /// </summary>
        public bool IsPropertySelected
        {
            get
            {
                return PropertiesControl.SelectedProperty != null;
            }
        }
    }
    
}
