/*
 * Holds the settings for running a workflow: whether to run it, the server, the workflow name, a
 * web service base URI and a read-only list of parameters. It serializes as an element named after
 * the runtime type, so a subclass reads and writes its own class name. The child elements are
 * written by the virtual OnWriteXmlProperties and read back in the same order by
 * OnReadXmlProperties.
 */
using Obnevio.Serialization;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml;

namespace Obnevio.BatchProcessor.ComponentModel
{
    public class RunWorkflowOptions : ILfSerializable
    {
        bool runWorkflow;
        string workflowServer;
        string workflowName;
        string webServiceUri;
        /// <summary>
        /// Null until set or read; a null list is written as an empty WorkflowParameters element.
        /// </summary>
        ReadOnlyCollection<WorkflowParameter> parameters;

        public RunWorkflowOptions()
        {
            runWorkflow = false;
            workflowServer = string.Empty;
            workflowName = string.Empty;
            webServiceUri = string.Empty;
        }

        /// <summary>
        /// Unlike the parameterless constructor, this leaves webServiceUri null.
        /// </summary>
        public RunWorkflowOptions(bool runWorkflow, string workflowServer, string workflowName)
        {
            this.runWorkflow = runWorkflow;
            this.workflowServer = workflowServer;
            this.workflowName = workflowName;
        }

        [Browsable(false)]
        public bool RunWorkflow
        {
            get => runWorkflow;
            set => runWorkflow = value;
        }

        [Browsable(false)]
        public string WorkflowServer
        {
            get => workflowServer;
            set => workflowServer = value;
        }

        [Browsable(false)]
        public string Workflow
        {
            get => workflowName;
            set => workflowName = value;
        }

        [Browsable(false)]
        public string WebServiceBaseUri
        {
            get => webServiceUri;
            set => webServiceUri = value;
        }

        public ReadOnlyCollection<WorkflowParameter> Parameters
        {
            get => parameters;
            set => parameters = value;
        }

        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            string className = this.GetType().Name;
            // When the reader is not on an element with this type's name, nothing is read and the
            // reader does not move.
            if (reader.Name == className)
            {
                reader.Read(); // Consume the object header
                OnReadXmlProperties(reader, version, provider);
                reader.ReadEndElement(); // Consume the object end
            }
        }

        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            string className = this.GetType().Name;
            writer.WriteStartElement(className);
            OnWriteXmlProperties(writer, provider);
            writer.WriteEndElement();
        }

        protected virtual void OnWriteXmlProperties(System.Xml.XmlWriter writer, System.IServiceProvider provider)
        {
            XmlUtility.WriteElementString(writer, "RunWorkflow", runWorkflow);
            writer.WriteElementString("WorkflowServer", workflowServer);
            writer.WriteElementString("Workflow", workflowName);
            writer.WriteElementString("WebService", webServiceUri);

            writer.WriteStartElement("WorkflowParameters"); // WorkflowParameters header
            if (parameters != null)
            {
                foreach (var parameter in parameters)
                {
                    parameter.WriteXml(writer);
                }
            }
            writer.WriteEndElement(); // WorkflowParameters end
        }

        protected virtual void OnReadXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            // Elements are read strictly in order: RunWorkflow, WorkflowServer and Workflow must
            // be present, WebService may be missing, and WorkflowParameters comes last.
            RunWorkflow = XmlUtility.ReadElementContentAsBoolean(reader, "RunWorkflow");
            WorkflowServer = reader.ReadElementString("WorkflowServer");
            Workflow = reader.ReadElementString("Workflow");

            if (reader.Name == "WebService")
            {
                WebServiceBaseUri = reader.ReadElementString("WebService");
            }

            // A null or empty list is written as an empty WorkflowParameters element. Reading that
            // element consumes it and leaves Parameters unchanged, so an empty list read into a
            // new object comes back as null.
            if (reader.IsEmptyElement)
            {
                XmlUtility.ReadEmptyElement(reader, null);
                return;
            }

            var temp_parameters = new System.Collections.Generic.List<WorkflowParameter>();
            reader.ReadStartElement("WorkflowParameters"); // WorkflowParameters header
            // The loop ends only if each WorkflowParameter constructor reads past its own element.
            while (reader.Name == "WorkflowParameter")
            {
                temp_parameters.Add(new WorkflowParameter(reader));
            }
            // Replaces any earlier list rather than appending to it.
            parameters = temp_parameters.AsReadOnly();
            reader.ReadEndElement(); // WorkflowParameters end
        }
    }
}
