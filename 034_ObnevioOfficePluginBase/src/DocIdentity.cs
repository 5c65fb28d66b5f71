using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;

namespace Obnevio.OfficePlugin.Base
{
    /// <summary>
    /// DocIdentity is for OIP to identify unique instances, support multiple instances on the same machine
    /// </summary>
    public class DocIdentity : IEquatable<DocIdentity>
    {
        /// <summary>
        /// ID is set only in the constructor, so equality and the hash code stay stable while the
        /// object is held as a dictionary key.
        /// </summary>
        public Guid ID
        {
            get
            {
                return GetValueAsGuid("ID", Guid.Empty);
            }
        }

        public bool SaveOptionsPrompt
        {
            get
            {
                return GetValueAsBool("SaveOptionsPrompt", false);
            }
            set
            {
                AddProperty("SaveOptionsPrompt", value);
            }
        }

        /// <summary>
        /// Only PowerPoint dialog supports it
        /// Access through PListener, but the DocObserver needs to know
        /// </summary>
        public int FilterIndex
        {
            get
            {
                // Reads 0 when it has never been set.
                return GetValueAsInt("FilterIndex", 0);
            }
            set
            {
                AddProperty("FilterIndex", value);
            }
        }

        public bool RequireReload
        {
            get
            {
                return GetValueAsBool("RequireReload", false);
            }
            set
            {
                AddProperty("RequireReload", value);
            }
        }

        // the flag is useful in HideSaveToObnevio operation
        // Access through DocObserver, but the ThisApplication has to know
        public bool WarningOpenInstance
        {
            get
            {
                return GetValueAsBool("WarningOpenInstance", false);
            }
            set
            {
                AddProperty("WarningOpenInstance", value);
            }
        }

        // WarningOpenInstance & DocumentUnsaved
        //   false                                      switch OFF untouched         
        //   true                           false       switch ON untouch
        //   false                           true        switch OFF touched(and saved)
        //   true                            true        switch ON touched
        // Keep this. Remember that the this document has not been saved.
        public bool DocumentUnsaved
        {
            get
            {
                return GetValueAsBool("DocumentUnsaved", false);
            }
            set
            {
                AddProperty("DocumentUnsaved", value);
            }
        }

        // Access through PListener, but the DocObserver needs to know
        public string VersionComment
        {
            get
            {
                // Reads an empty string, not null, when it has never been set.
                return GetValueAsString("VersionComment", "");
            }
            set
            {
                AddProperty("VersionComment", value);
            }
        }

        // this is to keep track of the fact that the file has changed size and time since the time it's opened (not ALWAYS reflects changes from savedoc because
        // changes like custom properties do not write to the disk version)
        // set when meta data has changed a document has changed, reset when document is opened
        // Access through DocObserver, but the ThisApplication has to know
        public bool HasChangesFromOpen
        {
            get
            {
                return GetValueAsBool("HasChangesFromOpen", false);
            }
            set
            {
                AddProperty("HasChangesFromOpen", value);
                // Clearing HasChangesFromOpen also clears HasChangesFromLastSuccessSave; setting
                // it to true leaves that flag as it is.
                if (!value)
                {
                    HasChangesFromLastSuccessSave = false;
                }
            }
        }

        // This is helpful in PowerPoint
        // Access through PListener, but the DocObserver needs to know
        public bool HasChangesFromLastSuccessSave
        {
            get
            {
                return GetValueAsBool("HasChangesFromLastSuccessSave", false);
            }
            set
            {
                AddProperty("HasChangesFromLastSuccessSave", value);
            }
        }


        // this is for QueueOfficeDocumentMetaDataSetting
        public bool HasMetadataChanges
        {
            get
            {
                return GetValueAsBool("HasMetadataChanges", false);
            }
            set
            {
                AddProperty("HasMetadataChanges", value);
            }
        }

