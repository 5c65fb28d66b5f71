using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.UI;
using Obnevio.UI;
using static Obnevio.UI.ControlWithTokens;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.Project;
using Obnevio.Workflow;
using Obnevio.Workflow.Objects;

namespace Obnevio.QuickFields.UI.DocumentClassOptions
{
    /// <summary>
    /// A UserControl that provides an interface for configuring options to run a workflow for a document class.
    /// </summary>
    public partial class RunWorkflowOptionControl : RtlUserControl, IDocumentClassOptionControl 
    {
        //
        // Members
        //

        private string webServiceBaseUri = string.Empty;

        private ParametersControl uxParameters;

        private bool isValid = true;

        private System.ComponentModel.BackgroundWorker parameterLoader;

        private LoaderInfo parameterLoaderInfo;

        private bool isLoading;

        private bool ignoreCurrentLoadResults;
        private bool readOnly;

        //
        // Constructors
        //

        /// <summary>
        /// Constructor.
        /// </summary>
        public RunWorkflowOptionControl()
        {
            InitializeComponent();

            // Add additional controls not handled by the designer
            uxParameters = new ParametersControl();
            uxParameters.ValueChanged +=
                new EventHandler<ParametersControl.ValueChangedEventArgs>(this.HandleParameters_ValueChanged);

            uxInputContainer.Controls.Add(uxParameters);
            uxParameters.Dock = DockStyle.Fill;

            // Provide choices for choose workflow control
            uxWorkflow.DelayLoadData += new EventHandler<ComboBoxEx.DelayLoadEventArgs>(HandleChooseWorkflow_DelayLoadData);

            // Set up the worker that will fetch workflow parameters from the server.
            parameterLoader = new System.ComponentModel.BackgroundWorker();
            parameterLoader.DoWork += new System.ComponentModel.DoWorkEventHandler(ParameterLoader_DoWork);
            parameterLoader.RunWorkerCompleted +=
                new System.ComponentModel.RunWorkerCompletedEventHandler(ParameterLoader_RunWorkerCompleted);

            // Bring the "No Parameters" label to the top.
            uxNoParameters.BringToFront();


        }

        public bool RunWorkflow
        {
            get { return uxEnableRunWorkflow.Checked; }
            set { uxEnableRunWorkflow.Checked = value; }
        }

        public string WorkflowServer
        {
            get { return uxWorkflowServer.Text; }
            set { uxWorkflowServer.Text = value; }
        }

        public string Workflow
        {
            get { return uxWorkflow.Text; }
            set { uxWorkflow.Text = value; }
        }

        public string WebServiceBaseUri
        {
            get { return webServiceBaseUri; }
            set { webServiceBaseUri = value; }
        }

        //
        // IDocumentClassOptionControl members
        //

        public event EventHandler IsValidChanged;
        public event EventHandler<EventArgs<Exception>> ErrorOccurred;
        public bool IsValid
        {
            get { return isValid; }
            protected set
            {
                // IsValidChanged is raised only when the value actually changes.
                if (isValid != value)
                {
                    isValid = value;
                    this.OnIsValidChanged();
                }
            }
        }

        /// <summary>
        /// Set by the change handlers; cleared after Initialize and after ApplyChanges.
        /// </summary>
        public bool IsModified { get; protected set; }

        public bool ReadOnly
        {
            get { return this.readOnly; }
            set
            {
                // Enabled states are recomputed only when ReadOnly actually changes.
                if (this.readOnly != value)
                {
                    this.readOnly = value;
                    this.RefreshEnabledStates();
                }
            }
        }

        public string HelpTopicID
        {
            get { return @"Run Workflow"; }
        }

