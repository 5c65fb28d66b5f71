using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
using Obnevio.Threading;
using Obnevio.Serialization;
using System.Runtime.InteropServices;
namespace Obnevio.Collections
{
    /// <summary>
    /// Represents a collection of properties that a user defines. Can serialize
    /// the property bag. 
    /// </summary>
    [Serializable]
    public class PropertyBag : IDictionary<string, object>, IXmlSerializable
    {



        /// <summary>
        /// Uses the default string comparer, so keys are ordinal and case-sensitive. A null key
        /// throws from every dictionary call.
        /// </summary>
        private Dictionary<string, object> properties;

        //
        // Summary:
        //     Normally a property bag is configured to behave like a hash table, where items
        //     are automatically added when accessed for the first time.
        private bool autoAdd = true;

        /// <summary>
        /// Creates a new property bag.
        /// </summary>
        public PropertyBag()
        {
            this.properties = new Dictionary<string, object>();
        }

        /// <summary>
        /// Creates a new property bag with a specified capacity.
        /// </summary>
        /// <param name="capacity">The property bag capacity.</param>
        public PropertyBag(int capacity)
        {
            this.properties = new Dictionary<string, object>(capacity);

        }

        /// <summary>
        /// Creates a new property bag with property bag set to the values used
        /// for the dictionary passed in.
        /// </summary>
        /// <param name="properties">The dictionary used to initialize the property bag.</param>
        public PropertyBag(IDictionary<string, object> properties)
        {
            // Copies the entries, so later changes to the passed dictionary do not reach the bag.
            // Any custom comparer of the source is not copied. Duplicate-free input is guaranteed
            // by the source being a dictionary. OnPropertyAdded is not raised for these entries.
            this.properties = new Dictionary<string, object>(properties);
        }

        /// <summary>
        /// Gets a collection containing the keys in the System.Collections.Generic.IDictionary.
        /// </summary>
        /// <returns>A collection containing the keys in System.Collections.Generic.IDictionary.</returns>
        public ICollection<string> Keys
        {
            // Returns the inner dictionary's live key view, not a snapshot. Changing the bag while
            // enumerating it throws InvalidOperationException.
            get { return this.properties.Keys; }
        }

        /// <summary>
        /// Gets a collection containing the values in the System.Collections.Generic.IDictionary.
        /// </summary>
        /// <returns>A collection containing the values in the System.Collections.Generic.IDictionary.</returns>
        public ICollection<object> Values
        {
            get { return this.properties.Values; }
        }

