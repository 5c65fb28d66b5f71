using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows.Forms;

namespace Obnevio.Project
{
    /// <summary>
    /// Start-up frame of a WinForms program: initialize from the command line, create the main form,
    /// run the message loop, shut down. A single-instance program hands its command line to the
    /// running instance instead of starting twice. Unhandled errors of the UI thread go to
    /// <see cref="OnUnhandledException"/>.
    /// </summary>
    public abstract class ApplicationBase
    {
        Mutex instanceMutex;

        public bool IsSingleInstance { get; set; }

        /// <summary>
        /// Gets or sets the culture the user interface is shown in (that of the thread that
        /// created the application unless set), for work run on other threads.
        /// </summary>
        public System.Globalization.CultureInfo UICulture { get; set; } = Thread.CurrentThread.CurrentUICulture;

        public Form MainForm { get; protected set; }

        public Form SplashScreen { get; protected set; }

        public bool SplashScreenShowing
        {
            get { return SplashScreen != null && !SplashScreen.IsDisposed && SplashScreen.Visible; }
        }

        public void Run(string[] commandLine)
        {
            string[] arguments = commandLine ?? new string[0];
            // The first element of Environment.GetCommandLineArgs is the program itself.
            if (arguments.Length > 0 && String.Equals(arguments[0], Environment.GetCommandLineArgs()[0], StringComparison.OrdinalIgnoreCase))
            {
                string[] rest = new string[arguments.Length - 1];
                Array.Copy(arguments, 1, rest, 0, rest.Length);
                arguments = rest;
            }

            if (IsSingleInstance)
            {
                bool createdNew;
                instanceMutex = new Mutex(true, "Local\\" + GetType().FullName, out createdNew);
                if (!createdNew)
                {
                    OnStartupNextInstance(new ReadOnlyCollection<string>(arguments));
                    return;
                }
            }

            Application.ThreadException += (sender, e) =>
            {
                if (!OnUnhandledException(e.Exception))
                    MessageBox.Show(e.Exception.Message);
            };
            try
            {
                if (!OnInitialize(new ReadOnlyCollection<string>(arguments)))
                    return;
                OnRun();
            }
            catch (Exception error)
            {
                if (!OnUnhandledException(error))
                    throw;
            }
            finally
            {
                OnShutdown();
                if (instanceMutex != null)
                {
                    instanceMutex.ReleaseMutex();
                    instanceMutex.Close();
                    instanceMutex = null;
                }
            }
        }

        protected virtual bool OnInitialize(ReadOnlyCollection<string> commandLine)
        {
            if (SplashScreen != null)
                SplashScreen.Show();
            return true;
        }

        protected virtual void OnCreateMainForm()
        {
        }

        /// <summary>
        /// Runs the program once it is initialized: creates the main form and runs its message loop.
        /// </summary>
        protected virtual void OnRun()
        {
            OnCreateMainForm();
            HideSplashScreen();
            if (MainForm != null)
                Application.Run(MainForm);
        }

        protected virtual void OnShutdown()
        {
        }

        /// <summary>Called in a second instance of a single-instance program, which then ends.</summary>
        protected virtual void OnStartupNextInstance(ReadOnlyCollection<string> commandLine)
        {
        }

        /// <summary>Returns true when the error was handled and the program may go on.</summary>
        protected virtual bool OnUnhandledException(Exception error)
        {
            return false;
        }

        protected void HideSplashScreen()
        {
            if (SplashScreen != null && !SplashScreen.IsDisposed)
                SplashScreen.Close();
            SplashScreen = null;
        }
    }
}
