using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.UI.EditPanel;

namespace Obnevio.UI.Properties
{
    /// <summary>
    /// An edit panel container that shows the browsable properties of an object, one property
    /// edit panel each, keeps track of the selected property and decides which are read-only.
    /// </summary>
    public class PropertyEditPanelContainer : EditPanelContainer
    {
        private readonly Dictionary<string, PropertyEditPanel> properties = new Dictionary<string, PropertyEditPanel>();
        private object selectedObject;
        private PropertyEditPanel selectedProperty;
        private bool readOnly;
        private EditPanelDisplayOptionsAttribute defaultDisplayOptions = new EditPanelDisplayOptionsAttribute();
        private bool autoSelectProperties = true;
        private bool updateAfterCacheLoad = true;
        private List<string> noShowCategories = new List<string>();
        private string selectedCategory;

        public PropertyEditPanelContainer()
        {
        }

        public PropertyEditPanelContainer(IPropertyEditPanelTheme theme)
            : base(theme)
        {
        }

        /// <summary>
        /// Raised when the value of one of the shown properties has changed.
        /// </summary>
        public event EventHandler<PropertyValueChangedEventArgs> PropertyValueChanged;

        /// <summary>
        /// Raised when the category of the shown properties changes.
        /// </summary>
        public event EventHandler CategoryChanged;

        /// <summary>
        /// Raised when another property is selected.
        /// </summary>
        public event EventHandler<ChangedEventArgs<PropertyEditPanel>> SelectedPropertyChanged;

        /// <summary>
        /// Raised for each property whose read-only state is decided; a handler may make it
        /// read-only.
        /// </summary>
        public event EventHandler<QueryPropertyReadOnlyEventArgs> QueryPropertyReadOnly;

        /// <summary>
        /// Raised when the panels of the selected object have been built.
        /// </summary>
        public event EventHandler PropertiesCreated;

        /// <summary>
        /// The theme of the property panels.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new IPropertyEditPanelTheme Theme
        {
            get { return base.Theme as IPropertyEditPanelTheme; }
            set { base.Theme = value; }
        }

        /// <summary>
        /// Services handed to the edit controls of the properties.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IServiceProvider ServiceProvider { get; set; }