        /// <summary>
        /// Gets the number of elements contained in the <see cref="T:System.Collections.Generic.ICollection`1"></see>.
        /// </summary>
        /// <returns>The number of elements contained in the <see cref="T:System.Collections.Generic.ICollection`1"></see>.</returns>
        public int Count
        {
            get { return this.properties.Count; }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="T:System.Collections.Generic.ICollection`1"></see> is read-only.
        /// </summary>
        /// <returns>True if the <see cref="T:System.Collections.Generic.ICollection`1"></see> is read-only; otherwise, false.</returns>
        public bool IsReadOnly
        {
            get { return false; }
        }


        /// <summary>
        /// Gets or sets the property with the specified key.
        /// </summary>
        /// <param name="key">The key used to look up the property.</param>
        /// <returns>The property associated with the key.</returns>
        public object this[string key]
        {
            get
            {
                // With autoAdd on, a missing key reads as null without being added. That looks the
                // same as a key stored with null, so use ContainsKey to tell them apart.
                if (this.properties.ContainsKey(key))
                {
                    return this.properties[key];
                }
                else
                {
                    if (this.autoAdd)
                    {
                        return null;
                    }
                    else
                    {
                        throw ER.NewKeyNotFoundException(key);
                    }
                }
            }
            set
            {
                // Overwriting an existing key raises no OnPropertyAdded. Only a key new to the bag
                // does.
                if (this.properties.ContainsKey(key))
                {
                    this.properties[key] = value;
                }
                else
                {
                    if (this.autoAdd)
                    {
                        this.properties.Add(key, value);
                        this.OnPropertyAdded(key, value);
                    }
                    else
                    {
                        throw ER.NewKeyNotFoundException(key);
                    }
                }
            }
        }


        // Summary:
        //     Adds an element with the provided key and value to the System.Collections.Generic.IDictionary.
        //
        // Parameters:
        //   key:
        //     The object to use as the key of the element to add.
        //
        //   value:
        //     The object to use as the value of the element to add.
        public virtual void Add(string key, object value)
        {
            // A duplicate key throws ArgumentException before the callback, so OnPropertyAdded
            // runs only for entries actually stored.
            this.properties.Add(key, value);
            this.OnPropertyAdded(key, value);
        }

        // Summary:
        //     Determines whether the System.Collections.Generic.IDictionary contains an element
        //     with the specified key.
        //
        // Parameters:
        //   key:
        //     The key to locate in the System.Collections.Generic.IDictionary.
        //
        // Returns:
        //     true if the System.Collections.Generic.IDictionary contains an element with
        //     the key; otherwise, false.
        public bool ContainsKey(string key)
        {
            return this.properties.ContainsKey(key);
        }

        // Summary:
        //     Removes the element with the specified key from the System.Collections.Generic.IDictionary.
        //
        // Parameters:
        //   key:
        //     The key of the element to remove.
        //
        // Returns:
        //     true if the element is successfully removed; otherwise, false. This method
        //     also returns false if key was not found in the original System.Collections.Generic.IDictionary.
        public virtual bool Remove(string key)
        {
            // Removal raises no callback, so OnPropertyAdded overrides see additions only.
            return this.properties.Remove(key);
        }

        // Summary:
        //     Gets the value associated with the specified key.
        //
        // Parameters:
        //   key:
        //     The key of the value to get.
        //
        //   value:
        //     When this method returns, contains the value associated with the specified key,
        //     if the key is found; otherwise, the default value for the type of the value parameter.
        //     This parameter is passed uninitialized.
        //
        // Returns:
        //     true if the object that implements System.Collections.Generic.IDictionary contains
        //     an element with the specified key; otherwise, false.
        public bool TryGetValue(string key, out object value)
        {
            return this.properties.TryGetValue(key, out value);
        }

        // Summary:
        //     Attempts to Gets the value associated with the specified key.
        //
        // Parameters:
        //   key:
        //     The key of the value to get.
        //
        //   value:
        //     When this method returns, contains the value associated with the specified key,
        //     if the key is found; otherwise, the default value for the type of the value parameter.
        //     This parameter is passed uninitialized.
        //
        // Returns:
        //     True if the object that implements System.Collections.Generic.IDictionary contains
        //     an element with the specified key; otherwise, false.
        public virtual bool TryGetValue<T>(string key, out T value)
        {
            object data;
            if (this.properties.TryGetValue(key, out data))
            {
                // Throws InvalidCastException when the stored type does not match T. A stored null
                // with a value-type T throws NullReferenceException on unboxing, instead of
                // returning false.
                value = (T)data;
                return true;
            }
            else
            {
                value = default(T);
                return false;
            }
        }

        // Summary:
        //     Get the value out of the property bag.
        //
        // Parameters:
        //   key:
        //     The key to look up in the bag.
        //
        // Type parameters:
        //   T:
        //     The type of the value retrieved for the bag.
        //
        // Returns:
        //     Returns the object at the given key
        public T GetValue<T>(string key)
        {
            // Unlike the indexer, a missing key always throws KeyNotFoundException here whatever
            // autoAdd is. Casting follows the same rules as TryGetValue<T>.
            return (T)this.properties[key];
        }


        void System.Collections.Generic.ICollection<KeyValuePair<string, object>>.Add(KeyValuePair<string, object> item)
        {
            this.properties.Add(item.Key, item.Value);
            this.OnPropertyAdded(item.Key, item.Value);
        }

        // Summary:
        //     Removes all items from the System.Collections.Generic.ICollection`1.
        public void Clear()
        {
            // Raises no callback for the removed entries.
            this.properties.Clear();
        }

        // Summary:
        //     Determines whether the System.Collections.Generic.ICollection`1
        //     contains a specific value.
        //
        // Parameters:
        //   item:
        //     The object to locate in the System.Collections.Generic.IDictionary.
        //
        // Returns:
        //     True if the item is found; otherwise, false.
        bool System.Collections.Generic.ICollection<KeyValuePair<string, object>>.Contains(KeyValuePair<string, object> item)
        {
            // Matches only when both the key and the value are equal, with the value compared by
            // default equality.
            return ((IDictionary<string, object>)this.properties).Contains(item);
        }

        // Summary:
        //     Copies the elements of the System.Collections.Generic.ICollection`1
        //     to an System.Array, starting at a particular System.Array index.
        //
        // Parameters:
        //   array:
        //     The one-dimensional System.Array that is the destination of the elements copied
        //     from ICollection<T>. The array must have zero-based indexing.
        //
        //   arrayIndex:
        //     The zero-based index in array at which copying begins.
        void System.Collections.Generic.ICollection<KeyValuePair<string, object>>.CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
        {
            ((IDictionary<string, object>)this.properties).CopyTo(array, arrayIndex);
        }

        // Summary:
        //     Removes the first occurrence of a specific object from the
        //     System.Collections.Generic.ICollection`1.
        //
        // Parameters:
        //   item:
        //     The object to remove from the System.Collections.Generic.ICollection`1.
        //
        // Returns:
        //     True if the item was removed; otherwise, false.
        bool System.Collections.Generic.ICollection<KeyValuePair<string, object>>.Remove(KeyValuePair<string, object> item)
        {
            return ((IDictionary<string, object>)this.properties).Remove(item);
        }

        // Summary:
        //     Returns an enumerator that iterates through the collection.
        //
        // Returns:
        //     An System.Collections.Generic.IEnumerator`1 that can be used to iterate through
        //     the collection.
        IEnumerator<KeyValuePair<string, object>> System.Collections.Generic.IEnumerable<KeyValuePair<string, object>>.GetEnumerator()
        {
            return ((IDictionary<string, object>)this.properties).GetEnumerator();
        }

        // Summary:
        //     Returns an enumerator that iterates through a collection.
        //
        // Returns:
        //     An System.Collections.IEnumerator object that can be used to iterate through
        //     the collection.
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.properties.GetEnumerator();
        }

