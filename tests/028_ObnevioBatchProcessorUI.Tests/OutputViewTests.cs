using System;
using System.IO;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.UI;
using Xunit;

namespace Obnevio.BatchProcessor.UI.Tests
{
    public class OutputViewTests
    {
        [Fact]
        public void ProcessingMessagesAreLoggedAndSavedOnePerParagraph()
        {
            string file = Path.Combine(Path.GetTempPath(), "bp-ui-output-" + Guid.NewGuid().ToString("N"), "log.txt");
            using (MainForm form = new MainForm(null, null))
            {
                // the program hands its main window a backend and adds the output pane to it
                BaseLfForm backend = new BaseLfForm(form);
                OutputView3 output = new OutputView3();
                backend.Items.Add(output);
                TestHost.ShowMainForm(form);
                Assert.False(output.ContainsText);

                output.AddMessage(new OutputMessage("Page 1 of Invoice 1 was read.", OutputMessageType.Information));
                output.AddMessage(new OutputMessage("No barcode was found on page 2.", OutputMessageType.Error));
                output.Write("Processing finished.");

                // the display takes the messages in on its own timer; the folder of the log is made when it is missing
                DateTime until = DateTime.Now.AddSeconds(10);
                do
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(20);
                    Assert.True(output.SaveToText(file, false));
                }
                while (File.ReadAllLines(file).Length < 6 && DateTime.Now < until);
                Assert.True(output.ContainsText);
                Assert.Equal(new string[] { "Page 1 of Invoice 1 was read.", "", "No barcode was found on page 2.", "", "Processing finished.", "" }, File.ReadAllLines(file));

                output.Clear();
                Assert.False(output.ContainsText);
                // without a file and without the dialog nothing is saved
                Assert.False(output.SaveToText(string.Empty, false));
            }
            Directory.Delete(Path.GetDirectoryName(file), true);
        }
    }
}
