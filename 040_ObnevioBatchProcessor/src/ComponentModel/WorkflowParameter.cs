/*
 * A named workflow parameter that holds one or more string values and reads and writes itself as a
 * `WorkflowParameter` XML element. `IsMultivalued` controls how many values come out: when it is
 * false, the getter returns only the first stored value, and switching from true to false cuts the
 * stored array down to one element. The `Value` getter never returns an empty array, so the XML
 * writer always emits at least one `Value` element.
 */
using System;
using Obnevio.Serialization;
using System.Xml;

namespace Obnevio.BatchProcessor.ComponentModel
{
    public class WorkflowParameter
    {
        public WorkflowParameter(string name, string[] value, bool isMultivalued)
        {
            this.Name = name;
            // `Value` is set before `IsMultivalued`; since the flag starts false, passing false is
            // a no-op and the stored array keeps all its values, though the getter still returns
            // only the first.
            this.Value = value;
            this.IsMultivalued = isMultivalued;
        }

        public WorkflowParameter(XmlReader reader)
        {
            ReadXml(reader);
        }

        protected string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private bool isMultivalued;
        public bool IsMultivalued
        {
            get { return isMultivalued; }
            set
            {
                if (isMultivalued != value)
                {
                    isMultivalued = value;

                    // Truncation happens only on a real change from true to false; for example,
                    // {"a","b"} becomes {"a"}, and switching back to true does not restore "b".
                    if (!isMultivalued && this.value.Length > 1)
                    {
                        this.value = new string[] {this.value[0]};
                    }
                }
            }
        }

        private string[] value = new string[0];
        public string[] Value
        {
            get
            { 
                // An empty store reads as {""}. In single-valued mode the getter returns a new
                // one-element array; in multivalued mode it returns the stored array itself, so a
                // caller's edits to it change the parameter.
                if (value.Length == 0)
                { 
                    return new string[] { String.Empty }; 
                }
                else
                {
                    if (!IsMultivalued)
                    {
                        return new string[] {value[0]};
                    }

                    return value;
                }
            }
            set
            {
                // A null assignment is stored as {""} rather than null, which keeps `value.Length`
                // valid everywhere.
                if (value == null)
                {
                    this.value = new string[] { String.Empty };
                }
                else
                {
                    this.value = value;
                }
            }
        }

        public void ReadXml(XmlReader reader)
        {
            // The attributes are read while the reader is still on the start tag;
            // `ReadStartElement` then moves inside.
            Name = reader.GetAttribute("Name");
            IsMultivalued = XmlUtility.GetAttributeAsBoolean(reader, "IsMultiValued");

            reader.ReadStartElement("WorkflowParameter");
            if (reader.IsStartElement("Values"))
            {
                // The `Count` attribute sizes the array. An empty `Values` element with a Count of
                // 2 leaves {null, null}, and a non-empty one reads exactly Count `Value` elements.
                int numValues = XmlUtility.GetAttributeAsInt32(reader, "Count");
                string[] values = new string[numValues];
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                }
                else
                {
                    reader.ReadStartElement("Values");
                    for (int i=0; i<numValues; i++)
                    {
                        values[i] = reader.ReadElementString("Value");
                    }
                    reader.ReadEndElement();
                }

                Value = values;
            }

            // Consumes the closing `WorkflowParameter` tag, so the reader ends up after this
            // element whether or not `Values` was present.
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("WorkflowParameter");
            writer.WriteAttributeString("Name", Name);
            XmlUtility.WriteAttributeString(writer,"IsMultiValued", IsMultivalued);
 
            writer.WriteStartElement("Values");
            // Count comes from the getter, so a single-valued parameter writes one value and an
            // empty one writes a single empty `Value`.
            XmlUtility.WriteAttributeString(writer, "Count", Value.Length);
            foreach (string item in Value)
            {
                writer.WriteElementString("Value", item);
            }

            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }
}
