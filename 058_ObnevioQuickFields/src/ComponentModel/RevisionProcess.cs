using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor;
using Obnevio.ComponentModel;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.QuickFields.Runtime.Revision;
using System.Xml;
using System.Reflection;
using System.Collections;

namespace Obnevio.QuickFields.ComponentModel
{
    /// <summary>
    /// A process that performs a specific task at a specified time during the lifetime of a revision.
    /// </summary>
    public abstract class RevisionProcess : BaseTreeItemImpl, INamedItem, ISupportTokens, IInitialize, IReadOnlyService
    {
        // store mapping between cached property names and property names
        private static Dictionary<Type, Dictionary<string, PropertyInfo>> cachedPropertyInfo = new Dictionary<Type, Dictionary<string, PropertyInfo>>();
        /// <summary>
        /// These caches are static and shared by type across all instances and are filled without
        /// locking.
        /// </summary>
        private static Dictionary<Type, List<string>> cachedPropertyNames = new Dictionary<Type, List<string>>();

        private bool enabled = true;
        private string name;
        private bool alwaysDisabled;

        /// <summary>
        /// Occurs when a token name changes.
        /// </summary>
        public event TokenNameChangedEventHandler TokenNameChanged;

        /// <summary>
        /// Occurs when a token is removed.
        /// </summary>
        public event TokenDeletedEventHandler TokenRemoved;

        /// <summary>
        /// Occurs when the read-only state changes.
        /// </summary>
        public event EventHandler ReadOnlyChanged;

        /// <summary>
        /// Creates a new instance of the concrete process type.
        /// </summary>
        /// <returns></returns>
        protected abstract RevisionProcess CreateNewInstance();