        public void Initialize(QF8DocumentClass docClass, IServiceProvider serviceProvider)
        {
            // Guards HandleChooseWorkflow_SelectedIndexChanged while the saved settings are pushed
            // into the controls, so selecting the saved workflow neither contacts the server nor
            // replaces the saved parameters with defaults.
            isLoading = true;

            // Set up the token list provided to the control to contain the tokens from the designer, minus the ones that can not be passed.
            if (serviceProvider != null)
            {
                // Tokens are set only when the designer is a QF8DocumentClassDesigner; otherwise
                // the parameter control keeps the tokens it already has.
                if (serviceProvider.GetService(typeof(BPItemDesigner)) is QuickFields.ComponentModel.Design.QF8DocumentClassDesigner designer)
                {
                    var tokens = new List<TokenListMenuItem>();
                    foreach (var token in designer.GetTokenList(false, true, false))
                    {
                        // Only string token values are compared, with an exact, case-sensitive
                        // match.
                        if (token.Value is string tokenName &&
                            (tokenName.Equals("Username") || tokenName.Equals("ID")))
                        {
                            continue;
                        }
                        tokens.Add(token);
                    }
                    uxParameters.Tokens = tokens;
                }
            }

            try
            {
                // An empty saved server always turns the option off; the other saved fields are
                // then not loaded.
                if (string.IsNullOrEmpty(docClass.RunWorkflowOptions.WorkflowServer))
                {
                    this.RunWorkflow = false;
                }
                else
                {
                    this.RunWorkflow = docClass.RunWorkflowOptions.RunWorkflow;
                    this.WorkflowServer = docClass.RunWorkflowOptions.WorkflowServer;
                    this.WebServiceBaseUri = docClass.RunWorkflowOptions.WebServiceBaseUri;

                    string workflowName = docClass.RunWorkflowOptions.Workflow;

                    // If there is no workflow currently set up, then there will be no parameters either.
                    if (!string.IsNullOrEmpty(workflowName))
                    {
                        // Update the drop box to contain just the workflow name that was saved as part of this options structure.
                        uxWorkflow.SelectedIndex = uxWorkflow.Items.Add(workflowName);

                        // If there are no parameters currently set up, start with an empty parameter list.
                        if (docClass.RunWorkflowOptions.Parameters == null)
                        {
                            // A null saved list becomes an empty read-only collection, so the
                            // parameter control always holds a collection.
                            this.uxParameters.Parameters =
                                new ReadOnlyCollection<WorkflowParameter>(new List<WorkflowParameter>());
                        }
                        else
                        {
                            this.uxParameters.Parameters = docClass.RunWorkflowOptions.Parameters;
                        }
                    }
                }
            }
            finally
            {
                RefreshEnabledStates();
                isLoading = false;
            }

            // Setting the controls above raises their change handlers, which mark the control
            // modified; loading alone must not count as a change.
            this.IsModified = false;
        }

        public void ApplyChanges(QF8DocumentClass docClass)
        {
            docClass.RunWorkflowOptions.RunWorkflow = this.RunWorkflow;
            docClass.RunWorkflowOptions.WorkflowServer = this.WorkflowServer;
            docClass.RunWorkflowOptions.Workflow = this.Workflow;
            docClass.RunWorkflowOptions.Parameters = this.uxParameters.Parameters;
            docClass.RunWorkflowOptions.WebServiceBaseUri = this.WebServiceBaseUri;
            // Marks the document class modified in the current session after its options are
            // overwritten.
            BPManager.Instance.CurrentSession.MarkModified(docClass);
            this.IsModified = false;
        }

        //
        // Event generators
        //

