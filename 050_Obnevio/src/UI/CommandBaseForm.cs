using System;
using System.Windows.Forms;
using Obnevio.Project;
using static Obnevio.Project.CommandManager;

namespace Obnevio.UI
{
    /// <summary>
    /// Delegate as a handle for ProcessCommand event in CommandBaseForm
    /// </summary>
    /// <param name="args"></param>
    public delegate void ProcessCommandHandler(ProcessCommandArgs args);

    /// <summary>
    /// The class provides the implementation for translating a windows
    /// event into a project specific command. This class enables a form
    /// to receive keydown event directly into a command which in turn
    /// causing event-associated actions defined by you to occur. This
    /// class can be used to provide the application with a full set of
    /// keyboard accelerators. 
    /// </summary>
    /// <seealso cref="Obnevio.Project.CommandManager.CommandIdMap"></seealso>
    /// <seealso cref="Obnevio.Project.CommandManager.CommandKeyMap"></seealso>
    public class CommandBaseForm : Form, Obnevio.UI.ICommandProcessForm, ICommandControlSet
    {
        /// <summary>
        /// PreProcessCommand sees the focused control first and can claim the key before anything
        /// else. ProcessCommand gets keys that no control or shortcut consumed.
        /// </summary>
        public event ProcessCommandHandler ProcessCommand;
        public event ProcessCommandHandler PreProcessCommand;

        #region public API

        private string activeCommandCategory;
        /// <summary>
        /// Gets the ActiveCommandCategory property as a string representation
        /// </summary>
        public string ActiveCommandCategory
        {
            get { return this.activeCommandCategory; }
            set { this.activeCommandCategory = value; }
        }
        #endregion public API
        #region derived class API
        /// <summary>
        /// Gets the DefaultCommandCategory property as a string representation
        /// </summary>
        protected virtual string DefaultCommandCategory
        {
            get { return string.Empty; }
        }
        /// <summary>
        /// Gets a flag that determines if command keys should be loaded on form 
        /// load.  This can be overridden to be used on forms that you want to 
        /// load keys from menu but you do not want to use the 
        /// BaseProject.CommandManager.ResetToLoadedKeyAssignments() to reset
        /// key mapping to menu.
        /// </summary>
        protected virtual bool ShouldLoadCommandKeys
        {
            get { return false; }
        }

        /// <summary>
        /// Makes this form the active command form and restores the default
        /// command category when the form is activated.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            // Runs on every activation. It registers this form as the active command form and
            // resets the category, so a category chosen earlier does not survive switching away
            // and back.
            base.OnActivated(e);
            BaseProject.SetActiveForm(this, this.Modal, true);
            BaseProject.CommandManager.CommandForm = this;
            this.ActiveCommandCategory = this.DefaultCommandCategory;
        }

