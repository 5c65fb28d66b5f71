using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using Obnevio.ComponentModel;

namespace Obnevio.UI.EditPanel
{
    /// <summary>
    /// Base of the controls that edit one property inside an edit panel. It holds the value
    /// being edited, the read-only state and the context of the property; subclasses show the
    /// value (Load), write it back (Save) and take the focus (EditProperty, EditValue).
    /// </summary>
    [ToolboxItem(false)]
    public class EditPanelControlBase : RtlUserControl, IResizable, IValidatable
    {
        private object value;
        private bool readOnly;
        private ITypeDescriptorContext context;
        private IServiceProvider provider;
        private IEditPanelTheme theme;
        private string validationMessage;
        private bool isValid = true;
        private TypeConverter typeConverter;
        private UITypeEditor uiTypeEditor;
        private int lastWidth;
        private int lastHeight;

        public EditPanelControlBase()
        {
            lastWidth = Width;
            lastHeight = Height;
        }

        public event EventHandler<PropertyValueChangedEventArgs> ValueChanged;

        public event EventHandler<ChangedEventArgs<int>> WidthChanged;

        public event EventHandler<ChangedEventArgs<int>> HeightChanged;

        public event EventHandler IsValidChanged;

        /// <summary>
        /// The value being edited. Setting a different value raises ValueChanged; setting null
        /// also calls OnValueSetToNull.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual object Value
        {
            get { return value; }
            set
            {
                if (!AreValuesEqual(this.value, value))
                {
                    object oldValue = this.value;
                    this.value = value;
                    if (value == null)
                    {
                        OnValueSetToNull();
                    }
                    OnValueChanged(new PropertyValueChangedEventArgs(Context, oldValue, value));
                }
            }
        }

        /// <summary>
        /// Whether a newly set value is the same as the current one, so that no change is raised.
        /// </summary>
        protected virtual bool AreValuesEqual(object oldValue, object newValue)
        {
            return Equals(oldValue, newValue);
        }

        /// <summary>
        /// Whether the value may be changed; a change calls OnReadOnlyChanged.
        /// </summary>
        [DefaultValue(false)]
        public virtual bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                if (readOnly != value)
                {
                    readOnly = value;
                    OnReadOnlyChanged();
                }
            }
        }

        /// <summary>
        /// Set when the control stays editable although its container is read-only.
        /// </summary>
        [DefaultValue(false)]
        public bool IgnoreContainerReadOnly { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual ITypeDescriptorContext Context
        {
            get { return context; }
            set
            {
                if (context != value)
                {
                    context = value;
                    OnContextChanged();
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual IServiceProvider Provider
        {
            get { return provider; }
            set
            {
                if (provider != value)
                {
                    provider = value;
                    OnProviderChanged();
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual IEditPanelTheme Theme
        {
            get { return theme; }
            set
            {
                theme = value;
                UpdateTheme();
            }
        }

        /// <summary>
        /// The converter between the value and its text; set by the panel factory when the
        /// control requires one.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual TypeConverter TypeConverter
        {
            get { return typeConverter; }
            set { typeConverter = value; }
        }

        [Browsable(false)]
        public virtual bool RequiresTypeConverter
        {
            get { return false; }
        }

        /// <summary>
        /// The editor of the value; set by the panel factory when the control requires one.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual UITypeEditor UITypeEditor
        {
            get { return uiTypeEditor; }
            set { uiTypeEditor = value; }
        }

        [Browsable(false)]
        public virtual bool RequiresUITypeEditor
        {
            get { return false; }
        }

        /// <summary>
        /// The type of value the control edits; null for any.
        /// </summary>
        [Browsable(false)]
        public virtual Type ExpectedValueType
        {
            get { return null; }
        }

        /// <summary>
        /// Whether the panel may change the control's width.
        /// </summary>
        [Browsable(false)]
        public virtual bool IsResizable
        {
            get { return true; }
        }

        /// <summary>
        /// The control that takes the focus and the mouse for the edit panel.
        /// </summary>
        [Browsable(false)]
        public virtual Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Why the current value is not valid; null or empty when it is.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string ValidationMessage
        {
            get { return validationMessage; }
            set
            {
                if (validationMessage != value)
                {
                    validationMessage = value;
                    EventHandler handler = IsValidChanged;
                    if (handler != null)
                    {
                        handler(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Whether the value is valid; a change raises IsValidChanged.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsValid
        {
            get { return isValid && string.IsNullOrEmpty(validationMessage); }
            set
            {
                if (isValid != value)
                {
                    isValid = value;
                    EventHandler handler = IsValidChanged;
                    if (handler != null)
                    {
                        handler(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the value in the control.
        /// </summary>
        public virtual void Load()
        {
        }

        /// <summary>
        /// Writes the control's content to Value.
        /// </summary>
        public virtual void Save()
        {
        }

        /// <summary>
        /// Starts editing the value (the panel's edit key).
        /// </summary>
        public virtual void EditValue()
        {
            EditProperty();
        }

        /// <summary>
        /// Moves the focus into the control.
        /// </summary>
        public virtual void EditProperty()
        {
            Control.Focus();
        }

        /// <summary>
        /// Shows the value again, as it stands now.
        /// </summary>
        public virtual void RefreshValue()
        {
            Load();
        }

        /// <summary>
        /// Brings what the control shows from its context up to date.
        /// </summary>
        public virtual void RefreshContext()
        {
        }

        public virtual void UpdateTheme()
        {
        }

        /// <summary>
        /// Called when the panel that holds the control is shown.
        /// </summary>
        public virtual void NotifyPanelShown()
        {
        }

        public virtual int GetHeight(int proposedWidth)
        {
            return Height;
        }

        /// <summary>
        /// Moves the focus to the next property of the edit panel.
        /// </summary>
        protected void SelectNextProperty()
        {
            Control parent = Parent;
            while (parent != null && parent.Parent != null && !(parent is ContainerControl))
            {
                parent = parent.Parent;
            }
            if (parent != null)
            {
                parent.SelectNextControl(this, true, true, true, true);
            }
        }

        protected virtual void OnValueChanged(PropertyValueChangedEventArgs e)
        {
            EventHandler<PropertyValueChangedEventArgs> handler = ValueChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when the control is given the context of another property.
        /// </summary>
        protected virtual void OnContextChanged()
        {
        }

        /// <summary>
        /// Called when the control is given another service provider.
        /// </summary>
        protected virtual void OnProviderChanged()
        {
        }

        protected virtual void OnValueSetToNull()
        {
        }

        protected virtual void OnReadOnlyChanged()
        {
        }

        protected virtual void OnWidthChanged(ChangedEventArgs<int> e)
        {
            EventHandler<ChangedEventArgs<int>> handler = WidthChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnHeightChanged(ChangedEventArgs<int> e)
        {
            EventHandler<ChangedEventArgs<int>> handler = HeightChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (Width != lastWidth)
            {
                int old = lastWidth;
                lastWidth = Width;
                OnWidthChanged(new ChangedEventArgs<int>(old, lastWidth));
            }
            if (Height != lastHeight)
            {
                int old = lastHeight;
                lastHeight = Height;
                OnHeightChanged(new ChangedEventArgs<int>(old, lastHeight));
            }
        }
    }
}