        protected virtual void OnIsValidChanged()
        {
            this.IsValidChanged?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnErrorOccurred(Exception ex)
        {
            this.ErrorOccurred?.Invoke(this, new EventArgs<Exception>(ex));
        }

        //
        // Internal helper methods
        //

        private void RefreshEnabledStates()
        {
            // Pretty plain on/off, except the parameter list has to take into account if there are parameters or not.

            // If this option is enabled at all.
            uxEnableRunWorkflow.Enabled = !ReadOnly;

            bool runWorkflowChecked = uxEnableRunWorkflow.Checked;

            // If the option is enabled, then the workflow server is enabled; it can only be edited if not ReadOnly.
            uxWorkflowServer.Enabled = runWorkflowChecked;
            uxWorkflowServer.ReadOnly = this.ReadOnly;

            // The server counts as enabled only when the option is checked and the server text is
            // not empty.
            bool serverEnabled = runWorkflowChecked && !string.IsNullOrEmpty(this.WorkflowServer);

            // If the workflow is not "ReadOnly" and the server is enabled, then the choose workflow dropdown can be enabled.
            uxWorkflow.Enabled = !ReadOnly && serverEnabled;

            // The synchronize button is enabled if the workflow is not "ReadOnly", and a server and workflow is selected.
            uxSynchronize.Enabled = !ReadOnly && serverEnabled && !string.IsNullOrEmpty(this.Workflow);

            // The parameter table is only enabled if the server is enabled and there are parameters.
            bool hasParameters = uxParameters.VisibleRowCount > 0;
            uxNoParameters.Visible = !hasParameters;

            uxParameters.Enabled = serverEnabled && hasParameters;
            uxParameters.ReadOnly = ReadOnly;

            // In read-only mode no row stays selected.
            if (ReadOnly)
            {
                uxParameters.ClearSelection();
            }
        }

        //
        // Validation
        //

        private void RefreshValidation()
        {
            // Validate
            bool serverValid = !uxEnableRunWorkflow.Checked || !string.IsNullOrEmpty(uxWorkflowServer.Text);
            // An empty error message marks the field as valid.
            uxWorkflowServerValidation.ErrorMessage = serverValid ? string.Empty : Properties.Resources.RunWorkflow_ServerMustBeSpecified;

            // The workflow counts as chosen only by selected index; typed text alone does not
            // satisfy it.
            bool workflowValid = !uxEnableRunWorkflow.Checked ||  uxWorkflow.SelectedIndex != -1;
            uxWorkflowValidation.ErrorMessage = workflowValid ? string.Empty : Properties.Resources.RunWorkflow_WorkflowMustBeSpecified;

            // Show status
            this.IsValid = serverValid && workflowValid;
        }

        //
        // Refresh the parameter list.
        //
        private void LoadParametersFromServer(bool keepValues, bool async = true)
        {
            string server;
            string workflow;

            // Not all callers of this method are on the UI thread, so the needed text is read
            // from the on screen controls on the UI thread.
            if (this.InvokeRequired)
            {
                // Invoke returns object; the property value is cast back to string.
                server = (string)Invoke(new Func<object>(() => WorkflowServer));
                workflow = (string)Invoke(new Func<object>(() => Workflow));
            }
            else
            {
                server = WorkflowServer;
                workflow = Workflow;
            }

            // Without both a server and a workflow nothing is loaded and the current parameters
            // remain.
            if (string.IsNullOrEmpty(server) || string.IsNullOrEmpty(workflow))
            {
                return;
            }

            if (async)
            {
                // If we are already loading parameters, just flag any prior results to be ignored, and don't interrupt the current fetch.
                if (!parameterLoader.IsBusy)
                {
                    ignoreCurrentLoadResults = false;
                    // Send off the background worker to fetch workflow parameters.
                    this.parameterLoaderInfo = new LoaderInfo(server, workflow, keepValues);
                    // The LoaderInfo is kept in a field so the completion handler can read
                    // KeepValues; the worker gets server and workflow from it and never touches
                    // the controls.
                    parameterLoader.RunWorkerAsync(this.parameterLoaderInfo);
                }
                else
                {
                    // A load is already running, so its result is dropped when it finishes and a
                    // fresh load is started from the completion handler, which reads the control
                    // text again.
                    ignoreCurrentLoadResults = true;
                }
                return;
            }
            // Try to load the Parameters synchronously.
            try
            {
                this.Cursor = Cursors.WaitCursor;

                // GetParameters catches its own exceptions, so errors arrive here as the result
                // object.
                var result = GetParameters(server, workflow);
                ProcessGetParametersResult(result, keepValues);
            }
            finally
            {
                // The cursor is restored even if handling the result throws.
                this.Cursor = Cursors.Default;
            }

            // Also runs after a failed load, where ApplyParametersFromServer is never reached.
            RefreshEnabledStates();
        }

        /// <summary>
        /// Loads parameters in the background.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ParameterLoader_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Runs off the UI thread, so it uses only the values captured in the argument.
            var server = ((LoaderInfo)e.Argument).Server;
            var workflowName = ((LoaderInfo)e.Argument).WorkflowName;

            e.Result = GetParameters(server, workflowName);
        }

        /// <summary>
        /// Returns either the list of input parameters or the caught exception, never throws, so
        /// the worker thread and the synchronous path handle failure the same way.
        /// </summary>
        private object GetParameters(string server, string workflowName)
        {
            object output;
            try
            {
                // Create a connection with the workflow server so we can get a list of parameters.
                using (var conn = WorkflowConnection.CreateConnection(server, BaseProject.Name))
                {
                    // Only Input-style parameters are kept; the other styles are never shown or
                    // saved.
                    output = conn.Database.GetPublishedWorkflow(workflowName).GetAllParameters()
                        .Where(x => x.Style == PublishedWorkflowParameter.ParameterStyle.Input).ToList();
                }
            }
            catch (Exception ex)
            {
                output = ex;
            }

            return output;
        }

        private void ParameterLoader_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (!ignoreCurrentLoadResults)
            {
                // Unless dropped, the result of a background load goes through the same handling
                // as a synchronous load.
                ProcessGetParametersResult(e.Result, parameterLoaderInfo.KeepValues);
            }
            else
            {
                // Restarts a load for the result that was dropped; server and workflow are read
                // again from the controls rather than taken from the earlier request.
                LoadParametersFromServer(parameterLoaderInfo.KeepValues);
            }
        }

        private void ProcessGetParametersResult(object result, bool keepValues)
        {
            // On failure the error is reported and the current parameter list stays unchanged.
            if (result is Exception ex)
            {
                RtlMessageBox.ShowError(this, ex.Message, BaseProject.Name);
                BaseProject.ShowErrorMessage(ex);
                return;
            }

            // Any result that is neither an exception nor a parameter sequence is ignored.
            if (result is IEnumerable<PublishedWorkflowParameter> typedResult)
            {
                ApplyParametersFromServer(typedResult, keepValues);
            }
        }

        //
        // Event Handlers:
        //

