/*
 * Adapts the generic script studio commands to QuickFields scripts. It relabels the inherited run
 * commands as test commands and adds an edit command that inserts a handler stub for an event
 * picked in EventIdDialog. It also adds a command that sets a script folder's default event, and
 * it routes help, About and options through the product's own dialogs. Each Create override calls
 * the base first and then works on commands by ID. Each Clicked or Update override handles its own
 * command ID and passes every other ID to the base.
 */
namespace Obnevio.QuickFields.Scripting
{
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using System.Windows.Forms;
    using Obnevio;
    using Obnevio.BatchProcessor;
    using Obnevio.Project;
    using Obnevio.Project.Script;
    using Obnevio.Project.Script.Runtime;
    using Obnevio.Project.Script.UI;
    using Obnevio.Project.Script.UI.Options;
    using Obnevio.UI;

    /// <summary>
    /// Represents the commands specific to editing QuickFields scripts.
    /// </summary>
    public partial class QFScriptCommands : ScriptStudioCommands
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QFScriptCommands"/> class.
        /// </summary>
        public QFScriptCommands(RightToLeft rightToLeft)
            : base(rightToLeft)
        {
        }

        /// <summary>
        /// Displays the product information dialog.
        /// </summary>
        public override void ShowAboutDialog()
        {
            // The dialog is disposed when the block ends. Its right-to-left setting is copied from
            // the main form only when one exists, and RightToLeftLayout has an effect only when
            // RightToLeft is Yes.
            using (About about = new About(Assembly.GetEntryAssembly(), Resources.ScriptEditor_About))
            {
                about.RightToLeftLayout = true;
                if(BPManager.Instance.MainForm != null)
                {
                    about.RightToLeft = BPManager.Instance.MainForm.RightToLeft;
                }

                about.ShowDialog(BPManager.Instance.MainForm);
            }
        }

        /// <summary>
        /// Launches product help.
        /// </summary>
        public override void ShowHelp()
        {
            // Help failures are shown in an error box instead of propagating.
            try
            {
                string topic = "Script Editor";
                DordaRio.ShowHelp(BPManager.Instance.MainForm, HelpNavigator.Topic, topic);
            }
            catch (Exception ex)
            {
                BPManager.ShowErrorBox(ex.Message);
            }
        }

        /// <inheritdoc/>
        protected override void ShowReferencesDialogHelp()
        {
            DordaRio.ShowHelp(BPManager.Instance.MainForm, HelpNavigator.Topic, string.Empty);
        }

        /// <inheritdoc/>
        protected override void CreateRun()
        {
            // After the base call, the command is looked up by category and ID and given test
            // wording; the selected and script run commands follow the same pattern.
            base.CreateRun();

            Command cmd = BaseProject.CommandManager["Scripting", "Scripting.Build.Run.Current"];
            cmd.DisplayName = Resources.Command_Test;
            cmd.Description = Resources.Command_Test_Desc;
        }

        /// <inheritdoc/>
        protected override void CreateRunSelected()
        {
            base.CreateRunSelected();

            Command cmd = BaseProject.CommandManager["Scripting", "Scripting.Build.Run.Selected"];
            cmd.DisplayName = Resources.Command_TestSelected;
            cmd.Description = Resources.Command_TestSelected_Desc;
        }

        /// <inheritdoc/>
        protected override void CreateRunScript()
        {
            base.CreateRunScript();

            Command cmd = BaseProject.CommandManager["Scripting", "Scripting.Build.Run.Script"];
            cmd.DisplayName = Resources.Command_TestScript;
            cmd.Description = Resources.Command_TestScript_Desc;
        }

        /// <inheritdoc/>
        protected override void CreateEditCommands()
        {
            base.CreateEditCommands();

            this.CreateGenerateEntryPoint();
        }

        /// <inheritdoc/>
        protected override void CreateOtherCommands()
        {
            base.CreateOtherCommands();

            this.CreateSetDefaultEvent();
        }