        // Summary:
        //     Not Implemented. This method is reserved and should not be used. When implementing
        //     the IXmlSerializable interface, you should return null (Nothing in Visual Basic)
        //     from this method, and instead, if specifying a custom schema is required, apply
        //     the System.Xml.Serialization.XmlSchemaProviderAttribute to the class.
        //
        // Returns:
        //     Not implemeneted.
        System.Xml.Schema.XmlSchema System.Xml.Serialization.IXmlSerializable.GetSchema()
        {
            throw ER.NewNotImplementedException();
        }

        // Summary:
        //     Generates a object for the PropertyBag from its XML representation
        //
        // Parameters:
        //   reader:
        //     The System.Xml.XmlReader stream from which the object is deserialized
        void System.Xml.Serialization.IXmlSerializable.ReadXml(System.Xml.XmlReader reader)
        {
            //read type name: any element that wraps the list (the type's name, or the name a
            //serializer gave the bag, which may be Properties too, then with its attributes)
            bool startOfRecord = false;
            // The reader may start on an outer element that wraps the list. This is either a
            // differently named element or a Properties element carrying attributes. It is stepped
            // into and remembered, so its end tag can be consumed at the end.
            if (reader.Name != "Properties" || reader.HasAttributes)
            {
                reader.Read();
                startOfRecord = true;
            }
            // If no Properties element follows, nothing is read and the bag stays as it was.
            if (reader.Name == "Properties")
            {
                //step into properties
                reader.Read();

                // Each Property holds a Name element and, for non-null values, a Type element
                // followed by the value. This matches the layout WriteXml produces.
                while (reader.Name == "Property")
                {
                    //Step into Name element
                    reader.Read();

                    //Read String Content
                    string key = reader.ReadElementContentAsString();
                    // Reading merges into existing content. A new key starts as null, so a
                    // Property without a Type reads back as null. An existing key keeps its value
                    // unless a Type follows. OnPropertyAdded is not raised here.
                    if (!this.properties.ContainsKey(key))
                        this.properties.Add(key, null);
                    // WriteXml omits Type for null values, so its absence means the value stays
                    // null.
                    if (reader.NodeType != XmlNodeType.EndElement && reader.Name == "Type")
                    {
                        // The text read is the assembly-qualified name WriteXml stored. The value
                        // is recreated as that exact type.
                        Type type = TypeGetter.GetType(reader.ReadElementContentAsString());
                        object val = ObjectSerializer.Instance.Deserialize(type, reader, key);
                        properties[key] = val;
                    }
                    // Consumes the closing Property tag so the loop condition sees the next
                    // sibling.
                    reader.ReadEndElement();
                }
                if (reader.Name == "Properties")
                    reader.ReadEndElement();
            }
            // read the end element for the property bag.
            if (startOfRecord && reader.NodeType == XmlNodeType.EndElement)
            {
                // Only the outer element entered at the start is closed here. A bare Properties
                // start was already closed above.
                reader.ReadEndElement();
            }
        }

