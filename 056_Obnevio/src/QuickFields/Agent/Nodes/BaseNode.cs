using Microsoft.ManagementConsole;
using Obnevio.QuickFields.Agent.UI;

namespace Obnevio.QuickFields.Agent.Nodes
{
    using System;
    using Obnevio.QuickFields.Agent.Console;
    using System.Windows.Forms;
    using Microsoft.ManagementConsole.Advanced;
    using System.Collections.Generic;
    using System.Reflection;
    using System.ServiceModel;
    using Obnevio.QuickFields.Agent.Server;

    /// <summary>
    /// No-ui node
    /// </summary>
    public class BaseNode : ScopeNode
    {
        /// <summary>
        /// Gets the snap in.
        /// </summary>
        /// <value>The agent snap in.</value>
        internal AgentSnapIn AgentSnapIn
        {
            get
            {
                // Throws InvalidCastException if the node belongs to any other snap-in type.
                return (AgentSnapIn)SnapIn;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseNode"/> class.
        /// </summary>
        /// <param name="nodeType">Type of the node.</param>
        /// <param name="hideExpand">if set to <c>true</c> [hide expand].
        /// </param>
        public BaseNode(Guid nodeType, bool hideExpand)
                    : base(nodeType, hideExpand)
        {
            HelpTopic = "QFAgent.chm::/Welcome to Quick Fields Agent.htm";
        }

        /// <summary>
        /// Shows the initialization fault as reported by the server in an
        /// error dialog.
        /// </summary>
        internal virtual void ShowStartupFault(
            IAgentClient service)
        {
            AgentClient agentClient = (AgentClient)service;
            // StartupFaultReported limits this dialog to once per client.
            if (agentClient.StartupFaultReported == false &&
                agentClient.ConnectResult != null &&
                agentClient.ConnectResult.startupFault != null)
            {
                agentClient.StartupFaultReported = true;
                FaultException<ServiceFault> fe = new
                    FaultException<ServiceFault>(
                    agentClient.ConnectResult.startupFault, string.Empty);

                // The top fault is the root cause, then each of its inner faults 
                // describes more about the error.
                ServiceFault f = fe.Detail;
                // Faults chain A→B→C are pushed as A, B, C and popped as C, B, A. This builds
                // Exception(A, Exception(B, Exception(C, fe))), so the top fault is the outermost
                // exception.
                Stack<ServiceFault> faults = new Stack<ServiceFault>();
                while (f != null)
                {
                    faults.Push(f);
                    f = f.innerError;
                }

                // In some cases, the inner faults may not be system defined, so 
                // to avoid having duplicate description, the string is
                // checked to see if it's a system defined fault. As the 
                // innermost faults can only be our own, they will never be
                // system defined, so we can be sure that fe.Message won't be 
                // displayed.
                Exception ex = fe;
                while (faults.Count > 0)
                {
                    ServiceFault fault = faults.Pop();
                    // A code of 0 means the fault carries only text, so its own message is used.
                    if (fault.faultCode == 0)
                    {
                        ex = new Exception(fault.error, ex);
                        ex.Data["trace"] = fault.trace;
                    }
                    else
                    {
                        string message = ER.FormatErrorMessage(fault.faultCode);
                        // Falls back to the server's text when the formatted message is null or
                        // empty.
                        if (string.IsNullOrEmpty(message))
                        {
                            message = fault.error;
                        }
                        ex = new Exception(message, ex);
                        ex.Data["trace"] = fault.trace;
                        ER.SetExceptionData(ex, ER.ErrorType.Generic, (int)fault.faultCode);
                        ER.SetExceptionDescription(ex, (int)fault.faultCode);
                    }
                }
                ShowErrorDialog(ex);
            }
        }

        /// <summary>
        /// Shows the dialog on the main MMC thread.
        /// </summary>
        /// <param name="dialogToShow">The dialog to show.</param>
        /// <returns>Result returned by the dialog.</returns>
        internal virtual DialogResult ShowDialog(Form dialogToShow)
        {
            try
            {
                // RightToLeftLayout mirrors the form only while RightToLeft is Yes. Setting it to
                // true unconditionally is therefore harmless for left-to-right.
                dialogToShow.RightToLeft = AgentSnapIn.RightToLeft;
                dialogToShow.RightToLeftLayout = true;
                return SnapIn.Console.ShowDialog(dialogToShow);
            }
            finally
            {
                // This runs in finally, so it also runs when ShowDialog throws.
                MMCShowDialogFreeHack();
            }
        }

        /// <summary>
        /// Shows the message box on the main MMC thread.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="buttons">The buttons.</param>
        /// <param name="style">The style.</param>
        /// <param name="icon">The icon.</param>
        /// <returns>Result of the message box.</returns>
        internal virtual DialogResult ShowMessageBox(string message,
            MessageBoxButtons buttons,
                    MessageBoxDefaultButton defaultButton,
                    MessageBoxIcon icon)
        {

            MessageBoxParameters parameters = new MessageBoxParameters();
            parameters.Icon = icon;
            parameters.Text = message;
            parameters.Buttons = buttons;
            parameters.DefaultButton = defaultButton;
            // RTL reading and right alignment are applied only when RightToLeft is Yes. Otherwise
            // no options are set.
            parameters.Options = AgentSnapIn.RightToLeft == RightToLeft.Yes ? MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign : 0;
            return SnapIn.Console.ShowDialog(parameters);
        }

        internal virtual DialogResult ShowErrorBox(string message)
        {
            return ShowMessageBox(message, MessageBoxButtons.OK,
                MessageBoxDefaultButton.Button1, MessageBoxIcon.Stop);
        }

        protected virtual void ShowErrorDialog(Exception error)
        {
            using (ShortErrorDialog d = new ShortErrorDialog())
            {
                d.Error = error;

                try
                {
                    // Failure to show the error dialog is swallowed, so reporting an error never
                    // raises a new one.
                    ShowDialog(d);
                }
                catch
                {
                }
            }
        }

        protected internal void MMCShowDialogFreeHack()
        {
            try
            {
                /*
                 * MMC does not correctly terminate a modal loop created when 
                 * showing a dialog while an unrelated operation that was started 
                 * from shown dialog completes.
                 * 
                 * In such a case, all windows are disabled even though dialog 
                 * already closed and user can't interact with the application.
                 * As a workaround, we send a command to MMC to free the modal 
                 * loop.
                 * 
                 * This is not the perfect solution, as dialog that is not the 
                 * root of the loop will get closed, too.
                 */
                Microsoft.ManagementConsole.Internal.EndModalLoopConsoleDialogCommand unlockCommand =
                         new Microsoft.ManagementConsole.Internal.EndModalLoopConsoleDialogCommand();
                unlockCommand.OwnerId = -1;

                // SnapInPlatform is read by reflection, including non-public members. If the
                // property, its getter or the platform is missing, the command is simply not sent,
                // and any exception is swallowed below.
                System.Reflection.PropertyInfo platformProperty = SnapIn.GetType().GetProperty(
                    "SnapInPlatform", BindingFlags.Instance | BindingFlags.NonPublic |
                    BindingFlags.Public);
                if (platformProperty != null)
                {
                    MethodInfo p = platformProperty.GetGetMethod(true);
                    if (p != null)
                    {
                        Microsoft.ManagementConsole.Internal.ISnapInPlatform platform =
                            p.Invoke(SnapIn, null) as Microsoft.ManagementConsole.Internal.ISnapInPlatform;
                        if (platform != null)
                        {
                            platform.ProcessCommand(unlockCommand);
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }
}
