namespace Obnevio.Metadata.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Obnevio.Metadata.ComponentModel;
    using Obnevio.Metadata.Services;

    /// <summary>
    /// Base of the controls that edit one MetadataProperty value in a metadata edit panel. The
    /// container hands each control its Context (the property, the MetadataProperty instance and
    /// the designer's services), its theme and the controls related to it, and writes Value back
    /// to the property when it changes.
    /// </summary>
    public class MetadataEditPanelControlBase : RtlUserControl, IValidatable
    {
        private object value;
        private bool isValid = true;
        private string validationMessage;
        private ITypeDescriptorContext context;
        private IEditPanelTheme theme;
        private List<MetadataEditPanelControlBase> relatedControls = new List<MetadataEditPanelControlBase>();

        /// <summary>
        /// Occurs when Value changed.
        /// </summary>
        public event EventHandler<MetadataValueChangedEventArgs> ValueChanged;

        /// <summary>
        /// Occurs when IsValid changed.
        /// </summary>
        public event EventHandler<MetadataValidChangedEventArgs> IsValidChanged;

        /// <summary>
        /// Gets or sets the edited value. Setting a different value raises ValueChanged.
        /// </summary>
        [Browsable(false)]
        public virtual object Value
        {
            get { return this.value; }
            set
            {
                if (!object.Equals(this.value, value))
                {
                    object oldValue = this.value;
                    this.value = value;
                    OnValueChanged(new MetadataValueChangedEventArgs(oldValue, value));
                }
            }
        }

        /// <summary>
        /// Gets the type of value the control edits.
        /// </summary>
        [Browsable(false)]
        public virtual Type ExpectedValueType
        {
            get { return typeof(object); }
        }

        /// <summary>
        /// Gets or sets whether the edited value is valid. A change raises IsValidChanged.
        /// </summary>
        [Browsable(false)]
        public bool IsValid
        {
            get { return this.isValid; }
            set
            {
                if (this.isValid != value)
                {
                    this.isValid = value;
                    OnValidChanged(new MetadataValidChangedEventArgs(!value, value));
                }
            }
        }

        /// <summary>
        /// Gets or sets the message that tells why the value is not valid.
        /// </summary>
        [Browsable(false)]
        public string ValidationMessage
        {
            get { return this.validationMessage; }
            set { this.validationMessage = value; }
        }

        /// <summary>
        /// Gets the messages that tell why the value is not valid; null or empty when it is.
        /// </summary>
        public ICollection<string> ValidationErrors
        {
            get
            {
                ICollection<string> errors = GetValidationErrors();
                if ((errors == null || errors.Count == 0) && !this.isValid && !string.IsNullOrEmpty(this.validationMessage))
                    errors = new List<string> { this.validationMessage };
                return errors;
            }
        }

        /// <summary>
        /// Gets or sets the context of the edited property: its descriptor, the instance that
        /// holds it, the container and the services.
        /// </summary>
        [Browsable(false)]
        public ITypeDescriptorContext Context
        {
            get { return this.context; }
            set
            {
                if (this.context != value)
                {
                    this.context = value;
                    OnContextChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a service provider used before the context's services.
        /// </summary>
        [Browsable(false)]
        public IServiceProvider Provider { get; set; }

        /// <summary>
        /// Gets or sets the theme of the panel that hosts the control.
        /// </summary>
        [Browsable(false)]
        public IEditPanelTheme Theme
        {
            get { return this.theme; }
            set
            {
                if (this.theme != value)
                {
                    this.theme = value;
                    if (value != null)
                        OnThemeChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the metadata page the control currently shows.
        /// </summary>
        [Browsable(false)]
        public ObnevioMetadataPage MetadataPage { get; set; } = ObnevioMetadataPage.UNKNOWN;

        /// <summary>
        /// Gets the metadata service of the context.
        /// </summary>
        protected IMetadataService MetadataService
        {
            get { return GetService(typeof(IMetadataService)) as IMetadataService; }
        }

        /// <summary>
        /// Gets the controls of other panels that show values depending on this one.
        /// </summary>
        protected internal virtual ICollection<MetadataEditPanelControlBase> RelatedControls
        {
            get { return this.relatedControls; }
        }

        /// <summary>
        /// Looks a service up in Provider, then in the context.
        /// </summary>
        protected new object GetService(Type serviceType)
        {
            object service = null;
            if (this.Provider != null)
                service = this.Provider.GetService(serviceType);
            if (service == null && this.context != null)
                service = this.context.GetService(serviceType);
            return service;
        }

        /// <summary>
        /// Has every related control reload what depends on this control's value.
        /// </summary>
        protected void UpdateRelatedControls()
        {
            ICollection<MetadataEditPanelControlBase> related = RelatedControls;
            if (related == null)
                return;
            foreach (MetadataEditPanelControlBase control in related)
            {
                if (control != null && control != this)
                    control.UpdateValue();
            }
        }

        /// <summary>
        /// Moves the selection to the next property of the container.
        /// </summary>
        protected void SelectNextProperty()
        {
            IPropertySelector selector = this.context == null ? null : this.context.Container as IPropertySelector;
            if (selector != null)
                selector.SelectNextProperty();
            else
                this.ParentForm?.SelectNextControl(this, true, true, true, true);
        }

        /// <summary>
        /// Moves the focus into the control's value, or on when it already has it.
        /// </summary>
        public virtual void EditValue()
        {
        }

        /// <summary>
        /// Moves the focus into the control's value.
        /// </summary>
        public virtual void EditProperty()
        {
        }

        /// <summary>
        /// Shows Value in the control.
        /// </summary>
        public virtual void LoadValue()
        {
        }

        /// <summary>
        /// Writes what the control shows back to Value.
        /// </summary>
        public virtual void SaveValue()
        {
        }

        /// <summary>
        /// Reloads what depends on the values of related controls.
        /// </summary>
        protected virtual void UpdateValue()
        {
        }

        protected virtual ICollection<string> GetValidationErrors()
        {
            return null;
        }

        protected virtual void OnValueChanged(MetadataValueChangedEventArgs e)
        {
            if (ValueChanged != null)
                ValueChanged(this, e);
        }

        protected virtual void OnValidChanged(MetadataValidChangedEventArgs e)
        {
            if (IsValidChanged != null)
                IsValidChanged(this, e);
        }

        protected virtual void OnThemeChanged()
        {
        }

        protected virtual void OnContextChanged()
        {
        }
    }
}
