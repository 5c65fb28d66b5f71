namespace Obnevio.Metadata.UI.EditPanel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Obnevio.Metadata.ComponentModel;

    /// <summary>
    /// The body of the metadata dialog. Initialize makes one MetadataEditPanel for each
    /// MetadataProperty property whose page the designer shows, with the edit control its
    /// EditControlAttribute names. Header panels stay on top; each Properties panel is a tab of
    /// the tab strip. Edited values are written back to the MetadataProperty, and
    /// MetadataValidChanged tells whether all panels are valid.
    /// </summary>
    public class MetadataEditPanelContainer : UserControl, IPropertySelector, ICustomRtl
    {
        private readonly List<MetadataEditPanel> panels = new List<MetadataEditPanel>();
        /// <summary>
        /// IContainer.Components always returns this empty collection.
        /// </summary>
        private readonly ComponentCollection emptyComponents = new ComponentCollection(new IComponent[0]);
        private Panel uxHeader;
        private Panel uxContent;
        private MetadataEditPanelTabControl uxTabs;
        private MetadataPropertyDesigner designer;
        private object instance;
        private IEditPanelTheme theme;
        /// <summary>
        /// Counts nested RequestSuspendLayout calls. Only the step from 0 to 1 and the step back to
        /// 0 touch uxContent.
        /// </summary>
        private int layoutSuspendCount;
        /// <summary>
        /// Starts true, so the first UpdateValidation raises MetadataValidChanged only if some
        /// panel starts invalid.
        /// </summary>
        private bool isValid = true;
        private bool rightToLeftLayout;

        public MetadataEditPanelContainer()
        {
            this.uxContent = new Panel();
            this.uxContent.Dock = DockStyle.Fill;
            this.uxHeader = new Panel();
            this.uxHeader.Dock = DockStyle.Top;
            // Starts at zero and grows by each header panel's height plus Spacing.
            this.uxHeader.Height = 0;
            this.uxTabs = new MetadataEditPanelTabControl(this);
            this.uxTabs.Dock = DockStyle.Top;
            this.uxTabs.CategoryChanged += this.Tabs_CategoryChanged;
            // The last added control is docked first: header, then tabs, then the content.
            this.Controls.Add(this.uxContent);
            this.Controls.Add(this.uxTabs);
            this.Controls.Add(this.uxHeader);
        }

        /// <summary>
        /// Occurs when the validity of all panels together changed.
        /// </summary>
        public event EventHandler<ChangedEventArgs<bool>> MetadataValidChanged;

        /// <summary>
        /// Occurs when another page was selected.
        /// </summary>
        public event EventHandler<ChangedEventArgs<ObnevioMetadataPage>> SelectedMetadataPageChanged;

        /// <summary>
        /// Gets or sets whether the pages scroll vertically.
        /// </summary>
        public bool AllowVScroll
        {
            get { return this.uxContent.AutoScroll; }
            set { this.uxContent.AutoScroll = value; }
        }

        /// <summary>
        /// Gets or sets the property of the selected page.
        /// </summary>
        [Browsable(false)]
        public PropertyDescriptor SelectedProperty
        {
            get
            {
                MetadataEditPanel panel = SelectedPanel;
                return panel == null ? null : panel.Property;
            }
            set
            {
                // A null value is ignored and keeps the current tab. Otherwise the tab is picked
                // by the property's Name.
                if (value != null)
                    this.uxTabs.CurrentCategory = value.Name;
            }
        }

        /// <summary>
        /// Gets or sets the services the edit controls look up first.
        /// </summary>
        [Browsable(false)]
        public IServiceProvider ServiceProvider { get; set; }

        /// <summary>
        /// Gets or sets the space between header panels.
        /// </summary>
        public int Spacing { get; set; }

        /// <summary>
        /// Gets or sets the theme of the panels.
        /// </summary>
        [Browsable(false)]
        public IEditPanelTheme Theme
        {
            get { return this.theme; }
            set
            {
                // A null theme leaves the colours and panels as they are but still clears the tab
                // strip's theme. So does a theme that is not an IEditPanelTabTheme.
                this.theme = value;
                if (value != null)
                {
                    this.BackColor = value.PanelContainerBackColor;
                    this.uxHeader.BackColor = value.HeaderPanelBackColor;
                    foreach (MetadataEditPanel panel in this.panels)
                        panel.ApplyTheme(value);
                }
                this.uxTabs.Theme = value as IEditPanelTabTheme;
            }
        }

        /// <summary>
        /// Gets whether all panels hold valid values.
        /// </summary>
        public bool IsValid
        {
            get { return this.isValid; }
        }

        /// <summary>
        /// Gets all panels, header panels included.
        /// </summary>
        public IEnumerable<MetadataEditPanel> PropertiesPanels
        {
            get { return this.panels; }
        }

        /// <summary>
        /// Gets the panel of the selected tab.
        /// </summary>
        public MetadataEditPanel SelectedPanel
        {
            get
            {
                // Only Properties panels count, so a header panel is never the selected panel.
                // Categories match ignoring case.
                return this.panels.FirstOrDefault(p => p.EditPanelLocation == EditPanelLocation.Properties
                    && string.Equals(p.Category, this.uxTabs.CurrentCategory, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// Gets the tab strip of the pages.
        /// </summary>
        public MetadataEditPanelTabControl TabControl
        {
            get { return this.uxTabs; }
        }

        public bool IsLayoutSuspended
        {
            get { return this.layoutSuspendCount > 0; }
        }

        public void RequestSuspendLayout()
        {
            if (this.layoutSuspendCount++ == 0)
                this.uxContent.SuspendLayout();
        }

        public void RequestResumeLayout()
        {
            // An unmatched resume is ignored, so the count never drops below zero. The last resume
            // does not force a layout pass.
            if (this.layoutSuspendCount > 0 && --this.layoutSuspendCount == 0)
                this.uxContent.ResumeLayout(false);
        }

        public void RequestLayoutUpdate()
        {
            // While suspended, no layout runs until the last RequestResumeLayout.
            if (!IsLayoutSuspended)
                this.uxContent.PerformLayout();
        }

        public bool IsPanelVisible(MetadataEditPanel panel)
        {
            return panel != null && panel.Parent == this.uxContent;
        }

        public void ShowPanel(MetadataEditPanel panel)
        {
            // Showing a panel reloads its control's value. Hiding saves the value before removing
            // the panel, so edits on a hidden page are kept.
            if (panel != null && panel.Parent != this.uxContent)
            {
                this.uxContent.Controls.Add(panel);
                panel.EditControl.LoadValue();
            }
        }

        public void HidePanel(MetadataEditPanel panel)
        {
            if (panel != null && panel.Parent == this.uxContent)
            {
                panel.EditControl.SaveValue();
                this.uxContent.Controls.Remove(panel);
            }
        }

        /// <summary>
        /// Builds the panels of the designer's pages on the properties of metadataProperty and
        /// selects the designer's selected page.
        /// </summary>
        public void Initialize(IMetadataTheme theme, MetadataPropertyDesigner designer, object metadataProperty)
        {
            if (designer == null)
                throw new ArgumentNullException(nameof(designer));
            if (metadataProperty == null)
                throw new ArgumentNullException(nameof(metadataProperty));
            this.designer = designer;
            this.instance = metadataProperty;
            // A ServiceProvider set before Initialize is kept. Otherwise the designer serves the
            // edit controls.
            if (this.ServiceProvider == null)
                this.ServiceProvider = designer;

            // Layout stays suspended until all panels, the tabs and the theme are in place.
            this.RequestSuspendLayout();
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(metadataProperty))
            {
                EditPanelMetadataPageAttribute pageAttribute = property.Attributes[typeof(EditPanelMetadataPageAttribute)] as EditPanelMetadataPageAttribute;
                EditControlAttribute editAttribute = property.Attributes[typeof(EditControlAttribute)] as EditControlAttribute;
                // A property is skipped if it lacks either attribute, names no control type, or
                // has a page the designer does not show.
                if (pageAttribute == null || editAttribute == null || editAttribute.ControlType == null || !designer.Pages.Contains(pageAttribute.Page))
                    continue;
                object[] arguments = editAttribute.ConstructorArguments;
                // An empty argument array is passed as null, so the parameterless constructor is
                // used. A type not derived from MetadataEditPanelControlBase makes the cast throw
                // InvalidCastException.
                MetadataEditPanelControlBase control = (MetadataEditPanelControlBase)Activator.CreateInstance(editAttribute.ControlType,
                    arguments != null && arguments.Length > 0 ? arguments : null);
                TypeDescriptorContext context = new TypeDescriptorContext(this, metadataProperty, property);
                context.ServiceProvider = this.ServiceProvider;
                control.Context = context;
                control.MetadataPage = pageAttribute.Page;
                control.Value = property.GetValue(metadataProperty);
                control.LoadValue();
                EditPanelInstructionsAttribute instructions = property.Attributes[typeof(EditPanelInstructionsAttribute)] as EditPanelInstructionsAttribute;
                MetadataEditPanel panel = new MetadataEditPanel(control, property, pageAttribute.Page, editAttribute.Location,
                    property.Attributes[typeof(EditPanelDisplayOptionsAttribute)] as EditPanelDisplayOptionsAttribute,
                    instructions == null ? null : instructions.Instructions);
                // The panel is declared inside the loop, so each handler keeps its own panel.
                control.ValueChanged += (sender, e) => this.EditControl_ValueChanged(panel, e);
                control.IsValidChanged += (sender, e) => this.UpdateValidation(panel);
                ICustomCategoryControl custom = control as ICustomCategoryControl;
                if (custom != null)
                    custom.CategoryChanged += (sender, e) => this.uxTabs.UpdateCategoryText(panel.Category, panel.CategoryText);
                this.panels.Add(panel);
                // Header panels are placed at once. Properties panels get a parent only through
                // ShowPanel.
                if (panel.EditPanelLocation != EditPanelLocation.Properties)
                {
                    this.uxHeader.Controls.Add(panel);
                    // Example: two header panels 40 high with Spacing 5 give a header 90 high.
                    this.uxHeader.Height += panel.Height + this.Spacing;
                }
            }

            // The related controls of a panel are the controls of the other panels whose types its
            // EditControlAttribute names.
            foreach (MetadataEditPanel panel in this.panels)
            {
                // Every panel was built from a property with this attribute, so the cast cannot
                // yield null.
                EditControlAttribute editAttribute = (EditControlAttribute)panel.Property.Attributes[typeof(EditControlAttribute)];
                foreach (Type relatedType in editAttribute.RelatedControls)
                {
                    foreach (MetadataEditPanel other in this.panels)
                    {
                        // A panel never relates to itself. One type may match the controls of
                        // several panels.
                        if (other != panel && relatedType.IsInstanceOfType(other.EditControl))
                            panel.EditControl.RelatedControls.Add(other.EditControl);
                    }
                }
            }

            // Tabs follow page rank, not property order. OrderBy is stable, so equal ranks keep
            // property order. Each tab starts with its control's current validity.
            this.uxTabs.SetCategories(this.panels.Where(p => p.EditPanelLocation == EditPanelLocation.Properties)
                .OrderBy(p => PageRank(p.MetadataPage))
                .Select(p => new Obnevio.Metadata.Tuple<string, string, bool>(p.Category, p.CategoryText, p.EditControl.IsValid)));
            // Applied after all panels exist, so each panel gets ApplyTheme.
            this.Theme = theme;
            this.RequestResumeLayout();

            // Falls back to the first Properties panel when the designer's page has none. With no
            // Properties panel, no tab is selected.
            MetadataEditPanel selected = this.panels.FirstOrDefault(p => p.MetadataPage == designer.SelectedPage && p.EditPanelLocation == EditPanelLocation.Properties)
                ?? this.panels.FirstOrDefault(p => p.EditPanelLocation == EditPanelLocation.Properties);
            if (selected != null)
                this.uxTabs.CurrentCategory = selected.Category;
            // Null only recomputes overall validity, without updating a single tab.
            this.UpdateValidation(null);
        }

        /// <summary>
        /// Writes every panel's shown value back to the MetadataProperty.
        /// </summary>
        public void SaveValues()
        {
            foreach (MetadataEditPanel panel in this.panels)
                panel.EditControl.SaveValue();
        }

        /// <summary>
        /// Selects the next page, after the last one the first.
        /// </summary>
        public void SelectNextProperty()
        {
            int count = this.uxTabs.CategoryCount;
            if (count == 0)
                return;
            // If the current category is not found, the first tab is selected. Example: with 3
            // tabs and the third current, (2 + 1) % 3 = 0 wraps to the first.
            int index = 0;
            for (int i = 0; i < count; i++)
            {
                if (string.Equals(this.uxTabs[i], this.uxTabs.CurrentCategory, StringComparison.OrdinalIgnoreCase))
                    index = (i + 1) % count;
            }
            this.uxTabs.CurrentCategory = this.uxTabs[index];
            MetadataEditPanel panel = SelectedPanel;
            if (panel != null)
                panel.EditControl.EditProperty();
        }

        private static int PageRank(ObnevioMetadataPage page)
        {
            // A page value without its own enum field, or a field without
            // MetadataPageRankAttribute, ranks int.MaxValue and sorts last.
            System.Reflection.FieldInfo field = typeof(ObnevioMetadataPage).GetField(page.ToString());
            MetadataPageRankAttribute rank = field == null ? null : (MetadataPageRankAttribute)Attribute.GetCustomAttribute(field, typeof(MetadataPageRankAttribute));
            return rank == null ? int.MaxValue : rank.Rank;
        }

        private void EditControl_ValueChanged(MetadataEditPanel panel, MetadataValueChangedEventArgs e)
        {
            // A change to a read-only property is dropped.
            if (!panel.Property.IsReadOnly)
                panel.Property.SetValue(this.instance, e.NewValue);
        }

        private void UpdateValidation(MetadataEditPanel changed)
        {
            if (changed != null)
                this.uxTabs.UpdateCategoryValidation(changed.Category, changed.EditControl.IsValid, changed.EditControl.ValidationErrors);
            bool valid = this.panels.All(p => p.EditControl.IsValid);
            // Raised only when overall validity flips, so the old value is always the opposite of
            // the new one.
            if (valid != this.isValid)
            {
                this.isValid = valid;
                if (this.MetadataValidChanged != null)
                    this.MetadataValidChanged(this, new ChangedEventArgs<bool>(!valid, valid));
            }
        }

        private void Tabs_CategoryChanged(object sender, ChangedEventArgs<MetadataEditPanel> e)
        {
            ObnevioMetadataPage oldPage = e.OldValue == null ? ObnevioMetadataPage.UNKNOWN : e.OldValue.MetadataPage;
            ObnevioMetadataPage newPage = e.NewValue == null ? ObnevioMetadataPage.UNKNOWN : e.NewValue.MetadataPage;
            // No event when the new tab has no panel. The old page is UNKNOWN when the previous
            // tab had none.
            if (this.SelectedMetadataPageChanged != null && newPage != ObnevioMetadataPage.UNKNOWN)
                this.SelectedMetadataPageChanged(this, new ChangedEventArgs<ObnevioMetadataPage>(oldPage, newPage));
        }

        #region IContainer, ICustomRtl

        /// <summary>
        /// The container holds no components: Add and Remove do nothing.
        /// </summary>
        void IContainer.Add(IComponent component)
        {
        }

        void IContainer.Add(IComponent component, string name)
        {
        }

        void IContainer.Remove(IComponent component)
        {
        }

        ComponentCollection IContainer.Components
        {
            get { return this.emptyComponents; }
        }

        [Browsable(false)]
        public bool RightToLeftLayout
        {
            get { return this.rightToLeftLayout; }
            set
            {
                // Panels are updated only when the value actually changes.
                if (this.rightToLeftLayout != value)
                {
                    this.rightToLeftLayout = value;
                    foreach (MetadataEditPanel panel in this.panels)
                        panel.RightToLeftLayout = value;
                }
            }
        }

        #endregion
    }
}