        /// <summary>
        /// Gets or sets the name of the process.
        /// </summary>
        [SortableAttribute(10)]
        public virtual string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the process can be renamed.
        /// </summary>
        [Browsable(false)]
        public bool CanRename
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the process is enabled.
        /// </summary>
        [Browsable(false)]
        public bool Enabled
        {
            get
            {
                // AlwaysDisabled overrides the stored flag, so a process marked always disabled
                // never reports enabled.
                return enabled && !alwaysDisabled;
            }
            set
            {
                // While always disabled, setting true stores false, so clearing AlwaysDisabled
                // later does not re-enable the process by itself.
                bool newValue = value && !alwaysDisabled;
                if (enabled != newValue)
                {
                    enabled = newValue;
                    // ReadOnly is !Enabled, so a change in the enabled state is reported as a
                    // change in read-only state.
                    if (ReadOnlyChanged != null)
                    {
                        ReadOnlyChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the process is always disabled.
        /// </summary>
        [Browsable(false)]
        public virtual bool AlwaysDisabled
        {
            get
            {
                return alwaysDisabled;
            }
            protected set
            {
                // Changing this does not raise ReadOnlyChanged even though ReadOnly may change.
                alwaysDisabled = value;
            }
        }

        /// <summary>
        /// Gets the type of the item.
        /// </summary>
        [Browsable(false)]
        protected override SessionItemType ItemType
        {
            get
            {
                return SessionItemType.Process;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the process is read-only.
        /// </summary>
        [Browsable(false)]
        public bool ReadOnly
        {
            get
            {
                return !Enabled;
            }
        }

        /// <summary>
        /// Determines whether the process supports the property action for an item type.
        /// </summary>
        /// <param name="itemType">Type of the item.</param>
        /// <param name="action">The action.</param>
        /// <returns></returns>
        public virtual bool SupportsPropertyAction(SessionItemType itemType, RevisionPropertyAction action)
        {
            return true;
        }

        /// <summary>
        /// Processes a property action.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="eventArgs">The event args.</param>
        public virtual void ProcessPropertyAction(ISessionItem item, PropertyActionEventArgs eventArgs)
        {
        }

        /// <summary>
        /// Clones the process.
        /// </summary>
        /// <param name="cloneKey">if set to <c>true</c> the key is copied too.</param>
        /// <returns></returns>
        public RevisionProcess Clone(bool cloneKey)
        {
            // Subclasses supply a fresh instance, and OnCloneProperties then copies state;
            // overrides should call the base to keep Name and Enabled.
            RevisionProcess process = CreateNewInstance();
            if (cloneKey)
            {
                ((ISessionItem)process).Key = ((ISessionItem)this).Key;
            }
            OnCloneProperties(process);
            return process;
        }

        /// <summary>
        /// Gets the token with the given name.
        /// </summary>
        /// <param name="tokenName">Name of the token.</param>
        /// <returns></returns>
        public virtual Token GetToken(string tokenName)
        {
            return null;
        }

        /// <summary>
        /// Gets the tokens.
        /// </summary>
        /// <returns></returns>
        public virtual ReadOnlyCollection<Token> GetTokens()
        {
            return new List<Token>().AsReadOnly();
        }

        /// <summary>
        /// Gets the available tokens.
        /// </summary>
        /// <param name="currentItemKey">The current item key.</param>
        /// <returns></returns>
        public ReadOnlyCollection<Token> GetAvailableTokens(string currentItemKey)
        {
            // currentItemKey is ignored here; every caller gets the same tokens.
            return GetTokens();
        }

        /// <summary>
        /// Copies the properties to a cloned process.
        /// </summary>
        /// <param name="process">The process.</param>
        protected virtual void OnCloneProperties(RevisionProcess process)
        {
            process.Name = Name;
            process.Enabled = Enabled;
        }

        /// <summary>
        /// Raises the token name changed event.
        /// </summary>
        /// <param name="newName">The new name.</param>
        /// <param name="oldName">The old name.</param>
        protected virtual void OnTokenNameChanged(string newName, string oldName)
        {
            if (TokenNameChanged != null)
            {
                TokenNameChanged(newName, oldName);
            }
        }

        /// <summary>
        /// Raises the token removed event.
        /// </summary>
        /// <param name="tokenName">Name of the token.</param>
        protected virtual void OnTokenRemoved(string tokenName)
        {
            if (TokenRemoved != null)
            {
                TokenRemoved(tokenName);
            }
        }

        /// <summary>
        /// Writes the process to the session XML.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="provider">The provider.</param>
        protected sealed override void OnWriteSessionXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("Process");
            writer.WriteAttributeString("Name", Name);
            // The assembly-qualified type name is stored so the concrete process type can be
            // recreated when loading.
            writer.WriteAttributeString("Type", GetType().AssemblyQualifiedName);
            writer.WriteAttributeString("Enabled", Enabled.ToString());
            // Subclass properties are written inside the Process element, before it is closed.
            OnWriteSessionXmlProperties(writer, provider);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the process from the session XML.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="version">The version.</param>
        /// <param name="provider">The provider.</param>
        protected sealed override void OnReadSessionXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            if (reader.Name == "Process")
            {
                name = reader.GetAttribute("Name");
                // A missing or invalid Enabled attribute makes TryParse set enabled to false. The
                // field is written directly, so AlwaysDisabled and ReadOnlyChanged are not applied
                // here.
                bool.TryParse(reader.GetAttribute("Enabled"), out enabled);
                // A self-closing Process element has no properties and no end tag, so only a
                // single Read is done.
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                    return;
                }
                reader.Read();
                OnReadSessionXmlProperties(reader, version, provider);
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Determines whether two field values differ.
        /// </summary>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns></returns>
        protected virtual bool FieldValueDiffers(object oldValue, object newValue)
        {
            bool oldEmpty = IsFieldValueEmpty(oldValue);
            bool newEmpty = IsFieldValueEmpty(newValue);
            // Null, "", empty collections and a one-item array holding null or "" all count as the
            // same empty value. For example, null and new string[] { "" } do not differ.
            if (oldEmpty && newEmpty)
            {
                return false;
            }
            if (oldEmpty != newEmpty)
            {
                return true;
            }

            bool equal;
            // Value types compare by value through object.Equals, so boxed 5 equals boxed 5.
            if (newValue is ValueType)
            {
                equal = object.Equals(newValue, oldValue);
            }
            else if (newValue is Array && oldValue is Array)
            {
                Array newArray = (Array)newValue;
                Array oldArray = (Array)oldValue;
                if (newArray.Length != oldArray.Length)
                {
                    equal = false;
                }
                else
                {
                    equal = true;
                    for (int i = 0; i < oldArray.Length && equal; i++)
                    {
                        object oldItem = oldArray.GetValue(i);
                        object newItem = newArray.GetValue(i);
                        // Array items are compared pairwise; a value item paired with a reference
                        // item, or a null old item, counts as different even when both are null.
                        if (oldItem is ValueType && newItem is ValueType)
                        {
                            equal = object.Equals(oldItem, newItem);
                        }
                        else if (!(oldItem is ValueType) && !(newItem is ValueType) && oldItem != null)
                        {
                            equal = oldItem.Equals(newItem);
                        }
                        else
                        {
                            equal = false;
                        }
                    }
                }
            }
            else if (oldValue != null)
            {
                equal = oldValue.Equals(newValue);
            }
            else
            {
                // This branch is reached only when oldValue is null and newValue is not empty, so
                // the result is always not equal.
                equal = oldValue == newValue;
            }
            return !equal;
        }

        /// <summary>
        /// Determines whether a field value is empty.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        protected virtual bool IsFieldValueEmpty(object value)
        {
            if (value == null || (value is string && (string)value == string.Empty))
            {
                return true;
            }
            Array array = value as Array;
            if (array != null)
            {
                if (array.Length == 0)
                {
                    return true;
                }
                // A one-element array is empty only when its single item is null or ""; a lone " "
                // is not empty.
                if (array.Length == 1)
                {
                    object first = array.GetValue(0);
                    if (first == null || (first is string && (string)first == string.Empty))
                    {
                        return true;
                    }
                }
            }
            ICollection collection = value as ICollection;
            if (collection != null && collection.Count == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Initializes the process.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="value">The value.</param>
        public virtual void Initialize(IServiceProvider provider, object value)
        {
        }

        /// <summary>
        /// Gets the names of the browsable, writable properties.
        /// </summary>
        /// <returns></returns>
        public virtual List<string> GetPropertyNames()
        {
            Type type = GetType();
            if (!cachedPropertyNames.ContainsKey(type))
            {
                List<string> names = new List<string>();
                foreach (PropertyInfo property in type.GetProperties())
                {
                    BrowsableAttribute browsable = AttributeHelper.GetAttribute<BrowsableAttribute>(property);
                    // Name is always included, even when it is marked non-browsable.
                    if (browsable == null || browsable.Browsable || property.Name == "Name")
                    {
                        // Only properties with a public getter and setter are listed, because they
                        // must be both readable and settable by name.
                        if (property.GetGetMethod() != null && property.GetSetMethod() != null)
                        {
                            names.Add(property.Name);
                        }
                    }
                }
                // Enabled is added by hand because it is marked non-browsable; GetProperty and
                // SetProperty handle it separately.
                names.Add("Enabled");
                cachedPropertyNames.Add(type, names);
            }
            return cachedPropertyNames[type];
        }

        /// <summary>
        /// Gets the value of a property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns></returns>
        public virtual object GetProperty(string propertyName)
        {
            if (propertyName == "Enabled")
            {
                return Enabled;
            }
            PropertyInfo property = GetPropertyInfo(propertyName);
            if (property != null)
            {
                return property.GetValue(this, null);
            }
            return null;
        }

        /// <summary>
        /// Sets the value of a property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="value">The value.</param>
        public virtual void SetProperty(string propertyName, object value)
        {
            if (propertyName == "Enabled")
            {
                // Setting through the property applies the AlwaysDisabled check and raises the
                // ReadOnlyChanged event. The lookup below still runs and sets the Enabled property
                // through reflection.
                Enabled = (bool)value;
            }
            PropertyInfo property = GetPropertyInfo(propertyName);
            if (property != null)
            {
                property.SetValue(this, value, null);
            }
        }

        #region Helpers
        private PropertyInfo GetPropertyInfo(string propertyName)
        {
            Type type = GetType();
            if (!cachedPropertyInfo.ContainsKey(type))
            {
                cachedPropertyInfo.Add(type, new Dictionary<string, PropertyInfo>());
            }
            if (!cachedPropertyInfo[type].ContainsKey(propertyName))
            {
                // Unknown names are cached as null, so a missing property costs one reflection
                // lookup per type.
                cachedPropertyInfo[type].Add(propertyName, type.GetProperty(propertyName));
            }
            return cachedPropertyInfo[type][propertyName];
        }
        #endregion

        /// <summary>
        /// Event data for item actions.
        /// </summary>
        public class ItemActionEventArgs
        {
        }
    }
}
