/*
 * Models search-filter settings plus the field and tag criteria inside them, and moves those
 * criteria to and from XML. FieldFilter.ReadXml accepts two attribute layouts: a legacy one, where
 * a single short type code with an optional "_MV" suffix implies both type and operator, and a
 * current one with enum names and an explicit MultiValued flag. After the attributes it reads the
 * list of values. FieldFilter.WriteXml writes either the current layout or a publishing layout
 * that uses the numeric operator and the short type code again. TagFilter reads and writes one
 * element with its id and flag as attributes and its name as text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Conditions;
using Obnevio.BatchProcessor.ComponentModel.SELDEVEX;
using Obnevio.BatchProcessor;
using Obnevio.QuickFields.ComponentModel.Conditions;
using Obnevio.QuickFields.ComponentModel;
using System.Xml.Serialization;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// Holds settings only and has no behaviour of its own; Fields and Tags are null until
    /// something assigns them.
    /// </summary>
    public class SELDEVEXFilter
    {
        private bool useNoTemplateFilter;

        public bool UsePathFilter { get; set; }
        public string Path { get; set; }
        public bool IncludeSubfolders { get; set; }
        public string Name { get; set; }
        public bool UseNoTemplateFilter { 
            get { return this.useNoTemplateFilter; } 
            set { this.useNoTemplateFilter = value; } 
        }
        public string Template { get; set; }
        public EntryTypes EntryTypes { get; set; }
        public bool UseFieldsFilter { get; set; }
        public List<FieldFilter> Fields { get; set; }
        public bool UseTagsFilter { get; set; }
        public List<TagFilter> Tags { get; set; }
    }
    /// <summary>
    /// One field criterion: the field name, its value type, whether it is multi-valued, the
    /// comparison operator and the values to compare against.
    /// </summary>
    public class FieldFilter
    {
        public string Name;
        public string Template;
        public bool IsMultiValued;
        public Obnevio.ComponentModel.FieldType FieldType;
        public Obnevio.BatchProcessor.ComponentModel.Conditions.ConditionOperator ConditionType;
        public List<string> Values;

        /// <summary>
        /// The reader must be on the criterion's start element, because every attribute is read
        /// before the reader moves. When the method returns, the reader has moved past that
        /// element's end tag.
        /// </summary>
        internal void ReadXml(XmlReader reader, bool legacy)
        {
            this.Name = reader.GetAttribute("FName");

            if (legacy)
            {
                // In the legacy layout the code carries both facts: "N_MV" gives NumericType and
                // multi-valued, so the operator becomes IsContainedIn. Plain "N" gives Equals. An
                // absent FType makes EndsWith throw.
                var fieldType = reader.GetAttribute("FType");
                this.FieldType = this.ParseFieldType(fieldType);
                this.IsMultiValued = fieldType.EndsWith("_MV");
                this.ConditionType = this.IsMultiValued ? ConditionOperator.IsContainedIn : ConditionOperator.Equals;
            }
            else
            {
                // If the type name or MultiValued flag can't be parsed, the filter falls back to a
                // single-valued StringType instead of failing.
                try
                {
                    this.FieldType = (Obnevio.ComponentModel.FieldType)Enum.Parse(typeof(Obnevio.ComponentModel.FieldType), reader.GetAttribute("FType"));
                    this.IsMultiValued = Convert.ToBoolean(reader.GetAttribute("MultiValued"));
                }
                catch
                {
                    this.FieldType = Obnevio.ComponentModel.FieldType.StringType;
                    this.IsMultiValued = false;
                }

                // batchprocessor system condition
                string conditionType = reader.GetAttribute("FieldCondition");
                // This parse sits outside the try, so a missing or unknown FieldCondition throws
                // to the caller.
                this.ConditionType = (ConditionOperator)Enum.Parse(typeof(ConditionOperator), conditionType);
            }

            // Moves from the criterion's start tag to its first child, the value collection.
            reader.Read();
            this.Values = new List<string>();
            // An empty collection element has no end tag, so one Read steps past it and Values
            // stays empty.
            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                reader.ReadStartElement("FieldDataCollection");
                // ReadElementContentAsString moves to the next sibling, so the loop continues
                // while consecutive FVal elements follow.
                while (reader.Name == "FVal")
                {
                    this.Values.Add(reader.ReadElementContentAsString());
                }
                reader.ReadEndElement();
            }
            // Closes the outer criterion element that was opened before the attributes were read.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Maps a legacy code with or without the "_MV" suffix to a type; for example "D_MV" gives
        /// DateType, and any unknown code gives StringType.
        /// </summary>
        private Obnevio.ComponentModel.FieldType ParseFieldType(string oldString)
        {
            if (oldString == "S" || oldString == "S_MV")
                return Obnevio.ComponentModel.FieldType.StringType;
            if (oldString == "L" || oldString == "L_MV")
                return Obnevio.ComponentModel.FieldType.LargeString;
            if (oldString == "N" || oldString == "N_MV")
                return Obnevio.ComponentModel.FieldType.NumericType;
            if (oldString == "I" || oldString == "I_MV")
                return Obnevio.ComponentModel.FieldType.IntegerType;
            if (oldString == "H" || oldString == "H_MV")
                return Obnevio.ComponentModel.FieldType.HyperLink;
            if (oldString == "D" || oldString == "D_MV")
                return Obnevio.ComponentModel.FieldType.DateType;
            if (oldString == "A" || oldString == "A_MV")
                return Obnevio.ComponentModel.FieldType.DateTime;
            if (oldString == "T" || oldString == "T_MV")
                return Obnevio.ComponentModel.FieldType.TimeType;
            if (oldString == "B" || oldString == "B_MV")
                return Obnevio.ComponentModel.FieldType.LongIntegerType;

            return Obnevio.ComponentModel.FieldType.StringType;
        }


        /// <summary>
        /// The non-publishing layout matches the non-legacy branch of ReadXml. The publishing
        /// layout writes the operator as its integer value and the type as a short code, and omits
        /// MultiValued because the suffix carries it.
        /// </summary>
        internal void WriteXml(XmlWriter writer, bool forPublishing)
        {
            writer.WriteStartElement("FieldCriteria");
            writer.WriteAttributeString("FName", this.Name);

            if (forPublishing)
            {
                // literal server conditions
                writer.WriteAttributeString("FieldCondition", ((int)ConditionType).ToString());
                writer.WriteAttributeString("FType", GetFieldType(this));
            }
            else
            {
                // batchprocessor system condition
                writer.WriteAttributeString("FieldCondition", this.ConditionType.ToString());
                writer.WriteAttributeString("FType", this.FieldType.ToString());
                writer.WriteAttributeString("MultiValued", this.IsMultiValued.ToString());
            }
             
            writer.WriteStartElement("FieldDataCollection");
            foreach (string val in this.Values)
            {
                writer.WriteElementString("FVal", val);
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reverses ParseFieldType; for example DateTime with IsMultiValued set gives "A", then
        /// "A_MV".
        /// </summary>
        private string GetFieldType(FieldFilter filter)
        {
            string fieldType;

            switch (filter.FieldType)
            {
                case Obnevio.ComponentModel.FieldType.LargeString:           fieldType = "L"; break;
                case Obnevio.ComponentModel.FieldType.NumericType:           fieldType = "N"; break;
                case Obnevio.ComponentModel.FieldType.IntegerType:           fieldType = "I"; break;
                case Obnevio.ComponentModel.FieldType.HyperLink:             fieldType = "H"; break;
                case Obnevio.ComponentModel.FieldType.DateType:              fieldType = "D"; break;
                case Obnevio.ComponentModel.FieldType.DateTime:              fieldType = "A"; break;
                case Obnevio.ComponentModel.FieldType.TimeType:              fieldType = "T"; break;
                case Obnevio.ComponentModel.FieldType.LongIntegerType:       fieldType = "B"; break;
                case Obnevio.ComponentModel.FieldType.StringType:            /* intentional fall-through */
                default:
                    fieldType = "S";
                    break;
            }

            if (filter.IsMultiValued) fieldType += "_MV";

            return fieldType;
        }
    }
    
    /// <summary>
    /// A tag criterion: the tag id, whether the tag must be set, and its name, which is stored as
    /// the element's text.
    /// </summary>
    public class TagFilter
    {
        public string Name;
        public int Id;
        public bool Toggled;

        internal void ReadXml(XmlReader reader)
        {
            // Convert returns 0 and false for a missing attribute, so an absent Id or
            // IsSetCriteria reads as zero or unset.
            this.Id = Convert.ToInt32(reader.GetAttribute("Id"));
            this.Toggled = Convert.ToBoolean(reader.GetAttribute("IsSetCriteria"));

            reader.GetAttribute("Description");

            // Reads the element's text as the name and leaves the reader after the element's end
            // tag.
            this.Name = reader.ReadElementContentAsString();
        }

        internal void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("TagCriteria");
            writer.WriteAttributeString("Id", this.Id.ToString());
            writer.WriteAttributeString("IsSetCriteria", this.Toggled.ToString());

            // The name is written as text content, where ReadXml reads it back.
            writer.WriteValue(this.Name);

            writer.WriteEndElement();
        }
    }
}
