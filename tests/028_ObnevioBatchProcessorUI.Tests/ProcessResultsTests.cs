/*
 * Drives the batch processor's ProcessResults view inside a shown form. Messages are queued with
 * AddMessage, and the Windows message loop is then pumped until the view's own timer has moved
 * them into OutputMessage. One case checks that a token message and the information message after
 * it both arrive in order, and that the token's grid row carries an icon. The other checks that a
 * message the view fails on does not block the message queued after it.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;
using Xunit;

namespace Obnevio.BatchProcessor.UI.Tests
{
    public class ProcessResultsTests
    {
        [Fact]
        public void ATokenMessageIsListedWithTheMessagesAfterIt()
        {
            // Hosting the view on a shown form gives it window handles before any messages are
            // added.
            using (Form form = new Form())
            {
                ProcessResults results = new ProcessResults();
                form.Controls.Add(results);
                form.Show();

                results.AddMessage(new OutputMessage("Invoice number: 1042", OutputMessageType.Token));
                results.AddMessage(new OutputMessage("Page 1 of Invoice 1 was read.", OutputMessageType.Information));

                // the view takes the messages in on its own timer
                DateTime until = DateTime.Now.AddSeconds(5);
                // Polls every 20 ms for up to five seconds. If the timer never delivers both
                // messages, the loop ends and the assertion below reports the shortfall instead of
                // the test hanging.
                while (results.OutputMessage.Count < 2 && DateTime.Now < until)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(20);
                }
                Assert.Equal(new[] { OutputMessageType.Token, OutputMessageType.Information }, new[] { results.OutputMessage[0].Type, results.OutputMessage[1].Type });
                // the token's row shows its icon
                DataGridView grid = results.Controls.OfType<DataGridView>().Single();
                // Row 0 is the token's row, so a non-null value in its first cell is the icon.
                Assert.NotNull(grid.Rows[0].Cells[0].Value);
            }
        }

        [Fact]
        public void AMessageThatFailsInOnePassDoesNotStopTheMessagesAfterIt()
        {
            using (Form form = new Form())
            {
                ProcessResults results = new ProcessResults();
                form.Controls.Add(results);
                form.Show();

                // a type the view has no count for fails its pass
                results.AddMessage(new OutputMessage("Zone OCR", OutputMessageType.ProcessName));
                results.AddMessage(new OutputMessage("Page 1 of Invoice 1 was read.", OutputMessageType.Information));

                DateTime until = DateTime.Now.AddSeconds(5);
                // Same five-second wait. Here the count may stay below two if the ProcessName
                // message is dropped, so the check below looks for the Information message by type
                // rather than by position.
                while (results.OutputMessage.Count < 2 && DateTime.Now < until)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(20);
                }
                Assert.Contains(results.OutputMessage, message => message.Type == OutputMessageType.Information);
            }
        }
    }
}
