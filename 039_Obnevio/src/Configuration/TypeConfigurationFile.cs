using System;
using System.Collections.Generic;
using System.Xml;

namespace Obnevio.Configuration
{
    /// <summary>
    /// A configured type: its key and category, the assembly-qualified name of the type to
    /// create, any other attributes of its element, and the XML it carries for the created
    /// object (IInitConfig).
    /// </summary>
    public class TypeConfigurationFile : ICloneable, IObjectWithKey
    {
        private Dictionary<string, string> otherAttributes = new Dictionary<string, string>();

        public string Key { get; set; }

        public string Category { get; set; }

        /// <summary>
        /// The name shown for the configured type: the DisplayName attribute of its element, or
        /// null.
        /// </summary>
        public string DisplayName
        {
            get
            {
                string displayName;
                return otherAttributes.TryGetValue("DisplayName", out displayName) ? displayName : null;
            }
            set
            {
                if (value == null)
                    otherAttributes.Remove("DisplayName");
                else
                    otherAttributes["DisplayName"] = value;
            }
        }

        /// <summary>
        /// The finer grouping within the category: the SubCategory attribute of its element, or
        /// null.
        /// </summary>
        public string SubCategory
        {
            get
            {
                string subCategory;
                return otherAttributes.TryGetValue("SubCategory", out subCategory) ? subCategory : null;
            }
        }

        /// <summary>
        /// Whether this is the category's default type: the IsDefault attribute of its element.
        /// </summary>
        public bool IsDefault
        {
            get
            {
                string isDefault;
                bool value;
                return otherAttributes.TryGetValue("IsDefault", out isDefault) && bool.TryParse(isDefault, out value) && value;
            }
        }

        /// <summary>
        /// The assembly-qualified name of the configured type.
        /// </summary>
        public string TypeName { get; set; }

        /// <summary>
        /// The configured type, found by its name among the loaded and loadable assemblies; null
        /// when it cannot be found.
        /// </summary>
        public System.Type Type
        {
            get { return TypeGetter.GetType(TypeName); }
        }

        /// <summary>
        /// Where the file was found.
        /// </summary>
        public TypeConfigurationLocation Location { get; set; }

        /// <summary>
        /// The attributes of the element other than Key, Category and Type.
        /// </summary>
        public Dictionary<string, string> OtherAttributes
        {
            get { return otherAttributes; }
        }

        /// <summary>
        /// The content of the element, handed to the created object.
        /// </summary>
        public string AdditionalXml { get; set; }

        /// <summary>
        /// Creates the configured type; an object that takes its configuration (IInitConfig) is
        /// given this file.
        /// </summary>
        public T CreateInstance<T>()
        {
            object instance = Activator.CreateInstance(System.Type.GetType(TypeName, true));
            IInitConfig init = instance as IInitConfig;
            if (init != null)
            {
                init.Initialize(this);
            }
            return (T)instance;
        }

        public TypeConfigurationFile Clone()
        {
            TypeConfigurationFile clone = (TypeConfigurationFile)MemberwiseClone();
            clone.otherAttributes = new Dictionary<string, string>(otherAttributes);
            return clone;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Reads a Type element at the reader and moves past it.
        /// </summary>
        public void ReadXml(XmlReader reader, string version)
        {
            reader.MoveToContent();
            otherAttributes.Clear();
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    switch (reader.Name)
                    {
                        case "Key":
                            Key = reader.Value;
                            break;
                        case "Category":
                            Category = reader.Value;
                            break;
                        case "Type":
                            TypeName = reader.Value;
                            break;
                        default:
                            otherAttributes[reader.Name] = reader.Value;
                            break;
                    }
                }
                while (reader.MoveToNextAttribute());
                reader.MoveToElement();
            }

            if (reader.IsEmptyElement)
            {
                AdditionalXml = null;
                reader.Read();
            }
            else
            {
                AdditionalXml = reader.ReadInnerXml();
            }
        }

        /// <summary>
        /// Writes the file as a Type element.
        /// </summary>
        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("Type");
            if (Key != null)
            {
                writer.WriteAttributeString("Key", Key);
            }
            if (Category != null)
            {
                writer.WriteAttributeString("Category", Category);
            }
            if (TypeName != null)
            {
                writer.WriteAttributeString("Type", TypeName);
            }
            foreach (KeyValuePair<string, string> attribute in otherAttributes)
            {
                writer.WriteAttributeString(attribute.Key, attribute.Value);
            }
            if (!string.IsNullOrEmpty(AdditionalXml))
            {
                writer.WriteRaw(AdditionalXml);
            }
            writer.WriteEndElement();
        }
    }
}
