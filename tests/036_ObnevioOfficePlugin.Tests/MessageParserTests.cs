using System;
using System.IO;
using System.Linq;
using Obnevio.OfficePlugin.Operation.ComponentModel.Outlook;
using Xunit;

namespace Obnevio.OfficePlugin.Tests
{
    /// <summary>
    /// A saved e-mail (Review.msg: "Quarterly review" from Alice Archer to Bob Baker, Cc Carol Cole, high importance,
    /// attachments Minutes.txt and Budget.txt) parsed as the Outlook add-in does before an import.
    /// </summary>
    public class MessageParserTests : IDisposable
    {
        /// <summary>
        /// Each test gets its own folder, so tests never share or delete one another's copy.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "msg-" + Guid.NewGuid().ToString("N"));
        private readonly string message;

        public MessageParserTests()
        {
            Directory.CreateDirectory(folder);
            var dir = new DirectoryInfo(Path.GetDirectoryName(typeof(MessageParserTests).Assembly.Location));
            // Walks up from the test assembly folder to the repository root that holds the sample.
            // If no such folder exists, dir becomes null and the loop throws.
            while (!File.Exists(Path.Combine(dir.FullName, "tests/036_ObnevioOfficePlugin.Tests/Review.msg")))
                dir = dir.Parent;
            message = Path.Combine(folder, "Review.msg");
            // The parser deletes the message it parsed, so each test works on a copy and never on
            // the checked-in sample.
            File.Copy(Path.Combine(dir.FullName, "tests/036_ObnevioOfficePlugin.Tests/Review.msg"), message);
        }

        public void Dispose()
        {
            // The recursive delete removes whatever the parser left in the folder.
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ASavedEmailIsParsedIntoItsPropertiesBodyAndAttachments()
        {
            using (var parser = new MessageParser(message, folder))
            {
                // Properties are read only after DoParser has returned true.
                Assert.True(parser.DoParser());

                Assert.Equal("Quarterly review", parser.MailSubject);
                Assert.Contains("Please find the minutes", File.ReadAllText(parser.MailTextFilePath));
                Assert.Equal("Alice Archer", parser.SenderName);
                Assert.Equal("alice@example.com", parser.SenderEmailAddress);
                Assert.Equal("Bob Baker", parser.RecipientsTo_String);
                Assert.Equal("Carol Cole", parser.RecipientsCC_String);
                Assert.Equal((int)MailItemPriority.High, parser.Priority);
                Assert.Equal(new[] { "Minutes.txt", "Budget.txt" }, parser.Attachments.Select(a => a.Name));
            }
            // the parser deletes the files it made and the message it parsed
            Assert.False(File.Exists(message));
        }

        [Fact]
        public void AttachmentsAreTakenOutAndACopyIsSavedWithoutTheDeletedOnes()
        {
            using (var parser = new MessageParser(message, folder))
            {
                Assert.True(parser.DoParser());

                // Only the named attachment is taken out, with its extension, and its content is
                // written to StorePath.
                var separated = parser.GetSeparatedAttachments(new[] { "Budget.txt" }).ToList();
                Assert.Single(separated);
                Assert.Equal(".txt", separated[0].Extension);
                Assert.Equal("Budget 2026", File.ReadAllText(separated[0].StorePath));

                // The copy is a new file and leaves out the named attachments. The parsed message
                // itself stays unchanged.
                string copy = parser.SaveMessageFileWithoutDeleteAttachments(new[] { "Minutes.txt" });
                Assert.NotEqual(message, copy);
                // Parsing the copy again shows that only Budget.txt remains and the subject is
                // kept.
                using (var reread = new MessageParser(copy, folder))
                {
                    Assert.True(reread.DoParser());
                    Assert.Equal(new[] { "Budget.txt" }, reread.Attachments.Select(a => a.Name));
                    Assert.Equal("Quarterly review", reread.MailSubject);
                }

                // nothing to delete: the message itself is what is imported
                Assert.Equal(message, parser.SaveMessageFileWithoutDeleteAttachments(new string[0]));
            }
        }
    }
}
