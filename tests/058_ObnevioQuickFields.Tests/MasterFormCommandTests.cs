/*
 * Tests that the add and remove master form commands act on the process the program has as its
 * current item. Each test builds a FormsProcess with its own MasterFormContainer. WithCurrentItem
 * then makes that process the manager's current item and the item of a property viewer placed on a
 * ProgramWindow. It runs the command through Commands.Click and puts the manager's previous item
 * and viewer back afterwards. The assertions run inside the action, while the process is still
 * current.
 */
using System.ComponentModel;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.UI;
using Obnevio.Project;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.ComponentModel.Design;
using Xunit;

namespace Obnevio.QuickFields.Tests
{
    public class MasterFormCommandTests
    {
        /// <summary>A form process holding up to four master forms, none of them required.</summary>
        [MasterFormDesigner(typeof(MasterForm), MaxMasterForms = 4, MasterFormRequired = false)]
        [Designer(typeof(BPMasterFormContainerItemDesigner), typeof(BPItemDesigner))]
        public sealed class FormsProcess : ProcessProxy, IMasterFormContainer
        {
            /// <summary>
            /// Created in the constructor with the process as its owner; being readonly,
            /// MasterForms hands out this same container every time.
            /// </summary>
            private readonly MasterFormContainer forms;

            public FormsProcess()
                : base("Forms.Process.1")
            {
                forms = new MasterFormContainer(this);
            }

            public MasterFormContainer MasterForms
            {
                get { return forms; }
            }
        }

        private sealed class Commands : MasterFormCommands
        {
            public Commands()
                : base(System.Windows.Forms.RightToLeft.No)
            {
            }

            /// <summary>
            /// Raises the clicked handler from the base class as if a command had been clicked;
            /// only the ID is set on the command, so the ID is all the handler can tell the
            /// commands apart by.
            /// </summary>
            public void Click(string id)
            {
                Command command = new Command();
                command.ID = id;
                MasterFormCommand_Clicked(command, new CommandClickedArgs(command));
            }
        }

        /// <summary>
        /// Saves the manager's current item and property viewer before replacing them, and restores
        /// both in finally even when the action throws, so one test's process does not stay current
        /// for the next. The viewer is added to a ProgramWindow, which is closed and disposed at
        /// the end.
        /// </summary>
        private static void WithCurrentItem(ISessionItem item, System.Action action)
        {
            ISessionItem previous = BPManager.Instance.CurrentItem;
            IPropertyViewer previousViewer = BPManager.Instance.PropertyViewer;
            ProgramWindow window = new ProgramWindow();
            PropertyViewer viewer = new PropertyViewer();
            window.Controls.Add(viewer);
            BPManager.Instance.PropertyViewer = viewer;
            BPManager.Instance.CurrentItem = item;
            viewer.Item = item;
            try
            {
                action();
            }
            finally
            {
                BPManager.Instance.CurrentItem = previous;
                BPManager.Instance.PropertyViewer = previousViewer;
                window.Close();
                window.Dispose();
            }
        }

        [Fact]
        public void AddMasterFormAddsANewFormToTheCurrentProcessAndSelectsIt()
        {
            FormsProcess process = new FormsProcess();
            process.MasterForms.Add(new MasterForm());

            WithCurrentItem(process, () =>
            {
                // Starting from one form, adding makes two: the new form is at index 1, becomes
                // the selected one, and has the process as its parent.
                new Commands().Click("Process.AddMasterForm");

                Assert.Equal(2, process.MasterForms.Count);
                Assert.Equal(1, process.MasterForms.SelectedIndex);
                Assert.Same(process, ((ISessionItem)process.MasterForms[1]).Parent);
            });
        }

        [Fact]
        public void RemoveMasterFormRemovesTheSelectedFormAndSelectsTheOneBeforeWhenItWasTheLast()
        {
            FormsProcess process = new FormsProcess();
            MasterForm first = new MasterForm();
            process.MasterForms.Add(first);
            process.MasterForms.Add(new MasterForm());
            // Selecting index 1, the last form, is the case under test: after it is removed only
            // the first is left and the selection moves back to index 0.
            process.MasterForms.SelectedIndex = 1;

            WithCurrentItem(process, () =>
            {
                new Commands().Click("Process.RemoveMasterForm");

                Assert.Same(first, Assert.Single(process.MasterForms));
                Assert.Equal(0, process.MasterForms.SelectedIndex);
            });
        }
    }
}
