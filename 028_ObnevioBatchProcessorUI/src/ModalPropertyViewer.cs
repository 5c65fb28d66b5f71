using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Project;
using Obnevio.UI;
using Obnevio.UI.EditPanel;
using Obnevio.UI.Properties;


namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// A property viewer control that allows changing the item that it represents to a different type and reusing the control.
    /// Appropriate for property viewers that handle multiple types of objects.
    /// </summary>
    public partial class ModalPropertyViewer : UserControl, IPropertyViewer
    {
        /// <summary>
        /// Area limit, in square pixels, above which ShowHideyScreen shows no overlay. For example,
        /// 800 x 600 = 480000 still gets one, but 801 x 600 does not.
        /// </summary>
        const int maxHideySize = 480000;
        #region Instance Fields

        // command link list
        private LinkCommandList commandList = null;

        // wizard controls
        private PropertyEditPanelContainer propertiesControl = null;
        private List<Command> linkCommands = null;
        private EventHandler commandHandler;
        private List<IEditPanel> wizardPanels;
        private Image nextImage;
        private Image backImage;
        private Image finishImage;
        private Image cancelImage;
       
        //visibility options
        private HideyScreenForm hideyForm = null;
        private BPItemDesigner itemDesigner = null;
        private bool visible = false;
        private bool triedToSetVisible;

        private bool propertiesMode = true;
        private bool fadeOnTransition = true;
        private bool runMode = true; // if this propertyviewer is in run mode, it can't be modified
        private bool updateValuesSupported = true;

        private Form form = null;

        private System.ComponentModel.IContainer components;
        #endregion


        #region Constructors
        /// <summary>
        /// Creates a new instance of ModalPropertyViewerControl.
        /// </summary>
        public ModalPropertyViewer()
        {
            InitializeComponent();
            DoubleBuffered = true;
            this.visible = base.Visible;
            // Hooks the inherited event. The public VisibleChanged declared with new hides it and
            // fires only for changes to the requested flag.
            base.VisibleChanged += new EventHandler(PropertyViewer_VisibleChanged);
            // One delegate instance is shared by every command link.
            commandHandler = new EventHandler(this.CommandClickHandler);
            wizardPanels = new List<IEditPanel>();

            // bridge bad image issue
            using (Icon icon = new Icon(Resources.Next, 16, 16))
            {
                // Each icon is read at 16 x 16 and converted to a bitmap. The icon is disposed,
                // and the bitmap is kept for the control's lifetime.
                nextImage = icon.ToBitmap();
            }
            using (Icon icon = new Icon(Resources.Previous, 16, 16))
            {
                backImage = icon.ToBitmap();
            }
            using (Icon icon = new Icon(Resources.Finish, 16, 16))
            {
                finishImage = icon.ToBitmap();
            }
            using (Icon icon = new Icon(Resources.Cancel, 16, 16))
            {
                cancelImage = icon.ToBitmap();
            }

            UpdateLinkCommands();
            FadeOnTransition = true;
        }
        #endregion
        #region Public Properties
        /// <summary>
        /// Gets or sets the BPItemDesigner of this PropertyViewer.
        /// </summary>
        public BPItemDesigner ItemDesigner
        {
            get { return itemDesigner; }
            set
            {
                itemDesigner = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the property viewer is in run mode.
        /// </summary>
        public bool IsRunMode
        {
            get { return runMode; }
            set { runMode = value; }
        }

        /// <summary>
        /// Changes the color theme of this property viewer.
        /// </summary>
        /// <param name="theme"></param>
        public void ChangeTheme(IPropertyViewerTheme theme)
        {
            BackColor = theme.PanelBorderColor;
            PropertiesControl.Theme = theme;
        }

        /// <summary>
        /// Gets or sets whether this property viewer fades on transition.
        /// </summary>
        public bool FadeOnTransition
        {
            get { return fadeOnTransition; }
            set { fadeOnTransition = value; }
        }

        /// <summary>
        /// Gets or sets whether this property viewer is in properties mode.
        /// </summary>
        public bool PropertiesMode
        {
            get { return propertiesMode; }
            set
            {
                // Layout is refreshed only when the value actually changes.
                if (propertiesMode != value)
                {
                    propertiesMode = value;
                    PropertiesControl.TabStop = true;
                    PropertiesControl.Visible = true;

                    PropertiesControl.Width = this.Width;

                    BackColor = PropertiesControl.Theme.PanelBorderColor;
                    CommandList.UpdateLinkRects();
                    UpdateMinimumSize();
                }
            }
        }

      
        #endregion

        

        #region Protected Properties
        /// <summary>
        /// Gets the control used to display the selected item's properties.
        /// </summary>
        protected PropertyEditPanelContainer PropertiesControl
        {
            get
            {
                if (propertiesControl == null)
                {
                    propertiesControl = new PropertyEditPanelContainer(BPTheme.Default);
                    propertiesControl.Location = new Point(0, 0);
                    propertiesControl.AutoSelectProperties = false;
                    propertiesControl.TabIndex = 0;
                    propertiesControl.MinimumSize = new Size(0, 0);
                    propertiesControl.PanelShown += new EventHandler<Obnevio.EventArgs<IEditPanel>>(PropertiesControl_PanelShown);
                    propertiesControl.IsSequentialChanged += new EventHandler(PropertiesControl_IsSequentialChanged);
                    propertiesControl.PropertyValueChanged += new EventHandler<Obnevio.ComponentModel.PropertyValueChangedEventArgs>(PropertiesControl_PropertyValueChanged);
                    propertiesControl.SelectedPropertyChanged += new EventHandler<ChangedEventArgs<PropertyEditPanel>>(propertiesControl_SelectedPropertyChanged);
                    propertiesControl.CategoryChanged += new EventHandler(propertiesControl_CategoryChanged);
                    propertiesControl.QueryPropertyReadOnly += new EventHandler<Obnevio.UI.Properties.PropertyEditPanelContainer.QueryPropertyReadOnlyEventArgs>(propertiesControl_QueryPropertyReadOnly);
                    this.Controls.Add(propertiesControl);
                }
                return propertiesControl;
            }
        }

        void propertiesControl_QueryPropertyReadOnly(object sender, Obnevio.UI.Properties.PropertyEditPanelContainer.QueryPropertyReadOnlyEventArgs e)
        {
            // Without a designer, the read-only answer stays at the container's default.
            if (itemDesigner != null)
                e.IsReadOnly = itemDesigner.IsPropertyReadOnly(e.Property);
        }

        void propertiesControl_CategoryChanged(object sender, EventArgs e)
        {
        }

        void propertiesControl_SelectedPropertyChanged(object sender, ChangedEventArgs<PropertyEditPanel> e)
        {
            // A selection cleared to null leaves the designer's SelectedProperty unchanged.
            if (itemDesigner != null && e.NewValue != null)
                itemDesigner.SelectedProperty = e.NewValue.PropertyInfo.Name;
        }

        /// <summary>
        /// Gets the <see cref="LinkCommandList"/> used to display commands to the user.
        /// </summary>
        private LinkCommandList CommandList
        {
            get
            {
                if (commandList == null)
                {
                    commandList = new LinkCommandList();
                    commandList.TabIndex = 2;
                    commandList.HeightChanged += new EventHandler<ChangedEventArgs<int>>(CommandList_HeightChanged);
                    this.Controls.Add(commandList);
                }
                return commandList;
            }
        }

        /// <summary>
        /// Handles changes to the sequential property of the <see cref="PropertiesControl"/>, and updates the wizard control's enabled state.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void PropertiesControl_IsSequentialChanged(object sender, EventArgs e)
        {
            UpdateLinkCommands();
        }

        /// <summary>
        /// Handles the <see cref="PropertyEditPanelContainer.PanelShown"/> event of the <see cref="PropertiesControl"/>, and updates the wizard control's text if needed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void PropertiesControl_PanelShown(object sender, Obnevio.EventArgs<IEditPanel> e)
        {
            UpdateLinkCommands();
        }

        /// <summary>
        /// Handles the <see cref="PropertyEditPanelContainer.PropertyValueChanged"/> event of the <see cref="PropertiesControl"/>.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void PropertiesControl_PropertyValueChanged(object sender, Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            // Forwards by descriptor name. This assumes a designer, which SetItem always assigns
            // before editing starts.
            ((IPropertyViewerItemDesigner)itemDesigner).OnPropertyChanged(e.Context.PropertyDescriptor.Name, e.OldValue, e.NewValue);
        }

        /// <summary>
        /// Handles the <see cref="LinkCommandList.HeightChanged"/> event of the <see cref="CommandList"/>, and resizes the property viewer control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CommandList_HeightChanged(object sender, ChangedEventArgs<int> e)
        {
            UpdateMinimumSize();
        }
        #endregion
        #region UserControl Implementation
        /// <summary>
        /// Overridden for updating the wizard control size with respect to this control's size.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnResize(EventArgs e)
        {
            // An overlay from before the resize is stopped and closed at once, without a fade.
            base.OnResize(e);
            if (hideyForm != null)
            {
                hideyForm.StopFade();
                hideyForm.Close();
                hideyForm = null;
            }
           
            PropertiesControl.Width = this.Width;
            CommandList.UpdateLinkRects();
            UpdateMinimumSize();

        }

        /// <summary>
        /// Updates the <see cref="MinimumSize"/> property of this control according to the property viewer and link command list's sizes.
        /// </summary>
        private void UpdateMinimumSize()
        {
            // The minimum height counts visible header and footer controls plus the command list.
            // The edit area between them may shrink to nothing.
            int height = 0;
            foreach (Control control in PropertiesControl.HeaderControls)
            {
                if (control.Visible) height += control.Height;
            }
            foreach (Control control in PropertiesControl.FooterControls)
            {
                if (control.Visible) height += control.Height;
            }

           // The properties area takes what the command list leaves, less a 1-pixel gap when any
           // links are shown. The gap shows this control's BackColor, which ChangeTheme sets to
           // the panel border color. For example, Height 400 and a 90-pixel list give 309.
           PropertiesControl.Height = this.Height - CommandList.Height - (CommandList.Height > 0? 1 : 0);
            height += CommandList.Height;
            MinimumSize = new Size(0, height);
        }
        #endregion

        #region IPropertyViewer Implementation

        /// <summary>
        /// Occurs when the <see cref="Name"/> property of this control is changed.
        /// </summary>
        public event NameChangedEventHandler NameChanged;
        

        /// <summary>
        /// Occurs when the <see cref="Description"/> property of this control is changed.
        /// </summary>
        public event DescriptionChangedEventHandler DescriptionChanged;
        

        /// <summary>
        /// Occurs when the <see cref="Visible"/> property of this control is changed.
        /// </summary>
        public new event EventHandler VisibleChanged;

        /// <summary>
        /// Gets or sets the name of this PropertyViewer as displayed to user.
        /// </summary>
        public new string Name
        {
            get { return base.Name; }
            set
            {
                // base.Name is set on the calling thread. Off the UI thread, NameChanged is queued
                // with BeginInvoke instead of being raised inline. It fires even when the name is
                // unchanged.
                string oldValue = base.Name;
                base.Name = value;

                // fire event
                if (this.InvokeRequired)
                {
                    if (NameChanged != null)
                    {
                        BeginInvoke(NameChanged, new object[] { this, new NameChangedEventArgs(oldValue, value) });
                    }
                }
                else
                {
                    if (NameChanged != null)
                        NameChanged(this, new NameChangedEventArgs(oldValue, value));
                }
            }
        }

        /// <summary>
        /// Gets the description of this PropertyViewer.
        /// </summary>
        public string Description
        {
            get { return Text; }
            set
            {
                // Unlike Name, DescriptionChanged is raised only for an actual change.
                if (Text != value)
                {
                    string oldValue = Text;
                    Text = value;

                    // fire event
                    if (DescriptionChanged != null)
                        DescriptionChanged(this, new DescriptionChangedEventArgs(oldValue, value));
                }
            }
        }

        /// <summary>
        /// Gets or sets whether this PropertyViewer is visible.
        /// </summary>
        public new bool Visible
        {
            // Returns the requested visibility, not base.Visible, which also turns false when a
            // parent is hidden.
            get
            {
                return visible;
            }
            set
            {
                if (visible != value)
                {
                    visible = value;
                    // base.Visible is written only when it differs. VisibleChanged is raised for
                    // every change of the requested flag.
                    if (base.Visible != visible)
                    {
                        base.Visible = visible;
                    }
                    if (VisibleChanged != null)
                        VisibleChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets the key for this PropertyViewer.
        /// </summary>
        public string Key { get { return "Document Properties"; } }

        /// <summary>
        /// Gets the image for this PropertyViewer.
        /// </summary>
        public Image Image { get { return null; } }

        /// <summary>
        /// Gets whether this PropertyViewer is a TabbedDocument.
        /// </summary>
        public bool IsTabbedDocument { get { return false; } }

        /// <summary>
        /// Gets the control for this PropertyViewer.
        /// </summary>
        public Control Control { get { return this; } }

        /// <summary>
        /// Restores base.Visible to the requested flag once. Assigning base.Visible raises this
        /// event again, so triedToSetVisible stops a second correction and is cleared on that
        /// nested pass.
        /// </summary>
        void PropertyViewer_VisibleChanged(object sender, EventArgs e)
        {
            if (base.Visible != visible && !triedToSetVisible)
            {
                triedToSetVisible = true;
                base.Visible = visible;
                return;
            }
            triedToSetVisible = false;
        }
        #endregion

        #region ISessionItemView Implementation


        /// <summary>
        /// Gets or sets the item managed by this PropertyViewer.
        /// </summary>
        public object Item
        {
            get { return PropertiesControl.SelectedObject; }
            set
            {
                SetItem(value);
            }
        }

        /// <summary>
        /// Gets or sets the link commands corresponding to the item.
        /// </summary>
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
        /// Saves the changes in the current control of this PropertyViewer.
        /// </summary>
        public void Save()
        {
            propertiesControl.SaveCurrentValue();
        }
       
        /// <summary>
        /// Updates the display of the PropertyViewer.
        /// </summary>
        /// <param name="fullReload"></param>
        public void Load(bool fullReload)
        {
            // Values are refreshed before the name, so the name shown matches the reloaded item.
            PropertiesControl.UpdatePropertyValues(fullReload);
            INamedItem item = PropertiesControl.SelectedObject as INamedItem;
            if (item != null)
            {
                PropertiesControl.SelectedObjectName = item.Name;
            }

            return;
        }

        private bool rtlLayout;

        /// <summary>
        /// Whether the viewer's children are laid out mirrored; a change mirrors them.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool RightToLeftLayout
        {
            get { return rtlLayout; }
            set
            {
                if (rtlLayout != value)
                {
                    rtlLayout = value;
                    Obnevio.UI.RtlConverter.ConvertChildren(this);
                }
            }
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
        /// Shows the item selected.
        /// </summary>
        public void SelectItem(ISessionItem selectedItem)
        {
            Item = selectedItem;
        }

        /// <summary>
        /// Whether the shown properties may not be changed; they are disabled while read only.
        /// </summary>
        public bool ReadOnly
        {
            get { return !PropertiesControl.Enabled; }
            set { PropertiesControl.Enabled = !value; }
        }

        #endregion

        #region Wizard Related

        public bool IsWizard
        {
            get
            {
                return PropertiesControl.IsSequential;
            }
        }

        public void ShowWizard()
        {
            ShowWizard(false);
        }

        /// <summary>
        /// Puts this property viewer in wizard mode.
        /// </summary>
        public void ShowWizard(bool initialSet)
        {
            // With initialSet, no overlay is shown. SetItem uses this while it manages the overlay
            // itself.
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
        /// Ends wizard mode for this property viewer.
        /// </summary>
        public void FinishWizard(bool canceled)
        {
            // The designer is told of the outcome before sequential mode is left. A designer must
            // already be assigned.
            if (canceled)
                itemDesigner.onCancelWizard();
            else
                itemDesigner.OnFinishWizard();

            ShowHideyScreen(true);
            PropertiesControl.IsSequential = false;
            UpdateLinkCommands();
            ShowHideyScreen(false);
        }

        #endregion


        #region wizard control

        /// <summary>
        /// Gets or sets the help text in the wizard control.
        /// </summary>
        public string LinkCommandInstructions
        {
            get { return CommandList.Instructions; }
            set { CommandList.Instructions = value; }
        }

        /// <summary>
        /// Updates the link commands appropriate for the scan process's status.
        /// </summary>
        private void UpdateLinkCommands()
        {
            // Links are rebuilt from scratch on every call, with layout held until all are added.
            CommandList.RequestSuspendLayout();
            CommandList.ClearLinks();
            // In wizard mode, show Cancel and Back/Finish, or Back/Next
            if (!IsWizard)
            {
                CommandList.Instructions = Resources.CommandLinksHeader;
                if(linkCommands != null)
                {
                    foreach (Command command in linkCommands)
                    {
                        CommandList.AddLink(command.ID, command.Name, command.Icon, command.Description, commandHandler);
                    }
                }

                if (IsRunMode)
                {
                    // Both the run and add-to-profile links only raise EndWizard. They differ in
                    // key and text, chosen by IsRunMode, which starts true.
                    CommandList.AddLink("Action.ApplyProcess", Resources.RunProcess, Resources.NotImplemented, Resources.RunProcessDesc, RunProcessClickHandler);
                }
                else
                {
                    CommandList.AddLink("Action.AddProcessToProfileLink", Resources.AddProcessToProfile, Resources.NotImplemented, Resources.AddProcessToProfileDesc, RunProcessClickHandler);
                }
                // AllowWizard is read only after the count check passes. The constructor reaches
                // this with no designer and an empty wizardPanels list, so the short-circuit keeps
                // itemDesigner from being dereferenced.
                if (wizardPanels.Count > 0 && AllowWizard)
                {
                    CommandList.AddLink("Wizard", Resources.Wizard, Resources.SetupWizard, Resources.Wizard, WizardClickHandler);
                }               
            }
            else if (CurrentPropertyIndex != -1)
            {
                // Step numbers are 1-based. At index 0 of 4 panels, the format receives 1 and 4.
                CommandList.Instructions = string.Format(Resources.WizardHeader, CurrentPropertyIndex + 1, wizardPanels.Count);
                // The last step offers Finish instead of Next, and the first offers Cancel instead
                // of Back. A single-panel wizard shows Finish and Cancel. Because of this, Next
                // and Back never index outside wizardPanels.
                if (CurrentPropertyIndex == wizardPanels.Count - 1 || itemDesigner.AlwaysShowFinishInWizard)
                {
                    string text = itemDesigner.FinishText;
                    CommandList.AddLink("Finish", text, finishImage, text, FinishClickHandler);
                }
                if (CurrentPropertyIndex != wizardPanels.Count - 1)
                {
                    CommandList.AddLink("Next", string.Format(Resources.WizardNext, wizardPanels[CurrentPropertyIndex + 1].Title),
                        nextImage, Resources.WizardNext, NextClickHandler);
                }
                if (CurrentPropertyIndex == 0 || itemDesigner.AlwaysShowCancelInWizard)
                {
                    string text = itemDesigner.CancelText;
                    CommandList.AddLink("Cancel", text, cancelImage, text, CancelClickHandler);
                }
                if (CurrentPropertyIndex != 0)
                {
                    CommandList.AddLink("Back", string.Format(Resources.WizardBack, wizardPanels[CurrentPropertyIndex - 1].Title),
                        backImage, Resources.WizardBack, BackClickHandler);
                }
            }
            CommandList.RequestResumeLayout();
            // Link rectangles are recomputed after layout resumes, then the list is repainted.
            CommandList.UpdateLinkRects();
            CommandList.Invalidate();
        }

        /// <summary>
        /// Gets the current index of the visible property page in design mode.
        /// </summary>
        protected int CurrentPropertyIndex
        {
            get
            {
                // Returns the first wizard panel the container reports as visible, scanning on
                // every read. UpdateLinkCommands reads it several times per rebuild.
                for (int x = 0; x < wizardPanels.Count; x++)
                {
                    if (PropertiesControl.IsPanelVisible(wizardPanels[x]))
                        return x;
                }
                return -1; // nothing selected
            }
        }

        /// <summary>
        /// Gets whether this PropertyViewer is allowed to go into wizard mode.
        /// </summary>
        private bool AllowWizard
        {
            get
            {
                return ((IPropertyViewerItemDesigner)itemDesigner).AllowWizard;
            }
        }

        /// <summary>
        /// Links added here carry a command ID as key, resolved through BaseProject.CommandManager.
        /// A Command sender is clicked directly. Either way the current Item is passed.
        /// </summary>
        private void CommandClickHandler(object sender, EventArgs e)
        {
            LinkCommandItem item = sender as LinkCommandItem;
            if (item != null)
            {
                BaseProject.CommandManager[item.Key].Click(this, this.Item, Obnevio.Project.Design.CommandSource.Unknown);
            }
            Command command = sender as Command;
            if (command != null)
            {
                command.Click(this, this.Item, Obnevio.Project.Design.CommandSource.Unknown);
            }
        }

        /// <summary>
        /// Handles the wizard cancel button's Click event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelClickHandler(object sender, EventArgs e)
        {
            FinishWizard(true);
        }

        /// <summary>
        /// Handles the wizard finish button's Click event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FinishClickHandler(object sender, EventArgs e)
        {
            FinishWizard(false);
        }

        /// <summary>
        /// Handles the wizard next button's Click event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NextClickHandler(object sender, EventArgs e)
        {
            ShowHideyScreen(true);
            // The index is recomputed at click time. The Next link exists only when a later panel
            // does.
            PropertiesControl.ShowPanel(wizardPanels[this.CurrentPropertyIndex + 1]);
            ShowHideyScreen(false);
        }

        /// <summary>
        /// Handles the wizard back button's Click event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackClickHandler(object sender, EventArgs e)
        {
            ShowHideyScreen(true);
            // The Back link exists only when CurrentPropertyIndex is above 0.
            PropertiesControl.ShowPanel(wizardPanels[this.CurrentPropertyIndex - 1]);
            ShowHideyScreen(false);
        }

        /// <summary>
        /// Handles the wizard go into wizard mode event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WizardClickHandler(object sender, EventArgs e)
        {
            ShowWizard();
        }
        #endregion

       

        #region commands
        private void RunProcessClickHandler(object sender, EventArgs e)
        {
            OnEndWizard();
        }
        /// <summary>
        /// Occurs when the Create process wizard is finished.
        /// </summary>
        public event EventHandler EndWizard = null;

        /// <summary>
        /// Fires the EndWizard event.
        /// </summary>
        protected virtual void OnEndWizard()
        {
            if (EndWizard != null)
            {
                EndWizard(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Show or remove the hidey screen which protects the scan engine state from unnecessary changes.
        /// </summary>
        /// <param name="show"></param>
        private void ShowHideyScreen(bool show)
        {
            // With no session, or while the engine runs, both showing and removing the overlay are
            // skipped.
            if (BPManager.Instance.CurrentSession == null || BPManager.Instance.CurrentSession.EngineManager.IsEngineRunning)
                return;
            // Only one overlay exists at a time. An older one is closed before a new one is made.
            if (show && hideyForm != null)
            {
                hideyForm.Close();
                hideyForm = null;
            }

            if (show)
            {
                if (Width * Height > maxHideySize)
                    return;

                // The owning form is looked up once and cached. Without a form, no overlay is
                // shown.
                if (form == null)
                {
                    form = this.FindForm();
                }

                if (form != null)
                {
                    hideyForm = new HideyScreenForm();
                    hideyForm.ControlToHide(this);

                    if (hideyForm != null)
                    {
                        // Records the control that holds focus in the owning form before the
                        // overlay appears.
                        hideyForm.FocusedControl = HideyScreenForm.FindFocus(form);
                        hideyForm.Show(this);
                    }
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

                    // The reference is dropped even while a fade runs, so a later resize or show
                    // never touches the fading form.
                    hideyForm = null;
                }
            }
        }

        /// <summary>
        /// Sets the item of the PropertyViewer.
        /// </summary>
        /// <param name="item"></param>
        protected virtual void SetItem(object item)
        {
            // Removes any overlay left from an earlier transition. The command links stay disabled
            // until the rebuild below finishes, so a stale link cannot be clicked in between.
            ShowHideyScreen(false);
            CommandList.Enabled = false;
            PropertiesMode = true;
            PropertiesControl.DropDownMenuVisible = true;
            PropertiesControl.SelectedObject = item;

            ISessionItem sessionItem = item as ISessionItem;
            itemDesigner = BPItemDesigner.CreateItemDesigner(sessionItem);
            // Wizard steps are the setting panels not marked SequentialModeIgnore, in
            // SettingPanels order. They are rebuilt after SelectedObject is set, because the
            // panels belong to the new item.
            wizardPanels.Clear();

            for (int x = 0; x < PropertiesControl.SettingPanels.Count; x++)
            {
                 if (!PropertiesControl.SettingPanels[x].SequentialModeIgnore)
                    wizardPanels.Add(PropertiesControl.SettingPanels[x]);
            }

            // The theme is reapplied on every item change, so a custom theme from the previous
            // item does not carry over.
            if (itemDesigner.SupportCustomTheme)
            {
                // change themes
                ChangeTheme(itemDesigner.CustomTheme);
            }
            else
            {
                // reset to default theme
                ChangeTheme(BPTheme.Default);
            }

            if(linkCommands == null)
            {
                linkCommands = new List<Command>();
            }
            // The list is cleared in place, so a list handed in through LinkCommands is emptied on
            // the next item change.
            linkCommands.Clear();

            // The new designer answers service requests from the edit panels.
            PropertiesControl.ServiceProvider = itemDesigner;
            

            // Enters wizard mode straight away if the designer allows it, and does so without an
            // overlay.
            ShowWizard(true);
            UpdateLinkCommands();

            INamedItem item2 = sessionItem as INamedItem;
            if (item2 != null)
            {
                PropertiesControl.SelectedObjectName = item2.Name;
            }

            CommandList.Enabled = true;
            ShowHideyScreen(false);
        }

       

        public void SelectProperty(string property)
        {
            // A null or empty name changes neither selection nor focus.
            if (string.IsNullOrEmpty(property))
                return;
            PropertyEditPanel selectedProperty = propertiesControl.SelectedProperty;
            // If no panel matches, focus still moves to the currently selected property.
            PropertyEditPanel panel2 = propertiesControl.FindPropertyPanel(property);

            if(selectedProperty == null || selectedProperty != panel2)
            {
                if (panel2 != null)
                {
                    // The panel is selected in the container that owns it, which is reached
                    // through panel2.EditPanelContainer.
                    PropertyEditPanelContainer containerControl = panel2.EditPanelContainer as PropertyEditPanelContainer;
                    if (containerControl != null)
                        containerControl.SelectedProperty = panel2;
                    selectedProperty = panel2;
                }
            }

            if (selectedProperty != null)
            {
                if (selectedProperty.EditControl != null)
                {
                    // Controls with their own selection handling get SetSelectionFocus(false)
                    // instead of plain Focus.
                    if (selectedProperty.EditControl is Obnevio.ComponentModel.ICustomSelectionFocus)
                        (selectedProperty.EditControl as Obnevio.ComponentModel.ICustomSelectionFocus).SetSelectionFocus(false);
                    else
                        selectedProperty.EditControl.Focus();
                }
            }

        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion

        private delegate void SetItemDelegate(object item);
    }
    /// <summary>
    /// Progress dialog for storing several documents. It counts documents and the pages of the
    /// current document, and it appears with the first document.
    /// </summary>
    public class MultipleDocumentProgressDialog : System.Windows.Forms.Form, Obnevio.BatchProcessor.ComponentModel.IUpdateStorageDialog
    {
        private int currentDocumentCount = 0;
        private int currentPageCount = 0;
        private int totalPageCount = 0;
        private int totalDocumentCount = 0;

        private System.ComponentModel.IContainer components;
        private ProgressBar progressBarDocuments;
        private Label lblDocumentProgress;
        private Label lblPageProgress;
        private ProgressBar progressBarPages;

        private string documentProgressLabelFormat = Resources.DocumentProgressLabel;
        private string pageProgressLabelFormat = Resources.PageProgressLabel;

        private System.DateTime lastUpdate = DateTime.Now;
        /// <summary>
        /// Minimum interval between immediate repaints of the page bar.
        /// </summary>
        private System.TimeSpan updateTime = TimeSpan.FromMilliseconds(200);
        
        public MultipleDocumentProgressDialog(int totalNumberOfDocuments)
        {
            InitializeComponent();

            this.totalDocumentCount = totalNumberOfDocuments;

            FormClosing += MultipleDocumentProgressDialog_FormClosing;
        }

        void MultipleDocumentProgressDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Unhooked first, so ClosingStorageDialog is raised at most once.
            FormClosing -= MultipleDocumentProgressDialog_FormClosing;
            if (ClosingStorageDialog != null)
                ClosingStorageDialog(this, new System.EventArgs());
        }

        #region IUpdateStorageDialog Members

        public void IncrementDocumentProgress(string documentName, int pageCount)
        {
            // Page counters restart for each document. pageCount becomes the page bar's maximum,
            // and ProgressBar rejects a negative maximum.
            totalPageCount = pageCount;
            currentPageCount = 0;
            // Shown before the first step, so the Load handler has set the document bar's range by
            // then.
            if (!Visible)
                ShowStorageDialog();

            // Pre-increment makes the first document read as 1. With 5 documents, the third call
            // shows 3 and 5.
            lblDocumentProgress.Text = string.Format(documentProgressLabelFormat, ++currentDocumentCount, totalDocumentCount);
            // Repaint and step are queued on the UI thread rather than run inline.
            lblDocumentProgress.BeginInvoke(new Obnevio.VoidDelegate(lblDocumentProgress.Update));
            progressBarDocuments.BeginInvoke(new Obnevio.VoidDelegate(progressBarDocuments.PerformStep));

            if (progressBarPages.Value >= 0)
            {
                // Value is reset before Maximum is set, so a smaller maximum never has to clamp a
                // leftover value.
                progressBarPages.Value = 0;
                progressBarPages.Maximum = totalPageCount;
            }
        }

        public void IncrementPageProgress()
        {
            lblPageProgress.Text = string.Format(pageProgressLabelFormat, ++currentPageCount, totalPageCount);

            // The first page, the last page, or 200 ms since the last immediate update step the
            // bar inline and pump messages. Other pages queue the step. Each branch steps the bar
            // once per page, so only painting differs.
            if (currentPageCount == 1 || currentPageCount == totalPageCount || (System.DateTime.Now - lastUpdate) > updateTime)
            {
                progressBarPages.Maximum = totalPageCount;
                lastUpdate = System.DateTime.Now;
                progressBarPages.PerformStep();
                // Pumps pending messages so the dialog repaints during long work. Other queued UI
                // events, including queued steps, can run here.
                Application.DoEvents();
            }
            else
            {
                // Queued steps still land, so the bar ends at the same value as with inline steps.
                lblPageProgress.BeginInvoke(new Obnevio.VoidDelegate(lblPageProgress.Update));
                progressBarPages.BeginInvoke(new Obnevio.VoidDelegate(progressBarPages.PerformStep));
            }
        }

        public void ShowStorageDialog()
        {
            // Modeless and owned by the main form.
            Show(BatchProcessor.BPManager.Instance.MainForm);
        }

        public void CloseStorageDialog()
        {
            Close();
        }

        public event EventHandler ClosingStorageDialog;

        #endregion

        private void MultipleDocumentProgressDialog_Load(object sender, EventArgs e)
        {
            progressBarDocuments.Minimum = 0;
            progressBarDocuments.Maximum = totalDocumentCount;
            progressBarDocuments.Step = 1;

            progressBarPages.Minimum = 0;
            // The page maximum is set per document in IncrementDocumentProgress.
            progressBarPages.Step = 1;
        }

        #region Protected Methods
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultipleDocumentProgressDialog));
            this.progressBarDocuments = new System.Windows.Forms.ProgressBar();
            this.lblDocumentProgress = new System.Windows.Forms.Label();
            this.lblPageProgress = new System.Windows.Forms.Label();
            this.progressBarPages = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // progressBarDocuments
            // 
            resources.ApplyResources(this.progressBarDocuments, "progressBarDocuments");
            this.progressBarDocuments.Name = "progressBarDocuments";
            // 
            // lblDocumentProgress
            // 
            resources.ApplyResources(this.lblDocumentProgress, "lblDocumentProgress");
            this.lblDocumentProgress.Name = "lblDocumentProgress";
            // 
            // lblPageProgress
            // 
            resources.ApplyResources(this.lblPageProgress, "lblPageProgress");
            this.lblPageProgress.Name = "lblPageProgress";
            // 
            // progressBarPages
            // 
            resources.ApplyResources(this.progressBarPages, "progressBarPages");
            this.progressBarPages.Name = "progressBarPages";
            // 
            // MultipleDocumentProgressDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.progressBarPages);
            this.Controls.Add(this.lblPageProgress);
            this.Controls.Add(this.lblDocumentProgress);
            this.Controls.Add(this.progressBarDocuments);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MultipleDocumentProgressDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.MultipleDocumentProgressDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
