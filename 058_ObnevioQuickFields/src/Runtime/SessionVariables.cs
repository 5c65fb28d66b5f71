using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Obnevio.QuickFields.Runtime
{
    /// <summary>
    /// One variable kept between runs of a session: its name, value and the document class it belongs to
    /// (empty for the whole session).
    /// </summary>
    public sealed class SessionVariable
    {
        public SessionVariable(string name, object variableValue, string documentClass)
        {
            Name = name;
            VariableValue = variableValue;
            DocumentClass = documentClass ?? string.Empty;
        }

        public string Name { get; private set; }

        public object VariableValue { get; set; }

        public string DocumentClass { get; private set; }
    }

    /// <summary>
    /// The variables a session keeps between runs (page and document counts, counters of the document
    /// classes, values that processes set), saved as XML in the session's variables file and exported
    /// with the session. A variable is known by its name and document class.
    /// </summary>
    public class SessionVariables : IEnumerable<SessionVariable>
    {
        private readonly List<SessionVariable> variables = new List<SessionVariable>();

        /// <summary>
        /// Sets the variable of that name and document class, adding it when it is new.
        /// </summary>
        public void SetVariable(string name, object value, string documentClass)
        {
            SessionVariable variable = Find(name, documentClass);
            if (variable == null)
            {
                variables.Add(new SessionVariable(name, value, documentClass));
            }
            else
            {
                variable.VariableValue = value;
            }
        }

        public void Clear()
        {
            variables.Clear();
        }

        /// <summary>
        /// The value of the variable of that name and document class; null when there is none.
        /// </summary>
        public object GetVariable(string name, string documentClass)
        {
            SessionVariable variable = Find(name, documentClass);
            return variable == null ? null : variable.VariableValue;
        }

        /// <summary>
        /// Replaces the variables by those of the file; a file that does not exist leaves none.
        /// </summary>
        public void Load(string fileName)
        {
            variables.Clear();
            if (!File.Exists(fileName))
            {
                return;
            }

            XmlDocument document = new XmlDocument();
            document.Load(fileName);
            foreach (XmlElement element in document.DocumentElement.SelectNodes("Variable"))
            {
                variables.Add(new SessionVariable(element.GetAttribute("name"), element.InnerText, element.GetAttribute("documentClass")));
            }
        }

        /// <summary>
        /// Writes the variables to the file; an existing file is replaced only when overwrite is set.
        /// </summary>
        public void Save(string fileName, bool overwrite)
        {
            if (!overwrite && File.Exists(fileName))
            {
                throw new IOException(fileName);
            }

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            using (XmlWriter writer = XmlWriter.Create(fileName, settings))
            {
                writer.WriteStartElement("SessionVariables");
                foreach (SessionVariable variable in variables)
                {
                    writer.WriteStartElement("Variable");
                    writer.WriteAttributeString("name", variable.Name);
                    writer.WriteAttributeString("documentClass", variable.DocumentClass);
                    writer.WriteString(Convert.ToString(variable.VariableValue, System.Globalization.CultureInfo.InvariantCulture));
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        public IEnumerator<SessionVariable> GetEnumerator()
        {
            return variables.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private SessionVariable Find(string name, string documentClass)
        {
            documentClass = documentClass ?? string.Empty;
            return variables.Find(v => string.Equals(v.Name, name, StringComparison.OrdinalIgnoreCase) &&
                string.Equals(v.DocumentClass, documentClass, StringComparison.OrdinalIgnoreCase));
        }
    }
}
