using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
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
                    selectedObject = value;
                    RefreshProperties();
                }
            }
        }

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
        /// The panel of the named property, or null.
        /// </summary>
        public PropertyEditPanel GetProperty(string name)
        {
            PropertyEditPanel panel;
            properties.TryGetValue(name, out panel);
            return panel;
        }

        /// <summary>
        /// Shows the named property's value anew from the selected object, also when the value
        /// object itself was changed in place.
        /// </summary>
        public void UpdatePropertyValue(string name)
        {
            PropertyEditPanel panel = GetProperty(name);
            if (panel == null)
            {
                return;
            }
            panel.EditControl.Value = panel.Context.PropertyDescriptor.GetValue(panel.Context.Instance);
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
            return e.ReadOnly;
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
                AddPanel(panel);
            }
            if (PropertiesCreated != null)
            {
                PropertiesCreated(this, EventArgs.Empty);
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
                ReadOnly = readOnly;
            }

            public PropertyInfo Property { get; private set; }

            public bool ReadOnly { get; set; }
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
