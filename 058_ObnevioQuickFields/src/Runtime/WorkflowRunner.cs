/*
 * Starts a workflow instance on a web service for a stored document. It builds an instance
 * creation request from the current Windows identity, the stored entry and the configured
 * parameters, with tokens in parameter values resolved first. The request is serialized as XML and
 * posted to the service's instances endpoint. Any failure is caught, shown, and reported as an
 * error to the batch processor's results and output viewer.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.Serialization;
using System.Security.Principal;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.Project;
using Obnevio.QuickFields.WebService;

namespace Obnevio.QuickFields.Runtime
{
    internal class WorkflowRunner
    {
        /// <summary>
        /// Run reads the base URI, workflow name and parameters from these options on each call, so
        /// they must be set before Run.
        /// </summary>
        public RunWorkflowOptions WorkflowOptions { get; set; }

        public WorkflowRunner(RunWorkflowOptions options)
        {
            WorkflowOptions = options;
        }

        /// <summary>
        /// The entry tokens supply values for token substitution in parameter values, and
        /// result.Item, when present, becomes the starting entry. No exception leaves this method.
        /// </summary>
        public void Run(StoreDocumentResult result, TokenDictionary entryTokens)
        {
            try
            {
                var serviceUri = string.Format("{0}/api/instances", WorkflowOptions.WebServiceBaseUri);

                var instanceData = new InstanceCreationData();
                instanceData.Initiator = new InstanceUserData();
                // The initiator's display name and name both come from the process's Windows
                // identity, while the SID taken is that of the identity's owner.
                var systemUser = WindowsIdentity.GetCurrent();
                instanceData.Initiator.InitiatorDisplayName = systemUser.Name;
                instanceData.Initiator.InitiatorName = systemUser.Name;
                instanceData.Initiator.IntiatorSID = systemUser.Owner.Value;
                instanceData.InstanceCreationFlags = InstanceCreationFlags.FromUser;
                instanceData.Origin = System.Environment.MachineName;
                instanceData.Originator = "Quick Fields";
                instanceData.ParameterCollection = new InstanceParameterCollection();
                instanceData.WorkflowName = WorkflowOptions.Workflow;

                // Without a stored item, the instance is created with no starting entry, and the
                // failure message uses an empty name.
                if (result.Item != null)
                {
                    var entryData = new InstanceEntryData();
                    entryData.EntryId = result.Item.Id;
                    entryData.EntryGUID = result.Item.EntryGuid;
                    entryData.FullPath = result.Item.Path;
                    entryData.Repository = result.Item.Repository;
                    instanceData.StartingEntry = entryData;
                }

                Obnevio.BatchProcessor.ComponentModel.BPTokenResolver resolver = new Obnevio.BatchProcessor.ComponentModel.BPTokenResolver();

                // All tokens are registered before any parameter is resolved, so every parameter
                // value can refer to any entry token.
                foreach (TokenDictionaryEntry entryToken in entryTokens)
                    resolver.AddToken(entryToken.TokenName, entryToken.Value);

                if (WorkflowOptions.Parameters != null)
                {
                    foreach (WorkflowParameter parameter in WorkflowOptions.Parameters)
                    {
                        var parameterData = new InstanceParameterData();
                        parameterData.Name = parameter.Name;
                        // A configured value can resolve to several strings. For example, if the
                        // first of two values resolves to two strings and the second to one, the
                        // parameter gets three strings in that order. An empty Value array leaves
                        // Value unset, but the parameter is still added.
                        if (parameter.Value.Length == 1)
                        {
                            parameterData.Value = resolver.ResolveTokensToArray(parameter.Value[0]);
                        }
                        else if (parameter.Value.Length > 1)
                        {
                            var list = new List<string>();
                            for (int i = 0; i < parameter.Value.Length; i++)
                            {
                                list.AddRange(resolver.ResolveTokensToArray(parameter.Value[i]));
                            }
                            parameterData.Value = list.ToArray();
                        }
                        instanceData.ParameterCollection.Add(parameterData);
                    }
                }

                // This is added after the configured parameters, so it always comes last in the
                // collection.
                var appTypeParam = new InstanceParameterData() { Name = "$AppType", Value = "Quick Fields" };
                instanceData.ParameterCollection.Add(appTypeParam);

                var command = WebRequest.Create(serviceUri);
                command.Method = "POST";
                // Set the Uri content type, which is required to invoke POST methods
                command.ContentType = "text/xml";
                // Set the web requests to use the default NT credentials of the thread's active security context.
                command.UseDefaultCredentials = true;
                // Get the request stream and serialize the InstanceCreationData data contract to XML
                using (System.IO.Stream ms = command.GetRequestStream())
                {
                    (new DataContractSerializer(typeof(InstanceCreationData))).WriteObject(ms, instanceData);
                    // The response is requested only to send the request and surface an HTTP error
                    // status as an exception; its content is not read and it is disposed at once.
                    using (command.GetResponse()) { }
                }
            }
            catch (Exception ex)
            {
                // The error is both shown to the user and recorded as an output message naming the
                // item that failed to start a workflow.
                BaseProject.ShowErrorMessage(ex);
                var message = string.Format(Resources.WFFailedToStart, result.Item != null ? result.Item.Name : string.Empty);
                this.ReportMessage(new OutputMessage(message, OutputMessageType.Error));
            }
        }

        private void ReportMessage(OutputMessage outputMessage)
        {
            var processResults = BPManager.Instance.ProcessResults;
            if (processResults != null)
            {
                processResults.AddMessage(outputMessage);
            }

            var outputViewer = BPManager.Instance.OutputViewer;
            // The two targets are compared by reference, so an object acting as both the results
            // and the viewer gets the message once, not twice.
            if ((object)outputViewer != (object)processResults && outputViewer != null)
                ((IOutputMessageView)outputViewer).AddMessage(outputMessage);
        }
    }
}
