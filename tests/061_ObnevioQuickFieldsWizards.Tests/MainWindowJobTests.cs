using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Obnevio.BatchProcessor;
using Obnevio.UI;
using Xunit;

namespace Obnevio.QuickFields.Wizards.Tests
{
    /// <summary>
    /// Jobs of the main window with no session, which is where the licence leaves the program: the
    /// commands that work on a session are disabled or find none.
    /// </summary>
    [Collection("Quick Fields program")]
    public class MainWindowJobTests
    {
        private readonly QuickFieldsProgram program;

        public MainWindowJobTests(QuickFieldsProgram program)
        {
            this.program = program;
        }

        /// <summary>
        /// Each form the program shows is handed to this handler. It records the page the dialog
        /// opened at, then each page it makes current: all of them, or only the one named by
        /// startPage. Last, it presses the given button. The button's exception text is added to
        /// the list instead of escaping the handler.
        /// </summary>
        private List<string> ShowEveryOptionsPage(string pressAtTheEnd, string startPage = null)
        {
            List<string> pages = new List<string>();
            program.Reset(form =>
            {
                OptionsContainer container = (OptionsContainer)QuickFieldsProgram.FindControl(form, control => control is OptionsContainer);
                // pages[0] is always the opening page, recorded before any page is switched.
                pages.Add(container.CurrentPage.GetType().Name);
                // The loop runs over a copy of Pages, so switching the current page does not
                // enumerate the live collection.
                foreach (OptionsPageBase page in container.Pages.ToList())
                {
                    if (startPage == null || page.GetType().Name == startPage)
                    {
                        container.CurrentPage = page;
                        pages.Add(page.GetType().Name);
                    }
                }
                // With null, the pages are only visited and no button is pressed.
                if (pressAtTheEnd != null)
                {
                    try
                    {
                        QuickFieldsProgram.Press(form, pressAtTheEnd);
                    }
                    catch (Exception error)
                    {
                        // what the program's thread-exception handler would show
                        pages.Add(error.ToString());
                    }
                }
                // After the press, the form's visibility is reported back to Reset.
                return !form.Visible;
            });
            Assert.True(program.Click("Tools.SessionSettings"));
            // Only the options dialog was shown; no other form opened along the way.
            Assert.Equal(new[] { "OptionsDialog" }, program.Dialogs);
            return pages;
        }

        [Fact]
        public void EveryOptionsPageShowsButToolsOptionsNeedsASession()
        {
            program.Reset();
            Assert.False(program.Click("Tools.Options"));

            // the session settings open the same dialog at the session page
            List<string> pages = ShowEveryOptionsPage(null);

            Assert.Equal("SessionOptions", pages[0]);
            // SessionOptions appears twice: once as the opening page and again at its place in the
            // dialog's page order.
            Assert.Equal(new[] { "TextEditorOptions", "QFScriptOptions", "AdvancedOptions", "ConfigurationTreeOptions", "DisplayPaneOptions",
                "GeneralOptions", "ExportOptions", "HelpOptions", "OutputPaneOptions", "ProcessResultsOptions", "PropertiesPaneOptions",
                "RevisionTreeOptions", "ScheduleOptions", "SecurityOptions", "SessionOptions", "SlideShowOptions", "UnidentifiedDocumentsOptions" },
                pages.Skip(1));
            Assert.Empty(program.Errors);
        }

        [Fact]
        public void TheScheduledStoringSettingsAreNotKeptWithoutASession()
        {
            // Only ScheduleOptions is made current, so the list holds the opening page, the
            // schedule page and then the OK press's exception text.
            List<string> shown = ShowEveryOptionsPage("OK", "ScheduleOptions");

            // OK applies the pages: the schedule page reads and marks the current session's
            // settings, and the dialog stays open
            Assert.Equal("ScheduleOptions", shown[1]);
            // shown[2] is the caught exception text, not a page name.
            Assert.StartsWith("System.NullReferenceException", shown[2]);
            Assert.Contains("Obnevio.QuickFields.Options.ScheduleOptions.OnApplyChanges", shown[2]);
        }

        [Fact]
        public void DocumentClassesProcessesAndStoringNeedASession()
        {
            program.Reset();
            foreach (string command in new[] { "Action.AddDocumentClass", "Action.ModifyAllDocumentClasses", "Action.ImportSampleImage", "Scan.ChooseEngine", "Action.StoreAll" })
            {
                Assert.False(program.Click(command), command);
            }
        }

        [Fact]
        public void ViewRevisionTogglesTheRevisionTreePane()
        {
            program.Reset();
            // as View > Session, it needs a session to be enabled
            Assert.False(program.Click("View.Revision"));

            // its click (F7, the toolbar button) shows the pane, and a second one closes it
            List<bool> shown = new List<bool>();
            program.Invoke(() =>
            {
                // The command is clicked directly because its menu item is disabled. Invoke runs
                // the clicks on the program's thread.
                Obnevio.Project.Command command = BPManager.CommandManager["View.Revision"];
                for (int i = 0; i < 2; i++)
                {
                    command.Click(program.MainForm, null, Obnevio.Project.Design.CommandSource.Menu);
                    shown.Add(BPManager.Instance.MainForm.IsActive(BPManager.Instance.RevisionTree));
                }
            });
            // The first click shows the pane and the second hides it again.
            Assert.Equal(new[] { true, false }, shown);
        }

        [Fact]
        public void ScanningFindsNoSession()
        {
            program.Reset();
            Assert.True(program.Click("Scan.Start"));

            Assert.Contains(program.Errors, error => error.StartsWith("System.NullReferenceException") &&
                error.Contains("Obnevio.QuickFields.QFCommands.StartScanning"));
            // Start scanning fails without creating a session.
            Assert.Null(BPManager.Instance.CurrentSession);
        }

        [Fact]
        public void ScriptsAreHiddenWithoutTheToolkitFeature()
        {
            program.Reset();
            Assert.False(program.Click("Tools.ViewScripts"));
            Assert.False(BPManager.CommandManager["Tools.ViewScripts"].Visible);
        }

        [Fact]
        public void TheSlideShowFindsNoSlideShowSettings()
        {
            program.Reset();
            Assert.True(program.Click("SlideShowStart"));

            Assert.Contains(program.Errors, error => error.StartsWith("System.NullReferenceException") &&
                error.Contains("Obnevio.QuickFields.SlideShowRunner.StartSlideShow"));
            // End stays disabled because the slide show never started.
            Assert.False(program.Click("SlideShowEnd"));
        }
    }
}