        /// <summary>
        /// Makes every property read-only.
        /// </summary>
        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                if (readOnly != value)
                {
                    readOnly = value;
                    RefreshProperties();
                }
            }
        }

        /// <summary>
        /// The display options of properties that carry none of their own.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public EditPanelDisplayOptionsAttribute DefaultDisplayOptions
        {
            get { return defaultDisplayOptions; }
            set { defaultDisplayOptions = value ?? new EditPanelDisplayOptionsAttribute(); }
        }

        /// <summary>
        /// The object whose properties are shown; setting it builds a panel per browsable
        /// property.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object SelectedObject
        {
            get { return selectedObject; }
            set
            {
                if (!ReferenceEquals(selectedObject, value))
                {
                    if (AutoResetIsSequential)
                    {
                        IsSequential = false;
                    }
                    selectedObject = value;
                    RefreshProperties();
                }
            }
        }

        /// <summary>
        /// Whether the first property is selected when the panels are built.
        /// </summary>
        [DefaultValue(true)]
        public bool AutoSelectProperties
        {
            get { return autoSelectProperties; }
            set { autoSelectProperties = value; }
        }

        /// <summary>
        /// Whether properties whose type has no edit control of its own are shown with the
        /// generic controls.
        /// </summary>
        [DefaultValue(false)]
        public bool AllowCustomTypes { get; set; }

        /// <summary>
        /// Whether another selected object leaves sequential mode; off, the new object's panels
        /// are shown in sequence too.
        /// </summary>
        [DefaultValue(true)]
        public bool AutoResetIsSequential { get; set; } = true;

        /// <summary>
        /// Whether the container's drop-down menu is offered.
        /// </summary>
        [DefaultValue(false)]
        public bool DropDownMenuVisible { get; set; }

        /// <summary>
        /// Whether the values are shown anew once a cache they come from has been loaded.
        /// </summary>
        [DefaultValue(true)]
        public bool UpdateAfterCacheLoad
        {
            get { return updateAfterCacheLoad; }
            set { updateAfterCacheLoad = value; }
        }

        /// <summary>
        /// The name of the selected object, as shown to the user.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedObjectName { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PropertyEditPanel SelectedProperty
        {
            get { return selectedProperty; }
            set
            {
                if (selectedProperty != value)
                {
                    PropertyEditPanel old = selectedProperty;
                    selectedProperty = value;
                    EventHandler<ChangedEventArgs<PropertyEditPanel>> handler = SelectedPropertyChanged;
                    if (handler != null)
                    {
                        handler(this, new ChangedEventArgs<PropertyEditPanel>(old, value));
                    }
                }
            }
        }

        /// <summary>
        /// The categories whose properties are not shown (compared without case).
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<string> NoShowCategories
        {
            get { return noShowCategories; }
            set
            {
                noShowCategories = value ?? new List<string>();
                ApplyCategories();
            }
        }

        /// <summary>
        /// The category whose properties are shown; null or empty shows every category.
        /// Setting it raises <see cref="CategoryChanged"/>.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedCategory
        {
            get { return selectedCategory; }
            set
            {
                selectedCategory = value;
                ApplyCategories();
                OnCategoryChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// The categories of the shown properties, in the order of their first property.
        /// </summary>
        private List<string> Categories
        {
            get
            {
                List<string> categories = new List<string>();
                foreach (PropertyEditPanel panel in properties.Values)
                {
                    if (!IsHiddenCategory(panel.Category) && categories.FindIndex(c => string.Compare(c, panel.Category, true) == 0) < 0)
                    {
                        categories.Add(panel.Category);
                    }
                }
                return categories;
            }
        }

        /// <summary>
        /// The position of the category among the shown ones; -1 when it is not shown.
        /// </summary>
        public int IndexOfCategory(string category)
        {
            return Categories.FindIndex(c => string.Compare(c, category, true) == 0);
        }

        /// <summary>
        /// The shown category at that position; null when there is none there.
        /// </summary>
        public string CategoryAtIndex(int index)
        {
            List<string> categories = Categories;
            return index >= 0 && index < categories.Count ? categories[index] : null;
        }

        /// <summary>
        /// Selects the first property that is shown.
        /// </summary>
        public void SelectFirstProperty()
        {
            foreach (PropertyEditPanel panel in properties.Values)
            {
                if (IsShownPanel(panel))
                {
                    SelectedProperty = panel;
                    return;
                }
            }
        }

        private bool IsHiddenCategory(string category)
        {
            return noShowCategories.Exists(c => string.Compare(c, category, true) == 0);
        }

        private bool IsShownPanel(PropertyEditPanel panel)
        {
            return !IsHiddenCategory(panel.Category) &&
                (string.IsNullOrEmpty(selectedCategory) || IndexOfCategory(selectedCategory) < 0 || string.Compare(panel.Category, selectedCategory, true) == 0);
        }

        /// <summary>
        /// Hides the panels of the hidden categories and, when a shown category is selected, of
        /// the others; shows the rest again.
        /// </summary>
        private void ApplyCategories()
        {
            if (noShowCategories.Count == 0 && string.IsNullOrEmpty(selectedCategory))
            {
                return;
            }
            foreach (PropertyEditPanel panel in properties.Values)
            {
                bool shown = IsShownPanel(panel);
                if (!shown && IsPanelVisible(panel))
                {
                    HidePanel(panel);
                }
                else if (shown && !IsPanelVisible(panel))
                {
                    ShowPanel(panel);
                }
            }
            if (selectedProperty != null && !IsShownPanel(selectedProperty))
            {
                SelectedProperty = null;
            }
        }

        /// <summary>
        /// The panels of the selected object's properties, in the order they were built.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<PropertyEditPanel> GetProperties()
        {
            return new List<PropertyEditPanel>(properties.Values).AsReadOnly();
        }

        /// <summary>
        /// The panel of the named property, or null.
        /// </summary>
        public PropertyEditPanel GetProperty(string name)
        {
            PropertyEditPanel panel;
            properties.TryGetValue(name, out panel);
            return panel;
        }

        /// <summary>
        /// The panel of the named property, in this container or in a container that one of its
        /// edit controls holds; null when there is none.
        /// </summary>
        public PropertyEditPanel FindPropertyPanel(string name)
        {
            PropertyEditPanel panel = GetProperty(name);
            if (panel != null)
            {
                return panel;
            }
            foreach (PropertyEditPanel each in properties.Values)
            {
                panel = FindInControls(each.EditControl, name);
                if (panel != null)
                {
                    return panel;
                }
            }
            return null;
        }

        private static PropertyEditPanel FindInControls(Control parent, string name)
        {
            if (parent == null)
            {
                return null;
            }
            foreach (Control child in parent.Controls)
            {
                PropertyEditPanelContainer nested = child as PropertyEditPanelContainer;
                PropertyEditPanel panel = nested != null ? nested.FindPropertyPanel(name) : FindInControls(child, name);
                if (panel != null)
                {
                    return panel;
                }
            }
            return null;
        }

        /// <summary>
        /// Selects the named property, if it is shown.
        /// </summary>
        public void SelectProperty(string name)
        {
            PropertyEditPanel panel = FindPropertyPanel(name);
            if (panel != null)
            {
                PropertyEditPanelContainer owner = panel.EditPanelContainer as PropertyEditPanelContainer;
                (owner ?? this).SelectedProperty = panel;
            }
        }

        /// <summary>
        /// Selects the property after the selected one, in the order they are shown; the first
        /// one when none or the last is selected.
        /// </summary>
        public void SelectNextProperty()
        {
            List<PropertyEditPanel> panels = new List<PropertyEditPanel>(properties.Values);
            if (panels.Count == 0)
            {
                return;
            }
            int index = panels.IndexOf(selectedProperty);
            SelectedProperty = panels[(index + 1) % panels.Count];
        }

        /// <summary>
        /// Commits the value being edited in the selected property.
        /// </summary>
        public void SaveCurrentValue()
        {
            if (selectedProperty != null && selectedProperty.EditControl != null)
            {
                selectedProperty.EditControl.Save();
            }
        }

        /// <summary>
        /// Shows the values anew from the selected object: a full reload builds the panels
        /// again, else each panel reloads its value.
        /// </summary>
        public void UpdatePropertyValues(bool fullReload)
        {
            if (fullReload)
            {
                RefreshProperties();
                return;
            }
            foreach (string name in new List<string>(properties.Keys))
            {
                UpdatePropertyValue(name);
            }
        }

        /// <summary>
        /// Hides the panels behind a blank screen while they are built or loaded, and shows them
        /// again.
        /// </summary>
        public void ShowHideyScreen(bool show)
        {
            ShowHideyScreen(show, true);
        }

        /// <summary>
        /// As <see cref="ShowHideyScreen(bool)"/>; with refresh, the panels are painted at once
        /// when they are shown again.
        /// </summary>
        public void ShowHideyScreen(bool show, bool refresh)
        {
            PanelsContainerControl.Visible = !show;
            if (!show && refresh)
            {
                Refresh();
            }
        }

        /// <summary>
        /// Shows the named property's value anew from the selected object, also when the value
        /// object itself was changed in place.
        /// </summary>
        public void UpdatePropertyValue(string name)
        {
            PropertyEditPanel panel = GetProperty(name);
            if (panel != null)
            {
                ShowPropertyValue(panel, panel.Context.PropertyDescriptor.GetValue(panel.Context.Instance));
            }
        }

        /// <summary>
        /// Shows the value as the named property's value; nothing when the property is not shown.
        /// </summary>
        public void UpdatePropertyValue(string name, object value)
        {
            PropertyEditPanel panel = GetProperty(name);
            if (panel != null)
            {
                ShowPropertyValue(panel, value);
            }
        }

        private static void ShowPropertyValue(PropertyEditPanel panel, object value)
        {
            panel.EditControl.Value = value;
            // The same object is no new Value, so the control loads it again itself.
            panel.EditControl.RefreshValue();
        }

        /// <summary>
        /// Whether the property is read-only: when the container is, when it already is, or
        /// when a QueryPropertyReadOnly handler says so.
        /// </summary>
        public bool IsPropertyReadOnly(PropertyInfo property, bool readOnlyNow)
        {
            QueryPropertyReadOnlyEventArgs e = new QueryPropertyReadOnlyEventArgs(property, readOnly || readOnlyNow);
            EventHandler<QueryPropertyReadOnlyEventArgs> handler = QueryPropertyReadOnly;
            if (handler != null)
            {
                handler(this, e);
            }
            return e.IsReadOnly;
        }

        /// <summary>
        /// Builds the panels again from the selected object.
        /// </summary>
        public void RefreshProperties()
        {
            SelectedProperty = null;
            foreach (PropertyEditPanel panel in properties.Values)
            {
                RemovePanel(panel);
            }
            properties.Clear();
            if (selectedObject == null)
            {
                return;
            }
            foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(selectedObject, new Attribute[] { BrowsableAttribute.Yes }))
            {
                PropertyInfo property = selectedObject.GetType().GetProperty(descriptor.Name);
                if (property == null)
                {
                    continue;
                }
                PropertyEditPanel panel = PropertyEditPanelFactory.Create(property, new PropertyContext(selectedObject, descriptor, ServiceProvider), this, false);
                properties[property.Name] = panel;
                panel.PropertyValueChanged += Panel_PropertyValueChanged;
                AddPanel(panel);
            }
            ApplyCategories();
            if (autoSelectProperties && properties.Count > 0)
            {
                SelectFirstProperty();
            }
            if (PropertiesCreated != null)
            {
                PropertiesCreated(this, EventArgs.Empty);
            }
        }

        private void Panel_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
        {
            EventHandler<PropertyValueChangedEventArgs> handler = PropertyValueChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raises <see cref="CategoryChanged"/>.
        /// </summary>
        protected virtual void OnCategoryChanged(EventArgs e)
        {
            EventHandler handler = CategoryChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Asks whether a property is read-only.
        /// </summary>
        public class QueryPropertyReadOnlyEventArgs : EventArgs
        {
            public QueryPropertyReadOnlyEventArgs(PropertyInfo property, bool readOnly)
            {
                Property = property;
                IsReadOnly = readOnly;
            }

            public PropertyInfo Property { get; private set; }

            public bool IsReadOnly { get; set; }
        }

        /// <summary>
        /// The context of one property of the selected object.
        /// </summary>
        private class PropertyContext : ITypeDescriptorContext
        {
            private readonly object instance;
            private readonly PropertyDescriptor descriptor;
            private readonly IServiceProvider provider;

            public PropertyContext(object instance, PropertyDescriptor descriptor, IServiceProvider provider)
            {
                this.instance = instance;
                this.descriptor = descriptor;
                this.provider = provider;
            }

            public IContainer Container
            {
                get { return null; }
            }

            public object Instance
            {
                get { return instance; }
            }

            public PropertyDescriptor PropertyDescriptor
            {
                get { return descriptor; }
            }

            public void OnComponentChanged()
            {
            }

            public bool OnComponentChanging()
            {
                return true;
            }

            public object GetService(Type serviceType)
            {
                return provider == null ? null : provider.GetService(serviceType);
            }
        }
    }
}
