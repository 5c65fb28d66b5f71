using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.BatchProcessor.UI;
using Obnevio.Project;
using Xunit;

namespace Obnevio.BatchProcessor.UI.Tests
{
    public class ProcessLinkListTests
    {
        /// <summary>
        /// DisplayName is the link text and the sort key within a category, Category picks the
        /// group, and Description is shown for the selected link.
        /// </summary>
        [DisplayName("Despeckle")]
        [Category("Enhancements")]
        [Description("Removes specks.")]
        private sealed class DespeckleProcess { }

        [DisplayName("Barcode")]
        [Category("Processes")]
        private sealed class BarcodeProcess { }

        [DisplayName("Auto-rotate")]
        [Category("Enhancements")]
        private sealed class RotateProcess { }

        /// <summary>The process list of the property viewer; the test clicks where the user clicks.</summary>
        private sealed class ClickableProcessList : ProcessLinkList
        {
            public void ClickAt(Point point)
            {
                this.OnMouseClick(new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0));
            }
        }

        [Fact]
        public void ProcessesAreListedByCategoryInTheGivenOrderAndAClickAddsTheProcess()
        {
            // The command manager is shared, so an existing command is reused. The handler is
            // removed in finally so it cannot record clicks in other tests.
            Command addProcess = BaseProject.CommandManager["Action.AddProcess"];
            if (addProcess == null)
            {
                addProcess = new Command();
                addProcess.ID = "Action.AddProcess";
                BaseProject.CommandManager.Add(addProcess);
            }
            List<object> added = new List<object>();
            CommandClickHandler handler = delegate (object sender, CommandClickedArgs args) { added.Add(args.UserData); };
            addProcess.Clicked += handler;
            try
            {
                using (Form form = new Form())
                using (ClickableProcessList list = new ClickableProcessList())
                {
                    list.Size = new Size(240, 400);
                    form.Controls.Add(list);
                    form.Show();
                    // The category order is set before the processes; "Unused" has no processes in
                    // this list.
                    list.CategoryOrder = new string[] { "Processes", "Enhancements", "Unused" };
                    list.SetProcesses(new List<Type> { typeof(RotateProcess), typeof(DespeckleProcess), typeof(BarcodeProcess) });
                    Application.DoEvents();

                    // categories in the given order, links sorted by name under them: Barcode, Auto-rotate, Despeckle
                    List<object> order = new List<object>();
                    // Clicks down the list every 2 pixels at x = 40. A click on a link adds its
                    // type, and a type is recorded only when it differs from the last one
                    // recorded, so repeated hits on one link count once.
                    for (int y = 0; y < list.Height; y += 2)
                    {
                        list.ClickAt(new Point(40, y));
                        if (added.Count > 0 && (order.Count == 0 || order[order.Count - 1] != added[added.Count - 1]))
                            order.Add(added[added.Count - 1]);
                    }
                    Assert.Equal(new object[] { typeof(BarcodeProcess), typeof(RotateProcess), typeof(DespeckleProcess) }, order.ToArray());
                    // The last link hit on the way down is Despeckle, so it stays selected.
                    Assert.Same(typeof(DespeckleProcess), list.SelectedLink.Type);
                    Assert.Equal("Removes specks.", list.SelectedLink.Description);
                }
            }
            finally
            {
                addProcess.Clicked -= handler;
            }
        }
    }
}
