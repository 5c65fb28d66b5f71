/*
 * Shows a BPFields value as a stack of property edit panels inside a PropertyEditPanelContainer
 * that fills the control, and sizes the control to the height of those panels instead of
 * scrolling. When Value changes, HandleValueChanged hands the value to the container as its
 * SelectedObject. RefreshValue re-reads property values, resizes the control and sets tab stops
 * from the template's field count. The control is also the container's service provider, answering
 * for itself first and then deferring to the container and to the parent EditPanel's container.
 * Theme colors come from Theme when it is set and from BPTheme.Default otherwise.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using Obnevio.UI;
using Obnevio.UI.Properties;
using Obnevio.UI.EditPanel;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.ComponentModel;
using System.Drawing.Text;
using System.Reflection;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// Control for viewing and editing a BPFields  
    /// </summary>
    public class FieldsEditControl : Obnevio.UI.EditPanel.EditPanelControlBase, Obnevio.UI.Properties.IPropertyEditPanelTheme,
        IEditPanelTheme, IEditPanelTabTheme,
        IServiceProvider, Obnevio.ComponentModel.IServicePerformer, Obnevio.ComponentModel.IPropertySelector,
        System.ComponentModel.IContainer, IDisposable
    {
        #region Fields/Constructor

        /// <summary>
        /// Holds fields in an ItemDescriptor
        /// </summary>
        private PropertyEditPanelContainer container;
        /// <summary>
        /// The cover screen currently shown over this control, or null when none is shown;
        /// HideContents sets and clears it.
        /// </summary>
        private HideyScreenForm hideyForm;
        /// <summary>
        /// Form found by FindForm on the first HideContents(true) call and reused after that.
        /// </summary>
        private Form form;
        /// <summary>
        /// Disposed in Dispose(bool) when not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Initializes a new instance of the FieldsEditControl.
        /// </summary>
        public FieldsEditControl()
            : base()
        {
            // InitializeComponent subscribes HandleValueChanged before the container exists, so
            // the container must be created here before any value is assigned or the handler would
            // dereference a null container.
            InitializeComponent();
            InitializeContainer();
        }

        private void InitializeContainer()
        {
            this.container = new PropertyEditPanelContainer(this);
            this.container.Name = "FieldsEditControlPropertyContainer";
            this.container.Dock = System.Windows.Forms.DockStyle.Fill;
            this.container.AllowCustomTypes = true;
            // Vertical scrolling is off and AutoSize is on because UpdateSize grows the whole
            // control to the full height of the panels rather than scrolling inside it.
            this.container.AllowVScroll = false;
            this.container.AutoSelectProperties = false;
            this.container.AutoSize = true;
            // Routes the container's service lookups to IServiceProvider.GetService below, so the
            // container can find this control and its IServicePerformer.
            this.container.ServiceProvider = this;
            this.container.Spacing = 4;
            // Keeps the container at least 25 by 200 pixels even when it has few or no fields.
            this.container.MinimumSize = new System.Drawing.Size(25, 200);
            this.container.TabStop = false;
            // Each change of the selected panel is passed on to the current item designer.
            this.container.SelectedPropertyChanged += new EventHandler<ChangedEventArgs<PropertyEditPanel>>(container_SelectedPropertyChanged);
            this.container.UpdateAfterCacheLoad = false;
            this.TabStop = false;
            this.Controls.Add(this.container);
        }

        /// <summary>
        /// Copies the name of the newly selected panel's property into
        /// BPManager.Instance.CurrentItemDesigner.SelectedProperty; it expects a current item
        /// designer and a non-null new panel.
        /// </summary>
        static void container_SelectedPropertyChanged(object sender, ChangedEventArgs<PropertyEditPanel> e)
        {
            BPManager.Instance.CurrentItemDesigner.SelectedProperty = e.NewValue.PropertyInfo.Name;
        }

        protected override void OnLoad(EventArgs e)
        {

            // Scrolling is turned off only when the direct parent is an EditPanel, because this
            // control already takes its full content height; any other parent is left as it is.
            EditPanel panel = this.Parent as EditPanel;
            if (panel != null)
            {
                panel.IsScrollablePanel = false;
            }
            Refresh();
            base.OnLoad(e);
        }

        /// <summary>
        /// Updates the theme on all controls
        /// </summary>
        public override void UpdateTheme()
        {
            container.UpdateTheme();
        }

        /// <summary>
        /// Delegate for the ValueChanged event. Shows the new value and resizes the control.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Property change information.</param>
        private void HandleValueChanged(object sender, Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            // Update GUI with new value
            container.SelectedObject = this.Value;
            // Forces the resize even while the container's layout is suspended, so the new fields
            // are not clipped.
            UpdateSize(true);

        }

        /// <summary>
        /// Resizes only when the container's layout is not suspended, or when force is true. The
        /// height comes from the PreferredSize of the container's child named "PanelsContainer" and
        /// the width stays unchanged; for example, if the panels prefer 340 pixels and the control
        /// is 250 wide, it becomes 250 by 340. A child with that name must exist.
        /// </summary>
        private void UpdateSize(bool force)
        {
            if (!(container.IsLayoutSuspended) || force)
            {
                Control panel = container.Controls["PanelsContainer"];
                this.Size = new Size(this.Width, panel.PreferredSize.Height);
            }
        }

        public override void Refresh()
        {
            base.Refresh();
        }
        #endregion

        /// <summary>
        /// Does nothing of its own unless Value is a BPFields. The argument to UpdatePropertyValues
        /// is true only when the container still holds this same object but the template's name
        /// differs from the container's SelectedObjectName. The control, the container and the
        /// parent then take part in tabbing only when the template has fields; with 0 fields all
        /// three are skipped. Parent must be non-null here.
        /// </summary>
        public override void RefreshValue()
        {

            BPFields fields = Value as BPFields;

            if (fields != null)
            {
                BPFields current = container.SelectedObject as BPFields;
                if (fields == current && fields.Template.Name != container.SelectedObjectName)
                {
                    container.UpdatePropertyValues(true);
                }
                else
                {
                    container.UpdatePropertyValues(false);
                }
                UpdateSize(true);
                this.TabStop = fields.Template.Count > 0;
                container.TabStop = fields.Template.Count > 0;
                this.Parent.TabStop = fields.Template.Count > 0;
                container.ShowHideyScreen(false);
            }
            base.RefreshValue();
        }

        #region IPropertyEditPanel Theming

        /// <summary>
        /// The five menu background, gradient and border colors all return BPTheme.Default's
        /// MenuBackColor, and the text color returns its MenuTextColor; unlike the other theme
        /// members, these never read Theme.
        /// </summary>
        Color IPropertyEditPanelTheme.MenuBackColor
        {
            get { return ((IPropertyEditPanelTheme)BPTheme.Default).MenuBackColor; }
        }

        Color IPropertyEditPanelTheme.MenuGradientColor
        {
            get { return ((IPropertyEditPanelTheme)BPTheme.Default).MenuBackColor; }
        }

        Color IPropertyEditPanelTheme.MenuInnerBackColor
        {
            get { return ((IPropertyEditPanelTheme)BPTheme.Default).MenuBackColor; }
        }

        Color IPropertyEditPanelTheme.MenuInnerGradientColor
        {
            get { return ((IPropertyEditPanelTheme)BPTheme.Default).MenuBackColor; }
        }

        Color IPropertyEditPanelTheme.MenuInnerBorderColor
        {
            get { return ((IPropertyEditPanelTheme)BPTheme.Default).MenuBackColor; }
        }

        Color IPropertyEditPanelTheme.MenuTextColor
        {
            get { return ((IPropertyEditPanelTheme)BPTheme.Default).MenuTextColor; }
        }

        #endregion

        #region ContainerBase Override

        /// <summary>
        /// Covers the contents with a screen, or fades that screen out.
        /// </summary>
        public void HideContents(bool show)
        {
            // With show true, any existing screen is closed first so that only one screen covers
            // the control at a time.
            if (show && hideyForm != null)
            {
                hideyForm.Close();
                hideyForm = null;
            }

            if (show)
            {
                // The new screen covers this control with a 100 transition time.
                hideyForm = new HideyScreenForm();
                hideyForm.TransitionTime = 100;
                hideyForm.ControlToHide(this);
                if (form == null)
                {
                    form = this.FindForm();
                }
                if (hideyForm != null)
                {
                    // Records the control that has focus in the owning form before the screen is
                    // shown.
                    hideyForm.FocusedControl = HideyScreenForm.FindFocus(form);
                    hideyForm.Show(this);
                }
            }
            else
            {
                // Starts the fade-out and drops the reference at once, so a later
                // HideContents(true) builds a new screen instead of closing the one that is
                // fading.
                if (hideyForm != null)
                {
                    hideyForm.StartFade();
                    hideyForm = null;
                }
            }
        }

        #endregion

        #region IServiceProvider Members

        /// <summary>
        /// Lookup order: FieldsEditControl and IServicePerformer resolve to this control; anything
        /// else goes to the container, and if it returns null, to the parent EditPanel's
        /// EditPanelContainer when that implements IServiceProvider. If none of these applies, the
        /// result is null.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(FieldsEditControl))
            {
                return this;
            }
            else if (serviceType == typeof(Obnevio.ComponentModel.IServicePerformer))
            {
                return this;
            }
            else
            {
                object o = ((IServiceProvider)container).GetService(serviceType);
                if (o == null)
                {
                    EditPanel editpanel = this.Parent as EditPanel;
                    if (editpanel != null)
                    {
                        IServiceProvider provider = editpanel.EditPanelContainer as IServiceProvider;
                        if (provider != null)
                        {
                            return provider.GetService(serviceType);
                        }
                    }
                }
                else
                {
                    return o;
                }
            }
            return null;
        }

        #endregion

        #region IServicePerformer Members


        /// <summary>
        /// Only the exact, case-sensitive string "Refresh" does anything, and every call returns
        /// null.
        /// </summary>
        object Obnevio.ComponentModel.IServicePerformer.PerformService(string service)
        {
            if (service == "Refresh")
            {
                this.Refresh();
            }
            return null;
            
        }

        /// <summary>
        /// The local container shadows the field, so "Hide" toggles the screen on the parent
        /// EditPanel's container and not on this control's own container. param1 must be a boxed
        /// bool or the cast throws. DoEvents lets pending messages run before the screen changes.
        /// </summary>
        object Obnevio.ComponentModel.IServicePerformer.PerformService(string service, object param1)
        {
            if (service == "Hide")
            {
              
                EditPanel editpanel = this.Parent as EditPanel;
                if (editpanel != null)
                {
                    PropertyEditPanelContainer container = editpanel.EditPanelContainer as PropertyEditPanelContainer;
                    Application.DoEvents();
                    if (container != null)
                    {
                        container.ShowHideyScreen((bool)param1,false);
                    }
                }
            }
            return null ;
        }

        /// <summary>
        /// These overloads ignore their arguments and always return null.
        /// </summary>
        object Obnevio.ComponentModel.IServicePerformer.PerformService(string service, object param1, object param2)
        {
            return null;
        }

        object Obnevio.ComponentModel.IServicePerformer.PerformService(string service, params object[] paramList)
        {
            return null;
        }

        #endregion

        #region IEditPanelTheme Members

        /// <summary>
        /// Each panel color reads from Theme when it is set and otherwise from BPTheme.Default seen
        /// as IEditPanelTheme.
        /// </summary>
        Color IEditPanelTheme.PanelContainerBackColor
        {
            get { return Theme != null ? Theme.PanelContainerBackColor : ((IEditPanelTheme)BPTheme.Default).PanelContainerBackColor; }
        }

        Color IEditPanelTheme.PanelBackColor
        {
            get { return Theme != null ? Theme.PanelBackColor : ((IEditPanelTheme)BPTheme.Default).PanelBackColor; }
        }

        Color IEditPanelTheme.PanelTextColor
        {
            get { return Theme != null ? Theme.PanelTextColor : ((IEditPanelTheme)BPTheme.Default).PanelTextColor; }
        }

        Color IEditPanelTheme.PanelBorderColor
        {
            get { return Theme != null ? Theme.PanelBorderColor : ((IEditPanelTheme)BPTheme.Default).PanelBorderColor; }
        }

        Color IEditPanelTheme.TitleBackColor
        {
            get { return Theme != null ?Theme.TitleBackColor : ((IEditPanelTheme)BPTheme.Default).TitleBackColor; }
        }

        Color IEditPanelTheme.TitleGradientColor
        {
            // Both gradient and back color return the chosen theme's TitleBackColor.
            get { return Theme != null ? Theme.TitleBackColor : ((IEditPanelTheme)BPTheme.Default).TitleBackColor; }
        }

        Color IEditPanelTheme.TitleTextColor
        {
            get { return Theme != null ? Theme.TitleTextColor : ((IEditPanelTheme)BPTheme.Default).TitleTextColor; }
        }

        Color IEditPanelTheme.TitleSelectedBackColor
        {
            get { return Theme != null ?Theme.TitleSelectedBackColor :  ((IEditPanelTheme)BPTheme.Default).TitleSelectedBackColor ; }
        }

        Color IEditPanelTheme.TitleSelectedGradientColor
        {
            get { return Theme != null ?  Theme.TitleSelectedGradientColor : ((IEditPanelTheme)BPTheme.Default).TitleSelectedGradientColor; }
        }

        Color IEditPanelTheme.TitleSelectedTextColor
        {
            get { return Theme != null ? Theme.TitleSelectedTextColor :  ((IEditPanelTheme)BPTheme.Default).TitleSelectedTextColor; }
        }

        Color IEditPanelTheme.HeaderPanelBackColor
        {
            get { return Theme != null ? Theme.HeaderPanelBackColor : ((IEditPanelTheme)BPTheme.Default).HeaderPanelBackColor; }
        }

        Color IEditPanelTheme.FooterPanelBackColor
        {
            get { return Theme != null ? Theme.FooterPanelBackColor : ((IEditPanelTheme)BPTheme.Default).FooterPanelBackColor; }
        }

        #endregion

        #region IEditPanelTabTheme Members

        Color IEditPanelTabTheme.TabStripBackColor
        {
            // A non-null Theme is cast to IEditPanelTabTheme, so it must implement that interface
            // or reading these colors throws InvalidCastException.
            get { return Theme != null ? ((IEditPanelTabTheme)Theme).TabStripBackColor : ((IEditPanelTabTheme)BPTheme.Default).TabStripBackColor; }
        }

        Color IEditPanelTabTheme.TabBorderColor
        {
            get { return Theme != null ? ((IEditPanelTabTheme)Theme).TabBorderColor : ((IEditPanelTabTheme)BPTheme.Default).TabBorderColor; }
        }

        Color IEditPanelTabTheme.ButtonCheckedHighlight
        {
            get { return Theme != null ? ((IEditPanelTabTheme)Theme).ButtonCheckedHighlight : ((IEditPanelTabTheme)BPTheme.Default).ButtonCheckedHighlight; }
        }

        Color IEditPanelTabTheme.ButtonCheckedGradientBegin
        {
            get { return Theme != null ? ((IEditPanelTabTheme)Theme).ButtonCheckedGradientBegin :  ((IEditPanelTabTheme)BPTheme.Default).ButtonCheckedGradientBegin; }
        }

        Color IEditPanelTabTheme.ButtonCheckedGradientMiddle
        {
            get { return Theme != null ? ((IEditPanelTabTheme)Theme).ButtonCheckedGradientMiddle : ((IEditPanelTabTheme)BPTheme.Default).ButtonCheckedGradientMiddle; }
        }

        Color IEditPanelTabTheme.ButtonCheckedGradientEnd
        {
            get { return Theme != null ? ((IEditPanelTabTheme)Theme).ButtonCheckedGradientEnd: ((IEditPanelTabTheme)BPTheme.Default).ButtonCheckedGradientEnd; }
        }

        Color IEditPanelTabTheme.ButtonCheckedHighlightBorder
        {
            get { return Theme != null ? ((IEditPanelTabTheme)Theme).ButtonCheckedHighlightBorder : ((IEditPanelTabTheme)BPTheme.Default).ButtonCheckedHighlightBorder; }
        }

        Color IEditPanelTabTheme.ButtonSelectedBorder
        {
            get { return Theme != null ? ((IEditPanelTabTheme)Theme).ButtonSelectedBorder : ((IEditPanelTabTheme)BPTheme.Default).ButtonSelectedBorder; }
        }

        #endregion

        #region IPropertySelector Members

        /// <summary>
        /// Selection is handled by the container; this control only passes the call on.
        /// </summary>
        public void SelectNextProperty()
        {
            container.SelectNextProperty();
        }

        public void SelectProperty(string propertyName)
        {
            container.SelectProperty(propertyName);
        }

        #endregion

        #region IContainer Members

        /// <summary>
        /// Every IContainer member forwards to the container, so components added here are owned
        /// and listed by the container.
        /// </summary>
        public void Add(System.ComponentModel.IComponent component, string name)
        {
            ((System.ComponentModel.IContainer)container).Add(component, name);
        }

        public void Add(System.ComponentModel.IComponent component)
        {
            ((System.ComponentModel.IContainer)container).Add(component);
        }

        public System.ComponentModel.ComponentCollection Components
        {
            get { return ((System.ComponentModel.IContainer)container).Components; }
        }

        public void Remove(System.ComponentModel.IComponent component)
        {
            ((System.ComponentModel.IContainer)container).Remove(component);
        }

        #endregion

        #region IDispose Members

        public override void EditProperty()
        {
            throw new NotImplementedException();
        }

        public override void EditValue()
        {
            throw new NotImplementedException();
        }

        public override void Save()
        {
            throw new NotImplementedException();
        }

        public override void Load()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Setting ReadOnly to true throws NotSupportedException; this control supports only
        /// editable mode.
        /// </summary>
        protected override void OnReadOnlyChanged()
        {
            if (this.ReadOnly == true)
            {
                throw new NotSupportedException();
            }
        }
        /// <summary>
        /// Loading panel and its label, built and localized from resources in InitializeComponent.
        /// </summary>
        Panel uxLoadingPanel;
        Label label1;
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer components only for an explicit dispose, not during
            // finalization.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Generated Components
        /// <summary>
        /// Builds the loading panel with its label, applies localized resources, enables double
        /// buffering and subscribes HandleValueChanged. Layout is suspended during setup; the
        /// loading panel then gets a layout pass, while the control resumes without one.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FieldsEditControl));
            uxLoadingPanel = new System.Windows.Forms.Panel();
            label1 = new System.Windows.Forms.Label();
            uxLoadingPanel.SuspendLayout();
            SuspendLayout();
            // 
            // uxLoadingPanel
            // 
            uxLoadingPanel.Controls.Add(label1);
            resources.ApplyResources(uxLoadingPanel, "uxLoadingPanel");
            uxLoadingPanel.Name = "uxLoadingPanel";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // FieldsEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(uxLoadingPanel);
            DoubleBuffered = true;
            Name = "FieldsEditControl";
            this.ValueChanged += new EventHandler<Obnevio.ComponentModel.PropertyValueChangedEventArgs>(HandleValueChanged);
            uxLoadingPanel.ResumeLayout(false);
            uxLoadingPanel.PerformLayout();
            ResumeLayout(false);
        }
        #endregion
    }
}
