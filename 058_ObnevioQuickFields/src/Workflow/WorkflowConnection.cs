// Client of the workflow server's published workflows (Obnevio.Workflow): the document class's Run
// Workflow options list the published workflows and read the input parameters of the chosen one.
// The server is given as a URL (else a host name, reached at http://host/Workflow); answers are JSON.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using Obnevio.Workflow.Objects;

namespace Obnevio.Workflow.Objects
{
    /// <summary>A parameter of a published workflow: its token name, default values and direction.</summary>
    [DataContract]
    public class PublishedWorkflowParameter
    {
        public enum ParameterStyle
        {
            Input,
            Output,
            InputOutput
        }

        [DataMember(Name = "tokenName")] public string TokenName { get; set; }
        [DataMember(Name = "defaultValues")] public string[] DefaultValues { get; set; }
        [DataMember(Name = "isMultivalued")] public bool IsMultivalued { get; set; }
        [DataMember(Name = "style")] public ParameterStyle Style { get; set; }
    }

    /// <summary>A workflow published on the server.</summary>
    [DataContract]
    public class PublishedWorkflow
    {
        internal WorkflowDatabase Database { get; set; }

        [DataMember(Name = "name")] public string Name { get; set; }

        public IEnumerable<PublishedWorkflowParameter> GetAllParameters()
        {
            return Database.Get<List<PublishedWorkflowParameter>>("publishedworkflows/" + Uri.EscapeDataString(Name) + "/parameters");
        }

        public override string ToString() { return Name; }
    }
}

namespace Obnevio.Workflow
{
    /// <summary>The workflow server's settings that clients read: where its web services are.</summary>
    [DataContract]
    public class WorkflowSettings
    {
        [DataMember(Name = "webServicesOptions")] public WebServicesOptions WebServicesOptions { get; set; }
    }

    [DataContract]
    public class WebServicesOptions
    {
        /// <summary>The base address of the workflow web services (instances are started under {base}/api/instances).</summary>
        [DataMember(Name = "workflowWebServicesUriBase")] public string WorkflowWebServicesUriBase { get; set; }
    }

    /// <summary>The published workflows of a workflow server.</summary>
    public class WorkflowDatabase
    {
        readonly Uri baseUri;
        readonly string applicationName;

        internal WorkflowDatabase(Uri baseUri, string applicationName)
        {
            this.baseUri = baseUri;
            this.applicationName = applicationName;
        }

        public IEnumerable<PublishedWorkflow> GetAllPublishedWorkflows()
        {
            List<PublishedWorkflow> workflows = Get<List<PublishedWorkflow>>("publishedworkflows");
            workflows.ForEach(w => w.Database = this);
            return workflows;
        }

        public PublishedWorkflow GetPublishedWorkflow(string name)
        {
            PublishedWorkflow workflow = Get<PublishedWorkflow>("publishedworkflows/" + Uri.EscapeDataString(name));
            workflow.Database = this;
            return workflow;
        }

        internal T Get<T>(string relative)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(baseUri.AbsoluteUri.TrimEnd('/') + "/api/" + relative));
            request.UseDefaultCredentials = true;
            request.Accept = "application/json";
            request.UserAgent = applicationName;
            using (WebResponse response = request.GetResponse())
            using (System.IO.Stream stream = response.GetResponseStream())
                return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(stream);
        }
    }

    /// <summary>A connection to a workflow server for an application.</summary>
    public class WorkflowConnection : IDisposable
    {
        WorkflowConnection(Uri baseUri, string applicationName)
        {
            Database = new WorkflowDatabase(baseUri, applicationName);
        }

        public WorkflowDatabase Database { get; private set; }

        /// <summary>The server's settings, read from it.</summary>
        public WorkflowSettings Settings { get { return Database.Get<WorkflowSettings>("settings"); } }

        public static WorkflowConnection CreateConnection(string server, string applicationName)
        {
            Uri uri;
            if (!Uri.TryCreate(server, UriKind.Absolute, out uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
                uri = new Uri(Uri.UriSchemeHttp + "://" + server + "/Workflow");
            return new WorkflowConnection(uri, applicationName);
        }

        public void Dispose()
        {
            Database = null;
        }
    }
}