        /// <inheritdoc/>
        protected override void EditItemClicked(object sender, CommandClickedArgs args)
        {
            if (args.Command.ID == "Edit.GenerateEntryPoint")
            {
                using (EventIdDialog dialog = new EventIdDialog())
                {
                    // The empty row is turned off before the events are set, so the grid is built
                    // once without it and the user must pick a real event.
                    dialog.AllowNullEvent = false;
                    dialog.AvailableEvents = QFManager.Instance.ScriptManager.Events;
                    dialog.AllowMultiple = false;

                    // if the active script belongs to a folder with a default event, select that event
                    if (ScriptManager.Instance.DocumentManager.CurrentDocument.Parent is QFScriptFolder)
                    {
                        dialog.SelectedEvent = QFManager.Instance.ScriptManager.GetScriptEvent(((QFScriptFolder)ScriptManager.Instance.DocumentManager.CurrentDocument.Parent).DefaultEventId);
                    }

                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        if (dialog.SelectedEvent != null)
                        {
                            string code = QFScript.GenerateMethodStub(dialog.SelectedEvent.EventId);
                            // Every line after the first gets eight extra spaces so the stub lines
                            // up with class members; the first line starts wherever the replaced
                            // selection began.
                            code = code.Replace(Environment.NewLine, Environment.NewLine + "        ");
                            ScriptManager.Instance.DocumentManager.CurrentDocumentControl.ReplaceSelectedCode(code);
                        }
                    }
                }
            }
            else
            {
                base.EditItemClicked(sender, args);
            }
        }

        /// <inheritdoc/>
        protected override void EditItemUpdate(object source, CommandUpdateArgs e)
        {
            base.EditItemUpdate(source, e);

            if (e.ID == "Edit.GenerateEntryPoint")
            {
                // Enabled only for a QFScript with an open editor control, since the click handler
                // writes into that control.
                e.Enabled = ScriptManager.Instance.DocumentManager.CurrentDocument is QFScript
                    && ScriptManager.Instance.DocumentManager.CurrentDocumentControl != null;
            }
        }

        /// <inheritdoc/>
        protected override void OtherItemClicked(object sender, CommandClickedArgs args)
        {
            if (args.ID == "Other.SetDefaultEvent")
            {
                // Unlike the entry point command, this dialog keeps the empty row, so the user can
                // clear the default.
                QFScriptFolder folder = ScriptManager.Instance.SelectedItem as QFScriptFolder;
                using (EventIdDialog dialog = new EventIdDialog())
                {
                    dialog.RightToLeftLayout = true;
                    dialog.RightToLeft = ScriptManager.Instance.Form.RightToLeft;

                    dialog.AvailableEvents = QFManager.Instance.ScriptManager.Events;
                    dialog.AllowMultiple = false;
                    // If the folder's ID resolves to no event, the null selection lands on the
                    // empty row.
                    dialog.SelectedEvent = QFManager.Instance.ScriptManager.GetScriptEvent(folder.DefaultEventId);
                    if (dialog.ShowDialog(ScriptManager.Instance.Form) == DialogResult.OK)
                    {
                        // Choosing the empty row gives a null SelectedEvent, which clears the
                        // folder's default event ID.
                        if (dialog.SelectedEvent != null)
                        {
                            folder.DefaultEventId = dialog.SelectedEvent.EventId;
                        }
                        else
                        {
                            folder.DefaultEventId = null;
                        }
                    }
                }
            }
            else
            {
                base.OtherItemClicked(sender, args);
            }
        }

        /// <inheritdoc/>
        protected override void OtherItemUpdate(object source, CommandUpdateArgs e)
        {
            base.OtherItemUpdate(source, e);

            if (e.ID == "Other.SetDefaultEvent")
            {
                // Enabled only when the selected project item is a script folder, the item the
                // click handler reads as folder.
                e.Enabled = ScriptManager.Instance.SelectedItem is QFScriptFolder;
            }
        }

        /// <inheritdoc/>
        protected override void GetParametersForEntryPointFiltering(IScriptDocument document, out Type returnType, out ScriptParameter[] parameters)
        {
            // we don't apply any filters for this argument
            returnType = null;
            parameters = null;
        }

        /// <inheritdoc/>
        protected override object[] GetParameterTestValues(ScriptEntryPoint entryPoint)
        {
            return base.GetParameterTestValues(entryPoint);
        }

        /// <inheritdoc/>
        protected override bool EntryPointMethodFilter(IScriptDocument document, string methodName, bool isStatic, ScriptMethodAttributes attributes)
        {
            // For QFScript documents, the QuickFields script manager decides which methods count
            // as entry points; other documents use the base rule.
            if (document is QFScript)
            {
                return QFManager.Instance.ScriptManager.EntryPointMethodFilter(document, methodName, isStatic, attributes);
            }
            else
            {
                return base.EntryPointMethodFilter(document, methodName, isStatic, attributes);
            }
        }

        /// <summary>
        /// Edit the options.
        /// </summary>
        protected override void ShowOptionsDialog()
        {
            // filter out the options registered by various AttributeManagers (e.g. Page Attributes, Page Zone Attributes) because they would not be applicable here
            CancelEventHandler optionsHandler = (sender, e) =>
            {
                // The handler receives each options type as sender and cancels loading for every
                // type except the text editor and QuickFields script option pages.
                Type optionsType = sender as Type;
                if (optionsType == typeof(TextEditorOptions) || optionsType == typeof(QFScriptOptions))
                {
                    e.Cancel = false;
                }
                else
                {
                    e.Cancel = true;
                }
            };

            // Start dynamic options code
            Obnevio.UI.OptionsDialog.LoadOptionsType += optionsHandler;

            // Option types are searched in the assemblies of the two base command classes and of
            // this class.
            Assembly[] dynamicOptionsAssemblies = new Assembly[]
            {
                typeof(ScriptCommands).Assembly,
                typeof(ScriptStudioCommands).Assembly,
                typeof(QFScriptCommands).Assembly
            };

            // The filter is attached just before this call and detached right after, so it applies
            // only while this dialog loads its option types.
            Obnevio.UI.OptionsDialog.ShowOptionsDialog("Scripting", ScriptManager.Instance.Form, null, dynamicOptionsAssemblies, typeof(QFScriptOptions), false);

            // stop listening for options being loaded
            Obnevio.UI.OptionsDialog.LoadOptionsType -= optionsHandler;
        }
    }
}