        /// <summary>
        /// Handles the method the user has performed to refresh the parameter list.
        /// </summary>
        private void HandleSynchronize_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // A manual refresh keeps values already entered for parameters whose names still exist
            // on the server.
            LoadParametersFromServer(true);
        }

        private void HandleWorkflowServer_TextChanged(object sender, EventArgs e)
        {
            // The workflow list belongs to the previous server, so it is marked as not loaded and
            // DelayLoadData fetches it again for the new server.
            uxWorkflow.IsDataLoaded = false;

            RefreshEnabledStates();
            RefreshValidation();
            this.IsModified = true;
        }

        private void HandleEnableRunWorkflow_CheckedChanged(object sender, EventArgs e)
        {
            RefreshEnabledStates();
            RefreshValidation();

            this.IsModified = true;

            if (uxEnableRunWorkflow.Checked)
            {
                // Alert the user that this feature is not supported.
                using (var prompt = new MessageBoxPrompt("ShowNotSupportedNotice_RunWorkflow", "NotSupportedNotice_RunWorkflow",
                    DialogResult.OK, true, MessageBoxIcon.Asterisk, MessageBoxButtons.OK, MessageBoxDefaultButton.Button1))
                {
                    prompt.Show(this, Properties.Resources.NotSupportedNotice_RunWorkflow, Properties.Resources.NotSupportedNotice_Title);
                }
            }
        }

        private void HandleChooseWorkflow_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Initialize selects the saved workflow by setting SelectedIndex, which raises this
            // event; only user changes reload the parameters.
            if (!isLoading)
            {
                // A newly chosen workflow loads synchronously and discards earlier values
                // (keepValues false), so every parameter starts from the server default.
                LoadParametersFromServer(false, false);
            }
            RefreshValidation();

            this.IsModified = true;
        }

        private void HandleChooseWorkflow_DelayLoadData(object sender, ComboBoxEx.DelayLoadEventArgs e)
        {
            using (var connection = WorkflowConnection.CreateConnection(this.WorkflowServer, BaseProject.Name))
            {
                // The base URI is only refreshed when the workflow list is fetched, and
                // ApplyChanges saves whatever value was last read.
                this.WebServiceBaseUri = connection.Settings.WebServicesOptions.WorkflowWebServicesUriBase;

                foreach (var publishedWorkflow in connection.Database.GetAllPublishedWorkflows())
                {
                    e.Add(publishedWorkflow.Name);
                    if (publishedWorkflow.Name == this.Workflow)
                        e.SelectedItem = publishedWorkflow.Name;
                }
            }
        }

        private void ApplyParametersFromServer(IEnumerable<PublishedWorkflowParameter> parameterDefinitions, bool keepValues = false)
        {
            List<WorkflowParameter> existingParameters = null;
            if (keepValues)
            {
                existingParameters = new List<WorkflowParameter>();

                // Snapshot of the current values, taken before the list is replaced.
                existingParameters.AddRange(uxParameters.Parameters);
            }

            var newParams = new List<WorkflowParameter>();
            foreach (var paramDefinition in parameterDefinitions)
            {
                WorkflowParameter existingParam = null;
                if (keepValues)
                {
                    // Look for a match.
                    foreach (var existing in existingParameters)
                    {
                        // Names match with an ordinal, case-sensitive comparison and the first
                        // match wins; an unmatched definition takes its server default, and an old
                        // parameter the server no longer lists is dropped.
                        if (paramDefinition.TokenName.Equals(existing.Name))
                        {
                            existingParam = existing;
                            break;
                        }
                    }
                }

                // If we are keeping values and we found an existing parameter, use its value. Otherwise use the default value.
                var valueToUse = (keepValues && existingParam != null)
                    ? existingParam.Value
                    : paramDefinition.DefaultValues;

                // If there is a default value and no value to keep then the newParam's value will be the default
                // or empty if there is no default value.
                var newParam = new WorkflowParameter(
                    paramDefinition.TokenName,
                    valueToUse,
                    paramDefinition.IsMultivalued);
                newParams.Add(newParam);
            }

            // The new list follows the server's order of definitions, not the earlier order.
            ReadOnlyCollection<WorkflowParameter> newPayload = newParams.AsReadOnly();
            uxParameters.Parameters = newPayload;
            this.RefreshEnabledStates();
        }

        private void HandleParameters_ValueChanged(object sender, ParametersControl.ValueChangedEventArgs e)
        {
            this.IsModified = true;
        }

        /// <summary>
        /// Snapshot of one load request; the values are fixed when it is created.
        /// </summary>
        private class LoaderInfo
        {
            public LoaderInfo(string server, string workflowName, bool keepValues)
            {
                this.Server = server;
                this.WorkflowName = workflowName;
                this.KeepValues = keepValues;
            }

            public string Server { get; private set; }

            public string WorkflowName { get; private set; }

            public bool KeepValues { get; private set; }
        }
    }
}