        /// <summary>
        /// Called when the form is first loaded. This method may be overridden
        /// to provide specific processing when the form is loaded.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // Commands are created before base.OnLoad raises Load, so Load handlers already find
            // them.
            this.LoadCommands();
            base.OnLoad(e);
        }

        /// <summary>
        /// Called when the form is first loaded. This method may be overridden
        /// to provide specific processing when the form is loaded.
        /// </summary>
        protected virtual void LoadCommands()
        {
            CommandIdMap commandMap = BaseProject.CommandManager.GetIdMap(this.DefaultCommandCategory);
            CommandKeyMap commandKeyMap = BaseProject.CommandManager.GetKeyMap(this.DefaultCommandCategory);
            // Commands must exist before keys are assigned to them. Both maps come from the
            // default category.
            this.CreateCommands(commandMap);
            this.AssignCommandKeys(commandKeyMap);
            // Only when a subclass opts in is its own key map loaded, after which the command
            // manager's key assignments are reset.
            if (this.ShouldLoadCommandKeys)
            {
                this.LoadCommandKeys();
                BaseProject.CommandManager.ResetToLoadedKeyAssignments(false);
            }
        }

        /// <summary>
        /// This method provides a method for user to load key maps that define
        /// key assignments to the specific commands.  This is generally used 
        /// for saving key assignment configurations, in contract to the switch
        /// case assignment in the AssignCommandKeys method.
        /// </summary>
        protected virtual void LoadCommandKeys()
        {
        }

        /// <summary>
        /// This method provides a method for user to create a CommandIdMap
        /// for all the commands that needed on the individual forms.  The 
        /// CommandIdMap is a collection of registered commands.
        /// </summary>
        /// <param name="keyMap">A CommandIdMap for the application that allows user
        /// to execution commands by ID (keys).</param>
        protected virtual void CreateCommands(CommandIdMap keyMap)
        {
        }

        /// <summary>
        /// This method provide a method for setting up command assignments for
        /// specific keys.  This should be derived and used as a switch case to 
        /// apply specified key assignments to the forms.
        /// </summary>
        /// <param name="keyMap">The key mapping</param>
        protected virtual void AssignCommandKeys(CommandKeyMap keyMap) { }

        /// <summary>
        /// Processes Windows messages directly to transform them in Obnevio command.
        /// </summary>
        /// <remarks>
        /// This method processes and dispatches system messages. This method
        /// can be overridden to provide specific processing of these system messages
        /// </remarks>
        protected override bool ProcessCmdKey(ref Message m, Keys keyData)
        {
            // Key-down messages go through these steps in order: the focused control and its
            // command-aware ancestors, then normal shortcut processing, then the ProcessCommand
            // event.
            if (m.Msg == WM.KEYDOWN || m.Msg == WM.SYSKEYDOWN)
            {
                // A key claimed by a control returns false, so the message goes on to that control
                // instead of being treated as a form shortcut.
                if (ProcessControlKey(this, ref m))
                    return false;
                if (base.ProcessCmdKey(ref m, keyData))
                    return true;
                // WParam holds the virtual-key code and the current modifiers are added to it, so
                // Ctrl+S arrives as Keys.S | Keys.Control.
                return OnProcessCommand((Keys)(int)(m.WParam) | ModifierKeys);
            }
            if (base.ProcessCmdKey(ref m, keyData))
                return true;

            return false;
        }

        /// <summary>
        /// With no subscribers, or when no handler sets Handled, the key is reported as not
        /// processed.
        /// </summary>
        protected virtual bool OnProcessCommand(Keys keyData)
        {
            if (ProcessCommand != null)
            {
                ProcessCommandArgs args = new ProcessCommandArgs(keyData);
                ProcessCommand(args);
                return args.Handled;
            }

            return false;
        }
        protected virtual bool OnPreProcessCommand(Control focusedControl, Keys keyData)
        {
            if (PreProcessCommand != null)
            {
                ProcessCommandArgs args = new ProcessCommandArgs(focusedControl, keyData);
                PreProcessCommand(args);
                return args.Handled;
            }

            return false;
        }

        /// <summary>
        /// Depth-first search for the focused control. An ActiveX host is matched by ContainsFocus
        /// because focus sits inside the hosted window rather than on the host. Once the control is
        /// found, PreProcessCommand runs first, then each ICommandControl ancestor below the form
        /// (nearest first), then the control itself.
        /// </summary>
        private bool ProcessControlKey(Control control, ref Message m)
        {
            bool isProcessed = false;
            foreach (Control childControl in control.Controls)
            {
                if ((childControl.Focused) || (childControl is AxHost && childControl.ContainsFocus))
                {
                    if (OnPreProcessCommand(childControl, (Keys)(int)(m.WParam) | ModifierKeys))
                        return true;
                    Control parentControl = childControl.Parent;
                    Control lastControl = null;
                    // lastControl stops the walk if a control reports itself as its own parent.
                    while (parentControl != null && !(parentControl is Form) && parentControl != lastControl)
                    {
                        ICommandControl cmdControl = parentControl as ICommandControl;
                        if (cmdControl != null)
                        {
                            if (cmdControl.ProcessCommandKey((Keys)(int)(m.WParam) | ModifierKeys))
                                return true;
                        }

                        lastControl = parentControl;
                        parentControl = parentControl.Parent;
                    }

                    if (childControl is ICommandControl && ((ICommandControl)childControl).ProcessCommandKey((Keys)(int)(m.WParam) | ModifierKeys))
                        return true;
                    // Delete in a text box is claimed here, so it edits the text instead of firing
                    // a command mapped to Delete.
                    if (childControl is TextBoxBase && (int)m.WParam == (int)Keys.Delete)
                        return true;
                }
                // If the focused control did not claim the key, its children are still searched.
                if (!isProcessed)
                    isProcessed = ProcessControlKey(childControl, ref m);
                if (isProcessed)
                    return true;
            }
            return isProcessed;
        }
        #endregion derived class API

    }

    /// <summary>
    /// Handled starts false, and a handler sets it to stop further processing. Control is null for
    /// ProcessCommand and holds the focused control for PreProcessCommand.
    /// </summary>
    public class ProcessCommandArgs : EventArgs
    {
        private Keys keys;
        private bool handled;
        private Control focusedControl;
        public ProcessCommandArgs(Keys keys)
        {
            this.keys = keys;
            this.handled = false;
            this.focusedControl = null;
        }

        public ProcessCommandArgs(Control focusedControl, Keys keys)
        {
            this.keys = keys;
            this.handled = false;
            this.focusedControl = focusedControl;
        }

        public Keys Keys
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this.keys; }
            [System.Diagnostics.DebuggerStepThrough]
            set { this.keys = value; }
        }
        public bool Handled
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this.handled; }
            [System.Diagnostics.DebuggerStepThrough]
            set { this.handled = value; }
        }
        public Control Control
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this.focusedControl; }
            [System.Diagnostics.DebuggerStepThrough]
            set { this.focusedControl = value; }
        }

    }
}