        // set at the start of ThisAddIn.SaveAsHandler and reset when the context recorded the file has been saved
        // because we don't want to break event chain by fire suspending, we want to let it finish and then suspend the events
        // a case where PowerPoint 07 does a save as Add Layered Image, the LayeredImage.dll will fire it's own save events after
        // we suspend our events
        // Access through DocObserver, but the ThisApplication has to know
        public bool InnerSaveContext
        {
            get
            {
                return GetValueAsBool("InnerSaveContext", false);
            }
            set
            {
                AddProperty("InnerSaveContext", value);
            }
        }

        // Access through DocObserver, but the ThisApplication has to know
        public bool CloseContext
        {
            get
            {
                return GetValueAsBool("CloseContext", false);
            }
            set
            {
                AddProperty("CloseContext", value);
            }
        }

        /// <summary>
        /// Whether source document needs to be closed after exporting is finished
        /// </summary>
        // Access through DocObserver, but the ThisApplication has to know
        public bool PendingClose
        {
            get
            {
                return GetValueAsBool("PendingClose", false);
            }
            set
            {
                AddProperty("PendingClose", value);
            }
        }

        /// <summary>
        /// Whether source document needs to be saved after exporting is finished
        /// </summary>
        // Access through DocObserver, but the ThisApplication has to know
        public bool PendingSave
        {
            get
            {
                return GetValueAsBool("PendingSave", false);
            }
            set
            {
                AddProperty("PendingSave", value);
            }
        }

        public bool SaveToLocalPrompt
        {
            get
            {
                return GetValueAsBool("SaveToLocalPrompt", false);
            }
            set
            {
                AddProperty("SaveToLocalPrompt", value);
            }
        }

        /// <summary>
        /// All state lives in this thread-safe map, and a property that was never set reads as its
        /// default. The getters unbox directly, so each key must only hold the type its own
        /// property writes; any other type throws InvalidCastException.
        /// </summary>
        private System.Collections.Concurrent.ConcurrentDictionary<string,object> _properties = new ConcurrentDictionary<string, object>();

        public DocIdentity()
        {
            // Each instance gets a new GUID, so two identities are never equal unless they are the
            // same instance.
            this.AddProperty("ID", Guid.NewGuid());
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DocIdentity);
        }

        public override int GetHashCode()
        {
            return this.ID.GetHashCode();
        }

        #region IEquatable<DocIdentity> Members

        public bool Equals(DocIdentity other)
        {
            if (other != null)
            {
                // Only the IDs are compared; the stored flags play no part in equality.
                return this.ID.Equals(other.ID);
            }
            return false;
        }
        #endregion

        public override string ToString()
        {
            // Keys are a snapshot, and values are read one by one afterwards, so a concurrent
            // update can show a newer value. Key order is not fixed.
            ICollection<string> keys = _properties.Keys;
            
            StringBuilder sb = new StringBuilder(128);
            sb.Append("DocIdentity:");
            foreach (string key in keys)
            {
                sb.Append(key);
                sb.Append("=");
                sb.Append(GetValueAsObject(key));
                sb.Append(";");
            }
            return sb.ToString();
        }

        private void AddProperty(string key, object value)
        {
            // Adds the key or overwrites it, so the last value written wins.
            _properties.AddOrUpdate(key, value, (k,v) => { return value; });
        }

        private Guid GetValueAsGuid(string key, Guid defaultValue)
        {
            object v = GetValueAsObject(key);
            if (v != null)
            {
                return (Guid)v;
            }
            return defaultValue;
        }

        private object GetValueAsObject(string key)
        {
            object value;
            if(_properties.TryGetValue(key,out value))
            {
                return value;
            }
            return null;
        }

        private bool GetValueAsBool(string key, bool defaultValue)
        {
            object v = GetValueAsObject(key);
            if (v != null)
            {
                return (bool)v;
            }
            return defaultValue;
        }

        private string GetValueAsString(string key, string defaultValue)
        {
            object v = GetValueAsObject(key);
            if (v != null)
            {
                return (string)v;
            }
            return defaultValue;
        }

        private int GetValueAsInt(string key, int defaultValue)
        {
            object v = GetValueAsObject(key);
            if (v != null)
            {
                return (int)v;
            }
            return defaultValue;
        }
    }
}
