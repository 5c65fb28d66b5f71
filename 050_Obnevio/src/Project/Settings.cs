using System;
using System.Collections;
using System.Collections.Generic;
using Obnevio.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace Obnevio.Project
{
    /// <summary>
    /// The settings objects provide access to the settings that the application has specified in the manifest
    /// in addition to user settings.  User settings allow users to override application settings on a per-user basis.
    /// </summary>
    public class Settings : IDictionary<string, object>, IDictionary
    {   
        private string name;
        private bool isStartupSettings;

        private Dictionary<string, object> settings = new Dictionary<string, object>();
        /// <summary>
        /// Settings default to application settings unless a constructor or the internal setter
        /// says otherwise.
        /// </summary>
        private bool isAppSettings = true;

        /// <summary>
        /// Gets whether the settings collection has any settings
        /// </summary>
        public bool HasValues
        {
            get
            {
                return this.settings != null && settings.Count > 0;
            }
        }
        /// <summary>
        /// Gets the name of the settings
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// Returns whether the settings collection should be saved as part of the appplication
        /// settings or user settings
        /// </summary>
        public bool IsApplicationSetting
        {
            get
            {
                return this.isAppSettings;
            }
            internal set
            {
                this.isAppSettings = value;
            }
        }

        /// <summary>
        /// Returns whether the settings are a common collection across all users
        /// </summary>
        public bool IsCommonSettings { get; internal set; }

        /// <summary>
        /// Gets whether the settings collection is a startup setting (and thus read-only)
        /// </summary>
        public bool IsStartupSettings
        {
            get
            {
                return this.isStartupSettings;
            }
            internal set
            {
                this.isStartupSettings = value;
            }
        }

        #region ICollection<KeyValuePair<string, object>> Members


        ICollection<string> IDictionary<string, object>.Keys
        {
            get { return settings.Keys; }
        }

        ICollection<object> IDictionary<string, object>.Values
        {
            get { return settings.Values; }
        }

        int ICollection<KeyValuePair<string, object>>.Count
        {
            get { return settings.Count; }
        }

        bool ICollection<KeyValuePair<string, object>>.IsReadOnly
        {
            get { return false; }
        }


        #endregion

        #region IDictionary Members

        bool IDictionary.IsFixedSize
        {
            get { return false; }
        }

        bool IDictionary.IsReadOnly
        {
            get { return false; }
        }

        ICollection IDictionary.Keys
        {
            get { return settings.Keys; }
        }

        ICollection IDictionary.Values
        {
            get { return settings.Values; }
        }

        #endregion

        #region ICollection Members

        int ICollection.Count
        {
            get { return settings.Count; }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return settings; }
        }

        #endregion

        #region Internal/Protected 

        /// <summary>
        /// Gets a value indicating the settings manager to be used
        /// </summary>
        protected virtual SettingsManager SettingsManager
        {
            get
            {
                // This defaults to the shared project-wide manager; subclasses can override it to
                // send change notifications somewhere else.
                return BaseProject.Settings;
            }
        }
        #endregion

        #region Constructors
        public Settings()
        {
           
        }

        internal Settings(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// The internal constructors are used to mark a collection as user or startup settings; the
        /// public constructor leaves the name null.
        /// </summary>
        internal Settings(string name, bool isAppSetting, bool isStartupSettings)
        {
            this.name = name;
            this.isAppSettings = isAppSetting;
            this.isStartupSettings = isStartupSettings;
        }

        #endregion


     

        #region Indexers

        /// <summary>
        /// Gets / Sets a setting value by name using the indexer[].  Any registered <see cref="SettingsHandler"/>
        /// will be fired if the setting is changed
        /// </summary>
        /// <param name="name">The name of the settings</param>
        public object this[string name]
        {
            get
            {
                // The indexer throws KeyNotFoundException for a missing name; use GetSetting with
                // a default value or TryGetValue when the setting may be absent.
                return settings[name];
            }
            set
            {
                this.SetValue(name, value);
            }
        }

        #endregion

        /// <summary>
        /// Gets a setting value
        /// </summary>
        /// <typeparam name="T">The type to convert the value to</typeparam>
        /// <param name="name">The setting name</param>
        /// <returns>The setting value</returns>
        /// <exception cref="InvalidCastException">When the actual type
        /// is not T</exception>
        public T GetSetting<T>(string name)
        {
            // This throws KeyNotFoundException for a missing name and InvalidCastException when
            // the stored type is not T.
            return (T)this.settings[name];
        }

        /// <summary>
        /// Gets a setting value or a default vaue if the setting is not stored
        /// </summary>
        /// <typeparam name="T">The type to convert the value to</typeparam>
        /// <param name="name">The setting name</param>
        /// <param name="defaultValue">The default value</param>
        /// <returns>The setting value</returns>
        public T GetSetting<T>(string name, T defaultValue)
        {
            object value;
            if (this.settings.TryGetValue(name, out value))
            {
                try
                {
                    // A stored null cannot be cast to a value type, so the default is returned in
                    // that case instead of throwing.
                    if (value == null && typeof(T).IsValueType)
                    {
                        //data could be corrupt.  Return the default value
                        return defaultValue;
                    }
                    return (T)value;
                }
                catch (InvalidCastException ex)
                {
                    // On a type mismatch the error is shown and execution falls through to return
                    // the default, so callers still get a usable value.
                    BaseProject.ShowErrorMessage(string.Format(Obnevio.Resource.InvalidSetting, name, value, typeof(T).FullName), ex, true);
                }
                catch (NullReferenceException)
                {
                    return defaultValue;
                }
            }
            return defaultValue;

        }


        /// <summary>
        /// Sets a setting value.  Any registered <see cref="SettingsHandler"/>
        /// be fired
        /// </summary>
        /// <param name="name">The name of the setting</param>
        /// <param name="value">The value of the setting</param>
        public void SetSetting(string name, object value)
        {
            this.SetValue(name, value);
           
        }

        /// <summary>
        /// Returns whether the <see cref="Settings"/> collection contains a specified setting
        /// </summary>
        /// <param name="name">The name of the property to check</param>
        /// <returns>True if the setting exists in the <see cref="Settings"/> collection</returns>
        public bool ContainsSetting(string name)
        {
            return this.settings.ContainsKey(name);
        }

        public void ClearSettings(bool notify)
        {
            // The key names are copied before clearing because the notifications below run after
            // the dictionary is empty and the keys would no longer be available.
            List<string> names = new List<string>(this.settings.Keys);
            this.settings.Clear();
            // With notify false, listeners keep whatever they last read and are never told that
            // the values have gone.
            if (notify)
            {
                foreach (string key in names)
                {
                    this.SettingsManager.NotifySettingChanged(this, key);
                }
            }
        }

        #region Serialization Members
        public void Save(XmlWriter writer, IServiceProvider provider)
        {
            // The collection name is passed to the serializer along with the data, so Load must be
            // called with the same name to find the values again.
            ObjectSerializer.Instance.Serialize<Dictionary<string, object>>(this.settings, writer, this.name);
        }

        public void Load(XmlReader reader, Version version, IServiceProvider provider)
        {
            // The whole dictionary is replaced rather than merged, so any value set before loading
            // is lost, and a missing or empty element leaves the collection empty.
            this.settings = ObjectSerializer.Instance.Deserialize<Dictionary<string, object>>(reader, this.name);
            if (this.settings != null)
            {
                // Every loaded key is reported as changed, even when its value matches what was
                // there before, so listeners can refresh from the loaded state.
                foreach (string key in this.settings.Keys)
                {

                    this.SettingsManager.NotifySettingChanged(this, key);

                }   
            }
            else
            {
                // A null result from the deserializer is replaced with an empty dictionary so the
                // indexer, the enumerators and the count never meet a null collection.
                this.settings = new Dictionary<string, object>();
            }

        }
        #endregion

        #region IEnumerable<KeyValuePair<string,object>> Members

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return this.settings.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.settings.GetEnumerator();
        }

        #endregion

        #region IDictionary<string,object> Members

        /// <summary>
        /// Add goes through SetValue, so adding an existing key overwrites it instead of throwing
        /// the usual duplicate key exception.
        /// </summary>
        void IDictionary<string, object>.Add(string key, object value)
        {
            this.SetValue(key, value);
        }

        bool IDictionary<string, object>.ContainsKey(string key)
        {
            return this.settings.ContainsKey(key);
        }

        /// <summary>
        /// The key is removed without telling the settings manager, unlike the non-generic
        /// IDictionary.Remove below.
        /// </summary>
        public bool Remove(string key)
        {
            return this.settings.Remove(key);
        }

        public bool TryGetValue(string key, out object value)
        {
            return this.settings.TryGetValue(key, out value);
        }

        #endregion

        #region ICollection<KeyValuePair<string,object>> Members

        void ICollection<KeyValuePair<string, object>>.Add(KeyValuePair<string, object> item)
        {
            this.SetValue(item.Key, item.Value);
        }

        public void Clear()
        {
            // Unlike ClearSettings, this clears the collection without telling the settings
            // manager.
            this.settings.Clear();
        }

        bool ICollection<KeyValuePair<string, object>>.Contains(KeyValuePair<string, object> item)
        {
            return ((ICollection<KeyValuePair<string, object>>)this.settings).Contains(item);
        }

        void ICollection<KeyValuePair<string, object>>.CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<string, object>>)this.settings).CopyTo(array, arrayIndex);
        }

        bool ICollection<KeyValuePair<string, object>>.Remove(KeyValuePair<string, object> item)
        {
            return ((ICollection<KeyValuePair<string, object>>)this.settings).Remove(item);
        }

        #endregion

        #region IDictionary Members

        object IDictionary.this[object key]
        {
            get
            {
                // Non-string keys are matched through their ToString() text, so the integer 1 and
                // the string "1" refer to the same setting.
                return this.settings[key.ToString()];
            }
            set
            {
                this.SetValue(key.ToString(), value);
            }
        }

        void IDictionary.Add(object key, object value)
        {
            // A null key is ignored here, while the other non-generic members call key.ToString()
            // and throw on null.
            if (key == null) return;
            this.SetValue(key.ToString(), value);
        }

        bool IDictionary.Contains(object key)
        {
            return this.settings.ContainsKey(key.ToString());
        }

        IDictionaryEnumerator IDictionary.GetEnumerator()
        {
            return ((IDictionary)this.settings).GetEnumerator();
        }

        void IDictionary.Remove(object key)
        {
            // The manager is told about the key even when nothing was stored under it, so
            // listeners can get a change for a key that never existed.
            this.settings.Remove(key.ToString());
            this.SettingsManager.NotifySettingChanged(this, key.ToString());
        }

        #endregion

        #region ICollection Members

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)this.settings).CopyTo(array, index);
        }

        #endregion


        #region Protected
        protected virtual void SetValue(string name, object value)
        {
            // Values are compared by reference, so a boxed value type set again (for example the
            // same int 5) always counts as a change and notifies, while setting the same object
            // instance again stays silent.
            if(!this.settings.ContainsKey(name) || this.settings[name] != value)
            {
                this.settings[name] = value;
                // The manager is told only after the dictionary is updated, so handlers that read
                // the setting back see the new value.
                this.SettingsManager.NotifySettingChanged(this, name);
            }    
        }
        #endregion
    }
}
