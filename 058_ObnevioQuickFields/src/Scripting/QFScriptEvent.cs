/*
 * Holds one script event's id, display name, description, return type, parameters, default method
 * name and summary comment, and round-trips them through XML. WriteXml emits the child elements in
 * a fixed order and ReadXml consumes them in that same order, so the two must change together. The
 * caller positions the reader inside the enclosing element and reads its end tag, as the events
 * initializer does. The parameterless constructor leaves every field null until ReadXml fills
 * them.
 */
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System;
using System.Collections.Generic;
using Obnevio.Project.Script;

namespace Obnevio.QuickFields.Scripting
{
    public sealed class QFScriptEvent : IXmlSerializable
    {
        private string eventId;
        private string name;
        private string description;
        private Type returnType;
        private ScriptParameter[] parameters;
        private string defaultMethodName;
        private string summaryComment;

        #region Public Properties

        public QFScriptEvent()
        {
        }

        public QFScriptEvent(string eventId, string name, string description, Type returnType, string defaultMethodName, params ScriptParameter[] parameters)
        {
            this.eventId = eventId;
            this.name = name;
            this.description = description;
            this.returnType = returnType;
            this.parameters = parameters;

            this.defaultMethodName = defaultMethodName;
            // The default summary is built from the resource format, with the display name and the
            // event id as its first two arguments.
            this.summaryComment = string.Format(Resources.Scripting_MethodComment, name, eventId);
        }

        public QFScriptEvent(string eventId, string name, string description, Type returnType, string defaultMethodName, string summaryComment, params ScriptParameter[] parameters)
            : this(eventId, name, description, returnType, defaultMethodName, parameters)
        {
            // Runs after the chained constructor, so the explicit summary replaces the formatted
            // default.
            this.summaryComment = summaryComment;
        }

        public string EventId { get { return this.eventId; } }
        public string DisplayName { get { return this.name; } }
        public string Description { get { return this.description; } }
        public Type ReturnType { get { return this.returnType; } }
        /// <summary>
        /// Returns the stored array itself, so changes a caller makes to its elements are seen by
        /// this event.
        /// </summary>
        public ScriptParameter[] Parameters { get { return parameters; } }
        public string DefaultMethodName { get { return this.defaultMethodName; } }
        public string SummaryComment { get { return this.summaryComment; } }

        #endregion

        #region IXmlSerializable Members

        XmlSchema IXmlSerializable.GetSchema() { return null; }

        public void ReadXml(XmlReader reader)
        {
            this.eventId = reader.ReadElementString("EventId");
            this.name = reader.ReadElementString("Name");
            this.description = reader.ReadElementString("Description");

            // The return type is stored as an assembly-qualified name and resolved back to a Type
            // through TypeGetter.
            string returnType = reader.ReadElementString("ReturnType");
            this.returnType = TypeGetter.GetType(returnType);

            // An empty Parameters element is a single node and takes the else branch. A non-empty
            // one is read as its start tag, each wrapped Parameter, and then its end tag.
            if (!reader.IsEmptyElement)
            {
                reader.ReadStartElement("Parameters");

                List<ScriptParameter> parameters = new List<ScriptParameter>();
                // Loops while the next element is a Parameter wrapper; ScriptParameter.ReadXml
                // reads only what is inside each wrapper.
                while (reader.IsStartElement("Parameter"))
                {
                    reader.ReadStartElement("Parameter");

                    ScriptParameter parameter = new ScriptParameter();
                    parameter.ReadXml(reader);

                    reader.ReadEndElement();

                    parameters.Add(parameter);
                }

                reader.ReadEndElement(); // Parameters
                this.parameters = parameters.ToArray();
            }
            else
            {
                // Read consumes the self-closing Parameters element so the reader moves on to
                // DefaultMethodName.
                reader.Read();
                this.parameters = ScriptParameter.EmptyArray;
            }

            this.defaultMethodName = reader.ReadElementString("DefaultMethodName");
            this.summaryComment = reader.ReadElementString("SummaryComment");
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteElementString("EventId", this.eventId);
            writer.WriteElementString("Name", this.name);
            writer.WriteElementString("Description", this.description);

            // The assembly-qualified name lets TypeGetter find the type again on read, even from
            // another assembly.
            writer.WriteElementString("ReturnType", this.returnType.AssemblyQualifiedName);

            // With zero parameters, XmlWriter closes this element in the short empty form, which
            // ReadXml detects through IsEmptyElement.
            writer.WriteStartElement("Parameters");
            {
                foreach (ScriptParameter parameter in this.parameters)
                {
                    writer.WriteStartElement("Parameter");
                    {
                        parameter.WriteXml(writer);
                    }
                    writer.WriteEndElement(); // Parameter
                }
            }
            writer.WriteEndElement(); // Parameters

            writer.WriteElementString("DefaultMethodName", this.defaultMethodName);
            writer.WriteElementString("SummaryComment", this.summaryComment);
        }

        #endregion
    }
}