        // Summary:
        //     Converts an object into its XML representation
        //
        // Parameters:
        //   writer:
        //     The System.Xml.XmlWriter stream to which the object is serialized
        void System.Xml.Serialization.IXmlSerializable.WriteXml(System.Xml.XmlWriter writer)
        {
            // Writes Properties, then per key a Property holding Name, and for non-null values
            // Type and the serialized value. ReadXml expects exactly this order.
            writer.WriteStartElement("Properties");
            foreach (string key in properties.Keys)
            {
                object value = properties[key];

                writer.WriteStartElement("Property");

                writer.WriteElementString("Name", key);
                if (value != null)
                {
                    Type type = value.GetType();
                    // The runtime type is stored, not the declared object type, so ReadXml can
                    // rebuild a derived type.
                    writer.WriteElementString("Type", type.AssemblyQualifiedName);

                    ObjectSerializer.Instance.Serialize(type, value, writer, key);
                }
                writer.WriteEndElement();
            }

            writer.WriteEndElement();

        }

        // Summary:
        //     When manipulating COM objects, they are stored in the property bag as RCW items.
        //     To avoid code that either ignores these items or causes QueueUserWorkitem to cause
        //     memory leaks, we manually release control by using this method to release all
        //     com objects that we are tracking. Users should only call this method when their
        //     entire application is ready to force release of stored COM object data.
        public void ReleaseComObjects()
        {
            // Entries stay in the bag after release. Any later use of a released COM object fails,
            // so call this only when none of them will be used again.
            foreach (string key in this.Keys)
            {
                // The key comes from Keys, so this read never takes the autoAdd path.
                object item = this[key];
                try
                {
                    if (item != null && item.GetType().IsCOMObject)
                    {
                        // ReleaseComObject returns the remaining reference count. Looping until it
                        // reaches 0 drops every reference the runtime wrapper holds, not just one.
                        while (Marshal.ReleaseComObject(item) > 0)
                            ;
                    }
                }

                catch (ArgumentException)
                {
                    // ReleaseComObject throws ArgumentException for an object it cannot release.
                    // That entry is skipped so the rest are still released.
                    continue;
                }
            }
        }

        // Summary:
        //     A callback that's executed whenever a property is added to the property bag.
        //     It passes in the name and type of the value added to the bag. 
        protected virtual void OnPropertyAdded(string key, object value)
        {

        }

        /// <summary>
        /// The bag is cleared first, so afterwards it holds only newPropBag's entries. Passing this
        /// same bag empties its own source before copying.
        /// </summary>
        public void SetTo(PropertyBag newPropBag)
        {
            this.Clear();
            this.properties.AddRange(newPropBag.properties);
        }
    }
}
