using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Obnevio.BatchProcessor;
using Obnevio.UI;
using Xunit;

// the program's window and its singletons are shared: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Obnevio.QuickFields.Wizards.Tests
{
    /// <summary>
    /// Quick Fields as QuickFields.exe starts it interactively (QFApplicationBase.Create, Run), on a
    /// UI thread of its own, with no licence. Message boxes go through the program's own silent mode
    /// and are recorded; each modal window the program opens is handed to the running test, or
    /// cancelled. "Exit" on the start page leaves the main window open.
    /// </summary>
    public sealed class QuickFieldsProgram : IDisposable
    {
        private readonly Thread thread;
        private readonly ManualResetEventSlim started = new ManualResetEventSlim();
        private readonly List<Form> seen = new List<Form>();
        private Exception startError;

        /// <summary>Texts of the message boxes shown, in order.</summary>
        public readonly List<string> Messages = new List<string>();

        /// <summary>Errors the program reported (status bar, error log), in order.</summary>
        public readonly List<string> Errors = new List<string>();

        /// <summary>Modal windows the program opened, by type name, in order.</summary>
        public readonly List<string> Dialogs = new List<string>();

        /// <summary>Answers a modal window; returns false to leave it to the default (cancel).</summary>
        public Func<Form, bool> OnDialog;

        public QuickFieldsProgram()
        {
            thread = new Thread(RunProgram) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(started.Wait(TimeSpan.FromMinutes(2)), "the main window did not open");
            Assert.Null(startError);
        }

        public Form MainForm
        {
            get { return BPManager.Instance.MainForm; }
        }

        private void RunProgram()
        {
            try
            {
                RtlMessageBox.EngageSilentMode((owner, text, caption, buttons, icon) =>
                {
                    lock (Messages)
                    {
                        Messages.Add(text);
                    }
                    return buttons == MessageBoxButtons.OK ? DialogResult.OK : DialogResult.Cancel;
                });
                Obnevio.Project.BaseProject.ShowError += (sender, e) =>
                {
                    lock (Errors)
                    {
                        Errors.Add(e.Exception != null ? e.Exception.ToString() : e.Message);
                    }
                };
                QFApplicationBase application = QFApplicationBase.Create(new CommandLineArgs());
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += delegate { AnswerDialogs(); };
                timer.Start();
                application.MainFormLoaded += delegate { started.Set(); };
                application.Run();
            }
            catch (Exception error)
            {
                startError = error;
                started.Set();
            }
        }

        private void AnswerDialogs()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!form.Modal || seen.Contains(form))
                {
                    continue;
                }
                seen.Add(form);
                lock (Dialogs)
                {
                    Dialogs.Add(form.GetType().Name);
                }
                Func<Form, bool> handler = OnDialog;
                bool answered = false;
                try
                {
                    answered = handler != null && handler(form);
                }
                finally
                {
                    // the start page: Exit while the program starts; later, when a command closes the
                    // session and shows it again, Abort, which returns to the main window
                    if (!answered && !form.IsDisposed)
                    {
                        form.DialogResult = form is Obnevio.QuickFields.UI.SessionDialog && started.IsSet ? DialogResult.Abort : DialogResult.Cancel;
                    }
                }
            }
        }

        /// <summary>Runs the action on the program's UI thread, as a menu click does, and waits for it.</summary>
        public void Invoke(Action action)
        {
            Exception error = null;
            MainForm.Invoke((MethodInvoker)delegate
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    error = e;
                }
            });
            if (error != null)
            {
                throw new InvalidOperationException(error.Message, error);
            }
        }

        /// <summary>
        /// Brings the command up to date and clicks it, as its menu item does when it opens and is
        /// clicked, and waits until it returns; false when the menu shows it disabled.
        /// </summary>
        public bool Click(string commandId)
        {
            bool enabled = false;
            Invoke(() =>
            {
                Obnevio.Project.Command command = BPManager.CommandManager[commandId];
                command.RequestUpdate(MainForm, null, Obnevio.Project.Design.CommandSource.Menu);
                enabled = command.Enabled;
                if (enabled)
                {
                    command.Click(MainForm, null, Obnevio.Project.Design.CommandSource.Menu);
                }
            });
            return enabled;
        }

        /// <summary>Clears what earlier tests recorded and sets the answer to modal windows.</summary>
        public void Reset(Func<Form, bool> onDialog = null)
        {
            lock (Messages)
            {
                Messages.Clear();
            }
            lock (Dialogs)
            {
                Dialogs.Clear();
            }
            lock (Errors)
            {
                Errors.Clear();
            }
            OnDialog = onDialog;
        }

        /// <summary>Presses the button of the window that has the text.</summary>
        public static void Press(Control window, string text)
        {
            Control button = FindControl(window, c => c is Button && c.Text == text);
            Assert.True(button != null, "no button " + text + " in " + window.GetType().Name);
            ((Button)button).PerformClick();
        }

        public static Control FindControl(Control parent, Func<Control, bool> match)
        {
            foreach (Control child in parent.Controls)
            {
                if (match(child))
                {
                    return child;
                }
                Control found = FindControl(child, match);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public void Dispose()
        {
            if (thread.IsAlive && MainForm != null && MainForm.IsHandleCreated)
            {
                OnDialog = null;
                MainForm.BeginInvoke((MethodInvoker)delegate
                {
                    // toolbars left to their finalizers would dispose their strips after the
                    // window system has gone, which ends the process
                    foreach (string id in Obnevio.Project.BaseProject.ToolbarSystem.GetFrameToolbarIDs())
                    {
                        Obnevio.Project.BaseProject.ToolbarSystem.GetFrameToolbar(id).Dispose();
                    }
                    MainForm.Close();
                });
                thread.Join(TimeSpan.FromSeconds(30));
            }
            RtlMessageBox.DisengageSilentMode();
        }
    }

    [CollectionDefinition("Quick Fields program")]
    public class QuickFieldsProgramCollection : ICollectionFixture<QuickFieldsProgram>
    {
    }
}
