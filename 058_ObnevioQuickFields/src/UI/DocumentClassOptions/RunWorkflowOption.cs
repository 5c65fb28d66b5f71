using Obnevio.QuickFields.ComponentModel;

namespace Obnevio.QuickFields.UI.DocumentClassOptions
{
    /// <summary>The document class option for the workflow started on each stored document.</summary>
    class RunWorkflowOption : DocumentClassOption
    {
        public RunWorkflowOption()
        {
            this.DisplayName = Resources.RunWorkflowTitle;
            this.Instructions = Resources.RunWorkflowInstructions;
            this.SetImage(Resources.RunWorkflow);
        }

        public override string[] GetSummary(QF8DocumentClass docClass, out bool[] wrapText)
        {
            wrapText = new bool[] { true };
            var options = docClass.RunWorkflowOptions;
            // Missing options, a disabled workflow and an empty workflow name all give the
            // no-workflow line.
            if (options == null || !options.RunWorkflow || string.IsNullOrEmpty(options.Workflow))
                return new string[] { Resources.DocClassSummary_NoWorkflow };
            // The format gets the workflow name first and the server second.
            return new string[] { string.Format(Resources.DocClassSummary_Workflow, options.Workflow, options.WorkflowServer) };
        }

        public override IDocumentClassOptionControl CreateControl(QF8DocumentClass docClass)
        {
            return new RunWorkflowOptionControl();
        }
    }
}
