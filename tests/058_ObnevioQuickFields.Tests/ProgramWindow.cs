using System.Reflection;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.Project.TabbedUI;
using Obnevio.UI;

namespace Obnevio.QuickFields.Tests
{
    /// <summary>
    /// A main window for the tests that need one, given to the program as its application's form;
    /// Close hands the program back the application it had.
    /// </summary>
    internal sealed class ProgramWindow : TabbedUIForm
    {
        private sealed class WindowApplication : BPApplication
        {
            internal static ProgramWindow Window;

            public override AbstractUIForm Form
            {
                get { return Window; }
            }
        }

        private static readonly FieldInfo application = typeof(BPApplication).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
        private readonly object previousApplication;

        public ProgramWindow()
        {
            previousApplication = application.GetValue(null);
            WindowApplication.Window = this;
            BPApplication.CreateInstance(typeof(WindowApplication), null);
            Show();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && application.GetValue(null) is WindowApplication)
            {
                application.SetValue(null, previousApplication);
                WindowApplication.Window = null;
            }
            base.Dispose(disposing);
        }
    }
}
