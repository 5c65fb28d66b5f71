/*
 * A list of session connection profiles is kept in an inner List, and one of them is marked as the
 * default by its id rather than by reference. The generic and non-generic list interfaces both
 * forward to that inner list, but only AddProfile and the generic Add skip items already present;
 * the non-generic Add and Insert append whatever they are given. DefaultProfile resolves through
 * GetProfile, which treats Guid.Empty as "the first profile". WriteXml and ReadXml store the list
 * and the default id inside a SessionProfiles element, and reading replaces the inner list.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml;

using Obnevio.BatchProcessor;
using Obnevio.Serialization;

namespace Obnevio.QuickFields.Runtime
{
    /// <summary>
    /// A list of session connection profiles contained within the QuickFields application settings.
    /// </summary>
    [Serializable]
    public class SessionConnectionProfileCollection : IList<SessionConnectionProfile>, IList, ICollection, ISessionXmlSerialize, ILfSerializable
    {
        /// <summary>
        /// Stored as an id, so removing the matching profile makes DefaultProfile return null,
        /// unless the id is empty and the list still has items.
        /// </summary>
        private Guid defaultProfile;
        /// <summary>
        /// Never null: ReadXml replaces it and substitutes an empty list when nothing is
        /// deserialized.
        /// </summary>
        private List<SessionConnectionProfile> collection = new List<SessionConnectionProfile>();

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public SessionConnectionProfileCollection()
        {
        }

        /// <summary>
        /// The default profile of the collection.
        /// </summary>
        public SessionConnectionProfile DefaultProfile
        {
            get
            {
                return GetProfile(this.defaultProfile);
            }
            set
            {
                // A null value throws here; the id is stored before the lookup so the getter below
                // can check whether a matching profile is already listed.
                this.defaultProfile = value.ProfileId;
                // If value's id is Guid.Empty and the list is not empty, the lookup returns the
                // first profile, so value is not added.
                if (this.DefaultProfile == null)
                {
                    this.AddProfile(value);
                }
            }
        }


        #region ICollection<SessionConnectionProfile> Members

        /// <summary>
        /// The number of items in the collection.
        /// </summary>
        public int Count
        {
            get { return this.collection.Count; }
        }

        bool ICollection<SessionConnectionProfile>.IsReadOnly
        {
            get { return false; }
        }

        int ICollection.Count
        {
            get { return this.Count; }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            // The inner list object serves as the synchronization root.
            get { return this.collection; }
        }

        #endregion

        #region IList Members

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        bool IList.IsReadOnly
        {
            get { return false; }
        }

        object IList.this[int index]
        {
            get { return this[index]; }
            set { this[index] = (SessionConnectionProfile)value; }
        }
        #endregion

        /// <summary>
        /// An item in the collection.
        /// </summary>
        /// <param name="index">The 0-based index of the item to get or set.</param>
        public SessionConnectionProfile this[int index]
        {
            get
            {
                return this.collection[index];
            }

            set
            {
                this.collection[index] = value;
            }
        }

        /// <summary>
        /// Adds a session profile to the collection, if it does not already exist.
        /// </summary>
        public void AddProfile(SessionConnectionProfile profile)
        {
            // Duplicates are detected with the profile's Equals through List.Contains.
            if (!this.collection.Contains(profile))
            {
                this.collection.Add(profile);
            }
        }

        /// <summary>
        /// Removes a profile from the collection.
        /// </summary>
        public void RemoveProfile(SessionConnectionProfile profile)
        {
            this.collection.Remove(profile);
        }


        /// <summary>
        /// Gets a profile from the collection.
        /// </summary>
        /// <param name="profileId">The ID of the profile.</param>
        /// <returns>Returns the first profile in the collection with the specified ID or null if it can't be found.</returns>
        public SessionConnectionProfile GetProfile(Guid profileId)
        {
            // An empty id means "first profile": with profiles [A, B] it returns A, while with an
            // empty list it falls through the loop and returns null.
            if (profileId == Guid.Empty && this.collection.Count > 0)
            {
                return this.collection[0];
            }

            // When several profiles share an id, the first one in list order wins.
            foreach (SessionConnectionProfile profile in this.collection)
            {
                if (profile.ProfileId == profileId)
                {
                    return profile;
                }
            }

            return null;
        }

        #region IList<SessionConnectionProfile> Members

        int IList<SessionConnectionProfile>.IndexOf(SessionConnectionProfile item)
        {
            return this.collection.IndexOf(item);
        }

        void IList<SessionConnectionProfile>.Insert(int index, SessionConnectionProfile item)
        {
            this.collection.Insert(index, item);
        }

        void IList<SessionConnectionProfile>.RemoveAt(int index)
        {
            this.collection.RemoveAt(index);
        }

        /// <summary>
        /// Goes through AddProfile, so a profile already present is not added twice.
        /// </summary>
        void ICollection<SessionConnectionProfile>.Add(SessionConnectionProfile item)
        {
            this.AddProfile(item);
        }

        void ICollection<SessionConnectionProfile>.Clear()
        {
            this.collection.Clear();
        }

        public bool Contains(SessionConnectionProfile item)
        {
            return this.collection.Contains(item);
        }

        /// <summary>
        /// Copying into an array is not supported through this interface; enumerate instead.
        /// </summary>
        void ICollection<SessionConnectionProfile>.CopyTo(SessionConnectionProfile[] array, int arrayIndex)
        {
            throw ER.NewNotSupportedException();
        }

        bool ICollection<SessionConnectionProfile>.Remove(SessionConnectionProfile item)
        {
            return this.collection.Remove(item);
        }

        #endregion

        #region IEnumerable<SessionConnectionProfile> Members

        IEnumerator<SessionConnectionProfile> IEnumerable<SessionConnectionProfile>.GetEnumerator()
        {
            return this.collection.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.collection.GetEnumerator();
        }

        #endregion

        #region ICollection Members

        void ICollection.CopyTo(Array array, int index)
        {
            throw ER.NewNotImplementedException();
        }

        #endregion

        #region IList Members

        /// <summary>
        /// Casts without a type check, so a non-profile object throws InvalidCastException;
        /// duplicates are appended.
        /// </summary>
        public void Add(object obj)
        {
            this.collection.Add((SessionConnectionProfile)obj);
        }

        void IList.Clear()
        {
            this.collection.Clear();
        }

        bool IList.Contains(object value)
        {
            return this.collection.Contains((SessionConnectionProfile)value);
        }

        int IList.IndexOf(object value)
        {
            return this.collection.IndexOf((SessionConnectionProfile)value);
        }

        void IList.Insert(int index, object value)
        {
            this.collection.Insert(index, (SessionConnectionProfile)value);
        }

        void IList.Remove(object value)
        {
            this.collection.Remove((SessionConnectionProfile)value);
        }

        void IList.RemoveAt(int index)
        {
            this.collection.RemoveAt(index);
        }

        int IList.Add(object value)
        {
            this.collection.Add((SessionConnectionProfile)value);
            // The item was appended, so its index is the last one: with three items before the
            // call, it returns 3.
            return this.Count - 1;
        }

        #endregion

        #region ISessionXmlSerialize Members

        /// <summary>
        /// Profiles is written before DefaultProfile, and ReadXml reads them back in that order.
        /// </summary>
        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("SessionProfiles");

            ObjectSerializer.Instance.Serialize(this.collection, writer, "Profiles");
            ObjectSerializer.Instance.Serialize(this.defaultProfile, writer, "DefaultProfile");

            writer.WriteEndElement();
        }

        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            // If the reader is not on a SessionProfiles element, nothing is consumed and the
            // current contents stay.
            if (reader.Name == "SessionProfiles")
            {
                // Moves past the start tag onto the Profiles content.
                reader.Read();
                this.collection = ObjectSerializer.Instance.Deserialize<List<SessionConnectionProfile>>(reader, "Profiles");
                if (this.collection == null)
                {
                    this.collection = new List<SessionConnectionProfile>();
                }
                this.defaultProfile = ObjectSerializer.Instance.Deserialize<Guid>(reader, "DefaultProfile");

                // Consumes the closing SessionProfiles tag, leaving the reader after the element.
                reader.ReadEndElement();
            }
        }

        #endregion
    }
}
