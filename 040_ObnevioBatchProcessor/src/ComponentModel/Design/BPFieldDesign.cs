using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.Serialization;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Class that stores information about how a field was designed in a 
    /// particular context(e.g. in the <see cref="T:DocumentClass"/>, <see cref="T:ProcessClassification"/>, 
    /// <see cref="T:StampProcess"/>, etc.).
    /// </summary>
    public class BPFieldDesign : IEnumerable<string>, IXmlSerializable
    {
        /// <summary>
        /// Created lazily and reused so enumerating a design with no properties allocates at most
        /// one list per instance.
        /// </summary>
        private List<string> emptyList;
        /// <summary>
        /// Null means the design does not override the field's own required flag; only a non-null
        /// value is written to XML.
        /// </summary>
        private bool? required;
        private int? rank;
        private FieldVisiblity? visibility;
        private string customMask;
        private string customMaskError;
        private PropertyBag designProperties;
        private FieldProperties designedField;

        /// <summary>
        /// Constructs a new <see cref="BPFieldDesign"/>.
        /// </summary>
        public BPFieldDesign()
        {
        }

        /// <summary>
        /// Constructs a new <see cref="BPFieldDesign"/> for 
        /// the specified design.
        /// </summary>
        /// <remarks>
        /// Design information is stored using <see cref="BPFieldDesign"/>.
        /// </remarks>
        /// <param name="designedField"></param>
        public BPFieldDesign(FieldProperties designedField)
        {
            // Every effective-value getter dereferences this field, so a design built with the
            // parameterless constructor needs DesignedField set or read from XML first.
            this.designedField = designedField;
        }

        /// <summary>
        /// Constructs a copy of <paramref name="design"/>.
        /// </summary>
        public BPFieldDesign(BPFieldDesign design)
        {
            // Scalar settings and the field reference are shared with the source; only the
            // property bag is deep-copied below, so edits to DesignedField show through both
            // designs.
            this.required = design.required;
            this.rank = design.rank;
            this.customMask = design.customMask;
            this.customMaskError = design.customMaskError;
            this.designedField = design.designedField;
            this.visibility = design.visibility;
            this.IsTemplateRequiredField = design.IsTemplateRequiredField;

            if (design.designProperties != null)
            {
                // The bag is copied through the serializer so values set on the copy do not leak
                // back into the source design.
                this.designProperties = ObjectSerializer.Instance.CreateCopy(design.designProperties);
            }
        }

        /// <summary>
        /// Gets or sets the rank for this design.
        /// </summary>
        /// <remarks>The rank determines the processing order.
        /// 
        /// Fields are sorted in ascending order by rank. If two fields have the same rank, they are also sorted by name.
        /// 
        /// Since a rank of 0 usually indicates the rank has not been initialized, for consistency, fields are always sorted after ranked fields. 
        /// If all fields have a rank of 0, then they are sorted alphabetically instead.
        /// </remarks>
        public int? Rank
        {
            get
            {
                return rank;
            }
            set
            {
                rank = value;
            }
        }

        /// <summary>
        /// Gets the effective rank.
        /// </summary>
        public int RankEffective
        {
            get
            {
                // A design rank overrides the field's rank; for example Rank = 3 gives 3 even when
                // DesignedField.Rank is 7.
                if (Rank.HasValue)
                {
                    return Rank.Value;
                }
                else
                {
                    return designedField.Rank;
                }
            }
        }

        /// <summary>
        /// Gets or sets if the field is required.
        /// </summary>
        public bool? Required
        {
            get
            {
                return required;
            }
            set
            {
                required = value;
            }
        }

        /// <summary>
        /// Gets or sets the field <see cref="FieldVisiblity"/> in the repository.
        /// </summary>
        /// <remarks>This setting is not used by BPAutomation but other projects and applications use this
        /// to determine the field visibility when connected to a repository.
        ///
        /// A null value indicates no change should be made. 
        /// </remarks>
        public FieldVisiblity? Visibility
        {
            get
            {
                return visibility;
            }
            set
            {
                visibility = value;
            }
        }

        /// <summary>
        /// Gets or sets whether or not this <see cref="BPFieldDesign"/> has been created 
        /// automatically by a <see cref="ClassTemplate"/> with <see cref="ClassTemplate.RequiredFieldRank"/>.
        /// </summary>
        public bool IsTemplateRequiredField
        {
            get;
            set;
        }

        /// <summary>
        /// Gets whether or not the field is required as 
        /// indicated by <see cref="Required"/> or <see cref="DesignedField"/>.
        /// </summary>
        public bool IsRequiredEffective
        {
            get
            {
                // The field's own required flag and the template flag both win over an explicit
                // Required = false; the design can only add a requirement, never remove one.
                if (designedField.IsRequired)
                {
                    return true;
                }
                else if (this.IsTemplateRequiredField)
                {
                    return true;
                }
                else if (required.HasValue)
                {
                    return required.Value;
                }
                else
                {
                    // Reached only when the field is not required, so this always yields false.
                    return designedField.IsRequired;
                }
            }
        }

        /// <summary>
        /// Gets whether or not the field is read-only as 
        /// indicated by <see cref="Visibility"/>.
        /// </summary>
        public bool IsReadOnlyEffective
        {
            get
            {
                // A null visibility counts as neither read-only nor hidden.
                return visibility.HasValue && visibility.Value == FieldVisiblity.ReadOnly;
            }
        }

        /// <summary>
        /// Gets whether or not the field is hidden as 
        /// indicated by <see cref="Visibility"/>.
        /// </summary>
        public bool IsHiddenEffective
        {
            get
            {
                return visibility.HasValue && visibility.Value == FieldVisiblity.Hidden;
            }
        }

        /// <summary>
        /// Gets or sets a string containing a regular expression mask. 
        /// </summary>
        /// <remarks>
        /// This is also known as the "Field Mask" in Obnevio Web Client or Snapshot List Editor.
        /// You can use <see cref="EffectiveRegex"/> to get the regex of the field taking into
        /// consideration <see cref="DesignedField"/>'s <see cref="FieldProperties.Regex"/>.
        /// </remarks>
        public string CustomMask
        {
            get
            {
                return customMask;
            }
            set
            {
                customMask = value;
            }
        }

        /// <summary>
        /// Gets the effective regex of the field when taking into consideration <see cref="DesignedField"/>'s <see cref="FieldProperties.Regex"/>.
        /// </summary>
        public string EffectiveRegex
        {
            get
            {
                // The field's regex takes precedence over the design mask; an empty string on
                // either side counts as absent, and null is returned when both are empty.
                if (!String.IsNullOrEmpty(designedField.Regex))
                {
                    return designedField.Regex;
                }
                if (!String.IsNullOrEmpty(customMask))
                {
                    return customMask;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets or sets the error message that is displayed if the field does not match the regular expression in the field mask.
        /// </summary>
        public string CustomMaskError
        {
            get
            {
                return this.customMaskError;
            }
            set
            {
                customMaskError = value;
            }
        }

        /// <summary>
        /// Gets the effective regex error of the field when taking into consideration <see cref="DesignedField"/>'s <see cref="FieldProperties.RegexError"/>.
        /// </summary>
        public string EffectiveRegexError
        {
            get
            {
                // Follows the same order as EffectiveRegex, so the error text shown comes from the
                // same source as the regex when only one source sets both.
                if (!String.IsNullOrEmpty(designedField.RegexError))
                {
                    return designedField.RegexError;
                }
                if (!String.IsNullOrEmpty(customMaskError))
                {
                    return customMaskError;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets or sets the field that this design is for.
        /// </summary>
        public FieldProperties DesignedField
        {
            get
            {
                return designedField;
            }
            set
            {
                designedField = value;
            }
        }

        /// <summary>
        /// Gets whether or not a property with the specified <paramref name="propertyName"/>
        /// exists in this field design.
        /// </summary>
        public bool HasProperty(string propertyName)
        {
            if (designProperties == null)
            {
                return false;
            }
            // Returns true even when the stored value is null, since SetProperty keeps null
            // entries.
            return designProperties.ContainsKey(propertyName);
        }

        /// <summary>
        /// Gets the value of a property with the name <paramref name="propertyName"/>.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        public T GetProperty<T>(string propertyName)
        {
            object value;
            if (designProperties != null && designProperties.TryGetValue(propertyName, out value))
            {
                // The cast throws if the stored value is not a T; a missing key or a missing bag
                // gives default(T) instead.
                return (T)value;
            }
            return default(T);
        }

        /// <summary>
        /// Sets the value of a property with the name <paramref name="propertyName"/> to 
        /// <paramref name="property"/>.
        /// </summary>
        /// <remarks>
        /// If the value of <paramref name="property"/> is <see langword="null"/>, the property
        /// will be kept with a <see langword="null"/> value. To delete a property,
        /// use <see cref="DeleteProperty"/> instead.
        /// </remarks>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="property">The property being set.</param>
        public void SetProperty(string propertyName, object property)
        {
            if (designProperties == null)
            {
                designProperties = new PropertyBag();
            }
            designProperties[propertyName] = property;
        }

        /// <summary>
        /// Deletes a property with the name <paramref name="propertyName"/>.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        public void DeleteProperty(string propertyName)
        {
            if (designProperties != null)
            {
                designProperties.Remove(propertyName);

                //delete the property bag if there are no properties
                if (designProperties.Count == 0)
                {
                    // Dropping the empty bag keeps WriteXml from emitting an empty Properties
                    // element and lets HasProperty short-circuit.
                    designProperties = null;
                }
            }
        }

        /// <summary>
        /// Writes an xml representation of this <see cref="BPFieldDesign"/>.
        /// </summary>
        /// <param name="writer">The <see cref="XmlWriter"/> to output to.</param>
        /// <param name="provider">An <see cref="IServiceProvider"/> that provides services to aid with serialization.</param>
        public virtual void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("Field");
            // Attributes must be written before any child element, so this order cannot be
            // swapped.
            OnWriteXmlAttributes(writer, provider);
            OnWriteXmlProperties(writer, provider);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads an xml representation of this <see cref="BPFieldDesign"/>.
        /// </summary>
        /// <remarks>
        /// The <paramref name="reader"/> is positioned at the beginning of where object should start and ends with the reader being position at the end of the element.
        /// A <see cref="FieldProperties"/> is created from the attributes of the element. 
        /// </remarks>
        /// <param name="reader">The <see cref="XmlReader"/> to read.</param>
        /// <param name="version">The <see cref="Version"/> of the reader.</param>
        /// <param name="provider">An <see cref="IServiceProvider"/> that provides services to aid with serialization.</param>
        public virtual void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            // Any other element name leaves the reader untouched and the design unchanged.
            if (reader.Name == "Field")
            {
                // Attributes are read while the reader is still on the start tag; Read below moves
                // past it.
                OnReadXmlAttributes(reader, version, provider);

                if (reader.IsEmptyElement)
                {
                    // An empty element has no end tag, so a single Read consumes it and
                    // ReadEndElement must not be called.
                    reader.Read();
                }
                else
                {
                    reader.Read();
                    OnReadXmlProperties(reader, version, provider);
                    reader.ReadEndElement();
                }
            }
        }

        /// <summary>
        /// Gets a read-only set of all the design properties in this field.
        /// </summary>
        public IEnumerator<string> GetEnumerator()
        {
            if (designProperties == null)
            {
                if (emptyList == null)
                {
                    emptyList = new List<string>();
                }
                return emptyList.GetEnumerator();
            }

            return designProperties.Keys.GetEnumerator();
        }

        /// <summary>
        /// Writes an xml representation of this <see cref="BPFieldDesign"/>.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="provider"></param>
        protected virtual void OnWriteXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            if (rank.HasValue)
            {
                // Only set values are written, so a null setting round-trips as an absent element.
                XmlUtility.WriteElementString(writer, "Rank", rank.Value);
            }
            if (this.required.HasValue)
            {
                XmlUtility.WriteElementString(writer, "Required", required.Value);
            }
            if (visibility.HasValue)
            {
                XmlUtility.WriteElementString(writer, "Visibility", visibility.Value);
            }
            if(!string.IsNullOrEmpty(customMask))
            {
                writer.WriteStartElement("Mask");
                writer.WriteElementString("Regex",customMask);
                // The error element is always written with the regex, even when the error is null,
                // because the reader expects both children in this order.
                writer.WriteElementString("Error",customMaskError);
                writer.WriteEndElement();
            }

            if (designProperties != null)
            {
                ObjectSerializer.Instance.Serialize<PropertyBag>(designProperties, writer, "Properties");
            }
        }

        /// <summary>
        /// Writes an XML attributes for this <see cref="BPFieldDesign"/>.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="provider"></param>
        protected virtual void OnWriteXmlAttributes(XmlWriter writer, IServiceProvider provider)
        {
            if (designedField != null)
            {
                writer.WriteAttributeString("Name", designedField.Name);
                XmlUtility.WriteAttributeString(writer, "Id", designedField.Id);
            }
        }

        /// <summary>
        /// Reads the XML properties for this <see cref="BPFieldDesign"/>.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="version"></param>
        /// <param name="provider"></param>
        protected virtual void OnReadXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            //Rank
            if (reader.Name == "Rank")
            {
                // Elements are matched in a fixed order: Rank, Required, Visibility, Mask,
                // Properties. A file with them in another order leaves the later-listed ones
                // unread.
                rank = reader.ReadElementContentAsInt();
                if (designedField != null)
                {
                    // Loaded design values are also pushed onto the field created from the
                    // attributes, so its own Rank and IsRequired reflect the design.
                    designedField.Rank = rank.Value;
                }
            }
            else
            {
                // An absent element resets the setting to null, so re-reading into an existing
                // instance clears stale values.
                rank = null;
            }

            //Required
            if (reader.Name == "Required")
            {
                required = reader.ReadElementContentAsBoolean();
                if (designedField != null)
                {
                    designedField.IsRequired = required.Value;
                }
            }
            else
            {
                required = null;
            }

            //Visibility
            if (reader.Name == "Visibility")
            {
                visibility = XmlUtility.ReadElementContentAsEnum<FieldVisiblity>(reader, "Visibility");
            }
            else
            {
                visibility = null;
            }

            // Mask
            if (reader.Name == "Mask")
            {
                // Steps from the Mask start tag to its first child; Regex must come before Error.
                reader.Read();
                customMask = reader.ReadElementContentAsString();
                customMaskError = reader.ReadElementContentAsString();
                if (designedField != null)
                {
                    designedField.Regex = customMask;
                    designedField.RegexError = customMaskError;
                }
                reader.ReadEndElement();
            }
            else
            {
                customMask = null;
                customMaskError = null;
            }


            // The bag is left as it was when the element is absent, unlike the other settings,
            // which reset to null.
            if (reader.Name == "Properties")
            {
                designProperties = ObjectSerializer.Instance.Deserialize<PropertyBag>(reader, "Properties");
            }
        }

        /// <summary>
        /// Reads the XML attributes for this <see cref="BPFieldDesign"/>.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="version"></param>
        /// <param name="provider"></param>
        protected virtual void OnReadXmlAttributes(XmlReader reader, Version version, IServiceProvider provider)
        {
            // -1 and an empty name act as "not present"; a new field is created only when at least
            // one of Id or Name was written.
            int id = XmlUtility.GetAttributeAsInt32(reader, "Id", -1);
            string name = XmlUtility.GetAttributeAsString(reader, "Name", String.Empty);
            string type = XmlUtility.GetAttributeAsString(reader, "Type", String.Empty);
            string isMultiValued = XmlUtility.GetAttributeAsString(reader, "IsMultiValued", String.Empty);
            string size = XmlUtility.GetAttributeAsString(reader, "Size", String.Empty);
            int groupId = XmlUtility.GetAttributeAsInt32(reader, "GroupId", 0);
            string groupName = XmlUtility.GetAttributeAsString(reader, "GroupName", String.Empty);

            if (id != -1 || !String.IsNullOrEmpty(name))
            {
                designedField = new FieldProperties();
                designedField.Name = name;
                designedField.Id = id;
                designedField.GroupId = groupId;
                designedField.GroupName = groupName;

                if (!String.IsNullOrEmpty(type))
                {
                    // Type, IsMultiValued and Size are optional; FieldProperties keeps its
                    // defaults when they are missing. Convert throws on malformed values.
                    designedField.Type = XmlUtility.GetAttributeAsEnum<FieldType>(reader, "Type");
                }
                if (!String.IsNullOrEmpty(isMultiValued))
                {
                    designedField.IsMultiValued = Convert.ToBoolean(isMultiValued);
                }
                if (!String.IsNullOrEmpty(size))
                {
                    designedField.Size = Convert.ToInt32(size);
                }
            }
        }

        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            // The plain IXmlSerializable path passes no version or provider, so overrides must
            // handle null for both.
            ReadXml(reader, null, null);
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            WriteXml(writer, null);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // Duplicates the generic enumerator so both interfaces yield the same keys.
            if (designProperties == null)
            {
                if (emptyList == null)
                {
                    emptyList = new List<string>();
                }
                return emptyList.GetEnumerator();
            }

            return designProperties.Keys.GetEnumerator();
        }
    }
}
